/*
 * Keeps the shared transfer monitor singleton in step with the current configuration and the
 * stored account, and checks an update XML flag. RefreshRunningParameters compares a version
 * counter with the config version. When they differ, it takes a static lock and merges the account
 * credentials into the config dictionary. It then creates monitors for newly configured systems,
 * pushes parameters to each, and clears the parameters of systems no longer configured. The IC
 * card password call forwards to the same singleton, and CheckPrepareUpdate reads the update
 * config file on its own to report whether its flag is "1".
 */
using Bridaza.Transmit.Configuration;
using Bridaza.Transmit.Model;
using Bridaza.Transmit.Utils;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Bridaza.Transmit.Business
{
    /// <summary>
    /// Keeps the monitor singleton's systems and run parameters in step with the current config and
    /// account.
    /// </summary>
    public class TransferMonitorBiz
    {
        private Log4netHelper log = Log4netHelper.GetLog4netHelper(typeof(TransferMonitorBiz));

        /// <summary>
        /// Static, so every TransferMonitorBiz instance shares this one lock, not just the current
        /// object.
        /// </summary>
        private static readonly object refreshLock = new object();

        /// <summary>
        /// 获取传输业务模型单实例
        /// </summary>
        /// <returns></returns>
        public TransferMonitorManageModel GetMonitorManageInstance()
        {
            return TransferMonitorManageModel.GetSingletonInstance();
        }

        /// <summary>
        /// 刷新传输业务模型运行参数
        /// </summary>
        /// <returns></returns>
        public ResultInfo RefreshRunningParameters()
        {
            ResultInfo result = new ResultInfo();
            // Only rebuilds when the config version has changed since the last successful refresh;
            // otherwise reports success at once.
            if (TransferMonitorManageModel.RunningParametersVersion != ConfigHelper.VersionCount)
            {
                // One refresh at a time: the monitors and the version are shared by all callers.
                lock (refreshLock)
                {
                    Dictionary<ConfigNames, Object> configDictionary = ConfigHelper.getConfig();
                    // A missing config or account returns failure before anything changes, so the
                    // recorded version stays as it was and a later call retries.
                    if (configDictionary == null)
                    {
                        result.Success = false;
                        result.FailReason = "没有获取到运行参数！";
                        return result;
                    }

                    Account account = ConfigureHelper.loadSimpleAccount();
                    if (account == null)
                    {
                        result.Success = false;
                        result.FailReason = "没有获取到用户信息！";
                        return result;
                    }

                    // Any exception inside becomes a failed result carrying the exception message,
                    // such as a failed cast of the message list or an error from a monitor's
                    // refresh. Monitors refreshed before the failure keep their new parameters.
                    try
                    {
                        //将账户信息添加到字典中
                        configDictionary[ConfigNames.STRING_CERT_PATH] = account.pfxPath;
                        // With the certificate path above, these entries put the account's
                        // credentials into the same dictionary that each monitor's
                        // RefreshParameters receives.
                        configDictionary[ConfigNames.STRING_CERT_PASSWORD] = account.pfxPassword;
                        configDictionary[ConfigNames.STRING_USER_NAME] = account.name;
                        configDictionary[ConfigNames.STRING_USER_PASSWORD] = account.password;

                        var messageConfigList = (List<MessageInfo>)configDictionary[ConfigNames.LIST_MESSAGE_TYPE_INFO];
                        var ttModel = GetMonitorManageInstance();
                        //添加实例
                        for (int i = 0; i < messageConfigList.Count; i++)
                        {
                            var item = messageConfigList[i];
                            if (!ttModel.ExistSystem(item.sysId))
                            {
                                ttModel.AddSystem(item.sysId, item.ShowName);
                            }
                            // Every configured system exists by now, so the lookup finds one.
                            SystemTransferMonitorItem tItem = ttModel.GetTranserMonitor(item.sysId);
                            tItem.RefreshParameters(configDictionary, item);
                        }

                        //清理多余的实例
                        foreach (var tName in ttModel.CurrentSystemNameList)
                        {
                            // Linear search of the configured list. For example, with A and B
                            // configured and monitors A, B and C present, only C falls through to
                            // be cleared.
                            bool isContinue = false;
                            foreach (MessageInfo item in messageConfigList)
                            {
                                if (item.sysId == tName)
                                {
                                    isContinue = true;
                                    break;
                                }
                            }
                            if (isContinue)
                            {
                                continue;
                            }

                            // A system no longer in the config keeps its monitor item; only its
                            // running parameters are cleared.
                            SystemTransferMonitorItem tItem = ttModel.GetTranserMonitor(tName);
                            tItem.ClearRunningParameters();
                        }

                        // The version is recorded only after every step succeeds, so a failure
                        // makes the next call retry.
                        TransferMonitorManageModel.RunningParametersVersion = ConfigHelper.VersionCount;
                        result.Success = true;
                        return result;
                    }
                    catch (Exception e)
                    {
                        result.Success = false;
                        result.FailReason = e.Message;
                        return result;
                    }
                }
            }
            // Reached when the versions already match, so nothing is read, locked or changed.
            result.Success = true;
            return result;
        }

        /// <summary>
        ///  IC卡重新输入密码
        /// </summary>
        public void ReInputICPassword(string password)
        {
            var monitor = GetMonitorManageInstance();
            // Only a non-empty password of exactly eight characters is forwarded. "12345678"
            // passes, while null, "" or "1234567" send an empty string instead.
            if (!String.IsNullOrEmpty(password) && password.Length == 8)
            {
                monitor.ReInputICPassword(password);
            }
            else
            {
                monitor.ReInputICPassword(string.Empty);
            }
        }

        /// <summary>
        /// 检查是否已经准备好更新。
        /// </summary>
        public bool CheckPrepareUpdate(string updateXmlPath)
        {
            XmlDocument updateConfigXmlDoc = new XmlDocument();

            try
            {
                // A missing file or malformed XML throws here, and the catch returns false.
                updateConfigXmlDoc.Load(updateXmlPath);
                XmlNode updateFlagNode = updateConfigXmlDoc.SelectSingleNode("configuration/Appsettings/Appsetting[@name='UpdateFlag']");

                // Only flag "1" counts as ready; "2", "3", any other text or a missing UpdateFlag
                // node give false.
                if ((updateFlagNode != null) && (updateFlagNode.InnerText == "1"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
                return false;
            }
        }
    }
}
