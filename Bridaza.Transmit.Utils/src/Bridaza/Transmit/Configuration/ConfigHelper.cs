using System;
using System.Collections.Generic;
using Bridaza.Transmit.Model;
using Bridaza.Transmit.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Bridaza.Transmit.Configuration
{
    /// <summary>
    /// The client's copy of the configuration server's settings for the account's user. Each
    /// value is typed by the prefix of its ConfigNames member: INT_ int, BOOL_ bool, STRING_
    /// string, LIST_ a list read from JSON.
    /// </summary>
    public class ConfigHelper
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ConfigHelper));

        private static readonly object lockObj = new object();

        private static Dictionary<ConfigNames, Object> configDictionary;

        private static string versionNo;

        /// <summary>
        /// Goes up by one each time a configuration is put in place, so running parameters know to
        /// refresh.
        /// </summary>
        public static int VersionCount = 0;

        /// <summary>
        /// The current configuration, loaded from the server on first use; null while there is no
        /// account or no answer.
        /// </summary>
        public static Dictionary<ConfigNames, Object> getConfig()
        {
            lock (lockObj)
            {
                if (configDictionary == null)
                {
                    string version = getNewVersion();
                    Dictionary<ConfigNames, Object> config = getNewConfig();
                    if (config != null)
                    {
                        SetVersionNo(version);
                        SetConfigDictionary(config);
                    }
                }
                return configDictionary;
            }
        }

        /// <summary>
        /// Asks the server for the user's configuration; null when there is no account or no
        /// usable answer. The user's own directories in Settings.xml stand in LIST_CUSTOM_DIRECTORY.
        /// </summary>
        public static Dictionary<ConfigNames, Object> getNewConfig()
        {
            string userName = GetUserName();
            if (userName == null)
            {
                return null;
            }
            try
            {
                ResultInfo result = HttpHelper.HttpGet(EnvironmentConfig.config_server_url, "userName=" + Uri.EscapeDataString(userName));
                if (!result.Success || !(result.Data is JToken))
                {
                    log.Error("获取配置失败：" + result.Data);
                    return null;
                }
                Dictionary<ConfigNames, Object> config = new Dictionary<ConfigNames, Object>();
                config[ConfigNames.LIST_CUSTOM_DIRECTORY] = new List<CustomDirectionItem>();
                foreach (ConfigEntity entity in ((JToken)result.Data).ToObject<List<ConfigEntity>>())
                {
                    ConfigNames name;
                    if (Enum.TryParse(entity.KeyCode, out name))
                    {
                        config[name] = ToTypedValue(name, string.IsNullOrEmpty(entity.UserVal) ? entity.ComVal : entity.UserVal);
                    }
                }
                string customDirectory = ConfigureHelper.GetSettingValue("/Settings/CustomDirectory");
                if (!string.IsNullOrEmpty(customDirectory))
                {
                    config[ConfigNames.LIST_CUSTOM_DIRECTORY] = ToTypedValue(ConfigNames.LIST_CUSTOM_DIRECTORY, customDirectory);
                }
                return config;
            }
            catch (Exception ex)
            {
                log.Error("解析配置失败：" + ex.Message);
                return null;
            }
        }

        private static Object ToTypedValue(ConfigNames name, string value)
        {
            string key = name.ToString();
            if (key.StartsWith("INT_"))
                return int.Parse(value);
            if (key.StartsWith("BOOL_"))
                return bool.Parse(value);
            if (name == ConfigNames.LIST_MESSAGE_TYPE_INFO)
                return JsonConvert.DeserializeObject<List<MessageInfo>>(value);
            if (name == ConfigNames.LIST_CUSTOM_DIRECTORY)
                return JsonConvert.DeserializeObject<List<CustomDirectionItem>>(value);
            if (key.StartsWith("LIST_"))
                return JsonConvert.DeserializeObject<List<MessageDirectoryInfo>>(value);
            return value ?? "";
        }

        /// <summary>
        /// The user's configuration version on the server; null when there is no account or no
        /// answer.
        /// </summary>
        public static string getNewVersion()
        {
            string userName = GetUserName();
            if (userName == null)
            {
                return null;
            }
            ResultInfo result = HttpHelper.HttpGet(EnvironmentConfig.ServerVersion, "userName=" + Uri.EscapeDataString(userName));
            return result.Success && result.Data != null ? result.Data.ToString() : null;
        }

        public static string GetVersion()
        {
            return versionNo;
        }

        public static void SetVersionNo(string version)
        {
            versionNo = version;
        }

        public static void SetConfigDictionary(Dictionary<ConfigNames, Object> config)
        {
            configDictionary = config;
            VersionCount++;
        }

        /// <summary>
        /// The configuration server the configuration itself names: the official one when
        /// INT_SERVER is 1, else the test one.
        /// </summary>
        public static string serverUrl
        {
            get
            {
                Dictionary<ConfigNames, Object> config = getConfig();
                if (config == null)
                {
                    return null;
                }
                return (int)config[ConfigNames.INT_SERVER] == 1
                    ? (string)config[ConfigNames.STRING_CONFIGSERVER_OFFICIAL_URL]
                    : (string)config[ConfigNames.STRING_CONFIGSERVER_TEST_URL];
            }
        }

        public static string GetUserName()
        {
            Account account = ConfigureHelper.loadSimpleAccount();
            return account == null ? null : account.name;
        }
    }
}
