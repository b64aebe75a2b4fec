/*
 * Checks a user's PKCS#12 key file and copies it into the local keystore directory. checkPfx loads
 * the file with BouncyCastle and looks only at its first entry. It fails when that entry's
 * certificate has expired, and otherwise posts the user name with an MD5 digest of the file to the
 * server and returns the server's verdict. importCertificate separately copies the file into the
 * keystore. The keystore path and the check address are captured once, when the class is first
 * used.
 */
using log4net;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Pkcs;
using Bridaza.Transmit.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Bridaza.Transmit.Utils
{
    public class CertificateHelper
    {

        /// <summary>
        /// Reading this value first runs ConfigureHelper's static constructor, which creates the
        /// configure directory. The path ends with a separator, so a bare file name can be appended
        /// to it directly.
        /// </summary>
        private static string certificateFilePath = ConfigureHelper.CERTIFICATE_FILE_PATH;
        private static string checkUrl = EnvironmentConfig.CheckPfxByUserNameUrl;
        private static Log4netHelper log = Log4netHelper.GetLog4netHelper(typeof(CertificateHelper));

        public static string importCertificate(string userName,string sourceFilePath)
        {

            if (sourceFilePath == string.Empty)
            {

                log.Info("选择的私钥路径为空。");

                return null;
            }

            bool overwrite = true;
            if (!Directory.Exists(certificateFilePath))
            {
                Directory.CreateDirectory(certificateFilePath);
            }
            string fileName = Path.GetFileName(sourceFilePath);
         
            // With overwrite on, a key file whose name matches one already in the keystore
            // replaces it, whichever folder or account it came from.
            File.Copy(sourceFilePath, certificateFilePath + fileName, overwrite);

            return fileName;
        }

        /** 读取加载私钥文件 */
        private static Pkcs12Store loadPfx(String pfxPath, String pfxPassword)
        {
            // The file is opened outside the try, so a missing or locked file throws to the caller
            // instead of producing null.
            using (FileStream pfxFileStream = new FileStream(pfxPath, FileMode.Open, FileAccess.Read))
            {
                Pkcs12Store store = new Pkcs12StoreBuilder().Build();
                try
                {
                    //这里的密码就是CertMgr设置的密码
                    store.Load(pfxFileStream, pfxPassword.ToCharArray());
                    //一定要关闭文件流  否则在导入证书时会出错说文件被占用
                    pfxFileStream.Close();
                    return store;
                }
                catch (IOException e)
                {
                    // Only IOException is caught and turned into null, which checkPfx reports as a
                    // load failure; other exceptions reach the caller.
                    log.Error("读取私钥文件出错，错误信息" + e.Message);
                    pfxFileStream.Close();
                    return null;
                }
            }

        }

        public static ResultInfo checkPfx(string name,string pfxPath, string pfxPassword)
        {

            ResultInfo result = new ResultInfo();

            Pkcs12Store store = loadPfx(pfxPath, pfxPassword);

            if (store == null)
            {
                result.Success = false;
                result.Data = "加载私钥文件出错，请尝试重新导入或重新检测";
                return result;
            }

            // Only the first alias is examined; any further entries in the file are ignored.
            IEnumerator aliasEnum = store.Aliases.GetEnumerator();
            // A key file with no entry fails like one that can't be loaded.
            if (!aliasEnum.MoveNext())
            {
                result.Success = false;
                result.Data = "加载私钥文件出错，请尝试重新导入或重新检测";
                return result;
            }

            string alias = aliasEnum.Current.ToString();
            AsymmetricKeyParameter privateKey = null;
            if (store.IsKeyEntry(alias)) privateKey = store.GetKey(alias).Key;

            DateTime pfxexpert= store.GetCertificate(alias).Certificate.NotAfter;

            if (pfxexpert < DateTime.Now)
            {
                result.Success = false;
                result.Data = "私钥文件过期，请重新生成";
                return result;
            }

            // This network check runs only after the local checks pass, and the server's
            // ResultInfo is returned unchanged.
            result = checkPfxValid(name, pfxPath);

            if (result != null)
            {
                return result;
            }
            result = new ResultInfo();
            result.Success = false;
            result.Data = "";
            return result;
        }

        private static ResultInfo checkPfxValid(string userName, string pfxPath)
        {
            // The digest covers the Base64 text of the file, not its raw bytes: file bytes, then
            // Base64 string, then UTF-8 bytes, then MD5, then 32 lowercase hex characters. It
            // therefore differs from a plain MD5 of the file.
            string md5 = GetMD5HashFromFile(pfxPath);
            Dictionary<string, string> parm = new Dictionary<string, string>();
            parm.Add("userName", userName);
            parm.Add("md5", md5);
            string postData = JsonHelper.SerializeObject(parm);
            ResultInfo result = HttpHelper.HttpPost(checkUrl, postData);

            return result;
        }

        private static string GetMD5HashFromFile(string fileName)
        {

            FileStream file = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            byte[] bytes = new byte[file.Length];
            file.Read(bytes, 0, (int)file.Length);
            string data = Convert.ToBase64String(bytes);
            string md5Hash = GetMD5WithString(data);
            file.Close();

            return md5Hash;
        }


        private static string GetMD5WithString(string sDataIn)
        {
            byte[] data = Encoding.GetEncoding("utf-8").GetBytes(sDataIn);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] OutBytes = md5.ComputeHash(data);
            string hexString = "";
            for (int i = 0; i < OutBytes.Length; i++) {
                hexString += OutBytes[i].ToString("x2");
            }
            return hexString;
        }
    }
}
