/*
 * Keeps a lock-guarded, size-limited buffer of timestamped console messages, oldest first.
 */
using System;
using System.Collections.Generic;

namespace Bridaza.Transmit.AutoUpdate.Uitls
{
	internal class QueueHelper
	{
		public static Queue<string> consoleQueue;

		private static readonly object lockObj;

		static QueueHelper()
		{
			consoleQueue = new Queue<string>();
			lockObj = new object();
		}

		public static void AddConsoleEnqueue(string str)
		{
			lock (lockObj)
			{
				// ConsoleLineNum must parse as a 16-bit integer. At most one entry is dropped per
				// add, so with a limit of 100 the queue settles at 101 entries.
				if (consoleQueue != null && consoleQueue.Count > Convert.ToInt16(ConfigHelper.ConsoleLineNum))
				{
					consoleQueue.Dequeue();
				}
				consoleQueue.Enqueue(string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) + " 消息描述：" + str + "\r\n");
			}
		}

		public static string GetConsoleQueueStr()
		{
			string consoleText = string.Empty;
			lock (lockObj)
			{
				foreach (string item in consoleQueue)
				{
					consoleText += item;
				}
				return consoleText;
			}
		}
	}
}
