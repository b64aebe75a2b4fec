using System.IO;
using System.Xml;
using Bridaza.Transmit.AutoUpdate;
using Bridaza.Transmit.AutoUpdate.Uitls;
using Xunit;

namespace Bridaza.Transmit.Tests
{
    /// <summary>
    /// The tray updater's own timer handlers, for a program folder of its own, against the update
    /// stand-in (STUB_DATA/update served on port 18093).
    /// </summary>
    public class AutoUpdateTests
    {
        /// <summary>
        /// xUnit creates a new instance of this class for each test, so every test gets its own
        /// empty temporary program folder.
        /// </summary>
        private readonly string app = Stubs.NewFolder();

        /// <summary>
        /// Remote files are written here directly; each test overwrites VersionInfo.xml first,
        /// since the folder is shared by all tests.
        /// </summary>
        private static readonly string Remote = Path.Combine(Stubs.Data, "update");

        /// <summary>
        /// Builds a FileList document; for example FileList("2.0") gives &lt;FileList
        /// Version="2.0"&gt;&lt;/FileList&gt;, an empty list that is still compared by its version.
        /// </summary>
        private static string FileList(string version, params string[] items)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><FileList Version=\"" + version + "\">" + string.Join("", items) + "</FileList>";
        }

        /// <summary>
        /// Builds one FileItem; ChildDir is the subfolder of the program folder that the file lands
        /// in, so "Config\\" puts b.xml in app/Config and an empty ChildDir means the program
        /// folder itself.
        /// </summary>
        private static string Item(string name, string fileName, string childDir, string version)
        {
            return "<FileItem Name=\"" + name + "\"><FileName>" + fileName + "</FileName><ChildDir>" + childDir
                + "</ChildDir><Version>" + version + "</Version></FileItem>";
        }

        /// <summary>
        /// Rewrites the whole updater configuration, so MainProcessStartArgs is reset on every call
        /// as well.
        /// </summary>
        private static void SetFlag(string flag)
        {
            File.WriteAllText(ConfigHelper.AutoUpdateConfigPath, "<configuration><Appsettings>"
                + "<Appsetting name=\"UpdateFlag\">" + flag + "</Appsetting>"
                + "<Appsetting name=\"MainProcessStartArgs\">-s decl_d</Appsetting></Appsettings></configuration>");
        }

        private static string Flag()
        {
            // Reads the flag back through the updater's own reader, so the assertions see what the
            // updater itself would see.
            return ConfigHelper.GetValueByKey("UpdateFlag", "Appsetting", ConfigHelper.AutoUpdateConfigPath);
        }

        private AutoUpdateForm NewUpdater(string flag, string localFileList)
        {
            // These settings are static and shared by the whole process; tests run one at a time
            // because parallelization is disabled, and each call sets every value again.
            ConfigHelper.MainUpdatePath = Path.Combine(app, "update");
            ConfigHelper.MainProcessPath = app + "/";
            ConfigHelper.AutoUpdateConfigPath = Path.Combine(app, "update", "Config", "AutoUpdateConfig.xml");
            ConfigHelper.LocalConfigFilePath = Path.Combine(app, "update", "VersionInfo.xml");
            ConfigHelper.DownloaderHttpUrl = "http://127.0.0.1:18093";
            ConfigHelper.RemoteConfigFilePath = ConfigHelper.DownloaderHttpUrl + "/VersionInfo.xml";
            // 3600000 ms is one hour, far longer than any test, so the form's timers don't fire
            // and the handlers run when the test calls them.
            ConfigHelper.TimerInterval1 = ConfigHelper.TimerInterval2 = ConfigHelper.TimerInterval3 = "3600000";
            ConfigHelper.ConsoleLineNum = "100";
            ConfigHelper.WindowsProcessName = "Bridaza.Transmit.UI";
            // The Config folder must exist before SetFlag writes the updater configuration into
            // it.
            Directory.CreateDirectory(Path.Combine(app, "update", "Config"));
            SetFlag(flag);
            // A null list writes no VersionInfo.xml, which in a fresh folder means there is no
            // local list at all.
            if (localFileList != null)
            {
                File.WriteAllText(ConfigHelper.LocalConfigFilePath, localFileList);
            }
            return new AutoUpdateForm();
        }

