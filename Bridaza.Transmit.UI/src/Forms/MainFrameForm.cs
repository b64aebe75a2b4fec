/*
 * Hosts one embedded child form at a time in the right-hand panel of the main window and collects
 * the status messages that the window, its business object and each child form raise. At load it
 * shows the environment, sets the log path and starts the transfer monitors, then opens either the
 * transfer monitor or the user settings view. Which view that is depends on the command-line
 * arguments or the auto-run task setting. Every message goes into a shared static buffer, is
 * copied to the log view when that view is showing, and is flushed to dated log files in batches
 * and again on close. Closing the window stops any running transfer monitors first.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Deployment.Application;
using Bridaza.Transmit.Model;
using log4net;
using Bridaza.Transmit.Utils;
using Bridaza.Transmit.Configuration;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.Runtime.CompilerServices;
using Bridaza.Transmit.UI.Forms.ConfigForms;
using Bridaza.Transmit.UI.Properties;
using Bridaza.Transmit.UI.TestForm;
using Bridaza.Transmit.Business;

namespace Bridaza.Transmit.UI.Forms
{
    public partial class MainFrameForm : BaseForm
    {
        private static ILog log = LogManager.GetLogger(typeof(MainFrameForm));

        public string logFilePath = "d:\\message_home\\logs\\";
        /// <summary>
        /// Shared buffer of every message since the last flush; all reads and writes of its
        /// contents go through lockobj, because messages can arrive from other threads.
        /// </summary>
        public static List<LogMessageEntity> logMessagelist = new List<LogMessageEntity>();
        /// <summary>
        /// Batch size for automatic flushes; see the threshold check in f_MessageProducted.
        /// </summary>
        public static int ROWS_OF_AUTO_FILE_LOG = 5000;
        private static object lockobj = new object();
        public static String ClientVersion;

        private int clickDemoCount = 0;
        /// <summary>
        /// Starts an hour in the past so the first click on label2 always opens a new one-minute
        /// counting window.
        /// </summary>
        private DateTime lastClickTime = DateTime.Now.AddHours(-1);

        /// <summary>
        /// Name of the embedded child form currently shown; it is also set as that form's Name so
        /// Controls.Find and RemoveByKey can locate it.
        /// </summary>
        public string CurrentFormName = "";
        public List<string> commandArgs = new List<string>();

        public MainFrameForm(string[] args)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            InitializeComponent();

            if (args != null && args.Length > 0)
            {
                this.commandArgs.AddRange(args);
            }

            try
            {
                // A missing ClickOnce deployment makes GetDeploymentVersion throw, and
                // ClientVersion is then left empty.
                if (EnvironmentConfig.enviroment == "prod")
                    ClientVersion = "v" + GetDeploymentVersion();
                else
                    ClientVersion = EnvironmentConfig.enviroment + " - v" + GetDeploymentVersion();

            }
            catch (Exception)
            {
                ClientVersion = "";
            }



        }

        /// <summary>
        /// Kept apart so that a runtime without ClickOnce fails when this method is compiled,
        /// inside the caller's try, rather than when the constructor is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetDeploymentVersion()
        {
            return ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString();
        }

        private void MainFrameForm_Load(object sender, EventArgs e)
        {

            MainFrameBiz mainFramebiz = new MainFrameBiz();
            // Appends the version worked out in the constructor to the designer title.
            this.Text = string.Format("{0} {1}", this.Text, MainFrameForm.ClientVersion);

            if (EnvironmentConfig.enviroment == "prod")
            {
                f_MessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.Smart, "当前为生产环境配置"));
                lblEnviroment.Text = "";
            }
            else if (EnvironmentConfig.enviroment == "test")
            {
                f_MessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.Smart, "当前为测试环境配置"));
                lblEnviroment.Text = " - 测试环境";
            }
            else if (EnvironmentConfig.enviroment == "dev")
            {
                f_MessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.Smart, "当前为开发环境配置"));
                lblEnviroment.Text = " - 开发环境";
            }
            else
            {
                f_MessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.Warn, "未知环境配置"));
                lblEnviroment.Text = " - 未知环境配置";
            }

            //设置日志路径
            string localPath = ConfigureHelper.GetCutomLogPathSetting();
            this.logFilePath = localPath;
            // Writes the path just read back through the helper, which keeps this form's
            // logFilePath and the stored setting the same.
            ConfigureHelper.ChangeCustomLogPathSetting(localPath);


            //设置监听消息

            mainFramebiz.MessageProducted += new EventHandler<MessageProductedEventArgs>(f_MessageProducted);


            //初始化各配置项传输监控
            mainFramebiz.initSystemTransferMonitors();

            // Auto-run tasks apply only when no command-line arguments were given; explicit
            // arguments always take precedence.
            if (this.commandArgs == null || this.commandArgs.Count == 0)
            {
                string autoConfigs = ConfigureHelper.GetSettingValue("/Settings/AutoRunTasks");
                if (autoConfigs != null && autoConfigs != string.Empty)
                {
                    // Entries are split on commas only, so each must match a ShowName exactly,
                    // with no surrounding spaces.
                    List<string> autoNamesList = new List<string>(autoConfigs.Split(','));
                    List<string> arguments = new List<string>();

                    Dictionary<ConfigNames, Object> config = ConfigHelper.getConfig();
                    if (config != null)
                    {
                        List<MessageInfo> messageInfoList = (List<MessageInfo>)config[ConfigNames.LIST_MESSAGE_TYPE_INFO];
                        foreach (MessageInfo mi in messageInfoList)
                        {
                            if (mi.isUsed && mi.isUserEnabled)
                            {
                                // Only message types that are both in use and enabled by the user
                                // can auto-start. Each selected type queues both its upload and
                                // its download task.
                                if (autoNamesList.Contains(mi.ShowName))
                                {
                                    f_MessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.Smart, "自启动【" + mi.ShowName + "】传输任务..."));

                                    arguments.Add(mi.sysId + "_u");
                                    arguments.Add(mi.sysId + "_d");
                                }
                            }
                        }

                        if (arguments.Count > 0)
                        {
                            // Builds the same "-s" pair a command line would carry. For example,
                            // auto-run "A,B" with sysIds 3 and 7 gives "-s" followed by
                            // "3_u|3_d|7_u|7_d".
                            this.commandArgs.Add("-s");
                            this.commandArgs.Add(string.Join("|", arguments.ToArray()));

                            f_MessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.Smart, "启动参数:" + string.Join("|", arguments.ToArray())));
                        }
                    }
                }
            }

            if (this.commandArgs != null && this.commandArgs.Count > 0)
            {
                if (this.commandArgs.Contains("-s"))
                {
                    int i = this.commandArgs.IndexOf("-s");
                    // "-s" needs a following value. If the arguments lack it, or contain no "-s"
                    // at all, no child form is opened here.
                    if (i + 1 < this.commandArgs.Count)
                    {
                        string names = this.commandArgs[i + 1];
                        // Both entries are removed before switching forms, so commandArgs is left
                        // without the start request.
                        this.commandArgs.Remove("-s");
                        this.commandArgs.Remove(names);

                        ChangeSubForm("TRANSFER_MONITOR_FORM", names);
                    }
                }

            }
            else
            {
                ChangeSubForm("USER_SETTING_FORM", "");
            }


            MainFrameBiz.StartConfigUpdateTask();

            refreshButtonStatus();
        }

        #region 切换窗体点击事件

        private void SubFormButton_Click(object sender, EventArgs e)
        {
            // Each navigation button's Tag holds the form key that ChangeSubForm switches on.
            string FormName = (string)((Button)sender).Tag;
            ChangeSubForm(FormName, "");
        }
        private void ChangeSubForm(string formName, string startArg)
        {
            // Clicking the button of the form already on screen does nothing, so the open form
            // keeps its state.
            if (formName == CurrentFormName)
                return;//窗口未改变

            log.Info("切换窗体。");

            // An unrecognised key falls through to this plain BaseForm, which is then embedded
            // like any other.
            BaseForm preForm = new BaseForm();
            switch (formName)
            {
                case "USER_SETTING_FORM":
                    preForm = new PersonalSettingForm(startArg);
                    break;
                case "CHECK_CONFIG_ONCE_FORM":
                    preForm = new TestCheckStatusForm(startArg);
                    break;
                case "TRANSFER_MONITOR_FORM":
                    preForm = new TransferMonitorForm(startArg);
                    break;

                case "DEMOS_FORM":
                    preForm = new TestMenuForm(startArg);
                    break;
                case "DIRECTORY_SETTING_FORM":
                    preForm = new DirectorySetting();
                    break;
                case "LOG_MESSAGE_MONITOR_FORM":
                    preForm = new LogMonitorForm();
                    break;
                default:
                    break;
            }
            // Child forms report through the same message and parameter handlers as the main
            // window, so their messages reach the shared buffer and can change button visibility.
            preForm.MessageProducted += new EventHandler<MessageProductedEventArgs>(f_MessageProducted);
            preForm.ParamsChanged += new EventHandler<ParamsChangedEventArgs>(f_ParamsChanged);

            // Turns the form into a borderless child control that fills Panel2.
            preForm.TopLevel = false;
            preForm.Name = formName;
            preForm.Dock = DockStyle.Fill;
            preForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;

            if (!string.IsNullOrEmpty(CurrentFormName))
            {
                // Searches by the previous form's Name. It is closed and disposed, and the finally
                // block takes it out of Panel2 even if closing throws, so only one child form
                // stays in the panel.
                Control[] subControls = this.splitContainerContent.Panel2.Controls.Find(CurrentFormName, true);
                if (0 != subControls.Length)
                {
                    try
                    {
                        BaseForm subForm = (subControls[0]) as BaseForm;
                        subForm.Close();
                        subForm.Dispose();
                    }
                    catch (Exception ex)
                    {
                        f_MessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.Warn, "销毁窗口失败"));
                        log.Error(ex.StackTrace);
                    }
                    finally
                    {
                        this.splitContainerContent.Panel2.Controls.RemoveByKey(CurrentFormName);
                    }
                }
            }
            this.splitContainerContent.Panel2.Controls.Add(preForm);
            preForm.Show();

            // Updated only after the new form is shown, so the lookup above still finds the old
            // one.
            CurrentFormName = formName;

        }

        private void f_ParamsChanged(object sender, ParamsChangedEventArgs e)
        {
            refreshButtonStatus();

        }

        #endregion

        private void splitContainer2_Panel2_Resize(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(CurrentFormName))
            {
                Control[] subControls = this.splitContainerContent.Panel2.Controls.Find(CurrentFormName, true);
                if (0 != subControls.Length)
                {
                    // Takes the current child form out of Panel2 and adds it back, so the panel
                    // lays it out again at the new size.
                    Control subForm = subControls[0];
                    this.splitContainerContent.Panel2.Controls.RemoveByKey(CurrentFormName);
                    this.splitContainerContent.Panel2.Controls.Add(subForm);
                }
            }
        }
        /// <summary>
        /// 检查WINDOWS进程运行状态
        /// </summary>
        /// <returns>true or false</returns>
        public bool CheckWindowsFormStatus(string windowsProcessName)
        {
            Process[] runProcess = Process.GetProcesses();
            foreach (Process process in runProcess)
            {
                // ProcessName has no ".exe" extension, and the comparison here is exact and
                // case-sensitive.
                if (process.ProcessName.Equals(windowsProcessName))
                {
                    return true;
                }
            }
            return false;
        }

        //程序关闭时检测传输服务是否正在运行  
        private void MainFrameForm_FormClosing(object sender, FormClosingEventArgs e)
        {

            // Together with the 500 ms sleep below, this allows the monitors at most about 2.5
            // seconds to stop before shutdown goes on.
            int count = 5;
            TransferMonitorManageModel transferMonitorManageModel = TransferMonitorManageModel.GetSingletonInstance();
            if (transferMonitorManageModel.IsRunning)
            {
                // Cancel is the default button. Choosing it keeps the window open and leaves the
                // transfers running.
                if (DialogResult.Cancel == MessageBox.Show("服务正在运行，是否确定要退出？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                {
                    e.Cancel = true;
                    return;
                }
                // Asks both the download and the upload monitor of every system to stop, then
                // polls IsRunning until it turns false or the retries run out.
                foreach (string key in transferMonitorManageModel.CurrentSystemNameList)
                {
                    transferMonitorManageModel.GetTranserMonitor(key).DownloadTransferMonitor.TryStop();
                    transferMonitorManageModel.GetTranserMonitor(key).UploadTransferMonitor.TryStop();
                }

                for (int i = 0; i < count; i++)
                {
                    if (transferMonitorManageModel.IsRunning)
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // Flushes every buffered row, from row 1 to the current count. If the flush fails and
            // the user chooses OK, closing is cancelled so the messages can still be copied from
            // the log view.
            if (!this.storageLogToFile(1, MainFrameForm.logMessagelist.Count))
            {
                if (DialogResult.OK == MessageBox.Show("系统日志存档失败，是否点击“查看日志”进行手工复制保存？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
                {
                    e.Cancel = true;
                    return;
                }
            }

            log.Info(string.Format("关闭主程序：{0}", e.CloseReason));
        }
        private void label2_Click(object sender, EventArgs e)
        {
            string FormName = "USER_SETTING_FORM";

            // A click more than a minute after the first click of the current window starts a new
            // count at 1.
            if (lastClickTime.AddMinutes(1) < DateTime.Now)
            {
                this.clickDemoCount = 1;

                this.lastClickTime = DateTime.Now;

                this.mBtnDemos.Visible = false;

                ChangeSubForm(FormName, "");

            }
            else
            {
                this.clickDemoCount++;
                // Only the tenth click within the minute shows the Demos button. Every other
                // click, including any after the tenth, hides it again and switches to user
                // settings.
                if (this.clickDemoCount == 10)
                {
                    this.mBtnDemos.Visible = true;
                }
                else
                {
                    this.mBtnDemos.Visible = false;

                    ChangeSubForm(FormName, "");
                }

            }
        }

        private void f_MessageProducted(object sender, MessageProductedEventArgs e)
        {

            lock (lockobj)
            {
                MainFrameForm.logMessagelist.Add(e.MessageEntity);
            }
            // Only the first child of Panel2 is checked; ChangeSubForm keeps the current form as
            // the only one there.
            if (this.splitContainerContent.Panel2.Controls.Count > 0)
            {
                Control subForm = this.splitContainerContent.Panel2.Controls[0];

                if (subForm is LogMonitorForm)
                {
                    LogMonitorForm lf = subForm as LogMonitorForm;
                    // The log view gets a new entry built from the message, and it is added on its
                    // own background thread.
                    LogMessageEntity lme = new LogMessageEntity(e.MessageEntity.Level, e.MessageEntity.Content, e.datetime);

                    Thread th = new Thread(new ParameterizedThreadStart(lf.addMessage));
                    th.IsBackground = true;
                    th.Name = "LogMonitorForm_AddMessage";

                    th.Start(lme);
                }
            }
            // Flushes the oldest 5000 rows whenever the count is an exact multiple of 5000 from
            // 10000 up. At 10000, 10000/5000 is 2 and the remainder is 0, so rows 1 to 5000 are
            // written and 5000 remain. The next flush comes at 10000 again.
            if (MainFrameForm.logMessagelist.Count / MainFrameForm.ROWS_OF_AUTO_FILE_LOG > 1 && MainFrameForm.logMessagelist.Count % MainFrameForm.ROWS_OF_AUTO_FILE_LOG == 0)
            {
                this.storageLogToFile(1, MainFrameForm.ROWS_OF_AUTO_FILE_LOG);
            }
        }

        // One flush at a time, so two flushes never write the same rows and remove twice as many.
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool storageLogToFile(int beginRowNumber, int endRowNumber)
        {
            StringBuilder csvSB = new StringBuilder();

            // j counts the rows actually copied, which may be fewer than requested when the buffer
            // is shorter.
            int j = 0;
            lock (lockobj)
            {
                // beginRowNumber is 1-based. Every caller here passes 1, which is what lets the
                // later RemoveRange start at index 0.
                for (int i = beginRowNumber - 1; i < endRowNumber && i < MainFrameForm.logMessagelist.Count; i++, j++)
                {
                    csvSB.AppendLine(this.formatLog(MainFrameForm.logMessagelist[i]));
                }
            }

            //日志文件名称设置
            string sourceFileName = this.logFilePath.TrimEnd('\\') + "\\" + DateTime.Now.ToString("yyyyMMdd") + "\\";
            string fileName = string.Format("{0}\\syslog_{1}.log", sourceFileName, DateTime.Now.ToString("yyyyMMddHHmmssffff"));
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(fileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                }
                if (!File.Exists(fileName))
                {
                    File.Create(fileName).Close();
                }
                // Encoding.Default writes the text in the system's ANSI code page.
                using (StreamWriter sw = new StreamWriter(fileName, true, Encoding.Default))
                {
                    sw.Write(csvSB.ToString());
                    sw.Flush();
                    sw.Dispose();
                }

                //成功之后再清楚缓存的日志
                lock (lockobj)
                {
                    // Rows leave the buffer only after the write succeeded, so a failed flush
                    // keeps them for the next try.
                    MainFrameForm.logMessagelist.RemoveRange(0, j);
                }
            }
            catch (Exception ex)
            {
                LogMessageEntity lme = new LogMessageEntity(MessageLevelEnum.Warn, "保存日志失败：" + ex.Message, DateTime.Now);
                // The failure is itself reported as a message, which adds one row to the buffer.
                f_MessageProducted(this, new MessageProductedEventArgs(lme.Level, lme.Content));
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                return false;
            }

            return true;
        }

        private string formatLog(LogMessageEntity message)
        {
            string template = "{0} [{1}] - {2}";
            // Produces lines such as "2000-01-01 08:00:00.000 [Warn] - text", depending on how the
            // level prints.
            return string.Format(template, message.HappenTime.ToString("yyyy-MM-dd HH:mm:ss.fff"), message.Level, message.Content);
        }

        private void refreshButtonStatus()
        {
            Dictionary<ConfigNames, object> config = ConfigHelper.getConfig();
            // With no config loaded, the buttons stay as they are.
            if (config == null) return;

            // The message directory button appears only when the config allows custom directories.
            bool isCustomLogPath = (bool)config[ConfigNames.BOOL_ALLOW_CUSTOM_DIRECTORY];

            this.mBtnCustomDir.Visible = isCustomLogPath;

        }


        private void button1_Click(object sender, EventArgs e)
        {
            // Uses the same Tag switch as SubFormButton_Click; this button's Tag is the demos form
            // key.
            string FormName = (string)((Button)sender).Tag;
            ChangeSubForm(FormName, "");

        }

        private void splitContainerFrame_Panel1_Paint(object sender, PaintEventArgs e)
        {
        }

        private void splitContainerFrame_Panel1_Paint_1(object sender, PaintEventArgs e)
        {
        }
    }
}
