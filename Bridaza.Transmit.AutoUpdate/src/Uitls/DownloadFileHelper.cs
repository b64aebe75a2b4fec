/*
 * Downloads a URL over HTTP into a local file, replacing any existing copy and creating its folder
 * first.
 */
using System.IO;
using System.Net;

namespace Bridaza.Transmit.AutoUpdate.Uitls
{
	internal class DownloadFileHelper
	{
		public static void DownloadFile(string strUrl, string strLocalName)
		{
			FileInfo fileInfo = new FileInfo(strLocalName);
			if (fileInfo.Exists)
			{
				// Clearing the read-only flag lets Delete succeed, since FileInfo.Delete fails on
				// a read-only file.
				if (fileInfo.IsReadOnly)
				{
					fileInfo.IsReadOnly = false;
				}
				fileInfo.Delete();
			}
			if (!fileInfo.Directory.Exists)
			{
				fileInfo.Directory.Create();
			}
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(strUrl);
			using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
			using (Stream responseStream = httpWebResponse.GetResponseStream())
			using (Stream fileStream = new FileStream(strLocalName, FileMode.Create))
			{
				// Copies in 1024-byte chunks until Read returns 0 at the end of the response.
				byte[] buffer = new byte[1024];
				int bytesRead = responseStream.Read(buffer, 0, buffer.Length);
				while (bytesRead > 0)
				{
					fileStream.Write(buffer, 0, bytesRead);
					bytesRead = responseStream.Read(buffer, 0, buffer.Length);
				}
			}
		}
	}
}
