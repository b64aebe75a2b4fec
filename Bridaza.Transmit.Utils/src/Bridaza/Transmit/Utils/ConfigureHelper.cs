/*
 * Keeps the user's accounts and settings in two XML files under the local application data folder,
 * and drives the add-account flow. addAcount checks the name and an MD5 of the password with the
 * server, then validates and copies the key file through CertificateHelper, and finally stores the
 * account. Account reads and writes go through one cached list. loadAccounts fills it from the
 * file once, and addOrUpdateAccount and deleteAccount change it in place before rewriting the
 * whole file. Passwords are encrypted with Windows data protection when written. Settings are read
 * and written by XPath straight from the settings file on every call, with no cache.
 */
using log4net;
using log4net.Repository;
using log4net.Appender;
using Bridaza.Transmit.Model;
using Bridaza.Transmit.Uitls;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Bridaza.Transmit.Utils
{
    public class ConfigureHelper {
        private static ILog log = LogManager.GetLogger(typeof(ConfigureHelper));
        public static string TRANSMIT_CONFIGURE_PATH = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + "Transmit" + Path.DirectorySeparatorChar + "Configure";
        public static string ACOUNT_CONFIGURE_PATH = TRANSMIT_CONFIGURE_PATH+Path.DirectorySeparatorChar+"Account.xml";
        public static string SETTINGS_CONFIGURE_PATH = TRANSMIT_CONFIGURE_PATH+Path.DirectorySeparatorChar+"Settings.xml";
        /// <summary>
        /// Ends with a separator so CertificateHelper can append a file name directly.
        /// </summary>
        public static string CERTIFICATE_FILE_PATH = TRANSMIT_CONFIGURE_PATH + Path.DirectorySeparatorChar + "Keystore" + Path.DirectorySeparatorChar;
        public static string DEFAULT_LOG_PATH = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + "Transmit" + Path.DirectorySeparatorChar + "AppLog";

        private static string checkAccountPath = Model.EnvironmentConfig.CheckAccount;
        private static int maxAccountNum = Model.EnvironmentConfig.maxAccountNum;

        /// <summary>
        /// Cache shared by every account method; loadAccounts hands out this same instance, so a
        /// caller that changes the returned list changes the cache.
        /// </summary>
        private static List<Account> accountList;


        /// <summary>
        /// Because this is an explicit static constructor, it runs before any static member is
        /// first used, so the directory and both files exist before anything loads them. New files
        /// get an empty root element, which the XPath lookups elsewhere depend on; existing files
        /// are left untouched.
        /// </summary>
        static ConfigureHelper() {
            if (!Directory.Exists(TRANSMIT_CONFIGURE_PATH))
            {
                Directory.CreateDirectory(TRANSMIT_CONFIGURE_PATH);
            }

            if (!File.Exists(ACOUNT_CONFIGURE_PATH))
            {
                StreamWriter sr = File.CreateText(ACOUNT_CONFIGURE_PATH);
                sr.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?><Accounts></Accounts>");

                sr.Flush();
                sr.Close();
            }

            if (!File.Exists(SETTINGS_CONFIGURE_PATH))
            {
                StreamWriter sr = File.CreateText(SETTINGS_CONFIGURE_PATH);
                sr.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?><Settings><IcPassword></IcPassword><LogPath></LogPath></Settings>");

                sr.Flush();
                sr.Close();
            }
        }

        public static ResultInfo addAcount(string name, string password,string pfxPath,string pfxPassword)
        {
            ResultInfo result = new ResultInfo();

            if (name==string.Empty||password == string.Empty || pfxPassword == string.Empty)
            {
                result.Success = false;
                result.Data = "用户名和密码不可为空。";
                return result;
            }

            if (pfxPath == string.Empty)
            {
                result.Success = false;
                result.Data = "未选择私钥证书。";
                return result;
            }

            // The server receives the lowercase hex MD5 of the password, while the stored account
            // keeps the plain password, encrypted only when written to the file.
            string md5password = GetMD5(password);

            Dictionary<string, string> parm = new Dictionary<string, string>();
            parm.Add("Name", name);
            parm.Add("Password", md5password);

            string postData = JsonHelper.SerializeObject(parm);

            // A failed HTTP call also comes back as Success false, so network errors stop the flow
            // here with the error message as Data.
            result = HttpHelper.HttpPost(checkAccountPath, postData);
            if (!result.Success)
            {
                log.Info("用户名密码校验不通过。");

                return result;
            }

            log.Info("开始校验证书。");
            result = CertificateHelper.checkPfx(name,pfxPath,pfxPassword);

            if (!result.Success) {
                log.Info("证书校验不通过。返回数据："+result.Data+"");
                return result;
            }

            log.Info("证书校验通过.");

            // The key file is copied into the keystore before the account is saved, so the copy
            // stays even if saving then refuses the account, for example at the account limit.
            string fileName = CertificateHelper.importCertificate(name,pfxPath);
            if (fileName == null)
            {

                result.Success = false;
                result.Data = "保存私钥证书出错";
                return result;
            }


            Account account = new Account();
            account.name = name;
            account.password = password;
            account.pfxName = fileName;
            account.pfxPassword = pfxPassword;

            result = saveAccount(account);

            return result;
        }

        private static ResultInfo saveAccount(Account account) {

            ResultInfo result = addOrUpdateAccount(account);

            return result;
        }


        /// <summary>
        /// Returns the first account in list order. An update moves the updated account to the end
        /// of the list, so with more than one account the result can change after an update.
        /// </summary>
        public static Account loadSimpleAccount() {
            List<Account> accounts= loadAccounts();
            if (accounts==null||accounts.Count == 0) {
                return null;
            }
            return accounts[0];
        }

        /// <summary>
        /// 是否可以删除账户.不允许收发等进程执行时删除账户
        /// </summary>
        public static bool candel() {
            TransferMonitorManageModel monitorManager = TransferMonitorManageModel.GetSingletonInstance();
            return !monitorManager.IsRunning;
        }

        public static ResultInfo deleteAccount(string accountName) {
            List<Account> accounts = loadAccounts();
            Account deleteAccount=null;
            // Names are compared with ordinal, case-sensitive Equals. If several accounts share
            // the name, the loop keeps the last match and only that one is removed.
            foreach (Account account in accounts)
            {

                if (account.name.Equals(accountName))
                {
                    deleteAccount = account;
                }
            }

            if (deleteAccount != null)
            {
                // The shared cached list itself is changed here, before the file is written.
                accounts.Remove(deleteAccount);
                return saveAccountsToXml(accounts);

            }
            else {
                log.Error("删除不存在的账户，账户名："+ accountName);
                ResultInfo result = new ResultInfo();
                result.Success = false;
                result.Data = "删除不存在的账户";
                return result;
            }
        }

        public static ResultInfo addOrUpdateAccount(Account newAccount)
        {
            ResultInfo result = new ResultInfo();
            List<Account> accounts = loadAccounts();
            Account updateAccount=null;
            bool isHave = false;
            foreach (Account account in accounts) {

                if (account.name.Equals(newAccount.name)) {
                    updateAccount = account;
                    isHave = true;
                }
            }


            // The limit applies only to a new name. Example with maxAccountNum 2 and accounts A
            // and B stored: saving A again replaces it, while saving C is refused and nothing
            // changes.
            if (!isHave) {
                if (!(accounts.Count<maxAccountNum)) {

                    result.Success = false;
                    result.Data = "用户数达到上限。";
                    return result;
                }
            }

            

            if (updateAccount!=null) {

                // The old entry is removed and the new one appended, so an updated account moves
                // to the end of the list.
                accounts.Remove(updateAccount);
            }

            accounts.Add(newAccount);

            return saveAccountsToXml(accounts);
        }

        public static List<Account> loadAccounts()
         {
            // A list with zero accounts is still cached; only a null field forces a reread, which
            // happens on first use and after a failed save.
            if (accountList!=null) {
                return accountList;
            }
            accountList = loadAccountsFromXml();
             return accountList;
         }

        public static ResultInfo saveAccountsToXml(List<Account> accounts)
        {
            ResultInfo result = new ResultInfo();
            try
            {
                XmlDocument xmlDocument = XmlHelper.LoadXml(ACOUNT_CONFIGURE_PATH);
                // From the document node this relative XPath finds the root element only if it is
                // named Accounts. Otherwise root is null, and the exception that follows becomes a
                // failed result.
                XmlNode root = xmlDocument.SelectSingleNode("Accounts");
                // RemoveAll also drops any attributes on the root. The file is rebuilt solely from
                // the given list, so any account missing from it is removed from disk.
                root.RemoveAll();
                foreach (Account account in accounts)
                {
                    XmlNode accountNode = generateNodeWithAccount(xmlDocument, account);
                    root.AppendChild(accountNode);
                }

                xmlDocument.Save(ACOUNT_CONFIGURE_PATH);
                result.Success = true;
                result.Data = "保存成功。";
                return result;
            }
            catch (Exception e)
            {
                log.Error("存入账户数据失败，错误信息" + e.Message);
                // 内存中的账户列表已改动，下次从文件重新读取
                accountList = null;
                result.Success = false;
                result.Data = "存入账户数据失败。";
                return result;
            }
        }

        private static XmlNode generateNodeWithAccount(XmlDocument xmlDocument, Account account)
        {
            // Only the two password fields are encrypted; the name and key file name are written
            // as plain text. The loader finds children by name, so their order here is not relied
            // on.
            XmlNode node = xmlDocument.CreateElement("Account");
            XmlNode name = xmlDocument.CreateElement("Name");
            name.InnerText = account.name;
            XmlNode password = xmlDocument.CreateElement("Password");
            password.InnerText = Protect(account.password);
            XmlNode pfxName = xmlDocument.CreateElement("PfxName");
            pfxName.InnerText = account.pfxName;
            XmlNode pfxPassword = xmlDocument.CreateElement("PfxPassword");
            pfxPassword.InnerText = Protect(account.pfxPassword);
            node.AppendChild(name);
            node.AppendChild(password);
            node.AppendChild(pfxName);
            node.AppendChild(pfxPassword);

            return node;
        }

        private static List<Account> loadAccountsFromXml()
        {
            XmlDocument xmlDocument = XmlHelper.LoadXml(ACOUNT_CONFIGURE_PATH);
            XmlNodeList accountNodeList = xmlDocument.SelectNodes("/Accounts/Account");
            accountList = new List<Account>();
            foreach (XmlNode node in accountNodeList)
            {
                // A missing child element gives a null node and then a NullReferenceException,
                // which nothing in this method catches.
                XmlNode nameNode = node.SelectSingleNode("Name");
                XmlNode passwordNode = node.SelectSingleNode("Password");
                XmlNode pfxName = node.SelectSingleNode("PfxName");
                XmlNode pfxPassword = node.SelectSingleNode("PfxPassword");

                Account account = new Account();
                account.name = nameNode.InnerText.Trim();
                account.password = Unprotect(passwordNode.InnerText.Trim());
                account.pfxName= pfxName.InnerText.Trim();
                account.pfxPassword = Unprotect(pfxPassword.InnerText.Trim());
                accountList.Add(account);
            }
            return accountList;
        }

        /// <summary>
        /// 密码以当前Windows用户的数据保护（DPAPI）加密后存入账户文件
        /// </summary>
        private static string Protect(string text)
        {
            // The data is bound to the current Windows user, so the file's passwords cannot be
            // decrypted under another Windows account; no extra entropy is passed.
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// 解密账户文件中的密码；早先以明文存入的密码原样返回
        /// </summary>
        private static string Unprotect(string text)
        {
            try
            {
                // Example: a plain value "abc" is not valid Base64 and throws FormatException.
                // "abcd" decodes but fails decryption with CryptographicException. Either way the
                // text comes back unchanged, and a value protected under another Windows user is
                // likewise returned as its Base64 text.
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(text), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException)
            {
                return text;
            }
        }


        public static string test(string name) {
            string md5 = GetMD5(name);

            return md5;
            
        
        }

        public static string GetMD5(string myString)
        {
            string resultString = myString;
            string resultPw = "";
            MD5 md = MD5.Create();
            byte[] result = md.ComputeHash(Encoding.UTF8.GetBytes(resultString));
            for (int i = 0; i < result.Length; i++)
            {
                //X2 = Hex Formatting 英文意思=十六进制格式化,常用于变为2位的16进制形式
                resultPw += result[i].ToString("x2");
            }
            return resultPw;

        }


        public static string GetCutomLogPathSetting() {

            try {

                XmlDocument xmlDocument = XmlHelper.LoadXml(SETTINGS_CONFIGURE_PATH);
                XmlNode logPath = xmlDocument.SelectSingleNode("/Settings/LogPath");
                // The default path is used when the node is missing or holds only whitespace.
                string path = DEFAULT_LOG_PATH;
                if (logPath != null && !string.IsNullOrEmpty(logPath.InnerText.Trim()))
                {
                    path = logPath.InnerText.Trim();
                }

                return path;
            }catch (Exception e) {

                log.Error(e.Message);
                log.Error(e.StackTrace);
                // Errors are logged and rethrown, so callers get the exception rather than a
                // fallback value.
                throw e;
            }
        }

        public static bool ChangeCustomLogPathSetting(string newPath)
        {

            try
            {

                ILoggerRepository loggerRepository = log4net.LogManager.GetRepository();
                //遍历所有appender，找到RollingFileAppender修改路径
                IAppender[] appenders = loggerRepository.GetAppenders();
                // The directory is created and the appenders are switched before the settings file
                // is written. If saving the XML then fails, logging already uses the new path
                // while the stored setting keeps the old one.
                if (!Directory.Exists(newPath))
                {
                    Directory.CreateDirectory(newPath);
                }
                for (int i = 0; i < appenders.Length; i++)
                {
                    RollingFileAppender rollAppender = appenders[i] as RollingFileAppender;
                    if (rollAppender == null)
                    {
                        continue;
                    }
                    // Every RollingFileAppender in the default repository gets the same File
                    // value, and ActivateOptions applies it to the running appender; other
                    // appender types are left alone.
                    rollAppender.File = newPath;
                    rollAppender.ActivateOptions();
                }

                XmlDocument xmlDocument = XmlHelper.LoadXml(SETTINGS_CONFIGURE_PATH);
                XmlNode logPath = xmlDocument.SelectSingleNode("/Settings/LogPath");

                if (logPath == null)
                {
                    XmlNode settings = xmlDocument.SelectSingleNode("/Settings");
                    logPath = xmlDocument.CreateElement("LogPath");
                    logPath.InnerText = newPath;
                    settings.AppendChild(logPath);

                }
                else {
                    logPath.InnerText = newPath;

                }

                xmlDocument.Save(SETTINGS_CONFIGURE_PATH);

                // This method either returns true or throws; it never returns false.
                return true;
            } catch (Exception e) {

                log.Error(e.Message);
                log.Error(e.StackTrace);
                throw e;
            }

        }


        public static string GetSettingValue(string nodePath) {

            string  value="";
            try
            {

                XmlDocument xmlDocument = XmlHelper.LoadXml(SETTINGS_CONFIGURE_PATH);



                // nodePath is any XPath against the settings document, for example
                // /Settings/IcPassword; a missing or blank node yields an empty string.
                XmlNode node = xmlDocument.SelectSingleNode(nodePath);

                if (node != null && !string.IsNullOrEmpty(node.InnerText.Trim()))
                {
                    value = node.InnerText.Trim();
                }
            }
            catch (Exception e)
            {

                log.Error(e.Message);
                log.Error(e.StackTrace);
                throw e;
            }
            return value;
        }

        public static bool UpdateSettingValue(string nodePath, string value)
        {
            try
            {

                XmlDocument xmlDocument = XmlHelper.LoadXml(SETTINGS_CONFIGURE_PATH);
                // Example: "/Settings/Log/Dir" splits into Settings, Log and Dir. /Settings
                // already exists, so /Settings/Log is created under it and then /Settings/Log/Dir
                // under that; nodes that already exist are left as they are.
                string[] nodes = nodePath.Trim().Trim('/').Split('/');

                string parentNodePath = "";
                for (var i=0;i< nodes.Length;i++) {

                    string addPath = parentNodePath + '/' + nodes[i];
                    XmlNode addNode = xmlDocument.SelectSingleNode(addPath);
                    if (addNode == null)
                    {
                        addNode = xmlDocument.CreateElement(nodes[i]);
                        addNode.InnerText = "";
                        // A missing first segment is appended to the document itself. The document
                        // already has a Settings root, so a different first name throws here and
                        // the method returns false.
                        if (i == 0)
                        {
                            xmlDocument.AppendChild(addNode);
                        }
                        else {

                            XmlNode parentNode = xmlDocument.SelectSingleNode(parentNodePath);
                            parentNode.AppendChild(addNode);
                        }

                    }
                    parentNodePath = addPath;
                }
                XmlNode node = xmlDocument.SelectSingleNode(nodePath);
                node.InnerText = value;

                xmlDocument.Save(SETTINGS_CONFIGURE_PATH);
                return true;
            }
            catch (Exception e)
            {

                // Unlike the other settings methods, failures here are logged and reported as
                // false instead of being rethrown.
                log.Error(e.Message);
                log.Error(e.StackTrace);
               
            }
            return false;
        }
    }
}
