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
			using (Stream stream = new FileStream(strLocalName, FileMode.Create))
			{
				_ = httpWebResponse.ContentLength;
				long num = 0L;
				byte[] array = new byte[1024];
				int num2 = responseStream.Read(array, 0, array.Length);
				while (num2 > 0)
				{
					num = (long)num2 + num;
					stream.Write(array, 0, num2);
					num2 = responseStream.Read(array, 0, array.Length);
				}
			}
		}
	}
}
