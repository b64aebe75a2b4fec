using System;
using System.Text;
using Bridaza.Transmit.Model;

namespace Bridaza.Transmit.UI.Forms
{
    /// <summary>
    /// The log view: the messages the main window holds, then each new one as it comes.
    /// </summary>
    public partial class LogMonitorForm : BaseForm
    {
        public LogMonitorForm()
        {
            InitializeComponent();
        }

        private void LogMonitorForm_Load(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            foreach (LogMessageEntity message in MainFrameForm.logMessagelist.ToArray())
            {
                sb.AppendLine(Format(message));
            }
            txtLog.Clear();
            txtLog.AppendText(sb.ToString());
        }

        /// <summary>
        /// Called on a worker thread with one LogMessageEntity; the line is added on the UI thread.
        /// </summary>
        public void addMessage(object message)
        {
            string line = Format((LogMessageEntity)message) + Environment.NewLine;
            try
            {
                if (!IsDisposed && IsHandleCreated)
                {
                    BeginInvoke(new Action(() => txtLog.AppendText(line)));
                }
            }
            catch (InvalidOperationException)
            {
                // The view was closed meanwhile.
            }
        }

        private static string Format(LogMessageEntity message)
        {
            return string.Format("{0} [{1}] - {2}", message.HappenTime.ToString("yyyy-MM-dd HH:mm:ss.fff"), message.Level, message.Content);
        }
    }
}
