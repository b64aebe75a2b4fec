using System;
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
