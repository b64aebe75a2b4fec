/*
 * Starts the desktop program: it configures log4net from the app configuration, sets the Windows
 * Forms rendering defaults, starts the error-log upload task, and then runs the main form with the
 * command-line arguments.
 */
using System;
using System.Windows.Forms;
using Bridaza.Transmit.Business;
using Bridaza.Transmit.UI.Forms;

namespace Bridaza.Transmit.UI
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            log4net.Config.XmlConfigurator.Configure();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            MainFrameBiz.StartErrorLogUploadTask();

            Application.Run(new MainFrameForm(args));
        }
    }
}
