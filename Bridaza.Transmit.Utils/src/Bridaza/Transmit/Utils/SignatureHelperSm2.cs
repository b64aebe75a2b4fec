/*
 * Produces an SM2-signed XML message with an IC card. The whole document is canonicalized and
 * hashed with SM3, and a SignedInfo fragment holding that digest is built as text. The card
 * component hashes and signs that fragment with the card password. A Signature element carrying
 * the digest, the signature value and the key name is then spliced in before the root's closing
 * tag. SM2ICSignXmlDocument drives this path through GetDigestValue, ToSM3byte,
 * CreateSignInfoFragmentString, GetSignData and CreateSignatureNodeString. Card results arrive as
 * ResultType and are turned into ResultInfo carrying the first error message or a fixed fallback
 * text.
 */
using log4net;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Parameters;
using Bridaza.Transmit.Model;
using Bridaza.Transmit.Utils.IcSign;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography.Xml;
using System.Net.Security;
using System.Security.Cryptography;

namespace Bridaza.Transmit.Utils
{
    /// <summary>
    /// Every member is static and there is no state besides the logger, so callers need no
    /// instance.
    /// </summary>
    public class SignatureHelperSm2
    {
        /// <summary>
        /// Shared by every method; caught exceptions are logged as the message followed by the
        /// stack trace.
        /// </summary>
        private static ILog log = LogManager.GetLogger(typeof(SignatureHelperSm2));

        #region ======================== IC卡电子签名 ========================

