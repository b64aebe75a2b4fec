/*
 * Tests drive the upload send worker end to end against stub configuration. Each test gets a
 * monitor whose three upload folders are emptied, writes files into its send folder, and runs the
 * worker on a background thread until the expected files reach the success or fail folder. It then
 * checks the copies that arrived under Stubs.Data's "sent" tree. The monitor comes from a
 * process-wide singleton model, so UploadMonitor must run before RunUntil, and the signing test
 * resets the password it changes so later tests find it unset.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Bridaza.Transmit.Business;
using Bridaza.Transmit.Model;
using Bridaza.Transmit.UI;
using Bridaza.Transmit.Utils;
using Xunit;

namespace Bridaza.Transmit.Tests
{
    public class UploadTests
    {
        /// <summary>
        /// The system's upload monitor with its OutBox, SentBox and FailBox emptied.
        /// </summary>
        private static TransferMonitorItem UploadMonitor(string systemName)
        {
            // Stub configuration is set up before the running parameters are refreshed, so the
            // singleton reads the stubbed systems; a failed refresh stops the test here.
            Stubs.Config();
            Assert.True(new TransferMonitorBiz().RefreshRunningParameters().Success);
            TransferMonitorItem item = TransferMonitorManageModel.GetSingletonInstance().GetTranserMonitor(systemName).UploadTransferMonitor;
            // Emptying all three folders keeps files left by an earlier test from satisfying a
            // wait condition or breaking the exact check on the send folder's contents.
            foreach (string folder in new[] { item.SendPathUpload, item.SuccessPathUpload, item.FailPathUpload })
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    File.Delete(file);
                }
            }
            return item;
        }

        /// <summary>
        /// Runs the send worker until the condition holds, then stops it.
        /// </summary>
        private static void RunUntil(TransferMonitorItem item, Func<bool> condition)
        {
            item.Start();
            // UploadCoreProcess receives the monitor as its thread argument, and a background
            // thread cannot keep the test process alive after the test ends.
            new Thread(new WebServiceSendHelper().UploadCoreProcess) { IsBackground = true }.Start(item);
            try
            {
                Stubs.WaitFor(condition, 30);
            }
            finally
            {
                // A stop asked of a stopped monitor would keep it from starting again.
                if (item.IsRunning)
                {
                    item.TryStop();
                }
                // Waiting for IsRunning to clear means a later RunUntil on the same monitor starts
                // from a stopped state.
                Stubs.WaitFor(() => !item.IsRunning, 30);
            }
        }

        private static bool IsIn(string folder, string fileName)
        {
            return File.Exists(Path.Combine(folder, fileName));
        }

        [Fact]
        public void MatchingFilesAreSentOthersStayAndOversizedZipsFail()
        {
            TransferMonitorItem item = UploadMonitor("cargo");
            File.WriteAllText(Path.Combine(item.SendPathUpload, "a.xml"), "<a/>");
            File.WriteAllText(Path.Combine(item.SendPathUpload, "b.xml"), "<b/>");
            File.WriteAllText(Path.Combine(item.SendPathUpload, "note.txt"), "not a message");
            // Seed 1 makes these 4 MiB repeatable, and random bytes compress poorly; the test
            // expects this file in the fail folder and never at the receiver.
            byte[] noise = new byte[4 * 1024 * 1024];
            new Random(1).NextBytes(noise);
            File.WriteAllBytes(Path.Combine(item.SendPathUpload, "big.xml"), noise);

            RunUntil(item, () => IsIn(item.SuccessPathUpload, "a.xml") && IsIn(item.SuccessPathUpload, "b.xml") && IsIn(item.FailPathUpload, "big.xml"));

            string received = Path.Combine(Stubs.Data, "sent", "cargo", "MFT");
            Assert.Equal("<a/>", File.ReadAllText(Path.Combine(received, "a.xml")));
            Assert.Equal("<b/>", File.ReadAllText(Path.Combine(received, "b.xml")));
            Assert.False(IsIn(received, "big.xml"));
            // note.txt is neither sent nor moved, while a.xml, b.xml and big.xml must all have
            // left the send folder.
            Assert.Equal(new[] { "note.txt" }, Directory.GetFiles(item.SendPathUpload).Select(Path.GetFileName));
        }

        [Fact]
        public void PrefixedFilesOfASigningSystemAreSignedWithTheCard()
        {
            TransferMonitorItem item = UploadMonitor("decl");
            TransferMonitorManageModel model = TransferMonitorManageModel.GetSingletonInstance();
            string received = Path.Combine(Stubs.Data, "sent", "decl", "DEC");
            try
            {
                // With an empty password the worker for this system stops itself with a fatal
                // error, so the wait is on IsRunning turning false rather than on a file.
                model.ReInputICPassword("");
                RunUntil(item, () => !item.IsRunning);
                Assert.Equal("需要读卡加签，没有配置IC卡密码！", item.FatalError);

                File.WriteAllText(Path.Combine(item.SendPathUpload, "DEC_1.xml"), "<Doc><Id>1</Id></Doc>");
                File.WriteAllText(Path.Combine(item.SendPathUpload, "OTHER_2.xml"), "<Doc><Id>2</Id></Doc>");
                // Files written while the worker is stopped are picked up on the next run; the
                // DEC_ file gets signed and the other passes through unchanged.
                model.ReInputICPassword("12345678");
                RunUntil(item, () => IsIn(item.SuccessPathUpload, "DEC_1.xml") && IsIn(item.SuccessPathUpload, "OTHER_2.xml"));
                string signed = File.ReadAllText(Path.Combine(received, "DEC_1.xml"));
                // The signature element is placed inside the root, after its existing children.
                Assert.StartsWith("<Doc><Id>1</Id><ds:Signature", signed);
                Assert.Contains("<ds:KeyName>CARD0001</ds:KeyName>", signed);
                Assert.Equal("<Doc><Id>2</Id></Doc>", File.ReadAllText(Path.Combine(received, "OTHER_2.xml")));

                File.WriteAllText(Path.Combine(item.SendPathUpload, "DEC_3.xml"), "<Doc><Id>3</Id></Doc>");
                // With a wrong password, DEC_3.xml goes to the fail folder, the card's error
                // appears among the process messages, and nothing reaches the receiver.
                model.ReInputICPassword("87654321");
                RunUntil(item, () => IsIn(item.FailPathUpload, "DEC_3.xml"));
                Assert.Contains(item.ReadProcessMessage(), m => m.Contains("IC_CARD:密码不正确"));
                Assert.False(IsIn(received, "DEC_3.xml"));
            }
            finally
            {
                // Resetting to empty keeps the password from carrying over to other tests through
                // the singleton.
                model.ReInputICPassword("");
            }
        }

        [Fact]
        public void SignatureNodeCarriesTheDigestAndTheCardsSignature()
        {
            // This signs directly, outside the worker, with the same password the signing test
            // used for its successful run.
            ResultInfo signed = SignatureHelperSm2.SM2ICSignXmlDocument("12345678", "<a>x</a>");
            Assert.True(signed.Success, signed.FailReason);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml((string)signed.Data);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
            // LastChild is the appended Signature element, which matches the StartsWith check in
            // the signing test.
            XmlNode signature = doc.DocumentElement.LastChild;
            Assert.Equal("Signature", signature.LocalName);
            // SM3 of the canonical document, worked out apart from the code under test.
            Assert.Equal("48glQDlRM8vLtvL+5Sk/JrOZiu2T3LgrxK0ZscXc5EM=", signature.SelectSingleNode("ds:SignedInfo/ds:Reference/ds:DigestValue", ns).InnerText);
            Assert.Equal("CARD0001", signature.SelectSingleNode("ds:KeyInfo/ds:KeyName", ns).InnerText);
            // Only non-empty base64 is required of the signature value, not particular bytes.
            Assert.NotEmpty(Convert.FromBase64String(signature.SelectSingleNode("ds:SignatureValue", ns).InnerText.Trim()));

            // The two failures differ: a four-character password gets the format message, while a
            // wrong eight-character one gets the card's password error seen in the worker test.
            Assert.Equal("卡密码格式不正确！", SignatureHelperSm2.SM2ICSignXmlDocument("1234", "<a/>").FailReason);
            Assert.Equal("IC_CARD:密码不正确", SignatureHelperSm2.SM2ICSignXmlDocument("87654321", "<a/>").FailReason);
        }
    }
}
