/*
 * Loads XML from a URL or a file path and saves an XML string to a file, each time with
 * XmlResolver set to null so external DTDs and entities are not fetched.
 */
using System.IO;
using System.Net;
using System.Xml;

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
				// The document is fully parsed here, before the response is disposed.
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
			// Malformed text throws here, before any file is written.
			xmlDocument.LoadXml(strXmlMess);
			xmlDocument.Save(strXmlPath);
		}
	}
}
