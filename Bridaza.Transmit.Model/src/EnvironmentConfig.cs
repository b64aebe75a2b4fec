/*
 * Chooses the server addresses the client talks to from the "enviroment" application setting. The
 * static constructor runs once, before the first use of any static member, and assigns the five
 * readonly address fields according to that setting. dev and test receive identical addresses,
 * while prod receives a separate set. Any other value, including a missing setting, throws, which
 * reaches callers as a TypeInitializationException on first access to the class.
 */
using System;
using System.Configuration;
using System.Diagnostics;

namespace Bridaza.Transmit.Model
{
    public class EnvironmentConfig
    {
        public static readonly string CheckPfxByUserNameUrl;

        public static readonly string CheckAccount;

        public static readonly string config_server_url;

        public static readonly string ServerVersion;


        public static readonly string PingUrl;

        /// <summary>
        /// Fixed at 1 and unaffected by the environment switch.
        /// </summary>
        public static readonly int maxAccountNum = 1;

        /// <summary>
        /// Static field initializers run before the static constructor body, so this value is
        /// already read when the switch below inspects it.
        /// </summary>
        public static readonly string enviroment = ConfigurationManager.AppSettings["enviroment"];
        //配置客户端就运行的环境配置
        static EnvironmentConfig()
        {
            Debug.WriteLine("构造函数执行1次");
            // Matching is exact and case-sensitive, so "Dev" or "prod " fall to the default case.
            switch(enviroment)
            {
                case "dev":
                    {
                        CheckPfxByUserNameUrl = "http://test.config-server.example:81/pmc/cert/checkByUserName";
                        CheckAccount = "http://test.config-server.example:81/configs/account/check";
                        config_server_url = "http://test.config-server.example:81/configs";
                        ServerVersion = "http://test.config-server.example:81/configs/server/getVersionByUser";
                        PingUrl = "http://test.config-server.example:81/configs/server/getVersion";
                    }
                    break;
                case "test":
                    {
                        CheckPfxByUserNameUrl = "http://test.config-server.example:81/pmc/cert/checkByUserName";
                        CheckAccount = "http://test.config-server.example:81/configs/account/check";
                        config_server_url = "http://test.config-server.example:81/configs";
                        ServerVersion = "http://test.config-server.example:81/configs/server/getVersionByUser";
                        PingUrl = "http://test.config-server.example:81/configs/server/getVersion";
                    }
                    break;
                case "prod":
                    {
                        CheckPfxByUserNameUrl = "https://www.config-server.example/pmc/cert/checkByUserName";
                        CheckAccount = "https://www.config-server.example/configs/account/check";
                        config_server_url = "https://www.config-server.example/configs";
                        ServerVersion = "https://www.config-server.example/configs/server/getVersionByUser";
                        PingUrl = "https://www.config-server.example/configs/server/getVersion";
                    }
                    break;
                // A null setting, which is what AppSettings gives for a missing key, also lands
                // here and throws.
                default:
                     throw new Exception("enviroment只能设置为dev|test|prod之一。");
            }

            
        }
    }
}
