/*
 * Starts, closes and detects a desktop program by process name, logging each outcome to log4net
 * and the console queue. The executable is looked up in ConfigHelper.MainProcessPath, and failures
 * are caught and reported rather than thrown.
 */
using System;
using System.Diagnostics;

namespace Bridaza.Transmit.AutoUpdate.Uitls
{
	internal class WindowsFormHelper
	{
		private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WindowsFormHelper));

		public static void RunWindowsForm(string windowsProcessName)
		{
			try
			{
				Process process = new Process();
				string exePath = ConfigHelper.MainProcessPath + windowsProcessName + ".exe";
				logger.Info("窗体应用程序:" + exePath);
				process.StartInfo.FileName = exePath;
				// Arguments come from the MainProcessStartArgs setting; when it is absent,
				// GetValueByKey yields an empty string.
				process.StartInfo.Arguments = ConfigHelper.GetValueByKey("MainProcessStartArgs", "Appsetting", ConfigHelper.AutoUpdateConfigPath);
				process.Start();
				logger.Info("窗体应用程序启动成功");
				QueueHelper.AddConsoleEnqueue("窗体应用程序启动成功");
			}
			catch (Exception ex)
			{
				logger.Error("窗体应用程序启动失败:" + ex.Message + ex.StackTrace);
				QueueHelper.AddConsoleEnqueue("窗体应用程序启动失败:" + ex.Message);
			}
		}

		public static bool ColseWindowsForm(string windowsProcessName)
		{
			bool result = true;
			try
			{
				Process[] processes = Process.GetProcesses();
				foreach (Process process in processes)
				{
					// ProcessName is compared exactly and has no .exe extension, so the name is
					// passed without one.
					if (process.ProcessName.Equals(windowsProcessName))
					{
						logger.Info("准备关闭窗体程序，进程为：" + windowsProcessName);
						QueueHelper.AddConsoleEnqueue("准备关闭窗体程序,进程为：" + windowsProcessName);
						// Asks the main window to close and waits up to 30 seconds; if there is no
						// window to signal or the wait times out, the process is killed. Only the
						// first match is handled.
						if (!process.CloseMainWindow() || !process.WaitForExit(30000))
						{
							process.Kill();
						}
						logger.Info("窗体程序" + windowsProcessName + "，已关闭");
						QueueHelper.AddConsoleEnqueue("窗体程序" + windowsProcessName + "，已关闭");
						break;
					}
				}
				// Also true when no process matched.
				return result;
			}
			catch (Exception ex)
			{
				result = false;
				logger.Error("关闭窗体应用程序失败：[" + ex.Message + "]：" + ex.StackTrace);
				QueueHelper.AddConsoleEnqueue("关闭窗体应用程序失败：[" + ex.Message + "]");
				return result;
			}
		}

		public static bool CheckWindowsFormStatus(string windowsProcessName)
		{
			Process[] processes = Process.GetProcesses();
			foreach (Process process in processes)
			{
				if (process.ProcessName.Equals(windowsProcessName))
				{
					return true;
				}
			}
			return false;
		}
	}
}
