/*
 * Checks that closing the main window as a user writes every buffered log message to one syslog
 * file and empties the shared buffer. ClosingFrame lets the test raise the protected OnFormClosing
 * with a user-closing reason.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridaza.Transmit.Model;
using Bridaza.Transmit.UI.Forms;
using Xunit;

namespace Bridaza.Transmit.Tests
{
    public class MainFrameFormTests
    {
        /// <summary>
        /// The main window, closed as a user closes it.
        /// </summary>
        private class ClosingFrame : MainFrameForm
        {
            /// <summary>
            /// The base receives null; the test sets logFilePath itself before closing.
            /// </summary>
            public ClosingFrame() : base(null)
            {
            }

            public FormClosingEventArgs Closing()
            {
                FormClosingEventArgs e = new FormClosingEventArgs(CloseReason.UserClosing, false);
                OnFormClosing(e);
                return e;
            }
        }

        [Fact]
        public void ClosingArchivesEveryBufferedMessage()
        {
            string logs = Stubs.NewFolder();
            // 100 rows more than ROWS_OF_AUTO_FILE_LOG, and every one of them must still reach the
            // archive.
            int count = MainFrameForm.ROWS_OF_AUTO_FILE_LOG + 100;
            // logMessagelist is static and shared, so it is cleared before being filled.
            MainFrameForm.logMessagelist.Clear();
            for (int i = 1; i <= count; i++)
            {
                MainFrameForm.logMessagelist.Add(new LogMessageEntity(MessageLevelEnum.INFO, "message " + i, DateTime.Now));
            }

            using (ClosingFrame frame = new ClosingFrame())
            {
                frame.logFilePath = logs;
                // The close must not be cancelled.
                Assert.False(frame.Closing().Cancel);
            }

            Assert.Empty(MainFrameForm.logMessagelist);
            // Exactly one archive, searched in every subfolder, must hold one line per message.
            string archive = Directory.GetFiles(logs, "syslog_*.log", SearchOption.AllDirectories).Single();
            Assert.Equal(count, File.ReadAllLines(archive).Length);
            Assert.Contains("message " + count, File.ReadAllText(archive));
        }
    }
}
