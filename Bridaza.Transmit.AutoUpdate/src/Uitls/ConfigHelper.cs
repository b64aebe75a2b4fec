/*
 * Loads the updater's settings once, in the static constructor, from Config\AutoUpdateConfig.xml
 * beside the running assembly, and exposes them as public static strings. Each setting is read by
 * getConfigValue. That goes through GetValueByKey to the first Appsetting element whose name
 * attribute matches case-insensitively, and a missing file or key yields an empty string.
 * GetAutoUpdateVersion instead fetches a remote XML document on each call.
 */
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
			MainUpdatePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			// Parent of the updater's folder, ending in a separator: an assembly in C:\App\Update
			// gives C:\App\.
			MainProcessPath = Path.GetFullPath(MainUpdatePath + "\\..") + Path.DirectorySeparatorChar;
			// Must be set before the getConfigValue calls below, which read this path to find the
			// file.
			AutoUpdateConfigPath = MainUpdatePath + "\\Config\\AutoUpdateConfig.xml";
			ConfigFileName = "VersionInfo.xml";
			LocalConfigFilePath = MainUpdatePath + "\\" + ConfigFileName;
			DownloaderHttpUrl = getConfigValue("UpdateUrl");
			RemoteConfigFilePath = DownloaderHttpUrl + "/" + ConfigFileName;
			TimerInterval1 = getConfigValue("TimerInterval1");
			TimerInterval2 = getConfigValue("TimerInterval2");
			TimerInterval3 = getConfigValue("TimerInterval3");
			ConsoleLineNum = getConfigValue("ConsoleLineNum");
			WindowsProcessName = getConfigValue("WindowsProcessName");
			WindowsProcessDir = getConfigValue("WindowsProcessDir");
			WindowsServiceName = getConfigValue("WindowsServiceName");
		}

		public static string GetAutoUpdateVersion()
		{
			string autoUpdateUrl = getConfigValue("AutoUpdateUrl");
			string result = string.Empty;
			if (!string.IsNullOrEmpty(autoUpdateUrl))
			{
				XmlDocument xmlDocument = XmlHelper.LoadRemoteXml(autoUpdateUrl);
				// Selects a root element named Version; any other root leaves the result empty.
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
					// First match wins; comparing lowered copies makes "updateurl" match a name of
					// "UpdateUrl".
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
			// Without the file every setting falls back to an empty string, so later parsing of
			// these values must allow for that.
			if (File.Exists(AutoUpdateConfigPath))
			{
				string valueByKey = GetValueByKey(name, "Appsetting", AutoUpdateConfigPath);
				if ("" != valueByKey)
				{
					result = valueByKey;
				}
			}
			return result;
		}
	}
}
