using System;
using System.Drawing;
using System.Windows.Forms;
using Bridaza.Transmit.Model;

namespace Bridaza.Transmit.UI.Forms
{
    /// <summary>
    /// A page hosted in the main window. It raises its log messages and parameter changes to the
    /// main window, the way MessageProductedBase does.
    /// </summary>
    public class BaseForm : Form
    {
        public event EventHandler<MessageProductedEventArgs> MessageProducted;

        public event EventHandler<ParamsChangedEventArgs> ParamsChanged;

        protected void OnMessageProducted(object sender, MessageProductedEventArgs e)
        {
            var h = MessageProducted;
            if (null != h)
            {
                h(sender, e);
            }
        }

        /// <summary>
        /// Shows an outcome on the page's message label and passes it on as a log message.
        /// </summary>
        protected void ShowResult(Label label, bool success, string message)
        {
            label.ForeColor = success ? Color.Green : Color.Red;
            label.Text = message;
            OnMessageProducted(this, new MessageProductedEventArgs(success ? MessageLevelEnum.INFO : MessageLevelEnum.Warn, message));
        }

        /// <summary>
        /// Why a call failed: its Data where that holds the text, else its FailReason.
        /// </summary>
        protected static string Reason(ResultInfo result)
        {
            string data = Convert.ToString(result.Data);
            return string.IsNullOrEmpty(data) ? result.FailReason : data;
        }

        protected void OnParamsChanged(object sender, ParamsChangedEventArgs e)
        {
            var h = ParamsChanged;
            if (null != h)
            {
                h(sender, e);
            }
        }
    }
}
