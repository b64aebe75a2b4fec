/*
 * Checks rules kept by model and helper code: custom folder sets, the directory screen's messages,
 * monitor parameter checks and progress, zip packing and unpacking, and forced file moves. Each
 * test builds its own folders or objects. The parameter test reads the shared configuration
 * through a copy of the dictionary, so removing and setting keys there leaves the shared
 * dictionary as it was.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Bridaza.Transmit.Model;
using Bridaza.Transmit.UI.Forms.ConfigForms;
using Bridaza.Transmit.Utils;
using Xunit;

namespace Bridaza.Transmit.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Five distinct folders under one root, so a fresh item is complete and crosses nothing.
        /// </summary>
        private static CustomDirectionItem Folders(string root)
        {
            return new CustomDirectionItem
            {
                inBoxPath = root + @"\in", outBoxPath = root + @"\out", failBoxPath = root + @"\fail",
                tempBoxPath = root + @"\temp", sentBoxPath = root + @"\sent"
            };
        }

        [Fact]
        public void CustomFoldersMustBeCompleteDistinctAndApartFromOtherSystems()
        {
            CustomDirectionItem item = Folders(@"c:\a");
            Assert.True(item.IsComplete);
            Assert.False(item.IsCross);
            // Paths compare without regard to case: C:\\A\\IN matches c:\\a\\in, so the sent and
            // in folders cross.
            item.sentBoxPath = @"C:\A\IN";
            Assert.True(item.IsCross);
            // An empty path makes the set incomplete.
            item.sentBoxPath = "";
            Assert.False(item.IsComplete);

            Assert.False(Folders(@"c:\a").IsCrossWith(Folders(@"c:\b")));
            CustomDirectionItem other = Folders(@"d:\b");
            // C:\\A is the parent of every folder under c:\\a, and a parent folder in another
            // system counts as crossing.
            other.failBoxPath = @"C:\A";
            Assert.True(Folders(@"c:\a").IsCrossWith(other));
        }

        [Fact]
        public void DirectoryScreenRefusesIncompleteSameOrCrossingFolders()
        {
            CustomDirectionItem a = Folders("/data/a");
            CustomDirectionItem b = Folders("/data/b");
            a.sysTitle = "a";
            b.sysTitle = "b";
            List<CustomDirectionItem> items = new List<CustomDirectionItem> { a, b };
            // null means every item passed.
            Assert.Null(DirectorySetting.CheckDirectories(items));

            b.tempBoxPath = "";
            // Each message names the offending item by its sysTitle in brackets.
            Assert.Equal("[b]的五个目录都必须填写。", DirectorySetting.CheckDirectories(items));
            b.tempBoxPath = b.inBoxPath;
            Assert.Equal("[b]的五个目录不能相同。", DirectorySetting.CheckDirectories(items));
            b.tempBoxPath = a.inBoxPath;
            // A folder shared between items names both; here a, the first in the list, comes
            // first.
            Assert.Equal("[a]与[b]的目录交叉。", DirectorySetting.CheckDirectories(items));
        }

        [Fact]
        public void MonitorParametersAreCheckedInOrderAndProgressIsBounded()
        {
            Dictionary<ConfigNames, object> parameters = new Dictionary<ConfigNames, object>(Stubs.Config());
            parameters[ConfigNames.STRING_CERT_PATH] = "a.pfx";
            parameters[ConfigNames.STRING_CERT_PASSWORD] = "secret";
            parameters[ConfigNames.STRING_USER_PASSWORD] = "secret";
            // The user name is removed so that the name check fails until it is set again.
            parameters.Remove(ConfigNames.STRING_USER_NAME);
            // The first message type that signs, so the upload check also needs an IC card
            // password.
            MessageInfo signing = ((List<MessageInfo>)parameters[ConfigNames.LIST_MESSAGE_TYPE_INFO]).First(m => m.isSign);
            SystemTransferMonitorItem system = new SystemTransferMonitorItem();
            // An empty IC password is set on the shared singleton, so a signing system's upload
            // check fails.
            TransferMonitorManageModel.GetSingletonInstance().ReInputICPassword("");

            // Before RefreshParameters the new system has no certificate path, and that check is
            // reported ahead of the user name.
            Assert.Equal("用户证书路径没有配置！", system.DownloadTransferMonitor.CheckParamtersConfiged().FailReason);
            system.RefreshParameters(parameters, signing);
            Assert.Equal("需要读卡加签，没有配置IC卡密码！", system.UploadTransferMonitor.CheckParamtersConfiged().FailReason);
            Assert.Equal("没有设置用户名！", system.DownloadTransferMonitor.CheckParamtersConfiged().FailReason);
            parameters[ConfigNames.STRING_USER_NAME] = "demo";
            system.RefreshParameters(parameters, signing);
            // With a user name present, the download check passes.
            Assert.True(system.DownloadTransferMonitor.CheckParamtersConfiged().Success);

            TransferMonitorItem item = system.DownloadTransferMonitor;
            item.UnprocessCount = 0;
            item.ProcessCount = 0;
            // No unprocessed items gives 0 rather than a division by zero.
            Assert.Equal(0, item.ProcessBarValue);
            item.UnprocessCount = 7;
            item.ProcessCount = 3;
            // 3 of 7 is 42.86 percent, truncated to 42.
            Assert.Equal(42, item.ProcessBarValue);
            item.ProcessCount = 9;
            // More processed than unprocessed, 9 of 7, is capped at 100.
            Assert.Equal(100, item.ProcessBarValue);
            item.UnprocessCount = 300;
            item.ProcessCount = 1;
            // 1 of 300 is 0.33 percent, yet the bar shows 1 rather than 0.
            Assert.Equal(1, item.ProcessBarValue);
        }

        [Fact]
        public void ZipRenamesDuplicatesAndRefusesEntriesOutsideTheFolder()
        {
            string folder = Stubs.NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "a"));
            Directory.CreateDirectory(Path.Combine(folder, "b"));
            File.WriteAllText(Path.Combine(folder, "a", "x.txt"), "first");
            File.WriteAllText(Path.Combine(folder, "b", "x.txt"), "second");
            string zip = Path.Combine(folder, "pack.zip");
            // Two files with the same name from different folders go into one archive.
            Assert.True(ZipHelper.ZipFile(new List<string> { Path.Combine(folder, "a", "x.txt"), Path.Combine(folder, "b", "x.txt") }, zip, 9).Success);

            string unzipped = Path.Combine(folder, "out");
            ResultInfo result = ZipHelper.UnzipFile(zip, unzipped);
            Assert.True(result.Success, result.FailReason);
            // Data lists every file that was unpacked.
            Assert.Equal(2, ((List<string>)result.Data).Count);
            Assert.Equal("first", File.ReadAllText(Path.Combine(unzipped, "x.txt")));
            // The second x.txt gets (1) before its extension instead of overwriting the first.
            Assert.Equal("second", File.ReadAllText(Path.Combine(unzipped, "x(1).txt")));

            // a smaller archive over the larger one leaves none of it behind
            Assert.True(ZipHelper.ZipFile(Path.Combine(folder, "a", "x.txt"), zip).Success);
            // Writing a one-entry archive to the same path leaves only that entry, so the old
            // archive is replaced rather than added to.
            using (ZipArchive archive = ZipFile.OpenRead(zip))
            {
                Assert.Equal(new[] { "x.txt" }, archive.Entries.Select(entry => entry.FullName));
            }

            // a file in a folder that has no entry of its own
            string nested = Path.Combine(folder, "nested.zip");
            using (ZipArchive archive = ZipFile.Open(nested, ZipArchiveMode.Create))
            using (StreamWriter writer = new StreamWriter(archive.CreateEntry("sub/y.txt").Open()))
            {
                writer.Write("inner");
            }
            result = ZipHelper.UnzipFile(nested, Path.Combine(folder, "nested"));
            Assert.True(result.Success, result.FailReason);
            // UnzipFile creates sub before writing y.txt into it.
            Assert.Equal("inner", File.ReadAllText(Path.Combine(folder, "nested", "sub", "y.txt")));

            string evil = Path.Combine(folder, "evil.zip");
            using (ZipArchive archive = ZipFile.Open(evil, ZipArchiveMode.Create))
            using (StreamWriter writer = new StreamWriter(archive.CreateEntry("../escaped.txt").Open()))
            {
                writer.Write("outside");
            }
            // An entry whose path leaves the target folder fails the whole unzip, and nothing is
            // written beside the target.
            Assert.False(ZipHelper.UnzipFile(evil, Path.Combine(folder, "evil")).Success);
            Assert.False(File.Exists(Path.Combine(folder, "escaped.txt")));
        }

        [Fact]
        public void ForceMoveKeepsAnExistingFileAndRenamesTheMovedOne()
        {
            string folder = Stubs.NewFolder();
            string source = Path.Combine(folder, "new.xml");
            string box = Path.Combine(folder, "box");
            string dest = Path.Combine(box, "a.xml");
            File.WriteAllText(source, "new");
            Directory.CreateDirectory(box);
            File.WriteAllText(dest, "old");

            // Moving onto an existing file keeps the old file and gives the moved one a new name.
            new FileHelper().ForceMoveFile(source, dest, null);

            Assert.False(File.Exists(source));
            Assert.Equal("old", File.ReadAllText(dest));
            string moved = Directory.GetFiles(box).Single(f => f != dest);
            // The new name is the base name, an underscore, nine digits and the old extension, for
            // example a_123456789.xml.
            Assert.Matches(@"a_\d{9}\.xml$", moved);
            Assert.Equal("new", File.ReadAllText(moved));
        }
    }
}
