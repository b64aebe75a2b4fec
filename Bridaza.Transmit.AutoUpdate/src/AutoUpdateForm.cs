/*
 * Runs a tray-resident updater that polls a remote XML file list. When the remote FileList Version
 * differs from the local copy, it coordinates with the main program through the UpdateFlag value
 * in the auto-update config file. Timer1 compares the versions; on a mismatch it writes flag 1,
 * disables itself and enables timer2. Timer2 waits for the flag to read 2, then writes 3 and
 * closes the main program. It downloads every added or modified FileItem into a temp folder,
 * copies them over the program directory, rewrites the local list, writes 0 and restarts the
 * program. Timer3 separately copies the shared console queue text into the read-only text box, and
 * closing the window only sends it back to the tray.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.IO;

using System.Xml;
using System.ServiceProcess;
using Bridaza.Transmit.AutoUpdate.Uitls;
using Bridaza.Transmit.AutoUpdate.Model;

namespace Bridaza.Transmit.AutoUpdate
{
    public partial class AutoUpdateForm : Form
    {
        /// <summary>
        /// The three timers drive the whole update: timer1 polls for a new version, timer2 handles
        /// the handshake and file replacement, and timer3 refreshes the text box.
        /// System.Timers.Timer raises Elapsed on thread-pool threads, not on the UI thread, so
        /// anything that touches a control must go through setConsoleText.
        /// </summary>
        private System.Timers.Timer timer1;
        private System.Timers.Timer timer2;
        private System.Timers.Timer timer3;
        /// <summary>
        /// Remote FileList Version captured by GetDownLoadComponent and written into the local list
        /// at the end of UpdateFile, so GetDownLoadComponent must run before UpdateFile in the same
        /// cycle.
        /// </summary>
        private string remoteVersion = string.Empty;
        /// <summary>
        /// Last text pushed to the text box; writeConsole compares against it so the control is
        /// rewritten only when the queued text changes.
        /// </summary>
        string consoleContent = string.Empty;

        log4net.ILog logger = log4net.LogManager.GetLogger(typeof(AutoUpdateForm));

        public AutoUpdateForm()
        {
            InitializeComponent();
            this.FormBorderStyle = FormBorderStyle.FixedSingle;

            logger.Info("自动更新程序启动......");

            logger.Info("自动更新目录： " + ConfigHelper.MainUpdatePath);
            logger.Info("主程序目录： " + ConfigHelper.MainProcessPath);
            logger.Info("配置文件路径： " + ConfigHelper.AutoUpdateConfigPath);
            logger.Info("更新服务器地址： " + ConfigHelper.DownloaderHttpUrl);
            logger.Info("本地版本文件路径： " + ConfigHelper.LocalConfigFilePath);
            logger.Info("远程版本文件路径： " + ConfigHelper.RemoteConfigFilePath);

            QueueHelper.AddConsoleEnqueue("自动更新程序启动,为保证系统正常更新至最新版本，请勿关闭......");
            //定时任务1，执行查询版本间隔，
            timer1 = new System.Timers.Timer();
            // Timer intervals are in milliseconds.
            timer1.Interval = Convert.ToDouble(ConfigHelper.TimerInterval1);
            timer1.Elapsed += new System.Timers.ElapsedEventHandler(this.checkUpdateVersion);
            timer1.Enabled = true; // 是否执行System.Timers.Timer.Elapsed事件；   
            //定时任务2，当发现有最新版本时启动，访问询问设置文件，是否可以关闭主进程并复制最新的组件
            timer2 = new System.Timers.Timer();
            timer2.Interval = Convert.ToDouble(ConfigHelper.TimerInterval2);
            timer2.Elapsed += new System.Timers.ElapsedEventHandler(this.waitForUpdate);
            // Timer2 starts disabled and only checkUpdateVersion turns it on after a version
            // mismatch; from then on the two timers are toggled so that only one of them is
            // enabled at a time.
            timer2.Enabled = false;

            //用于输出日志信息到界面
            timer3 = new System.Timers.Timer();
            timer3.Interval = Convert.ToDouble(ConfigHelper.TimerInterval3);
            timer3.Elapsed += new System.Timers.ElapsedEventHandler(this.writeConsole);
            timer3.Enabled = true;

            // The form starts hidden in the tray: minimized and kept off the taskbar until the
            // tray icon or its Show menu item restores it.
            this.WindowState = FormWindowState.Minimized;//窗口状态
            this.notifyIcon.Visible = true;//通知栏图标是否可见
            this.ShowInTaskbar = false;//是否在任务栏显示
            // Set again once shown, for runtimes (Mono) that drop a state given before the window exists.
            this.Shown += (s, e) => this.BeginInvoke(new Action(() => this.WindowState = FormWindowState.Minimized));

        }

        /// <summary>
        /// 检查服务器文件版本，如果需要更新，判断主程序是否已在更新状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void checkUpdateVersion(object sender, System.Timers.ElapsedEventArgs e)
        {
            logger.Info("【定时任务1开始】,当前时间 " + e.SignalTime.Hour + ":" + e.SignalTime.Minute + ":" + e.SignalTime.Second);
            QueueHelper.AddConsoleEnqueue("【定时查看是否有最新版本】");
            // A missing local list is replaced by an empty FileList with no Version attribute, so
            // CheckMainFileVersion returns 0 unless loading fails, and every remote FileItem is
            // then treated as new.
            if (!File.Exists(ConfigHelper.LocalConfigFilePath))
            {
                logger.Info("原配置文件不存在，预生成一个配置文件,文件路径：" + ConfigHelper.LocalConfigFilePath);
                QueueHelper.AddConsoleEnqueue("原配置文件不存在，预生成一个配置文件,文件路径：" + ConfigHelper.LocalConfigFilePath);
                XmlHelper.SaveXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?><FileList></FileList>", ConfigHelper.LocalConfigFilePath);
            }

            logger.Info("开始比对版本信息");
            QueueHelper.AddConsoleEnqueue("开始比对版本信息");
            // Result codes: 1 means the versions are equal, 0 means they differ or either Version
            // attribute is missing, and 2 means loading or parsing failed. Codes 1 and 2 leave
            // timer1 running, so the check simply repeats on the next tick.
            Int32 resultCode = CheckMainFileVersion(ConfigHelper.RemoteConfigFilePath, ConfigHelper.LocalConfigFilePath);
            if (resultCode == 1)
            {
                logger.Info("比对主版本信息完成：主版本一致，无需更新");
                QueueHelper.AddConsoleEnqueue("比对主版本信息完成：主版本一致，无需更新");
            }
            else if (resultCode == 0)//主版本信息不一致（并不详细比较），开始读取remote的version.xml，解析该xml文件，仅将变动的文件放至队列中
            {
                logger.Info("版本信息对比不一致，设置自动更新flag为1，停止定时任务1，启动定时任务2");
                QueueHelper.AddConsoleEnqueue("比对主版本信息完成：主版本不一致，请求更新");
                // Flag 1 asks the main program to stop its work. This class never moves the flag
                // from 1 to 2 itself, so timer2 keeps polling until the flag file is changed to 2.
                setAutoUpdateValue(Convert.ToString(1));
                //暂停Timer
                timer1.Enabled = false;
                //启动定时任务2
                timer2.Enabled = true;
            }
            else if (resultCode == 2)
            {
                logger.Info("对比主版本信息失败" );
                QueueHelper.AddConsoleEnqueue("对比主版本信息失败：详情请查询日志");
            }
        }

        /// <summary>
        /// 检查是否可以更新，如果可以更新，则暂停程序，替换文件，重启程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void waitForUpdate(object sender, System.Timers.ElapsedEventArgs e)
        {
            logger.Info("【定时任务2开始】,当前时间 " + e.SignalTime.Hour + ":" + e.SignalTime.Minute + ":" + e.SignalTime.Second);
            QueueHelper.AddConsoleEnqueue("【准备更新，请求后台服务暂停】");

            // The flag is compared as a string; any value other than "0" to "3" matches no branch,
            // so the tick only logs.
            string str = getAutoUpdateValue();
            if (str == "0")//主程序已停止更新
            {
                logger.Info("更新状态为{0}，结束定时任务2，启动定时任务1");
                QueueHelper.AddConsoleEnqueue("更新状态为{0}，无需更新");
                timer2.Enabled = false;
                // Flag 0 while waiting means the update was called off or has already finished, so
                // control goes back to version polling.
                timer1.Enabled = true;
            }
            else if (str == "1")//主程序申请结束更新
            {
                logger.Info("更新状态为{1}，正在等待主程序结束轮循... ...");
                QueueHelper.AddConsoleEnqueue("更新状态为{1},等待主程序暂停服务");
            }
            else if (str == "2")//主程序结束更新，等待升级
            {
                logger.Info("更新状态为{2}，开始启动程序更新，关闭正在运行的程序");
                QueueHelper.AddConsoleEnqueue("更新状态为{2}，开始启动程序更新，关闭正在运行的程序");
                // Writing 3 before the slow close, download and replace work means a timer2 tick
                // that fires in the meantime reads 3 and only logs, instead of starting a second
                // update.
                setAutoUpdateValue(Convert.ToString(3));
                //在更新主程序之前，需要先确认服务已经关掉，即确认结束进程
                if (WindowsFormHelper.ColseWindowsForm(ConfigHelper.WindowsProcessName) == true)
                {
                    //查询服务器返回的xml文件，获取是要更新的文件集合
                    List<ComponentVersionEntity> list = GetDownLoadComponent(ConfigHelper.RemoteConfigFilePath, ConfigHelper.LocalConfigFilePath);
                    logger.Info("本版本需要更新的组件共{" + (list == null ? 0 : list.Count) + "}个");
                    QueueHelper.AddConsoleEnqueue("本版本需要更新的组件共{" + (list == null ? 0 : list.Count) + "}个");
                    // A null list means GetDownLoadComponent hit an exception. The flag is reset
                    // to 0 and the program restarted without touching any files. Timer2 stays
                    // enabled, so its next tick reads 0 and hands control back to timer1.
                    if (list == null)
                    {
                        logger.Error("list为空,获取要更新的文件列表失败");
                        QueueHelper.AddConsoleEnqueue("获取要更新的文件列表失败");
                        setAutoUpdateValue(Convert.ToString(0));
                        WindowsFormHelper.RunWindowsForm(ConfigHelper.WindowsProcessName);
                    }
                    else
                    {
                        //循环开始下载，并替换主程序文件（无变动组件时只记录新版本）
                        if (UpdateFile(list))
                        {
                            logger.Info("更新完成");
                            QueueHelper.AddConsoleEnqueue("更新完成");
                            // On success the flag returns to 0 and the local list now carries the
                            // remote Version, so the next timer1 check reports equal versions and
                            // does nothing.
                            setAutoUpdateValue(Convert.ToString(0));

                            //启动服务
                            WindowsFormHelper.RunWindowsForm(ConfigHelper.WindowsProcessName);
                            //停止定时任务2
                            timer2.Enabled = false;
                            //启动定时任务1
                            timer1.Enabled = true;
                        }
                        else
                        {
                            logger.Info("更新失败");
                            QueueHelper.AddConsoleEnqueue("更新失败");
                            // A failed update still resets the flag to 0 and restarts the program.
                            // The local list keeps the old main Version, so timer1, re-enabled by
                            // the next timer2 tick, finds the mismatch again and retries the whole
                            // cycle.
                            setAutoUpdateValue(Convert.ToString(0));
                            WindowsFormHelper.RunWindowsForm(ConfigHelper.WindowsProcessName);
                        }
                    }
                }
                else {
                    // If the main program could not be closed, the flag goes back from 3 to 2 so
                    // the next timer2 tick attempts the close again.
                    setAutoUpdateValue(Convert.ToString(2));
                }
            }
            else if (str == "3")//正在更新
            {
                logger.Info("更新状态为{3}，正在升级中... ...");
                QueueHelper.AddConsoleEnqueue("更新状态为{3}，正在升级中... ...");
            }
        }

        /// <summary>
        /// 比较版本信息
        /// </summary>
        /// <param name="strRemoteXmlUrl">服务器文件的地址</param>
        /// <param name="strLocalXmlPath">本地文件地址</param>
        /// <returns></returns>
        private Int32 CheckMainFileVersion(string strRemoteXmlUrl, string strLocalXmlPath)
        {
            logger.Info("比较主版本开始：组装xml文件对象，远程地址：" + strRemoteXmlUrl + "；本地地址：" + strLocalXmlPath);
            // Starts at 0, so when either document lacks a Version attribute, or the two values
            // differ, the caller sees "needs update". Example: remote "1.3" and local "1.2" give
            // 0, and both "1.3" give 1. The comparison is exact string equality, not numeric, so
            // "1.3" and "1.30" count as different.
            Int32 retVal = 0;
            try
            {
                XmlDocument xmlDocserver = XmlHelper.LoadRemoteXml(strRemoteXmlUrl);
                XmlDocument xmlDoclocal = XmlHelper.LoadXml(strLocalXmlPath);

                // SelectSingleNode returns null when there is no FileList root, and dereferencing
                // it throws; the catch turns that into code 2.
                XmlAttribute remoteXmlNodeAttr = xmlDocserver.SelectSingleNode("FileList").Attributes["Version"];
                XmlAttribute localXmlNodeAttr = xmlDoclocal.SelectSingleNode("FileList").Attributes["Version"];
                logger.Info("最新主版本号为：" + (remoteXmlNodeAttr == null ? "" : remoteXmlNodeAttr.Value) + " ;本地主版本号为：" + (localXmlNodeAttr == null ? "" : localXmlNodeAttr.Value));
                QueueHelper.AddConsoleEnqueue("最新主版本号为：" + (remoteXmlNodeAttr == null ? "" : remoteXmlNodeAttr.Value) + " ;本地主版本号为：" + (localXmlNodeAttr == null ? "" : localXmlNodeAttr.Value));
                if (remoteXmlNodeAttr != null && localXmlNodeAttr != null && remoteXmlNodeAttr.Value.Equals(localXmlNodeAttr.Value))
                {
                    retVal = 1;
                }
            }
            catch (Exception ex)
            {
                retVal = 2;
                logger.Error("比较版本信息出错：" + ex.Message + ex.StackTrace);
                QueueHelper.AddConsoleEnqueue("比较版本信息出错:" + ex.Message);
            }
            return retVal;

        }

        /// <summary>
        /// 获取要更新的文件信息
        /// </summary>
        /// <param name="strRemoteXmlUrl">服务器文件的地址</param>
        /// <param name="strLocalXmlPath">本地文件地址</param>
        /// <returns></returns>
        private List<ComponentVersionEntity> GetDownLoadComponent(string strRemoteXmlUrl, string strLocalXmlPath)
        {
            // Returns null on any failure, and otherwise a list, possibly empty, of only the
            // entries that differ from the local list. Entries present locally but absent remotely
            // are not returned, so removed components are left in place.
            List<ComponentVersionEntity> list = null;
            try
            {
                logger.Info("比较文件开始：组装xml文件对象，远程地址：" + strRemoteXmlUrl + "；本地地址：" + strLocalXmlPath);
                logger.Info("查询节点开始");
                QueueHelper.AddConsoleEnqueue("查询节点开始");
                XmlDocument xmlDocserver = XmlHelper.LoadRemoteXml(strRemoteXmlUrl);
                XmlDocument xmlDoclocal = XmlHelper.LoadXml(strLocalXmlPath);
                // remoteVersion is stored here for UpdateFile. A remote FileList without a Version
                // attribute throws at this line, so the whole method returns null.
                remoteVersion = xmlDocserver.SelectSingleNode("FileList").Attributes["Version"].Value;
                XmlNodeList nodeList = xmlDocserver.SelectNodes("FileList/FileItem");
                list = new List<ComponentVersionEntity>();
                logger.Info("节点总数" + nodeList.Count);
                int i = 1;
                foreach (XmlNode xn in nodeList)
                {
                    logger.Info("开始检查第" + i + "个节点");
                    // Entries are matched by their Name attribute, and the first local FileItem
                    // with that Name is the one compared.
                    XmlNode localxn = xmlDoclocal.SelectSingleNode("FileList/FileItem[@Name='" + xn.Attributes["Name"].InnerText + "']");
                    if (localxn != null)//本地配置文件存在该节点
                    {
                        logger.Info("查到本地配置文件中存在节点{" + xn.Attributes["Name"].InnerText + "}，开始判断版本");
                        logger.Info("最新版本：" + xn.SelectSingleNode("Version").InnerText + " ；本地版本是：" + localxn.SelectSingleNode("Version").InnerText);
                        // Version text is compared as an exact string, so any difference,
                        // including a lower remote value, marks the file MODIFY. Example: local
                        // "3" and remote "2" still produce MODIFY.
                        if (!xn.SelectSingleNode("Version").InnerText.Equals(localxn.SelectSingleNode("Version").InnerText))
                        {
                            logger.Info("存在新版本，保存该节点:");
                            list.Add(new ComponentVersionEntity()
                            {
                                ModifyMark = EnumModifyMark.MODIFY,
                                FileNoteMess = xn,
                                DirPath = xn.SelectSingleNode("ChildDir").InnerText,
                            });
                        }
                        else
                        {
                            logger.Info("不在新版本");
                        }
                    }
                    else//节点不存在
                    {
                        logger.Info("该节点在本地配置中不存在，保存该节点");
                        // FileItems with no local counterpart become ADD entries. A remote
                        // FileItem missing Name or ChildDir throws, and the result becomes null.
                        list.Add(new ComponentVersionEntity()
                        {
                            ModifyMark = EnumModifyMark.ADD,
                            FileNoteMess = xn,
                            DirPath = xn.SelectSingleNode("ChildDir").InnerText
                        });
                    }
                    i++;
                }
                logger.Info("查询节点结束");
                QueueHelper.AddConsoleEnqueue("查询节点结束");
            }
            catch (Exception ex)
            {
                list = null;
                logger.Error("获取文件列表信息出错：" + ex.Message + ex.StackTrace);
                QueueHelper.AddConsoleEnqueue("获取文件列表信息出错:" + ex.Message);
            }
            return list;
        }

        /// <summary>
        /// 根据传入的要更新的文件信息循环下载并更新文件
        /// </summary>
        /// <param name="listComponent">要更新的文件组合 </param>
        /// <returns></returns>
        private bool UpdateFile(List<ComponentVersionEntity> listComponent)
        {
            // A null list skips everything and returns true. An empty list downloads nothing but
            // still waits for the program to stop and records the remote Version.
            bool tag = true;
            if (listComponent != null)
            {
                try
                {
                    // The local list is loaded once and edited in memory across both loops, and it
                    // is saved after each file.
                    XmlDocument xmlDoclocal = XmlHelper.LoadXml(ConfigHelper.LocalConfigFilePath);
                    //开始逐个下载文件
                    string tempfolder = ConfigHelper.MainUpdatePath + "\\temp";//临时文件夹地址
                    // Leftovers from an earlier run are cleared so that only this cycle's
                    // downloads are copied. A failure later on leaves the temp folder behind, and
                    // this deletion clears it on the next attempt.
                    if (System.IO.Directory.Exists(tempfolder))
                    {
                        System.IO.Directory.Delete(tempfolder, true);
                    }
                    int i = 1;
                    foreach (ComponentVersionEntity newfileinfo in listComponent)
                    {
                        string strFileName = newfileinfo.FileNoteMess.SelectSingleNode("FileName").InnerText;
                        logger.Info("开始下载第" + i + "个组件,文件名:" + strFileName + "，修改标志:" + newfileinfo.ModifyMark);
                        QueueHelper.AddConsoleEnqueue("开始下载第" + i + "个组件,文件名:" + strFileName + "，修改标志:" + newfileinfo.ModifyMark);
                        // DirPath is put in front of the file name with no separator, so it must
                        // be empty or end with a backslash; MainProcessPath is concatenated the
                        // same way. Example: DirPath "lib\" and FileName "a.dll" give the folder
                        // tempfolder\lib, the local file tempfolder\lib\a.dll, the target
                        // MainProcessPath + "lib\a.dll" and the URL DownloaderHttpUrl +
                        // "/lib\a.dll". With an empty DirPath, TrimEnd leaves just the temp
                        // folder.
                        string path = (tempfolder + "\\" + newfileinfo.DirPath).TrimEnd('\\');
                        string fileUrl = ConfigHelper.DownloaderHttpUrl + "/" + newfileinfo.DirPath + strFileName;
                        string localFilePath = path + "\\" + strFileName;
                        string targetFilePath = ConfigHelper.MainProcessPath + newfileinfo.DirPath + strFileName;
                        // Both resolved paths must stay inside their base folder. A DirPath or
                        // FileName containing ..\ that climbs out throws here, and the catch turns
                        // that into a false result before any program file has been replaced.
                        if (!IsPathInFolder(tempfolder, localFilePath) || !IsPathInFolder(ConfigHelper.MainProcessPath, targetFilePath))
                        {
                            throw new InvalidOperationException("组件路径超出程序目录范围：" + newfileinfo.DirPath + strFileName);
                        }
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }
                        logger.Info("远程文件路径：" + fileUrl);
                        logger.Info("本地文件路径：" + localFilePath);
                        QueueHelper.AddConsoleEnqueue("下载地址：" + fileUrl);
                        QueueHelper.AddConsoleEnqueue("本地路径：" + localFilePath);

                        // Every file is downloaded before any program file is touched, so an
                        // exception during downloading leaves the installed program unchanged.
                        DownloadFileHelper.DownloadFile(fileUrl, localFilePath);
                        i++;
                    }

                    //判断服务是否已经关闭，增加了服务的稳定性
                    bool flag = false;
                    // Loops with no upper bound, one second per pass. On each pass where
                    // CheckWindowsFormStatus still reports the process, it calls ColseWindowsForm
                    // again. It continues only once no process is reported, so replacement does
                    // not start while the process is running.
                    while (flag == false)
                    {
                        System.Threading.Thread.Sleep(1000);
                        if (WindowsFormHelper.CheckWindowsFormStatus(ConfigHelper.WindowsProcessName))
                        {
                            Bridaza.Transmit.AutoUpdate.Uitls.WindowsFormHelper.ColseWindowsForm(ConfigHelper.WindowsProcessName);
                        }
                        else {
                            flag = true;
                        }
                    }

                    QueueHelper.AddConsoleEnqueue("文件下载完成，替换文件开始");
                    logger.Info("文件下载完成，替换文件开始");
                    i = 1;//重新记数
                    // This second pass copies from the temp folder over the program folder and
                    // updates the in-memory local list entry by entry.
                    foreach (ComponentVersionEntity newfileinfo in listComponent)
                    {
                        string strFileName = newfileinfo.FileNoteMess.SelectSingleNode("FileName").InnerText;
                        string strChildDir = newfileinfo.FileNoteMess.SelectSingleNode("ChildDir").InnerText;
                        string tempfilepath = tempfolder + "\\" + newfileinfo.DirPath + strFileName;
                        string oldfilepath = ConfigHelper.MainProcessPath + newfileinfo.DirPath + strFileName;
                        logger.Info("开始替换文件：" + strFileName);
                        logger.Info("本地目标地址：" + oldfilepath);
                        logger.Info("本地原始地址：" + tempfilepath);
                        QueueHelper.AddConsoleEnqueue("开始替换文件：" + strFileName);
                        FileInfo newfile = new FileInfo(tempfilepath);
                        FileInfo oldfile = new FileInfo(oldfilepath);
                        // A file missing from the temp folder is not copied, but its list entry is
                        // still added or updated below.
                        if (newfile.Exists)
                        {
                            if (oldfile.Exists)
                            {
                                // Read-only must be cleared first because deleting a read-only
                                // file throws on Windows.
                                if (oldfile.IsReadOnly)
                                {
                                    oldfile.IsReadOnly = false;
                                }
                                oldfile.Delete();
                            }
                            else
                            {
                                // A new file may belong in a ChildDir that does not yet exist in
                                // the program folder, so that folder is created before the copy.
                                if (oldfile.Directory.Exists == false)
                                {
                                    oldfile.Directory.Create();
                                }
                            }
                            File.Copy(tempfilepath, oldfilepath, true);
                        }
                        // ADD imports the whole remote FileItem, including its Version, into the
                        // local document. ImportNode is required because the node belongs to the
                        // remote XmlDocument.
                        if (newfileinfo.ModifyMark == EnumModifyMark.ADD)//新增文件节点
                        {
                            //修改配置文件
                            logger.Info(ConfigHelper.LocalConfigFilePath + ":开始插入节点");
                            xmlDoclocal.SelectSingleNode("FileList").AppendChild(xmlDoclocal.ImportNode(newfileinfo.FileNoteMess, true));
                        }
                        else if (newfileinfo.ModifyMark == EnumModifyMark.MODIFY)//修改文件节点
                        {
                            logger.Info(ConfigHelper.LocalConfigFilePath + ":开始修改节点");
                            // MODIFY updates only the Version text of the existing local entry;
                            // other child elements such as ChildDir keep their local values.
                            xmlDoclocal.SelectSingleNode("FileList/FileItem[@Name='" + newfileinfo.FileNoteMess.Attributes["Name"].InnerText + "']")
                                .SelectSingleNode("Version").InnerText = newfileinfo.FileNoteMess.SelectSingleNode("Version").InnerText;
                        }

                        logger.Info("开始保存文件");
                        // Saving after every file keeps the local list in step with the files
                        // already replaced. If a later file fails, the next cycle lists only the
                        // ones that still differ.
                        xmlDoclocal.Save(ConfigHelper.LocalConfigFilePath);
                        i++;
                    }
                    //更新主配置文件版本户
                    XmlAttribute localVersionAttr = xmlDoclocal.SelectSingleNode("FileList").Attributes["Version"];
                    // The main Version is written only after every file has been handled, so the
                    // local list reports the new version only when the whole update succeeded. A
                    // freshly generated list has no such attribute, which is why the create branch
                    // exists.
                    if (localVersionAttr != null)
                    {
                        localVersionAttr.Value = remoteVersion;
                        xmlDoclocal.Save(ConfigHelper.LocalConfigFilePath);
                    }
                    else
                    {
                        XmlAttribute vAttr = xmlDoclocal.CreateAttribute("Version");
                        vAttr.Value = remoteVersion;
                        xmlDoclocal.SelectSingleNode("FileList").Attributes.Append(vAttr);
                        xmlDoclocal.Save(ConfigHelper.LocalConfigFilePath);
                    }

                    // The temp folder is removed only on success.
                    if (System.IO.Directory.Exists(tempfolder))
                    {
                        System.IO.Directory.Delete(tempfolder, true);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in either loop lands here. Files already replaced stay
                    // replaced and their entries stay saved, but the main Version keeps its old
                    // value.
                    tag = false;
                    logger.Error("文件下载(替换)失败：[" + ex.Message + "]：" + ex.StackTrace);
                    QueueHelper.AddConsoleEnqueue("文件下载(替换)失败：[" + ex.Message + "]");
                }

            }
            return tag;
        }


        /// <summary>
        /// 判断文件路径是否位于指定目录之内
        /// </summary>
        private static bool IsPathInFolder(string baseFolder, string filePath)
        {
            // A null or empty base folder resolves to the current working directory. A trailing
            // separator is enforced so that a sibling folder sharing the prefix does not pass. For
            // example, with root C:\app, the file C:\app2\x.dll is compared against C:\app\ and
            // fails. GetFullPath collapses .. segments first, and the comparison ignores case.
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(filePath);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 写自动更新节点信息
        /// </summary>
        /// <param name="value"></param>
        private void setAutoUpdateValue(string value)
        {
            // Rewrites the UpdateFlag Appsetting in the auto-update config and saves at once, so
            // the new value is visible to anything else that reads that file.
            XmlDocument xmlDoc = XmlHelper.LoadXml(ConfigHelper.AutoUpdateConfigPath);
            //查找name="UpdateFlag"的节点
            XmlNode xn = xmlDoc.SelectSingleNode("configuration/Appsettings/Appsetting[@name='UpdateFlag']");
            xn.InnerText = value;
            //保存上面的修改
            xmlDoc.Save(ConfigHelper.AutoUpdateConfigPath);
        }

        /// <summary>
        /// 获取自动更新节点信息
        /// </summary>
        /// <returns></returns>
        private string getAutoUpdateValue()
        {
            // Reads the same UpdateFlag value, from the same file, that setAutoUpdateValue writes.
            return ConfigHelper.GetValueByKey("UpdateFlag", "Appsetting", ConfigHelper.AutoUpdateConfigPath);
        }

        /// <summary>
        /// 鼠标双击托盘图标显示窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Restores the form only from the minimized state and puts it back on the taskbar; the
            // Show menu item does the same.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.Show();
                this.WindowState = FormWindowState.Normal;
                this.notifyIcon.Visible = true;//通知栏图标是否可见
                this.ShowInTaskbar = true;//是否在任务栏显示
            }
        }

        /// <summary>
        /// 最小化到托盘窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AutoUpdateForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is always cancelled, so the window's close button only sends the form back
            // to the tray, and the timers keep running.
            e.Cancel = true;
            this.WindowState = FormWindowState.Minimized;
            this.notifyIcon.Visible = true;//通知栏图标是否可见
            this.ShowInTaskbar = false;
        }

        /// <summary>
        /// 菜单显示前端界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.Show();
                this.WindowState = FormWindowState.Normal;
                this.notifyIcon.Visible = true;//通知栏图标是否可见
                this.ShowInTaskbar = true;//是否在任务栏显示
            }
        }

        /// <summary>
        /// 菜单退出功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Exit asks for confirmation and does nothing on Cancel.
            if (System.Windows.Forms.MessageBox.Show("是否确认退出程序？", "退出", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.OK)
            {
                this.Dispose();
                this.Close();
            }
        }

        /// <summary>
        /// 用于改变操作界面里的显示内容
        /// </summary>
        /// <param name="text"></param>
        delegate void SetTextCallBack(string text);
        /// <summary>
        /// Called from timer3's thread-pool thread, so it re-invokes itself on the UI thread
        /// through Invoke and sets the text only there. Invoke blocks the timer thread until the UI
        /// thread has applied the text.
        /// </summary>
        private void setConsoleText(string text)
        {
            //判断调用控件的线程和创建控件的线程是否是不同的线程
            //如果是不同的线程则为True，相同则为False
            if (this.console.InvokeRequired)
            {
                SetTextCallBack callBack = new SetTextCallBack(this.setConsoleText);
                this.Invoke(callBack, new object[] { text });
            }
            else
            {
                // The whole text is replaced, then the caret is moved to the end so the newest
                // queued lines scroll into view.
                this.console.Text = text;
                this.console.ScrollToCaret();
                this.console.Focus();
                this.console.Select(this.console.TextLength, 0);
                this.console.ScrollToCaret();
            }
        }

        private void writeConsole(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Only a changed string is pushed to the control, which avoids a UI-thread invoke and
            // a redraw on every tick.
            string conlog = QueueHelper.GetConsoleQueueStr();
            if (!consoleContent.Equals(conlog))
            {
                consoleContent = conlog;
                setConsoleText(conlog);
            }
        }

        private void AutoUpdateForm_Load(object sender, EventArgs e)
        { }
    }
}
