/*
 * Static helpers for transport work built on BouncyCastle and the .NET crypto classes. They load a
 * key pair from a PKCS#12 file, encrypt with an RSA private key, sign with SHA256withRSA, convert
 * strings and files to and from Base64, compute SHA-256 and MD5 digests, serialize objects to XML
 * and validate TLS certificates. The key pair returned by GetX509CertKeysPair holds the
 * BouncyCastle private key that the encryption and signing methods take. Methods doing file or key
 * work wrap their outcome in ResultInfo and log exceptions. The conversion, hash, signing and
 * serialization helpers let exceptions reach the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;

using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

using log4net;

namespace Bridaza.Transmit.Utils
{
    public class WebServiceCryptographyHelper
    {
        private static ILog log = LogManager.GetLogger(typeof(WebServiceCryptographyHelper));

        /// <summary>
        /// Guards PKCS#12 loading so that only one thread at a time reads a pfx through this class.
        /// Because the object is public, other code may lock on it too and contend with that
        /// loading.
        /// </summary>
        public static object lockHolder = new Object();

        /// <summary>
        /// 加载pfx证书文件，并获取私钥
        /// </summary>
        /// <param name="CertName">证书名称</param>
        /// <param name="pfxFileFullName">certificates目录下的pfx证书文件全名</param>
        /// <param name="certPassword">证书密码</param>
        /// <returns></returns>
        public static Model.ResultInfo GetX509CertKeysPair(string CertName,string pfxFileFullName, string certPassword)
        {
            Model.ResultInfo result = new Model.ResultInfo();
            Model.X509KeysPair x509KeysPair = new Model.X509KeysPair();
            x509KeysPair.CertName = CertName;

            try
            {
                lock (lockHolder)
                {
                    // A wrong password or a corrupt file makes Load throw, and the catch turns the
                    // exception message into FailReason.
                    using (FileStream fs = new FileStream(pfxFileFullName, FileMode.Open, FileAccess.Read))
                    {
                        Pkcs12Store store = new Pkcs12StoreBuilder().Build();
                        store.Load(fs, certPassword.ToCharArray());
                        // The file is released as soon as the store is loaded; the using block's
                        // later disposal has nothing left to do.
                        fs.Close();
                        fs.Dispose();

                        // Only the first alias the store enumerates is examined. If that entry
                        // holds no private key the call fails, even when a later alias would hold
                        // one.
                        IEnumerator enumerator = store.Aliases.GetEnumerator();
                        enumerator.MoveNext();
                        string keyAlias = enumerator.Current.ToString();
                        if (store.IsKeyEntry(keyAlias))
                        {
                            x509KeysPair.PrivateKey = store.GetKey(keyAlias).Key;
                            // The public key is taken from that alias's certificate, not from the
                            // key entry.
                            X509Certificate cert = store.GetCertificate(keyAlias).Certificate;
                            x509KeysPair.PublicKey = cert.GetPublicKey();
                            result.Success = true;
                            result.Data = x509KeysPair;
                        }
                        else
                        {
                            result.Success = false;
                            result.FailReason = "获取证书私钥失败！";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.FailReason = ex.Message;
                log.Error(ex.Message + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// 使用证书私钥加密密码 - 返回：字节数组
        /// </summary>
        /// <param name="privateKey">私钥</param>
        /// <param name="inputData">原文</param>
        /// <returns></returns>
        public static Model.ResultInfo EncryptPasswordByPrivateKeyByteArray(AsymmetricKeyParameter privateKey, string inputData)
        {
            Model.ResultInfo result = new Model.ResultInfo();

            try
            {
                // Encoding.Default is the system ANSI code page on .NET Framework and UTF-8 on
                // .NET Core, so non-ASCII text can encrypt to different bytes on different
                // machines and runtimes.
                byte[] bs = System.Text.Encoding.Default.GetBytes(inputData);

                // PKCS#1 v1.5 padding limits input to the key's byte length minus 11, which is 245
                // bytes for a 2048-bit key. Longer input makes DoFinal throw and ends as a failed
                // result.
                IBufferedCipher cipher = CipherUtilities.GetCipher("RSA/ECB/PKCS1Padding");
                cipher.Init(true, privateKey);   // true表示加密,false表示解密
                // The output is as long as the key in bytes, for example 256 bytes for a 2048-bit
                // key.
                byte[] enP = cipher.DoFinal(bs);
                cipher = null;

                result.Success = true;
                result.Data = enP;
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.FailReason = ex.Message;
                log.Error(ex.Message + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// 使用证书私钥加密密码 - 返回：Base64String
        /// </summary>
        /// <param name="privateKey">私钥</param>
        /// <param name="inputData">原文</param>
        /// <returns></returns>
        public static Model.ResultInfo EncryptPasswordByPrivateKeyBase64(AsymmetricKeyParameter privateKey, string inputData)
        {
            Model.ResultInfo result = EncryptPasswordByPrivateKeyByteArray(privateKey, inputData);
            // On success the byte array in Data is replaced by its Base64 text, so 256 bytes
            // become 344 characters. A failure is returned unchanged.
            if (result.Success)
            {
                byte[] enP = (byte[])result.Data ;
                result.Data = Convert.ToBase64String(enP);
            }

            return result;
        }

        /// <summary>
        /// 获取字符串的Base64
        /// </summary>
        /// <param name="inputData"></param>
        /// <returns></returns>
        public static string GetBase64OfString(string inputData)
        {
            //字符串-->字节数组(UTF8)-->base64
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(inputData);
            // Round trip with GetStringFromBase64: "abc" gives "YWJj", and "YWJj" gives "abc"
            // back.
            string base64String = Convert.ToBase64String(inputBytes);
            return base64String;
        }

        /// <summary>
        /// 获取Zip文件的Base64
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetBase64OfZipFile(string filePath)
        {
            // Reads the whole file into memory, and nothing here depends on it being a zip. The
            // text is about 4/3 the file size, and a missing file throws to the caller.
            byte[] inputBytes = File.ReadAllBytes(filePath);
            string base64String = Convert.ToBase64String(inputBytes);
            return base64String;
        }

        /// <summary>
        /// 从base64字符串 还原出 字符串
        /// </summary>
        /// <param name="base64"></param>
        /// <returns></returns>
        public static string GetStringFromBase64(string base64)
        {
            // Invalid Base64 throws FormatException; bytes that are not valid UTF-8 decode to
            // replacement characters rather than failing.
            byte[] bytes = Convert.FromBase64String(base64);
            return System.Text.Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// 从base64字符串 还原出 文件
        /// </summary>
        /// <param name="saveFileFullName"></param>
        /// <param name="base64"></param>
        /// <returns></returns>
        public static Model.ResultInfo Base64DecodeFile(string saveFileFullName, string base64)
        {
            Model.ResultInfo result = new Model.ResultInfo();

            try
            {
                // The file is created or truncated before the text is decoded, so invalid Base64
                // leaves an empty file behind together with a failed result.
                using (FileStream fs = new FileStream(saveFileFullName, FileMode.Create))
                {
                    byte[] bytes = Convert.FromBase64String(base64);
                    fs.Write(bytes, 0, bytes.Length);
                    fs.Close();
                    fs.Dispose();

                    result.Success = true;
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.FailReason = ex.Message;
                log.Error(ex.Message + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// 计算字符串hash --> SHA256
        /// </summary>
        /// <param name="inputData"></param>
        /// <returns></returns>
        public static string GetSha256Hash(string inputData)
        {
            //计算hash
            SHA256 sha256 = new SHA256Managed();
            // Hashes the Encoding.Default bytes, while GetMD5Hash uses UTF-8, so on .NET Framework
            // the two can hash different bytes for the same non-ASCII text. The 32-byte hash
            // becomes 44 Base64 characters.
            byte[] hashBytes = sha256.ComputeHash(System.Text.Encoding.Default.GetBytes(inputData));

            //返回Base64格式的hash值
            return Convert.ToBase64String(hashBytes);
        }

        /// <summary>
        /// 计算字符串hash --> MD5
        /// </summary>
        /// <param name="inputData"></param>
        /// <returns></returns>
        public static string GetMD5Hash(string inputData)
        {
            MD5CryptoServiceProvider md5Csp = new MD5CryptoServiceProvider();
            byte[] bytValue = Encoding.UTF8.GetBytes(inputData);
            byte[] bytHash = md5Csp.ComputeHash(bytValue);
            // The 16-byte MD5 becomes 24 Base64 characters ending in "==".
            return Convert.ToBase64String(bytHash);
        }

        /// <summary>
        /// 签名 - 基于base64HashData
        /// </summary>
        /// <param name="privateKey"></param>
        /// <param name="base64Hash"></param>
        /// <returns></returns>
        public static string SignBase64HashData(AsymmetricKeyParameter privateKey, string base64Hash)
        {
            //提取私钥
            ISigner sig = SignerUtilities.GetSigner("SHA256withRSA");
            sig.Init(true, privateKey);
            //待签名数据
            byte[] hashBytes = Convert.FromBase64String(base64Hash);
            // SHA256withRSA hashes whatever it is given, so the decoded hash bytes are hashed once
            // more before signing. The signed message is therefore the hash value itself. Invalid
            // Base64 throws to the caller, and the signature is as long as the key's modulus.
            sig.BlockUpdate(hashBytes, 0, hashBytes.Length);
            //签名操作
            byte[] sign = sig.GenerateSignature();

            //返回base64格式的签名值
            return Convert.ToBase64String(sign);
        }

        /// <summary>
        /// XML序列化 -- 对象序列化为 生成字符串
        /// </summary>
        /// <param name="o">对象</param>
        /// <returns></returns>
        public static string SerializerXml(object o)
        {
            // The serializer is built for the object's runtime type, so a null argument throws.
            // StringWriter reports UTF-16, so the XML declaration in the output names utf-16
            // whatever encoding the text is later written in.
            System.Xml.Serialization.XmlSerializer xmlObj = new System.Xml.Serialization.XmlSerializer(o.GetType());
            using (StringWriter sw = new StringWriter())
            {
                xmlObj.Serialize(sw, o);
                return sw.ToString();
            }
        }

        /// <summary>
        /// 确认服务器证书有效性。仅当证书校验没有错误时返回true
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="cert"></param>
        /// <param name="chain"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool RemoteCertificateValidate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate cert, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors error)
        {
            // Has the shape of RemoteCertificateValidationCallback and accepts a server
            // certificate only when SslPolicyErrors is None, the same outcome as supplying no
            // callback.
            return error == System.Net.Security.SslPolicyErrors.None;
        }
    }
}