        /// <summary>
        /// 国密算法加签
        /// </summary>
        /// <param name="password">IC卡口令</param>
        /// <param name="inputData">待国密算法加签的原文</param>
        /// <returns></returns>
        public static Model.ResultInfo GetSignData(string password, string inputData)
        {
            // Two card steps run in order. The card component first hashes inputData, and then the
            // Base64 of that digest, not the original text, is what signData signs with the
            // password.
            Model.ResultInfo result = new Model.ResultInfo();

            try
            {
                //IC卡算法：字节数组
                ResultType digestResultType = IcSignSM2.SecurityComponentSM2.SpcSHA1Digest(inputData);
                // The digest step counts as failed unless it reports success and returns at least
                // one item; only the first item is used, cast to the digest bytes.
                if (digestResultType.Result && digestResultType.Data != null && digestResultType.Data.Count>0)
                {
                    byte[] digestData = (byte[])digestResultType.Data[0];
                    string toBeProcessedData = Convert.ToBase64String(digestData);

                    ResultType signDataResultType = IcSignSM2.SecurityComponentSM2.signData(password, toBeProcessedData);
                    if (signDataResultType.Result)
                    {
                        // If signing reports success but returns no data, neither Success nor Data
                        // is set here, so the result keeps whatever ResultInfo starts with.
                        if (signDataResultType.Data != null && signDataResultType.Data.Count > 0)
                        {
                            result.Success = true;
                            result.Data = signDataResultType.Data;
                        }
                    }
                    else
                    {
                        result.Success = false;
                        // Only the first error message is kept; an empty error list gets a fixed
                        // message asking to check the password.
                        if (signDataResultType.Error.Count > 0)
                        {
                            result.FailReason = signDataResultType.Error[0];
                        }
                        else
                        {
                            result.FailReason = "加签失败，请确认密码后再次重试！";
                        }
                    }

                }
                else
                {
                    result.Success = false;

                    if (digestResultType.Error.Count > 0)
                    {
                        result.FailReason = digestResultType.Error[0];
                    }
                    else
                    {
                        result.FailReason = "摘要计算失败，再次插拔IC卡后重试。";
                    }
                    // This early return and the fall-through at the end hand back the same object,
                    // since nothing runs between them.
                    return result;

                }
            }
            catch (Exception ex)
            {
                // Exceptions from either card call end here. The message becomes FailReason and
                // Data stays unset.
                result.Success = false;
                result.FailReason = ex.Message;
                log.Error(ex.Message + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// 获取报文报文摘要信息
        /// </summary>
        /// <param name="sourceDoc"></param>
        /// <returns></returns>
        public static string GetDigestValue(XmlDocument sourceDoc)
        {
            // Canonicalizes the whole document with inclusive C14N, leaving comments out (the
            // false argument), and returns the Base64 SM3 digest of the canonical text. It runs
            // before the Signature element exists, so the digest already matches what the declared
            // enveloped-signature transform would leave.
            XmlDsigC14NTransform t = new XmlDsigC14NTransform(false);
            t.Algorithm = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
            Type[] assignabletoTypes = t.InputTypes;

            // Input is loaded only when the document's runtime type equals one of the transform's
            // input types exactly; XmlDocument is among them.
            for (int i = 0; i < assignabletoTypes.Length; i++)
            {
                if (assignabletoTypes[i] == sourceDoc.GetType())
                {
                    t.LoadInput(sourceDoc);
                    break;
                }
            }

            Type[] assignableTypes = t.OutputTypes;
            for (int i = 0; i < assignableTypes.Length; i++)
            {
                if (assignableTypes[i] == typeof(Stream))
                {
                    Type myType = typeof(Stream);
                    //参数1:转换为流然数据存储在流中

                    MemoryStream str = (MemoryStream)t.GetOutput(myType);
                    // The canonical output is read back as text so ToSM3byte can strip character
                    // references from it before hashing it again as UTF-8.
                    StreamReader reader = new StreamReader(str);
                    string resultString = reader.ReadToEnd();
                    str.Close();
                    reader.Close();
                    return ToSM3byte(resultString);
                }
            }

            // Reached only if the transform offers no Stream output; the caller then gets an empty
            // digest.
            return "";
        }


        /// <summary>
        /// 基于SM2算法，生成IC数字签名节点字符串
        /// </summary>
        /// <param name="ICPassword"></param>
        /// <param name="sourceXmlString"></param>
        /// <returns></returns>
        public static Model.ResultInfo SM2ICSignXmlDocument(string ICPassword, string sourceXmlString)
        {
            Model.ResultInfo result = new Model.ResultInfo();

            XmlDocument doc = new XmlDocument();
            // Keeping whitespace as written makes the canonical form, and so the digest, reflect
            // the whitespace of the source string.
            doc.PreserveWhitespace = true;
            // LoadXml runs before the password check and outside any try, so malformed XML throws
            // to the caller instead of producing a FailReason.
            doc.LoadXml(sourceXmlString);
            // Only the length is checked: a password that is not exactly 8 characters fails before
            // the card is touched, and a null password throws.
            if (ICPassword.Length != 8)
            {
                result.Success = false;
                result.FailReason = "卡密码格式不正确！";
                return result;
            }

            //预签名
            string digestValue = GetDigestValue(doc);  // 报文摘要

            //组建签名信息段
            string signInfo = CreateSignInfoFragmentString(digestValue);

            //执行签名
            Model.ResultInfo getSignDataResult = GetSignData(ICPassword, signInfo);
            // On success the card's Data is read as a list whose first item is the signature value
            // and whose second is the key name. Fewer than two items, or a Data that is not an
            // IList<object>, makes these lines throw, and nothing here catches it.
            if (getSignDataResult.Success)
            {
                // 数字签名值
                string signatureValue = (getSignDataResult.Data as IList<object>)[0].ToString();
                //证书序列号
                string keyName = (getSignDataResult.Data as IList<object>)[1].ToString();  // keyName
                log.Info(string.Format("{0}|{1}|{2}", digestValue, keyName, signatureValue));

                //将签名信息追加到待签名文档
                string RootName = doc.DocumentElement.Name;
                // The signature is inserted by text replacement in the original string, so the
                // source text around it stays byte for byte. For a root named Msg, every
                // occurrence of "</Msg>" gets the Signature element placed in front of it. If that
                // exact text is absent, the string comes back unchanged but still marked
                // successful.
                string replacestring = string.Format("</{0}>", RootName);
                string signaturestring = CreateSignatureNodeString(digestValue, signatureValue, keyName);
                string SignXmlData = sourceXmlString.Replace(replacestring, signaturestring + replacestring);

                result.Success = true;
                result.Data = SignXmlData;
            }
            else
            {
                // The failed ResultInfo from GetSignData is passed through as it is, keeping its
                // FailReason.
                result = getSignDataResult;
            }
            return result;
        }


        /// <summary>
        /// 为XML节点设置命名空间
        /// </summary>
        /// <param name="xmlElement"></param>
        /// <param name="prefix"></param>
        /// <returns></returns>
        private static XmlNode SetPrefix(XmlNode xmlElement, string prefix)
        {
            // Sets the prefix on this node and, recursively, on every descendant element;
            // attributes and text nodes keep theirs. The same node is returned.
            xmlElement.Prefix = prefix;
            if (xmlElement.HasChildNodes)
            {
                foreach (XmlNode xn in xmlElement.ChildNodes)
                {
                    if (xn.NodeType == XmlNodeType.Element)
                    {
                        SetPrefix((XmlElement)xn, prefix);
                    }
                }
            }
            return xmlElement;
        }

        /// <summary>
        /// 生成Signature签名信息段
        /// </summary>
        /// <param name="DigestValue">报文摘要</param>
        /// <returns></returns>
        private static string CreateSignInfoFragmentString(string DigestValue)
        {
            // Builds, as text, the SignedInfo that the card signs. It declares its namespaces on
            // its own opening tag, while the copy in CreateSignatureNodeString does not. Apart
            // from that tag, both builders emit the same elements, algorithm identifiers and
            // newlines, so an edit to one that is not mirrored in the other makes the embedded
            // SignedInfo differ further from the signed text.
            StringBuilder sb = new StringBuilder();
            sb.Append(@"<ds:SignedInfo xmlns:ceb=""http://www.chinaport.gov.cn/ceb"" xmlns:ds=""http://www.w3.org/2000/09/xmldsig#"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">");
            sb.Append("\n<ds:CanonicalizationMethod Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\"></ds:CanonicalizationMethod>");
            sb.Append("\n<ds:SignatureMethod Algorithm=\"http://www.chinaport.gov.cn/2022/04/xmldsig#sm2-sm3\"></ds:SignatureMethod>");
            sb.Append("\n<ds:Reference URI=\"\">");
            sb.Append("\n<ds:Transforms>");
            sb.Append("\n<ds:Transform Algorithm=\"http://www.w3.org/2000/09/xmldsig#enveloped-signature\"></ds:Transform>");
            sb.Append("\n</ds:Transforms>");
            sb.Append("\n<ds:DigestMethod Algorithm=\"http://www.chinaport.gov.cn/2022/04/xmldsig#sm3\"></ds:DigestMethod>");
            // The digest goes in unescaped; Base64 text holds no XML-special characters.
            sb.AppendFormat("\n<ds:DigestValue>{0}</ds:DigestValue>", DigestValue);
            sb.Append("\n</ds:Reference>");
            sb.Append("\n</ds:SignedInfo>");
            return sb.ToString();
        }

        /// <summary>
        /// 创建数字签名XML节点
        /// </summary>
        /// <param name="digestValue"></param>
        /// <param name="signatureValue"></param>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static string CreateSignatureNodeString(string digestValue, string signatureValue, string keyName)
        {
            // Builds the complete ds:Signature element declaring only the ds namespace, which
            // SM2ICSignXmlDocument places as the last child of the root. The values are inserted
            // verbatim, with the signature value on a line of its own.
            StringBuilder sb = new StringBuilder();
            sb.Append("<ds:Signature xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\">");
            sb.Append("\n<ds:SignedInfo>");
            sb.Append("\n<ds:CanonicalizationMethod Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\"></ds:CanonicalizationMethod>");
            sb.Append("\n<ds:SignatureMethod Algorithm=\"http://www.chinaport.gov.cn/2022/04/xmldsig#sm2-sm3\"></ds:SignatureMethod>");
            sb.Append("\n<ds:Reference URI=\"\">");
            sb.Append("\n<ds:Transforms>");
            sb.Append("\n<ds:Transform Algorithm=\"http://www.w3.org/2000/09/xmldsig#enveloped-signature\"></ds:Transform>");
            sb.Append("\n</ds:Transforms>");
            sb.Append("\n<ds:DigestMethod Algorithm=\"http://www.chinaport.gov.cn/2022/04/xmldsig#sm3\"></ds:DigestMethod>");
            sb.AppendFormat("\n<ds:DigestValue>{0}</ds:DigestValue>", digestValue);
            sb.Append("\n</ds:Reference>");
            sb.Append("\n</ds:SignedInfo>");
            sb.Append("\n<ds:SignatureValue>");
            sb.AppendFormat("\n{0}", signatureValue);
            sb.Append("\n</ds:SignatureValue>");
            sb.Append("\n<ds:KeyInfo>");
            sb.AppendFormat("\n<ds:KeyName>{0}</ds:KeyName>", keyName);
            sb.Append("\n</ds:KeyInfo>");
            sb.Append("\n</ds:Signature>");
            return sb.ToString();
        }

        /// <summary>
        /// 读IC卡证书序号
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public static Model.ResultInfo GetCertNo(string password)
        {
            // Reads the certificate number through SecurityComponent rather than the SM2 component
            // used for signing. On success only the first returned item is kept, converted to a
            // string.
            Model.ResultInfo result = new Model.ResultInfo();

            try
            {
                ResultType resultType = Bridaza.Transmit.Utils.IcSign.SecurityComponent.getCertNo(password);
                if (resultType.Result)
                {
                    // Success with an empty data list leaves Success and Data unset here.
                    if (resultType.Data != null && resultType.Data.Count > 0)
                    {
                        result.Success = true;
                        result.Data = resultType.Data[0].ToString();
                    }
                }
                else
                {
                    result.Success = false;
                    if (resultType.Error.Count > 0)
                    {
                        result.FailReason = resultType.Error[0];
                    }
                    else
                    {
                        result.FailReason = "读取卡证书序号失败，请确认密码后再次重试！";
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
        /// 校验卡密码有效性
        /// </summary>
        /// <param name="password">卡密码</param>
        /// <returns></returns>
        public static bool initEnvEx(string password)
        {
            // Returns the card component's answer unchanged; exceptions are not caught here.
            return Bridaza.Transmit.Utils.IcSign.SecurityComponent.initEnvEx(password);
        }

        /// <summary>
        /// 关闭句柄
        /// </summary>
        /// <returns></returns>
        public static bool clearEnv()
        {
            return SecurityComponent.clearEnv();
        }

        #endregion


        /// <summary>
        /// 国密SM3摘要算法
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ToSM3byte(string data)
        {
            // Removes every literal "&#xD;", which C14N writes for a carriage return, so the
            // digest is computed as if those carriage returns were absent; a raw CR character is
            // left as it is.
            data = data.Replace("&#xD;","");

            byte[] msg = Encoding.UTF8.GetBytes(data);
            SM3Digest digest = new SM3Digest();
            digest.BlockUpdate(msg, 0, msg.Length);
            // SM3 yields 32 bytes, so the result is always 44 Base64 characters ending in a single
            // '='.
            byte[] rsBuf = new byte[digest.GetDigestSize()];
            digest.DoFinal(rsBuf, 0);
            string rsStr = Convert.ToBase64String(rsBuf);
            return rsStr;//输出摘要算法的base64结果
        }
    }
}
