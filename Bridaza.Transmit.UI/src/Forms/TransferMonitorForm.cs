/*
 * Shows two rows per system, upload and download, each tagged with a task name, and keeps them
 * current with a one-second timer. Load builds the rows, selects the first, starts the tasks named
 * in startArg, then refreshes and starts the timer. Starting a task runs the send or receive
 * helper's core loop on a background thread with the monitor item as its argument, and records the
 * name in the shared MainFrameBiz.startParameters list under a lock. Stop removes the name again.
 * On each tick, when an update hand-over is requested, running tasks are asked to stop but stay
 * recorded, and then every row re-reads its monitor through FindTask on its Tag.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Bridaza.Transmit.Business;
using Bridaza.Transmit.Model;

namespace Bridaza.Transmit.UI.Forms
{
    /// <summary>
    /// The transfer monitor: one row per system and direction with its status, progress, counts
    /// and last message, and Start/Stop for the selected row. Tasks are named sysId_u (upload) and
    /// sysId_d (download); the tasks in startArg ("a_u|a_d") start when the page opens.
    /// </summary>
    public partial class TransferMonitorForm : BaseForm
    {
        /// <summary>
        /// Kept until Load, because the tasks it names are started there rather than in the
        /// constructor.
        /// </summary>
        private readonly string startArg;

        /// <summary>
        /// One instance serves both Load and every timer tick for the form's lifetime.
        /// </summary>
        private readonly TransferMonitorBiz transferMonitorBiz = new TransferMonitorBiz();

        public TransferMonitorForm(string startArg)
        {
            InitializeComponent();
            this.startArg = startArg;
        }

        private void TransferMonitorForm_Load(object sender, EventArgs e)
        {
            // Mono raises Load again when the page is hosted anew, so the rows are built afresh.
            lvTasks.Items.Clear();
            TransferMonitorManageModel model = transferMonitorBiz.GetMonitorManageInstance();
            foreach (string systemName in model.CurrentSystemNameList)
            {
                string title = model.GetTranserMonitor(systemName).SystemTitle;
                // Each Tag is the task name the row stands for; system "a" gets rows tagged "a_u"
                // and "a_d". The eight cells match the eight columns, and cells 2 to 7 stay blank
                // until RefreshRows fills them.
                lvTasks.Items.Add(new ListViewItem(new string[] { title, "上传", "", "", "", "", "", "" }) { Tag = systemName + "_u" });
                lvTasks.Items.Add(new ListViewItem(new string[] { title, "下载", "", "", "", "", "", "" }) { Tag = systemName + "_d" });
            }
            if (lvTasks.Items.Count > 0)
            {
                // Selecting the first row gives the Start/Stop buttons and the message pane a
                // target straight away.
                lvTasks.Items[0].Selected = true;
            }
            // Empty entries are dropped and each name is trimmed, so "a_u| a_d||" starts "a_u" and
            // "a_d"; a null startArg starts nothing.
            foreach (string taskName in (startArg ?? "").Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                StartTask(taskName.Trim());
            }
            // Refreshing here shows the statuses of the tasks just started without waiting for the
            // first tick.
            RefreshRows();
            refreshTimer.Start();
        }

        /// <summary>
        /// The monitor a task name stands for, or null when no system or direction matches.
        /// </summary>
        private static TransferMonitorItem FindTask(string taskName)
        {
            // Splitting at the last underscore lets system ids contain underscores: "my_sys_d"
            // gives system "my_sys" and suffix "_d", since Substring(i) keeps the underscore. A
            // name with no underscore yields null.
            int i = taskName.LastIndexOf('_');
            SystemTransferMonitorItem system = i < 0 ? null : TransferMonitorManageModel.GetSingletonInstance().GetTranserMonitor(taskName.Substring(0, i));
            if (system == null)
            {
                return null;
            }
            switch (taskName.Substring(i))
            {
                case "_u": return system.UploadTransferMonitor;
                case "_d": return system.DownloadTransferMonitor;
                // Any other suffix, such as "_x", is treated as an unknown task.
                default: return null;
            }
        }

        private void StartTask(string taskName)
        {
            TransferMonitorItem item = FindTask(taskName);
            if (item == null)
            {
                OnMessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.Warn, "未知的传输任务：" + taskName));
                return;
            }
            // An already running task is left alone, so a second thread is never started for it.
            if (item.IsRunning)
            {
                return;
            }
            // Start may leave the item not running; in that case no thread is created and the name
            // is not recorded.
            item.Start();
            if (!item.IsRunning)
            {
                return;
            }
            Thread thread;
            // Only Download uses the receive helper; every other transfer type goes to the send
            // helper's upload loop.
            if (item.MonitorTransferType == TransferType.Download)
            {
                WebServiceRecvHelper recvHelper = new WebServiceRecvHelper();
                recvHelper.MessageProducted += helper_MessageProducted;
                thread = new Thread(recvHelper.DownloadCoreProcess);
            }
            else
            {
                WebServiceSendHelper sendHelper = new WebServiceSendHelper();
                sendHelper.MessageProducted += helper_MessageProducted;
                thread = new Thread(sendHelper.UploadCoreProcess);
            }
            // As a background thread, it does not keep the process alive on exit. It is named
            // after the task and receives the item through Start's parameter.
            thread.IsBackground = true;
            thread.Name = taskName;
            thread.Start(item);
            // The list is shared, so it is locked, and the Contains check keeps each task name at
            // most once across repeated starts.
            lock (MainFrameBiz.startParameters)
            {
                if (!MainFrameBiz.startParameters.Contains(taskName))
                {
                    MainFrameBiz.startParameters.Add(taskName);
                }
            }
        }

        private void helper_MessageProducted(object sender, MessageProductedEventArgs e)
        {
            // The helper's messages are re-raised through the form's own event, keeping the helper
            // as sender.
            OnMessageProducted(sender, e);
        }

        private string SelectedTask
        {
            // Returns the task name stored in the selected row's Tag, or null when no row is
            // selected.
            get { return lvTasks.SelectedItems.Count > 0 ? (string)lvTasks.SelectedItems[0].Tag : null; }
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            if (SelectedTask != null)
            {
                StartTask(SelectedTask);
                RefreshRows();
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // Stop acts only on a running task, and it removes the name from startParameters,
            // unlike the update stop in refreshTimer_Tick.
            TransferMonitorItem item = SelectedTask == null ? null : FindTask(SelectedTask);
            if (item != null && item.IsRunning)
            {
                item.TryStop();
                lock (MainFrameBiz.startParameters)
                {
                    MainFrameBiz.startParameters.Remove(SelectedTask);
                }
                RefreshRows();
            }
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            // When the updater asks for the hand-over, running tasks stop; they stay in
            // startParameters so the updated program starts them again.
            if (File.Exists(MainFrameBiz.UpdateConfigXmlPath) && transferMonitorBiz.CheckPrepareUpdate(MainFrameBiz.UpdateConfigXmlPath))
            {
                foreach (ListViewItem row in lvTasks.Items)
                {
                    TransferMonitorItem item = FindTask((string)row.Tag);
                    // Skipping items already stopping avoids a repeat TryStop and a repeat message
                    // on every tick while the stop is pending.
                    if (item.IsRunning && !item.IsTryStopping)
                    {
                        item.TryStop();
                        OnMessageProducted(this, new MessageProductedEventArgs(MessageLevelEnum.Smart, "准备自动更新，停止传输任务：" + row.Tag));
                    }
                }
            }
            RefreshRows();
        }

        private void RefreshRows()
        {
            foreach (ListViewItem row in lvTasks.Items)
            {
                TransferMonitorItem item = FindTask((string)row.Tag);
                // The message list is read once per row, and only its last entry fills the
                // last-message column.
                List<string> messages = item.ReadProcessMessage();
                // Cell indexes follow the column order: 2 status, 3 progress, 4 pending, 5
                // processed, 6 total, 7 last message.
                row.SubItems[2].Text = item.GetCurrentStatus();
                row.SubItems[3].Text = item.ProcessBarValue + "%";
                row.SubItems[4].Text = item.UnprocessCount.ToString();
                row.SubItems[5].Text = item.ProcessCount.ToString();
                row.SubItems[6].Text = item.TotalProcessCount.ToString();
                row.SubItems[7].Text = messages.Count > 0 ? messages[messages.Count - 1] : "";
            }
            TransferMonitorItem selected = SelectedTask == null ? null : FindTask(SelectedTask);
            // Start is enabled only for a stopped task; Stop only for a running one that is not
            // already stopping.
            btnStart.Enabled = selected != null && !selected.IsRunning;
            btnStop.Enabled = selected != null && selected.IsRunning && !selected.IsTryStopping;
            if (selected != null)
            {
                // The value goes straight to the progress bar, so ProcessBarValue must lie within
                // the bar's range, 0 to 100 by default, or the setter throws.
                pbProgress.Value = selected.ProcessBarValue;
                string text = string.Join(Environment.NewLine, selected.ReadProcessMessage().ToArray());
                // The text is assigned only when it changed, because reassigning Text on every
                // tick would reset the box's scroll position.
                if (txtMessages.Text != text)
                {
                    txtMessages.Text = text;
                }
            }
        }
    }
}
