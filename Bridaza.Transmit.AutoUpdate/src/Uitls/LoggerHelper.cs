using System;
using System.IO;
using System.Text;

namespace Bridaza.Transmit.AutoUpdate.Uitls
{
	internal class LoggerHelper
	{
		public static void WriteLog(string strLogPath, string strLogMessage)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine(string.Format("{0:yyyy-MM-dd HH:mm:ss}消息描述：{1}", DateTime.Now, strLogMessage));
			try
			{
				strLogPath = strLogPath + "\\" + string.Format("{0:yyyyMMdd}", DateTime.Now);
				if (!Directory.Exists(strLogPath))
				{
					Directory.CreateDirectory(strLogPath);
				}
				int num = Directory.GetFiles(strLogPath).Length;
				string text;
				if (num > 0)
				{
					text = strLogPath + "\\Log" + num.ToString() + ".txt";
					if (File.ReadAllLines(text).Length > 50000)
					{
						text = strLogPath + "\\Log" + checked(num + 1).ToString() + ".txt";
					}
				}
				else
				{
					text = strLogPath + "\\Log" + checked(num + 1).ToString() + ".txt";
				}
				File.AppendAllText(text, stringBuilder.ToString());
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
	}
}
