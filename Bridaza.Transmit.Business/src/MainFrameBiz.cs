/*
 * Coordinates the transfer application's background work. It registers the configured systems with
 * the transfer monitor singleton and relays that monitor's messages to this object's own
 * listeners. It drives timers for config refresh, error-log upload and auto-update polling.
 * Auto-update state lives in an XML file under the executable's update folder. Once the monitor is
 * idle, the polling handler changes the file's UpdateFlag from "1" to "2", writes the start
 * arguments and stops its timer. The timers are static and shared by every instance.
 */
using Bridaza.Transmit.Utils;
using System;
using System.Collections.Generic;
using Bridaza.Transmit.Configuration;
using Bridaza.Transmit.Model;
using System.Timers;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace Bridaza.Transmit.Business
{
    public class MainFrameBiz : MessageProductedBase
    {
        private static Log4netHelper log = Log4netHelper.GetLog4netHelper(typeof(MainFrameBiz));

        /// <summary>
        /// StartConfigUpdateTask creates this timer, and ConfigUpdateTask changes its interval. The
        /// handler relies on the timer already existing when it changes the interval.
        /// </summary>
        private static System.Timers.Timer configTimer = null;

        /// <summary>
        /// Created only by the first initSystemTransferMonitors call that reaches it with a config.
        /// AutoUpdateTimerProcess stops it, and it is never set back to null, so a stopped timer is
        /// not recreated.
        /// </summary>
        public static System.Timers.Timer autoUpdateTimer = null;

        /// <summary>
        /// Subscribes to the monitor, then registers systems and creates the auto-update timer. If
        /// no config is available, it returns after subscribing, without registering systems or
        /// creating a timer. Repeated calls register only sysIds not seen before and keep the timer
        /// that already exists.
        /// </summary>
        public void initSystemTransferMonitors()
        {
            // The monitors' messages are handed on to this object's listeners, once per object.
            TransferMonitorManageModel.GetSingletonInstance().MessageProducted -= monitorModel_MessageProducted;
            TransferMonitorManageModel.GetSingletonInstance().MessageProducted += monitorModel_MessageProducted;

            Dictionary<ConfigNames, Object> configDictionary = ConfigHelper.getConfig();
            if (configDictionary == null)
            {
                return;
            }
            // The cast throws if the key is absent or holds another type.
            var messageConfigList = (List<MessageInfo>)configDictionary[ConfigNames.LIST_MESSAGE_TYPE_INFO];
            TransferMonitorBiz tmBiz = new TransferMonitorBiz();
            var ttModel = tmBiz.GetMonitorManageInstance();
            //添加实例
            for (int i = 0; i < messageConfigList.Count; i++)
            {
                var item = messageConfigList[i];
                // When sysIds repeat, only the first entry's ShowName is registered.
                if (!ttModel.ExistSystem(item.sysId))
                {
                    ttModel.AddSystem(item.sysId, item.ShowName);
                }
            }

            if (autoUpdateTimer == null)
            {
                // Despite the name, the value is in milliseconds, so the default is 10 s.
                int updateIntervalSecond = 10000;
                // The indexer throws if the INT_AUTO_UPDATE_FREQ key is absent; only a null value
                // falls back to the default.
                if (configDictionary[ConfigNames.INT_AUTO_UPDATE_FREQ] != null)
                {
                    // The configured value is in seconds: 30 becomes 30000 ms.
                    updateIntervalSecond = ((int)configDictionary[ConfigNames.INT_AUTO_UPDATE_FREQ]) * 1000;
                }
                // The timer starts once created; AutoUpdateTimerProcess stops it once a final
                // state is reached.
                autoUpdateTimer = new System.Timers.Timer();
                autoUpdateTimer.Elapsed += new System.Timers.ElapsedEventHandler(AutoUpdateTimerProcess);
                // A configured 0 becomes one hour (3,600,000 ms) rather than a zero interval.
                autoUpdateTimer.Interval = updateIntervalSecond == 0 ? 1000 * 3600 : updateIntervalSecond;
                autoUpdateTimer.Start();
            }
        }

        /// <summary>
        /// Raises this object's own event with the monitor's original sender and arguments.
        /// </summary>
        private void monitorModel_MessageProducted(object sender, MessageProductedEventArgs e)
        {
            OnMessageProducted(sender, e);
        }

        /// <summary>
        /// Each call creates a new timer and overwrites the stored reference. Ticks run on
        /// thread-pool threads.
        /// </summary>
        public static void StartConfigUpdateTask()
        {
            Dictionary<ConfigNames, Object> configDictionary = ConfigHelper.getConfig();

            int updateIntervalSecond = 60;
            // The cast throws if the INT_PARAMETER_PULL_INTERVAL key is absent, unless the config
            // itself is null.
            if (configDictionary != null && (int)configDictionary[ConfigNames.INT_PARAMETER_PULL_INTERVAL] > 0)
            {
                updateIntervalSecond = (int)configDictionary[ConfigNames.INT_PARAMETER_PULL_INTERVAL];
            }

            // Interval is in seconds from config, so 60 gives 60,000 ms; a value of 0 or less,
            // which the Timer refuses, keeps the 60 s default.
            configTimer = new System.Timers.Timer(updateIntervalSecond * 1000);
            configTimer.AutoReset = true;
            configTimer.Enabled = true;
            configTimer.Elapsed += new ElapsedEventHandler(ConfigUpdateTask);
        }

        /// <summary>
        /// On each tick it first re-applies the pull interval. It then compares the current version
        /// with the server's version and, when they differ, fetches the new config.
        /// </summary>
        public static void ConfigUpdateTask(object sender, ElapsedEventArgs e)
        {
            Dictionary<ConfigNames, Object> configDictionary = ConfigHelper.getConfig();

            // A value of 0 or less, which the Timer refuses, keeps the current interval.
            if (configDictionary != null && (int)configDictionary[ConfigNames.INT_PARAMETER_PULL_INTERVAL] > 0)
            {
                int updateIntervalSecond = (int)configDictionary[ConfigNames.INT_PARAMETER_PULL_INTERVAL];
                configTimer.Interval = updateIntervalSecond * 1000;
            }

            string newVersion = ConfigHelper.getNewVersion();
            string curVersion = ConfigHelper.GetVersion();
            // Matching version strings end the tick; this includes both being null.
            if (curVersion == newVersion)
            {
                return;
            }

            Dictionary<ConfigNames, Object> newConfigDictionary = ConfigHelper.getNewConfig();
            // A configuration that could not be fetched leaves the old version and config in
            // place, so the next tick tries again.
            if (newConfigDictionary == null)
            {
                return;
            }
            // The version is stored before the dictionary. A failure in SetConfigDictionary would
            // therefore leave the new version recorded with the old config.
            ConfigHelper.SetVersionNo(newVersion);

            ConfigHelper.SetConfigDictionary(newConfigDictionary);
        }

        /// <summary>
        /// Uploads once right away, then repeats every 10 s while BOOL_IS_UPLOAD_ERROR_LOG is
        /// true in the fresh config.
        /// </summary>
        public static void StartErrorLogUploadTask()
        {
            // The first upload runs synchronously on the calling thread, whatever the config flag
            // says.
            ErrorLogUpload.UploadErrorFile(null, null);
            Dictionary<ConfigNames, Object> configDictionary = ConfigHelper.getNewConfig();
            if (configDictionary != null)
            {
                // The cast throws if the flag key is absent. A false flag means no timer is
                // created, but the single upload above has still run.
                bool leveloutEnable = (bool)configDictionary[ConfigNames.BOOL_IS_UPLOAD_ERROR_LOG];
                if (!leveloutEnable)
                {
                    return;
                }

                int leveloutIntervalSecond = 10000;
                System.Timers.Timer errorLogUploadTimer = new System.Timers.Timer(leveloutIntervalSecond);
                errorLogUploadTimer.AutoReset = true;
                errorLogUploadTimer.Enabled = true;
                // Each tick calls the same handler with the timer as sender, on a thread-pool
                // thread.
                errorLogUploadTimer.Elapsed += new ElapsedEventHandler(ErrorLogUpload.UploadErrorFile);
            }
        }

        /// <summary>
        /// exe根目录
        /// </summary>
        public static string ExeRootPath
        {
            get
            {
                string startUpPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                // Trailing backslashes are trimmed and exactly one is added back, so a base with
                // or without a trailing separator gives the same result.
                return startUpPath.TrimEnd(new char[] { '\\' }) + "\\";
            }
        }

        /// <summary>
        /// 自动更新配置文件AutoUpdateConfig.xml的存放路径
        /// </summary>
        public static string UpdateConfigXmlPath
        {
            get
            {
                return ExeRootPath + "update\\Config\\AutoUpdateConfig.xml";
            }
        }

        /// <summary>
        /// 自动更新Exe
        /// </summary>
        public static string AutoUpdateExePath
        {
            get
            {
                return ExeRootPath + "update\\Bridaza.Transmit.AutoUpdate.exe";
            }
        }

        #region 自动更新

        /// <summary>
        /// Reads UpdateFlag from the XML file. Success with Data "1", "2" or "3" is the recognised
        /// case. Success with an empty string means the node exists but holds some other text.
        /// Failure carries a reason when the node or file is missing or the load throws.
        /// </summary>
        public static ResultInfo AutoUpdateVersionStatus()
        {
            XmlDocument updateConfigXmlDoc = new XmlDocument();
            ResultInfo result = new ResultInfo();
            lock (updateConfigXmlDoc)
            {
                if (File.Exists(UpdateConfigXmlPath))
                {
                    try
                    {
                        updateConfigXmlDoc.Load(UpdateConfigXmlPath);
                        XmlNode updateFlagNode = updateConfigXmlDoc.SelectSingleNode("configuration/Appsettings/Appsetting[@name='UpdateFlag']");
                        if (updateFlagNode != null)
                        {
                            result.Success = true;
                            //1，升级新版本 2，忽略本次升级等待下次版本更新 3，关闭升级功能
                            if (updateFlagNode.InnerText == "1" || updateFlagNode.InnerText == "2" || updateFlagNode.InnerText == "3")
                            {
                                result.Data = updateFlagNode.InnerText;
                            }
                            else
                                result.Data = string.Empty;
                        }
                        else
                        {
                            result.Success = false;
                            result.FailReason = "读取自动更新配置文件UpdateFlag节点失败！";
                        }
                        return result;
                    }
                    catch (Exception ex)
                    {
                        // Only the stack trace is logged; the exception message is kept in
                        // FailReason instead.
                        log.Error(ex.StackTrace);
                        result.Success = false;
                        result.FailReason = string.Format("读取自动更新配置文件失败！\n{0}", ex.Message);
                        return result;
                    }
                }
                else
                {
                    log.Error(string.Format("获取自动升级配置文件{0}失败！", UpdateConfigXmlPath));
                    result.Success = false;
                    result.FailReason = string.Format("获取自动升级配置文件{0}失败！", UpdateConfigXmlPath);
                }
                return result;
            }
        }

        /// <summary>
        /// 确定继续自动更新
        /// </summary>
        /// <returns></returns>
        public static ResultInfo IsTryVersionUpdate()
        {
            XmlDocument updateConfigXmlDoc = new XmlDocument();
            ResultInfo result = new ResultInfo();
            lock (updateConfigXmlDoc)
            {
                if (File.Exists(UpdateConfigXmlPath))
                {
                    try
                    {
                        updateConfigXmlDoc.Load(UpdateConfigXmlPath);
                        XmlNode updateFlagNode = updateConfigXmlDoc.SelectSingleNode("configuration/Appsettings/Appsetting[@name='UpdateFlag']");
                        if (updateFlagNode != null)
                        {
                            result.Success = true;
                            if(updateFlagNode.InnerText == "1" || updateFlagNode.InnerText == "2" || updateFlagNode.InnerText == "3")
                                result.Data = true;
                            else
                                result.Data = false;
                        }
                        else
                        {
                            result.Success = false;
                            result.FailReason = "读取自动更新配置文件UpdateFlag节点失败！";
                        }
                        return result;
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex.StackTrace);
                        result.Success = false;
                        result.FailReason = string.Format("读取自动更新配置文件失败！\n{0}", ex.Message);
                        return result;
                    }
                }
                else
                {
                    log.Error(string.Format("获取自动升级配置文件{0}失败！", UpdateConfigXmlPath));
                    result.Success = false;
                    result.FailReason = string.Format("获取自动升级配置文件{0}失败！", UpdateConfigXmlPath);
                }
                return result;
            }
        }


        /// <summary>
        /// Read when an update is prepared, joined with "|" and written into MainProcessStartArgs.
        /// </summary>
        public static List<string> startParameters = new List<string>();

        /// <summary>
        /// Polling step of the auto-update timer. It stops the timer once the flag is "2" or "3",
        /// once the update is prepared, or when reading the file fails.
        /// </summary>
        public static void AutoUpdateTimerProcess(object sender, ElapsedEventArgs e)
        {
            var result = AutoUpdateVersionStatus();
            if (result.Success)
            {
                log.Info(string.Format("自动更新定时器常规轮询。"));
                // Flag "1" asks for an update. Empty Data from an unrecognised flag matches no
                // branch, so polling simply continues.
                if (result.Data.ToString() == "1")
                {
                    var monitor = TransferMonitorManageModel.GetSingletonInstance();
                    // While the monitor is running, nothing is changed and the next tick tries
                    // again.
                    if (!monitor.IsRunning)
                    {
                        log.Info(string.Format("自动更新定时器准备更新操作。"));
                        // The file is read a second time to confirm the flag is still one of the
                        // recognised values before it is rewritten.
                        var updateResult = IsTryVersionUpdate();
                        if (updateResult.Success && (bool)updateResult.Data)
                        {
                            // A list of "a" and "b" gives "a|b", written below as "-s a|b". An
                            // empty list clears the node.
                            string startArgs = string.Join("|", startParameters.ToArray());
                            //修改配置文件为已经准备好更新
                            string changeToStr = "2";
                            try
                            {
                                XmlDocument updateConfigXmlDoc = new XmlDocument();
                                updateConfigXmlDoc.Load(UpdateConfigXmlPath);
                                XmlNode updateFlagNode = updateConfigXmlDoc.SelectSingleNode("configuration/Appsettings/Appsetting[@name='UpdateFlag']");
                                if (updateFlagNode != null)
                                {
                                    updateFlagNode.InnerText = changeToStr;
                                }

                                //修改主进程启动参数
                                XmlNode mainProcessStartArgsNode = updateConfigXmlDoc.SelectSingleNode("configuration/Appsettings/Appsetting[@name='MainProcessStartArgs']");
                                if (mainProcessStartArgsNode != null)
                                {
                                    if (!string.IsNullOrEmpty(startArgs))
                                    {
                                        mainProcessStartArgsNode.InnerText = string.Format("-s {0}", startArgs);
                                    }
                                    else
                                    {
                                        mainProcessStartArgsNode.InnerText = "";
                                    }
                                }

                                // The file is saved before the timer is stopped. If loading or
                                // saving throws, the timer keeps running and the next tick
                                // retries.
                                updateConfigXmlDoc.Save(UpdateConfigXmlPath);

                                //停止定时任务的执行
                                autoUpdateTimer.Stop();
                                log.Info(string.Format("自动更新定时器停止。已经准备好自动更新：({0},{1})", changeToStr, mainProcessStartArgsNode.InnerText));
                            }
                            catch (Exception ex)
                            {
                                log.Error("修改自动更新配置文件失败！\n" + ex.Message);
                            }
                        }
                    }
                    else
                    {
                        log.Info(string.Format("存在未停止的服务，下一轮更新。"));
                        return;
                    }
                    return;
                }
                else if (result.Data.ToString() == "2" || result.Data.ToString() == "3")
                {
                    //停掉自动更新定时器
                    autoUpdateTimer.Stop();
                    log.Info(string.Format("自动更新定时器停止。遇到状态：({0})", result.Data.ToString()));
                    return;
                }
            }
            else
            {
                // A failed read stops polling for good, because nothing in this class restarts or
                // recreates this timer.
                autoUpdateTimer.Stop();
                log.Error(string.Format("自动更新定时任务获取配置状态失败。{0}", result.FailReason));
                return;
            }
            #endregion
        }
    }
}
