using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Bridaza.Transmit.AutoUpdate.Model;

namespace Bridaza.Transmit.AutoUpdate.Model
{
	public enum EnumModifyMark
	{
		ADD,
		MODIFY
	}
}
namespace Bridaza.Transmit.AutoUpdate.Properties
{
	[CompilerGenerated]
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					ResourceManager resourceManager = new ResourceManager("Bridaza.Transmit.AutoUpdate.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = resourceManager;
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal Resources()
		{
		}
	}
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
	[CompilerGenerated]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());

		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}
	}
}
namespace Bridaza.Transmit.AutoUpdate.Uitls
{
	public class ConfigHelper
	{
		public static string MainUpdatePath;

		public static string MainProcessPath;

		public static string AutoUpdateConfigPath;

		public static string ConfigFileName;

		public static string LocalConfigFilePath;

		public static string DownloaderHttpUrl;

		public static string RemoteConfigFilePath;

		public static string TimerInterval1;

		public static string TimerInterval2;

		public static string TimerInterval3;

		public static string ConsoleLineNum;

		public static string WindowsProcessName;

		public static string WindowsProcessDir;

		public static string WindowsServiceName;

		static ConfigHelper()
		{
			ConfigHelper.MainUpdatePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			ConfigHelper.MainProcessPath = Path.GetFullPath(ConfigHelper.MainUpdatePath + "\\..") + Path.DirectorySeparatorChar;
			ConfigHelper.AutoUpdateConfigPath = ConfigHelper.MainUpdatePath + "\\Config\\AutoUpdateConfig.xml";
			ConfigHelper.ConfigFileName = "VersionInfo.xml";
			ConfigHelper.LocalConfigFilePath = ConfigHelper.MainUpdatePath + "\\" + ConfigHelper.ConfigFileName;
			ConfigHelper.DownloaderHttpUrl = ConfigHelper.getConfigValue("UpdateUrl");
			ConfigHelper.RemoteConfigFilePath = ConfigHelper.DownloaderHttpUrl + "/" + ConfigHelper.ConfigFileName;
			ConfigHelper.TimerInterval1 = ConfigHelper.getConfigValue("TimerInterval1");
			ConfigHelper.TimerInterval2 = ConfigHelper.getConfigValue("TimerInterval2");
			ConfigHelper.TimerInterval3 = ConfigHelper.getConfigValue("TimerInterval3");
			ConfigHelper.ConsoleLineNum = ConfigHelper.getConfigValue("ConsoleLineNum");
			ConfigHelper.WindowsProcessName = ConfigHelper.getConfigValue("WindowsProcessName");
			ConfigHelper.WindowsProcessDir = ConfigHelper.getConfigValue("WindowsProcessDir");
			ConfigHelper.WindowsServiceName = ConfigHelper.getConfigValue("WindowsServiceName");
		}

		public static string GetAutoUpdateVersion()
		{
			string autoUpdateUrl = ConfigHelper.getConfigValue("AutoUpdateUrl");
			string result = string.Empty;
			if (!string.IsNullOrEmpty(autoUpdateUrl))
			{
				XmlDocument xmlDocument = XmlHelper.LoadRemoteXml(autoUpdateUrl);
				XmlNode xmlNode = xmlDocument.SelectSingleNode("Version");
				if (xmlNode != null)
				{
					result = xmlNode.InnerText;
				}
			}
			return result;
		}

		public static string GetValueByKey(string key, string Setting, string xmlFile)
		{
			string result = string.Empty;
			XmlDocument xmlDocument = XmlHelper.LoadXml(xmlFile);
			XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName(Setting);
			if (elementsByTagName != null && !string.IsNullOrEmpty(key))
			{
				foreach (XmlNode xmlNode in elementsByTagName)
				{
					if (xmlNode.Attributes["name"].Value.ToLower().Equals(key.ToLower()))
					{
						result = xmlNode.InnerText;
						break;
					}
				}
			}
			return result;
		}

