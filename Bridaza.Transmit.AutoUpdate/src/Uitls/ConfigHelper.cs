using System.IO;
using System.Reflection;
using System.Xml;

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
