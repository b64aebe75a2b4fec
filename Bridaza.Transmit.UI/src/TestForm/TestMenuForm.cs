using Bridaza.Transmit.UI.Forms;

namespace Bridaza.Transmit.UI.TestForm
{
    /// <summary>
    /// The hidden demos page. Nothing names content for it, so it opens empty.
    /// </summary>
    public partial class TestMenuForm : BaseForm
    {
        public TestMenuForm(string startArg)
        {
            InitializeComponent();
        }
    }
}
