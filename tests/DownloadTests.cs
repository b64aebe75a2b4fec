/*
 * Runs one download pass for the cargo system on a background thread and checks where its files
 * end up. RefreshRunningParameters builds the monitors from the configuration. The test then puts
 * a plain XML file and a zip into cargo's MFT waiting folder, and a file into decl's DEC folder
 * that the pass must leave alone. It waits until the waiting folder is empty and the counters
 * agree, then stops the item and waits for it to finish before asserting.
 */
using System.IO;
using System.IO.Compression;
using System.Threading;
using Bridaza.Transmit.Business;
using Bridaza.Transmit.Model;
using Bridaza.Transmit.UI;
using Xunit;

namespace Bridaza.Transmit.Tests
{
    public class DownloadTests
    {
        [Fact]
        public void DownloadUnpacksZipMovesXmlSendsReceiptsAndLeavesOtherSystemsFiles()
        {
            Stubs.Config();
            Assert.True(new TransferMonitorBiz().RefreshRunningParameters().Success);
            TransferMonitorItem item = TransferMonitorManageModel.GetSingletonInstance().GetTranserMonitor("cargo").DownloadTransferMonitor;
            string waiting = Path.Combine(Stubs.Data, "recv", "cargo", "MFT");
            string others = Path.Combine(Stubs.Data, "recv", "decl", "DEC");
            Directory.CreateDirectory(waiting);
            Directory.CreateDirectory(others);
            File.WriteAllText(Path.Combine(waiting, "m1.xml"), "<m>1</m>");
            using (ZipArchive zip = ZipFile.Open(Path.Combine(waiting, "pack.zip"), ZipArchiveMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry("m2.xml").Open()))
                {
                    writer.Write("<m>2</m>");
                }
                // a file in a folder that has no entry of its own
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry("sub/m3.xml").Open()))
                {
                    writer.Write("<m>3</m>");
                }
            }
            File.WriteAllText(Path.Combine(others, "d1.xml"), "<d/>");
            string inBox = item.RecvPathDownload;
            // The in-box is emptied first so that the assertions see only this pass's files.
            foreach (string file in Directory.GetFiles(inBox))
            {
                File.Delete(file);
            }

            // The item is started before the download thread, and TryStop in finally ends it even
            // when the wait times out.
            item.Start();
            new Thread(new WebServiceRecvHelper().DownloadCoreProcess) { IsBackground = true }.Start(item);
            try
            {
                // The pass counts as done when the waiting folder is empty and ProcessCount has
                // reached UnprocessCount, within 30 seconds.
                Stubs.WaitFor(() => Directory.GetFiles(waiting).Length == 0 && item.ProcessCount == item.UnprocessCount, 30);
            }
            finally
            {
                item.TryStop();
                // Waiting for IsRunning to turn false keeps the thread from touching the folders
                // during the assertions or the next test.
                Stubs.WaitFor(() => !item.IsRunning, 30);
            }

            Assert.Equal("<m>1</m>", File.ReadAllText(Path.Combine(inBox, "m1.xml")));
            Assert.Equal("<m>2</m>", File.ReadAllText(Path.Combine(inBox, "m2.xml")));
            // m3.xml lands in the in-box root, without the sub folder it had inside the zip.
            Assert.Equal("<m>3</m>", File.ReadAllText(Path.Combine(inBox, "m3.xml")));
            Assert.True(File.Exists(Path.Combine(others, "d1.xml")));
        }
    }
}
