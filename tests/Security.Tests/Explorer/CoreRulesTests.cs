/*
 * Checks eXplorer.Core rules without the window: reading and saving settings, decrypting,
 * downloading and hash-checking updates, and uploading attachments. It also covers where log lines
 * go and when old logs are removed, how IP ranges expand, and how community and scan timeout come
 * from the portal's command line. Several of these rules keep state in static Helpers fields,
 * hence the shared Explorer collection and the reset in the last test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using eXplorer;
using eXplorer.Core;
using Portal;
using Xunit;

namespace Security.Tests.Explorer
{
    [Collection("Explorer")]
    public class CoreRulesTests
    {
        [Fact]
        public void SettingsReadDefaultsPlainJsonAndCipherTextAndSaveJson()
        {
            using (var env = new ExplorerEnv())
            {
                var manager = new SettingsManager(Constants.SettingsFilePath);
                // With no file, ReadSettings gives invalid defaults and creates the file.
                Assert.False(manager.ReadSettings().IsValid());
                Assert.True(File.Exists(Constants.SettingsFilePath));

                string json = "{\"CustomerCode\":\"C1\",\"Identifier\":\"I1\",\"LocalIdentifier\":\"L1\",\"ProxyPort\":\"8080\"}";
                File.WriteAllText(Constants.SettingsFilePath, json);
                Assert.Equal("8080", manager.ReadSettings().ProxyPort);

                // The same settings encrypted as the portal encrypts them; ReadSettings accepts
                // this as well as plain JSON. Having all three identifiers makes the settings
                // valid.
                File.WriteAllText(Constants.SettingsFilePath, PortalServer.Encrypt(json.Replace("C1", "C2"), "<settings-key>"));
                ApplicationSettings settings = manager.ReadSettings();
                Assert.Equal("C2", settings.CustomerCode);
                Assert.True(settings.IsValid());

                settings.UpdateKey = "K";
                manager.SaveSettings(settings);
                // Saving after reading cipher text writes plain JSON, and UpdateKey round-trips.
                Assert.StartsWith("{\"CustomerCode\":\"C2\"", File.ReadAllText(Constants.SettingsFilePath));
                Assert.Equal("K", manager.ReadSettings().UpdateKey);
            }
        }

        [Fact]
        public void UpdatesAreDecryptedDownloadedAndHashChecked()
        {
            using (var env = new ExplorerEnv("Action=Nothing to do!"))
            {
                string agentFile = Path.Combine(env.Portal.Folder, "updates", "Agent.zip");
                File.WriteAllText(agentFile, "new agent");
                // The portal offers the package from its updates folder under this key. The
                // workflow built with the same key downloads it to MonoBundle.zip and reports
                // completion.
                env.Portal.UpdateKey = "key-42";
                Assert.Equal("Nothing to do!", env.Workflow("key-42").DoGetRunInfo());
                Assert.Equal("new agent", File.ReadAllText(Path.Combine(Constants.UpdateAgentPath, "MonoBundle.zip")));
                Assert.Contains("/SetExplorerUpdateCompleted component=Agent", env.Calls);

                var client = new WebClient { Proxy = new WebProxy("127.0.0.1", env.Portal.Port) };
                // Run info whose UpdateAgentDetail is JSON with Hash and DownloadUrl, encrypted
                // with "KEY-42" while the key given above is "key-42". The proxy sends the URL's
                // host to the test portal.
                Func<string, string> runInfo = hash => "<RunInfo><UpdateAgentDetail>" + PortalServer.Encrypt("{\"Hash\":\"" + hash + "\",\"DownloadUrl\":\"http://media.syrivik.example/setups/Agent.zip\"}", "KEY-42") + "</UpdateAgentDetail></RunInfo>";
                Assert.True(Helpers.DownloadUpdates("Agent", runInfo(Utils.GetHashFromFile(agentFile)), client));
                // A wrong hash, a missing file or another Helpers.UpdateKey each give false; only
                // the matching hash gives true.
                Assert.False(Helpers.DownloadUpdates("Agent", runInfo("00"), client));
                // Taken before deleting, so the next call differs only by the missing file.
                string agentHash = Utils.GetHashFromFile(agentFile);
                File.Delete(agentFile);
                Assert.False(Helpers.DownloadUpdates("Agent", runInfo(agentHash), client));
                Helpers.UpdateKey = "other";
                Assert.False(Helpers.DownloadUpdates("Agent", runInfo(agentHash), client));
            }
        }

        [Fact]
        public void AttachmentsKeepTheirOwnFilesAndARefusedUploadGivesFalse()
        {
            using (var env = new ExplorerEnv())
            {
                string network = Helpers.PreparePostNetworkXmlAttachment();
                Helpers.PreparePostInfoXmlAttachment();
                Assert.Contains("<NetworkInfo>", File.ReadAllText(network));

                var client = new WebClient { Proxy = new WebProxy("127.0.0.1", env.Portal.Port) };
                // The portal refuses this URL, so the upload gives false.
                Assert.False(Utils.SendPostFileWithWebClient(network, "http://media.syrivik.example/setups/none.zip", client, out string response));
            }
        }

        [Fact]
        public void LogsGoToOneFilePerDayAndOldOnesAreRemoved()
        {
            using (var env = new ExplorerEnv())
            {
                // Helpers.IsDaemon picks the file: daemon lines go to log_<day>.txt and client
                // lines to clientlog_<day>.txt, one line per call.
                Helpers.IsDaemon = true;
                Logger.Log("daemon 1");
                Logger.Log("daemon 2");
                Helpers.IsDaemon = false;
                Logger.Log("client");
                Assert.Equal(2, File.ReadAllLines(Directory.GetFiles(Constants.LogPath, "log_*.txt").Single()).Length);
                Assert.EndsWith(" - client", File.ReadAllText(Directory.GetFiles(Constants.LogPath, "clientlog_*.txt").Single()).Trim());

                string old = Path.Combine(Constants.LogPath, "log_2000-01-01.txt");
                File.WriteAllText(old, "old");
                // Old by both name and access time; the cleanup removes it and keeps today's two
                // files.
                File.SetLastAccessTime(old, DateTime.Now.AddDays(-16));
                Utils.CheckAndDeleteOlderLogFiles();
                Assert.False(File.Exists(old));
                Assert.Equal(2, Directory.GetFiles(Constants.LogPath).Length);
            }
        }

        [Fact]
        public void SetIPsToScanExpandsRangesAndKeepsTheListOnABadEntry()
        {
            using (var env = new ExplorerEnv())
            {
                Helpers.SetIPsToScan(new List<string> { "10.0.1-3.5", "10.0.0.1-2", "10.1.1-3.7-8", "10.0.0.1" });
                Assert.Equal(new[] { "10.0.1.5", "10.0.2.5", "10.0.3.5", "10.0.0.1", "10.0.0.2",
                                     "10.1.1.7", "10.1.2.7", "10.1.3.7", "10.1.1.8", "10.1.2.8", "10.1.3.8" }, Helpers.ListOfIPsToScan);
                Helpers.SetIPsToScan(new List<string> { "10.0.0.9", "10.0.0" });
                Assert.Equal(11, Helpers.ListOfIPsToScan.Count);
                Helpers.SetIPsToScan(new List<string>());
                Assert.Empty(Helpers.ListOfIPsToScan);
            }
        }

        [Fact]
        public void CommunityAndScanTimeoutAreReadFromTheCommandLine()
        {
            using (var env = new ExplorerEnv())
            {
                try
                {
                    // The word after "Community" and the number after /scanTimeout: are taken,
                    // here abc and 800.
                    Helpers.SetCommunity("<RunInfo><CommandLine>x Community abc /scanTimeout:800 /v</CommandLine></RunInfo>");
                    Helpers.SetScanTimeout("<RunInfo><CommandLine>x Community abc /scanTimeout:800 /v</CommandLine></RunInfo>");
                    Assert.Equal("abc", Helpers.Community);
                    Assert.Equal(800, Helpers.ScanTimeout);

                    // A missing value, a timeout that isn't a number, or no CommandLine leaves
                    // both values as they were.
                    Helpers.SetCommunity("<RunInfo><CommandLine>Community</CommandLine></RunInfo>");
                    Helpers.SetScanTimeout("<RunInfo><CommandLine>/scanTimeout:fast</CommandLine></RunInfo>");
                    Helpers.SetCommunity("<RunInfo/>");
                    Assert.Equal("abc", Helpers.Community);
                    Assert.Equal(800, Helpers.ScanTimeout);
                }
                finally
                {
                    // Both values are static, so they are reset to public and 500 for later tests.
                    Helpers.SetCommunity("<RunInfo><CommandLine>Community public /scanTimeout:500</CommandLine></RunInfo>");
                    Helpers.SetScanTimeout("<RunInfo><CommandLine>Community public /scanTimeout:500</CommandLine></RunInfo>");
                }
            }
        }
    }
}
