/*
 * Starts the updater as a single instance. If another process with the same name exists, it shows
 * a warning and returns; otherwise it configures log4net and runs the tray form.
 */
using System;
using System.Windows.Forms;

using Bridaza.Transmit.AutoUpdate.Uitls;

namespace Bridaza.Transmit.AutoUpdate
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            int count = 0;
            // Every process with the current process name is counted, including this one, so a
            // count above one means another instance is already running.
            System.Diagnostics.Process[] p = System.Diagnostics.Process.GetProcesses();
            foreach (System.Diagnostics.Process item in p)
            {
                if (item.ProcessName == System.Diagnostics.Process.GetCurrentProcess().ProcessName)
                {
                    count++;
                }
            }
            if (count > 1)
            {
                MessageBox.Show("程序已经在运行！", "退出程序", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            log4net.Config.XmlConfigurator.Configure();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Application.Run(new AutoUpdateForm());
        }
    }
}