        [Fact]
        public void CheckAsksForUpdateOnlyWhenTheServerHasAnotherVersion()
        {
            File.WriteAllText(Path.Combine(Remote, "VersionInfo.xml"), FileList("2.0", Item("a", "a.txt", "", "2")));
            using (AutoUpdateForm updater = NewUpdater("0", null))
            {
                // With no local list, the check writes one and raises the flag to 1, because the
                // remote list is at version 2.0.
                updater.checkUpdateVersion(null, Stubs.Tick());
                Assert.True(File.Exists(ConfigHelper.LocalConfigFilePath));
                Assert.Equal("1", Flag());

                SetFlag("0");
                // Local and remote are both at 2.0, so the flag stays 0.
                File.WriteAllText(ConfigHelper.LocalConfigFilePath, FileList("2.0"));
                updater.checkUpdateVersion(null, Stubs.Tick());
                Assert.Equal("0", Flag());

                File.WriteAllText(ConfigHelper.LocalConfigFilePath, FileList("1.0"));
                // The remote list can't be fetched from this address, so the flag stays 0 even
                // though local 1.0 differs from remote 2.0.
                ConfigHelper.RemoteConfigFilePath = "http://127.0.0.1:1/VersionInfo.xml";
                updater.checkUpdateVersion(null, Stubs.Tick());
                Assert.Equal("0", Flag());
            }
        }

        [Fact]
        public void UpdateReplacesChangedFilesRecordsVersionsAndClearsTheFlag()
        {
            // Remote 2.0 brings a newer a.txt and a new b.xml in a Config subfolder, while the
            // local list has only a, at version 1.
            Directory.CreateDirectory(Path.Combine(Remote, "Config"));
            File.WriteAllText(Path.Combine(Remote, "a.txt"), "a v2");
            File.WriteAllText(Path.Combine(Remote, "Config", "b.xml"), "b v1");
            File.WriteAllText(Path.Combine(Remote, "VersionInfo.xml"), FileList("2.0", Item("a", "a.txt", "", "2"), Item("b", "b.xml", "Config\\", "1")));
            File.WriteAllText(Path.Combine(app, "a.txt"), "a v1");
            using (AutoUpdateForm updater = NewUpdater("2", FileList("1.0", Item("a", "a.txt", "", "1"))))
            {
                // Flag 2 is the state in which waitForUpdate carries out the update.
                updater.waitForUpdate(null, Stubs.Tick());
            }

            Assert.Equal("a v2", File.ReadAllText(Path.Combine(app, "a.txt")));
            Assert.Equal("b v1", File.ReadAllText(Path.Combine(app, "Config", "b.xml")));
            XmlDocument local = new XmlDocument();
            local.Load(ConfigHelper.LocalConfigFilePath);
            // The local list now records the remote list's version and each item's version,
            // including the newly added b.
            Assert.Equal("2.0", local.SelectSingleNode("FileList/@Version").Value);
            Assert.Equal("2", local.SelectSingleNode("FileList/FileItem[@Name='a']/Version").InnerText);
            Assert.Equal("1", local.SelectSingleNode("FileList/FileItem[@Name='b']/Version").InnerText);
            // The temp download folder under update is removed once the files are in place.
            Assert.False(Directory.Exists(Path.Combine(app, "update", "temp")));
            Assert.Equal("0", Flag());

            // a new version whose files are all current: recorded, and the main program released
            File.WriteAllText(Path.Combine(Remote, "VersionInfo.xml"), FileList("2.1", Item("a", "a.txt", "", "2"), Item("b", "b.xml", "Config\\", "1")));
            // No local list is passed, so the one left by the first update stays; with every item
            // current, only the list version moves to 2.1.
            using (AutoUpdateForm updater = NewUpdater("2", null))
            {
                updater.waitForUpdate(null, Stubs.Tick());
            }
            Assert.Contains("Version=\"2.1\"", File.ReadAllText(ConfigHelper.LocalConfigFilePath));
            Assert.Equal("0", Flag());
        }

        [Fact]
        public void FailedUpdateLeavesOldFilesAndReleasesTheMainProgram()
        {
            File.WriteAllText(Path.Combine(Remote, "a.txt"), "a v3");
            // The second item names a file the server doesn't have, so the download can't
            // complete.
            File.WriteAllText(Path.Combine(Remote, "VersionInfo.xml"), FileList("3.0", Item("a", "a.txt", "", "3"), Item("gone", "missing.txt", "", "1")));
            File.WriteAllText(Path.Combine(app, "a.txt"), "a v1");
            using (AutoUpdateForm updater = NewUpdater("2", FileList("1.0", Item("a", "a.txt", "", "1"))))
            {
                updater.waitForUpdate(null, Stubs.Tick());
                Assert.Equal("0", Flag());
                // a.txt keeps its old content although the server has a new one, and the local
                // list stays at 1.0.
                Assert.Equal("a v1", File.ReadAllText(Path.Combine(app, "a.txt")));
                Assert.Contains("Version=\"1.0\"", File.ReadAllText(ConfigHelper.LocalConfigFilePath));

                SetFlag("2");
                // A ChildDir of ..\\..\\ points above the program folder; no a.txt appears next to
                // it, and the flag still returns to 0.
                File.WriteAllText(Path.Combine(Remote, "VersionInfo.xml"), FileList("3.0", Item("a", "a.txt", "..\\..\\", "3")));
                updater.waitForUpdate(null, Stubs.Tick());
                Assert.Equal("0", Flag());
                Assert.False(File.Exists(Path.Combine(app, "..", "a.txt")));
            }
        }
    }
}
