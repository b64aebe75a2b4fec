/*
 * Exercises three timer-driven jobs of MainFrameBiz by calling their handlers directly. The
 * configuration update job is fed an edited config.json in the data folder, with a raised version
 * and one changed value. The file is restored in finally blocks because later tests read it. The
 * error-log job trims yesterday's error.log to its last 3000 lines and uploads it zipped under the
 * user's name. The auto-update job hands over to the updater through the flag in
 * UpdateConfigXmlPath and disables its own timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using Bridaza.Transmit.Business;
using Bridaza.Transmit.Configuration;
using Bridaza.Transmit.Model;
using Bridaza.Transmit.Utils;
using Xunit;

namespace Bridaza.Transmit.Tests
{
    public class MainFrameBizTests
    {
        [Fact]
        public void ChangedServerVersionReloadsConfigurationAndRefreshesMonitors()
        {
            Stubs.Config();
            string custom = Stubs.NewFolder();
            // Only cargo gets custom folders, so decl keeps the default layout under the root
            // directory.
            List<CustomDirectionItem> customDirectories = new List<CustomDirectionItem>
            {
                new CustomDirectionItem
                {
                    sysId = "cargo", sysTitle = "物流舱单", inBoxPath = custom + "/in", outBoxPath = custom + "/out",
                    failBoxPath = custom + "/fail", tempBoxPath = custom + "/temp", sentBoxPath = custom + "/sent"
                }
            };
            // The list is stored as JSON under /Settings/CustomDirectory, where the monitors read
            // their folders from.
            Assert.True(ConfigureHelper.UpdateSettingValue("/Settings/CustomDirectory", JsonHelper.SerializeObject(customDirectories)));
            string configFile = Path.Combine(Stubs.Data, "config.json");
            string original = File.ReadAllText(configFile);
            // VersionCount is static and counts every reload in the process, so the test compares
            // against its value before this reload.
            int versionCount = ConfigHelper.VersionCount;
            try
            {
                // Both replacements depend on the exact spacing in config.json; if a pattern
                // doesn't match, nothing changes and the version and value assertions fail.
                File.WriteAllText(configFile, original.Replace("\"version\": \"1\"", "\"version\": \"2\"")
                    .Replace("\"INT_RECV_INTERVAL_MAX\", \"ComVal\": \"60\"", "\"INT_RECV_INTERVAL_MAX\", \"ComVal\": \"61\""));
                MainFrameBiz.StartConfigUpdateTask();
                // Called by hand with null sender and arguments, the handler finds version 2 where
                // it held 1 and reloads.
                MainFrameBiz.ConfigUpdateTask(null, null);
            }
            finally
            {
                File.WriteAllText(configFile, original);
            }

            Assert.Equal(versionCount + 1, ConfigHelper.VersionCount);
            Assert.Equal("2", ConfigHelper.GetVersion());
            Dictionary<ConfigNames, object> config = ConfigHelper.getConfig();
            // The changed value arrives as the int 61 because of its INT_ prefix.
            Assert.Equal(61, config[ConfigNames.INT_RECV_INTERVAL_MAX]);

            Assert.True(new TransferMonitorBiz().RefreshRunningParameters().Success);
            TransferMonitorManageModel model = TransferMonitorManageModel.GetSingletonInstance();
            foreach (string name in new[] { "decl", "cargo" })
            {
                SystemTransferMonitorItem system = model.GetTranserMonitor(name);
                Assert.Equal(Stubs.User, system.PARAM_User_Name);
                Assert.Equal(ConfigureHelper.loadSimpleAccount().pfxPath, system.PARAM_Cert_File_Path);
                // Both systems get the same send and scan frequencies from the shared
                // configuration.
                Assert.Equal(1000, system.UploadTransferMonitor.SendRequestFrequency);
                Assert.Equal(2000, system.UploadTransferMonitor.ScanFrequency);
                Assert.True(Directory.Exists(system.DownloadTransferMonitor.RecvPathDownload));
                Assert.True(Directory.Exists(system.UploadTransferMonitor.FailPathUpload));
            }
            string root = (string)config[ConfigNames.STRING_ROOT_DIRECTORY];
            // Default folders are root\\system\\InBox\\, ending in a backslash.
            Assert.Equal(root + "\\decl\\InBox\\", model.GetTranserMonitor("decl").DownloadTransferMonitor.RecvPathDownload);
            // A custom folder is used as given with a backslash appended, so custom + "/in"
            // becomes custom/in\\.
            Assert.Equal(custom + "/in\\", model.GetTranserMonitor("cargo").DownloadTransferMonitor.RecvPathDownload);

            // a new version whose configuration can't be fetched is tried again on the next tick
            int reloaded = ConfigHelper.VersionCount;
            try
            {
                // With configs null, the version stays 2, the count is unchanged and the loaded
                // configuration isn't cleared.
                File.WriteAllText(configFile, "{\"version\": \"3\", \"configs\": null}");
                MainFrameBiz.ConfigUpdateTask(null, null);
                Assert.Equal("2", ConfigHelper.GetVersion());
                Assert.Equal(reloaded, ConfigHelper.VersionCount);
                Assert.NotNull(ConfigHelper.getConfig());
            }
            finally
            {
                File.WriteAllText(configFile, original);
            }
        }

        [Fact]
        public void YesterdaysErrorLogIsTrimmedZippedAndPostedWithUserName()
        {
            Stubs.Config();
            DateTime yesterday = DateTime.Now.AddDays(-1);
            // Year, month and day are joined without padding, so month 3 and day 5 end the folder
            // name in 35.
            string folder = Path.Combine(Path.GetDirectoryName(typeof(MainFrameBiz).Assembly.Location), "logs",
                "" + yesterday.Year + yesterday.Month + yesterday.Day);
            Directory.CreateDirectory(folder);
            string errorLog = Path.Combine(folder, "error.log");
            // 3500 lines, which is 500 over the 3000 the job keeps.
            File.WriteAllLines(errorLog, Enumerable.Range(1, 3500).Select(i => "error line " + i));

            MainFrameBiz.StartErrorLogUploadTask();

            string[] lines = File.ReadAllLines(errorLog);
            Assert.Equal(3000, lines.Length);
            Assert.Equal("error line 501", lines[0]);
            // Uploads arrive in a folder named after the user, as files ending in error.zip; the
            // last one by name is taken.
            string received = Directory.GetFiles(Path.Combine(Stubs.Data, "logs", Stubs.User), "*error.zip").OrderBy(f => f).Last();
            using (ZipArchive zip = ZipFile.OpenRead(received))
            using (StreamReader reader = new StreamReader(zip.GetEntry("error.log").Open()))
            {
                // The zipped error.log matches the trimmed file line for line, whichever line
                // endings it was written with.
                Assert.Equal(lines, reader.ReadToEnd().TrimEnd().Split('\n').Select(l => l.TrimEnd('\r')));
            }
        }

        private static void WriteUpdateConfig(string flag)
        {
            // Rewrites the whole file with empty start arguments, so any arguments the test reads
            // were written by the handler.
            File.WriteAllText(MainFrameBiz.UpdateConfigXmlPath, "<configuration><Appsettings>"
                + "<Appsetting name=\"UpdateFlag\">" + flag + "</Appsetting>"
                + "<Appsetting name=\"MainProcessStartArgs\"></Appsetting></Appsettings></configuration>");
        }

        [Fact]
        public void AutoUpdateTimerHandsOverOnFlagOneAndStopsOnFinalStates()
        {
            // The folder of UpdateConfigXmlPath may not exist yet under the test's working
            // directory.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(MainFrameBiz.UpdateConfigXmlPath)));
            MainFrameBiz.startParameters.Clear();
            // startParameters is a static list; it is cleared in finally so that other tests don't
            // inherit these entries.
            MainFrameBiz.startParameters.AddRange(new[] { "decl_u", "cargo_d" });
            // A one-hour timer is started but never elapses; the test checks only whether the
            // handler disables it.
            MainFrameBiz.autoUpdateTimer = new System.Timers.Timer(3600000);
            try
            {
                WriteUpdateConfig("1");
                MainFrameBiz.autoUpdateTimer.Start();
                MainFrameBiz.AutoUpdateTimerProcess(null, null);
                XmlDocument doc = new XmlDocument();
                doc.Load(MainFrameBiz.UpdateConfigXmlPath);
                // Flag 1 becomes 2, and the start parameters are joined by | after -s, so decl_u
                // and cargo_d give -s decl_u|cargo_d.
                Assert.Equal("2", doc.SelectSingleNode("//Appsetting[@name='UpdateFlag']").InnerText);
                Assert.Equal("-s decl_u|cargo_d", doc.SelectSingleNode("//Appsetting[@name='MainProcessStartArgs']").InnerText);
                Assert.False(MainFrameBiz.autoUpdateTimer.Enabled);

                // Flag 3 is a final state, and the timer is stopped.
                WriteUpdateConfig("3");
                MainFrameBiz.autoUpdateTimer.Start();
                MainFrameBiz.AutoUpdateTimerProcess(null, null);
                Assert.False(MainFrameBiz.autoUpdateTimer.Enabled);

                // A missing configuration file also stops the timer, without the handler throwing.
                File.Delete(MainFrameBiz.UpdateConfigXmlPath);
                MainFrameBiz.autoUpdateTimer.Start();
                MainFrameBiz.AutoUpdateTimerProcess(null, null);
                Assert.False(MainFrameBiz.autoUpdateTimer.Enabled);
            }
            finally
            {
                MainFrameBiz.startParameters.Clear();
            }
        }
    }
}
