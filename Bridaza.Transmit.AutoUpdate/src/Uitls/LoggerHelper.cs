/*
 * Appends timestamped lines to text logs kept in one folder per day under the given path.
 */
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
				// The file count picks the current log: with Log1.txt and Log2.txt present, count
				// 2 selects Log2.txt, and once that file holds over 50000 lines, writing moves to
				// Log3.txt.
				int fileCount = Directory.GetFiles(strLogPath).Length;
				string logFile;
				if (fileCount > 0)
				{
					logFile = strLogPath + "\\Log" + fileCount.ToString() + ".txt";
					if (File.ReadAllLines(logFile).Length > 50000)
					{
						logFile = strLogPath + "\\Log" + (fileCount + 1).ToString() + ".txt";
					}
				}
				else
				{
					logFile = strLogPath + "\\Log" + (fileCount + 1).ToString() + ".txt";
				}
				File.AppendAllText(logFile, stringBuilder.ToString());
			}
			catch (Exception ex)
			{
				// Rethrows as a plain Exception carrying only the message.
				throw new Exception(ex.Message);
			}
		}
	}
}