		private static string getConfigValue(string name)
		{
			string result = string.Empty;
			if (File.Exists(ConfigHelper.AutoUpdateConfigPath))
			{
				string valueByKey = ConfigHelper.GetValueByKey(name, "Appsetting", ConfigHelper.AutoUpdateConfigPath);
				if ("" != valueByKey)
				{
					result = valueByKey;
				}
			}
			return result;
		}
	}
}
namespace Bridaza.Transmit.AutoUpdate.Uitls
{
	internal class DownloadFileHelper
	{
		public static void DownloadFile(string strUrl, string strLocalName)
		{
			FileInfo fileInfo = new FileInfo(strLocalName);
			if (fileInfo.Exists)
			{
				if (fileInfo.IsReadOnly)
				{
					fileInfo.IsReadOnly = false;
				}
				fileInfo.Delete();
			}
			if (!fileInfo.Directory.Exists)
			{
				fileInfo.Directory.Create();
			}
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(strUrl);
			using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
			using (Stream responseStream = httpWebResponse.GetResponseStream())
			using (Stream stream = new FileStream(strLocalName, FileMode.Create))
			{
				_ = httpWebResponse.ContentLength;
				long num = 0L;
				byte[] array = new byte[1024];
				int num2 = responseStream.Read(array, 0, array.Length);
				while (num2 > 0)
				{
					num = (long)num2 + num;
					stream.Write(array, 0, num2);
					num2 = responseStream.Read(array, 0, array.Length);
				}
			}
		}
	}
}
namespace Bridaza.Transmit.AutoUpdate.Uitls
{
	internal class LoggerHelper
	{
		public static void WriteLog(string strLogPath, string strLogMessage)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine(string.Format("{0:yyyy-MM-dd HH:mm:ss}消息描述：{1}", DateTime.Now, strLogMessage));
			try
			{
				strLogPath = strLogPath + "\\" + string.Format("{0:yyyyMMdd}", DateTime.Now);
				if (!Directory.Exists(strLogPath))
				{
					Directory.CreateDirectory(strLogPath);
				}
				int num = Directory.GetFiles(strLogPath).Length;
				string text;
				if (num > 0)
				{
					text = strLogPath + "\\Log" + num.ToString() + ".txt";
					if (File.ReadAllLines(text).Length > 50000)
					{
						text = strLogPath + "\\Log" + checked(num + 1).ToString() + ".txt";
					}
				}
				else
				{
					text = strLogPath + "\\Log" + checked(num + 1).ToString() + ".txt";
				}
				File.AppendAllText(text, stringBuilder.ToString());
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
	}
}
namespace Bridaza.Transmit.AutoUpdate.Uitls
{
	internal class QueueHelper
	{
		public static Queue<string> consoleQueue;

		private static readonly object lockObj;

		static QueueHelper()
		{
			QueueHelper.consoleQueue = new Queue<string>();
			QueueHelper.lockObj = new object();
		}

		public static void AddConsoleEnqueue(string str)
		{
			object obj = QueueHelper.lockObj;
			Monitor.Enter(obj);
			try
			{
				if (QueueHelper.consoleQueue != null && QueueHelper.consoleQueue.Count > Convert.ToInt16(ConfigHelper.ConsoleLineNum))
				{
					QueueHelper.consoleQueue.Dequeue();
				}
				QueueHelper.consoleQueue.Enqueue(string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) + " 消息描述：" + str + "\r\n");
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}

		public static string GetConsoleQueueStr()
		{
			string text = string.Empty;
			object obj = QueueHelper.lockObj;
			Monitor.Enter(obj);
			try
			{
				foreach (string item in QueueHelper.consoleQueue)
				{
					text += item;
				}
				return text;
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}
	}
}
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
				string text = ConfigHelper.MainProcessPath + windowsProcessName + ".exe";
				logger.Info("窗体应用程序:" + text);
				process.StartInfo.FileName = text;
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
					if (process.ProcessName.Equals(windowsProcessName))
					{
						logger.Info("准备关闭窗体程序，进程为：" + windowsProcessName);
						QueueHelper.AddConsoleEnqueue("准备关闭窗体程序,进程为：" + windowsProcessName);
						if (!process.CloseMainWindow() || !process.WaitForExit(30000))
						{
							process.Kill();
						}
						logger.Info("窗体程序" + windowsProcessName + "，已关闭");
						QueueHelper.AddConsoleEnqueue("窗体程序" + windowsProcessName + "，已关闭");
						break;
					}
				}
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
						serviceController.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));
						logger.Info("Windows服务" + serviceName + "已启动");
						QueueHelper.AddConsoleEnqueue("Windows服务" + serviceName + "已启动");
						break;
					}
				}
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
namespace Bridaza.Transmit.AutoUpdate.Uitls
{
	internal class XmlHelper
	{
		public static XmlDocument LoadRemoteXml(string strXmlUrl)
		{
			using (HttpWebResponse httpWebResponse = (HttpWebResponse)WebRequest.Create(strXmlUrl).GetResponse())
			using (Stream responseStream = httpWebResponse.GetResponseStream())
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(responseStream);
				return xmlDocument;
			}
		}

		public static XmlDocument LoadXml(string strXmlPath)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(strXmlPath);
			return xmlDocument;
		}

		public static void SaveXml(string strXmlMess, string strXmlPath)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(strXmlMess);
			xmlDocument.Save(strXmlPath);
		}
	}
}
