/*
 * Starts, stops and checks Windows services, found by exact service name among
 * ServiceController.GetServices, and logs each result to log4net and the console queue.
 * StartService and StopService block for up to 30 seconds and turn any exception into a false
 * return.
 */
using System;
using System.ServiceProcess;

namespace Bridaza.Transmit.AutoUpdate.Uitls
{
	internal class WindowsServiceHelper
	{
		private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WindowsServiceHelper));

		public static bool StartService(string serviceName)
		{
			bool result = true;
			try
			{
				ServiceController[] services = ServiceController.GetServices();
				foreach (ServiceController serviceController in services)
				{
					if (serviceController.ServiceName == serviceName)
					{
						serviceController.Start();
						// If the service is not Running within 30 seconds, WaitForStatus throws
						// and the method returns false; starting a service that already runs also
						// throws and returns false.
						serviceController.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));
						logger.Info("Windows服务" + serviceName + "已启动");
						QueueHelper.AddConsoleEnqueue("Windows服务" + serviceName + "已启动");
						break;
					}
				}
				// True as well when no service has that name; IsServiceInstalled tells the two
				// cases apart.
				return result;
			}
			catch (Exception ex)
			{
				result = false;
				logger.Error("Windows服务" + serviceName + "启动失败:" + ex.Message + ex.StackTrace);
				QueueHelper.AddConsoleEnqueue("Windows服务" + serviceName + "启动失败:" + ex.Message);
				return result;
			}
		}

		public static bool StopService(string serviceName)
		{
			bool result = true;
			try
			{
				ServiceController[] services = ServiceController.GetServices();
				foreach (ServiceController serviceController in services)
				{
					if (serviceController.ServiceName == serviceName)
					{
						serviceController.Stop();
						// Same 30-second wait, here for Stopped; a timeout or a service that
						// cannot be stopped ends in false.
						serviceController.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 30));
						logger.Info("Windows服务" + serviceName + "已停止");
						QueueHelper.AddConsoleEnqueue("Windows服务" + serviceName + "已停止");
						break;
					}
				}
				return result;
			}
			catch (Exception ex)
			{
				result = false;
				logger.Error("Windows服务" + serviceName + "停止失败:" + ex.Message + ex.StackTrace);
				QueueHelper.AddConsoleEnqueue("Windows服务" + serviceName + "停止失败:" + ex.Message);
				return result;
			}
		}

		/// <summary>
		/// Logs the outcome either way and returns on the first match.
		/// </summary>
		public static bool IsServiceInstalled(string serviceName)
		{
			ServiceController[] services = ServiceController.GetServices();
			foreach (ServiceController serviceController in services)
			{
				if (serviceController.ServiceName == serviceName)
				{
					logger.Info("Windows服务" + serviceName + "已安装");
					QueueHelper.AddConsoleEnqueue("Windows服务" + serviceName + "已安装");
					return true;
				}
			}
			logger.Info("Windows服务" + serviceName + "未安装");
			QueueHelper.AddConsoleEnqueue("Windows服务" + serviceName + "未安装");
			return false;
		}
	}
}
