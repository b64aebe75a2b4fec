/*
 * Static helpers that load an XmlDocument from a URL or a local path, or parse an XML string and
 * write it to a path. Each builds a fresh document and switches off external resolving before any
 * content is read.
 */
using System.IO;
using System.Net;
using System.Xml;

namespace Bridaza.Transmit.Uitls
{
    public class XmlHelper
    {
        /// <summary>
        /// 获取远程XML文件
        /// </summary>
        /// <param name="strXmlUrl">地址</param>
        /// <returns>XmlDocument文件</returns>
        public static XmlDocument LoadRemoteXml(string strXmlUrl)
        {
            using (Stream vSm = WebRequest.Create(strXmlUrl).GetResponse().GetResponseStream())
            {
                XmlDocument vXmlD = new XmlDocument();
                // Cleared before Load so DTDs and external entities referenced by the content are
                // not fetched; the document is fully loaded before the stream is disposed.
                vXmlD.XmlResolver = null;
                vXmlD.Load(vSm);
                return vXmlD;
            }
        }

        /// <summary>
        /// Xml文件
        /// </summary>
        /// <param name="strXmlPath">地址</param>
        /// <returns>XmlDocument文件</returns>
        public static XmlDocument LoadXml(string strXmlPath)
        {
            XmlDocument vXmlD = new XmlDocument();
            vXmlD.XmlResolver = null;
            vXmlD.Load(strXmlPath);

            return vXmlD;
        }

        /// <summary>
        /// 保存XML文件
        /// </summary>
        /// <param name="strXmlMess">xml报文</param>
        /// <param name="strXmlPath">保存地址</param>
        public static void SaveXml(string strXmlMess, string strXmlPath)
        {
            XmlDocument vXmlD = new XmlDocument();
            vXmlD.XmlResolver = null;

            // Malformed text throws XmlException here, so nothing is written to strXmlPath.
            vXmlD.LoadXml(strXmlMess);
            vXmlD.Save(strXmlPath);
        }
    }
}
