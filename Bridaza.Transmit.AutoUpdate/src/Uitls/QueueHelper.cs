using System;
using System.Collections.Generic;
using System.Threading;

namespace Bridaza.Transmit.AutoUpdate.Uitls
{
	internal class QueueHelper
	{
		public static Queue<string> consoleQueue;

		private static readonly object lockObj;

		static QueueHelper()
		{
			QueueHelper.consoleQueue = new Queue<string>();
			QueueHelper.lockObj = new object();
		}

		public static void AddConsoleEnqueue(string str)
		{
			object obj = QueueHelper.lockObj;
			Monitor.Enter(obj);
			try
			{
				if (QueueHelper.consoleQueue != null && QueueHelper.consoleQueue.Count > Convert.ToInt16(ConfigHelper.ConsoleLineNum))
				{
					QueueHelper.consoleQueue.Dequeue();
				}
				QueueHelper.consoleQueue.Enqueue(string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) + " 消息描述：" + str + "\r\n");
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}

		public static string GetConsoleQueueStr()
		{
			string text = string.Empty;
			object obj = QueueHelper.lockObj;
			Monitor.Enter(obj);
			try
			{
				foreach (string item in QueueHelper.consoleQueue)
				{
					text += item;
				}
				return text;
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}
	}
}
