/*
 * Drives the eXplorer app end to end through the terminal host. RunApp feeds typed lines to the
 * app's own Main and returns every window frame it printed. Act calls one ViewController action
 * directly, skipping the window's rule that hidden buttons can't be clicked. Assertions then read
 * the saved settings, files the app or its scripts wrote, and the portal traffic the ExplorerEnv
 * records. The xUnit collection keeps these tests from running in parallel with others that share
 * Console, environment variables and settings files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using AppKit;
using eXplorer;
using eXplorer.Core;
using Security.Tests.Explorer;
using Xunit;

namespace Security.Tests.App
{
    /// <summary>Runs the app as the stand-in host runs it: the typed lines are its input, the printed window its output.</summary>
    [Collection("Explorer")]
    public class AppTests
    {
        /// <summary>
        /// A well-formed GUID, so it passes the identifier format check that not-a-guid fails
        /// below.
        /// </summary>
        const string License = "3f2504e0-4f89-11d3-9a0c-0305e82c3301";

        /// <summary>
        /// Console streams and NSApplication.Exit are process-wide, so each is put back in finally,
        /// even when Main throws. When the StringReader runs out, ReadLine gives null and the host
        /// closes the window. So RunApp("") prints the window once and returns, and each line
        /// ending in "\n" is one action.
        /// </summary>
        static string RunApp(string input, params string[] args)
        {
            TextWriter stdout = Console.Out;
            TextReader stdin = Console.In;
            Action exit = NSApplication.Exit;
            var window = new StringWriter();
            Console.SetOut(window);
            Console.SetIn(new StringReader(input));
            // A no-op Exit lets Terminate end the window loop without ending the test process.
            NSApplication.Exit = () => { };
            try
            {
                // Main is a private static method on eXplorer.MainClass, so it is reached by
                // reflection. Arguments such as "daemon" pass straight through, and exceptions
                // arrive wrapped in TargetInvocationException.
                typeof(ViewController).Assembly.GetType("eXplorer.MainClass").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(stdout);
                Console.SetIn(stdin);
                NSApplication.Exit = exit;
            }
            return window.ToString();
        }

        // The controller's action, called as the shown button would call it (Install Service and View Log show only after "Check License OK").
        static string Act(string action)
        {
            TextWriter stdout = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // The controller is made here rather than by the host's Run, so no storyboard
                // outlet is connected, and null takes the sender's place.
                typeof(ViewController).GetMethod(action, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new ViewController(IntPtr.Zero), new object[] { null });
            }
            finally
            {
                Console.SetOut(stdout);
            }
            return output.ToString();
        }

        /// <summary>
        /// Read again from disk on every use, so assertions see what the app saved.
        /// </summary>
        static ApplicationSettings Saved => new SettingsManager(Constants.SettingsFilePath).ReadSettings();

        [Fact]
        public void StartShowsTheSavedSettingsAndCreatesALocalIdentifier()
        {
            using (new ExplorerEnv())
            {
                // The file holds no identifiers, so the LocalIdentifier asserted below must have
                // been created and written back at start.
                File.WriteAllText(Constants.SettingsFilePath, "{\"CustomerCode\":\"ACME\",\"ProxyHost\":\"proxy.local\"}");
                string window = RunApp("");

                Assert.Contains("+-- eXplorer - " + Environment.MachineName, window);
                Assert.Contains("lblConfigFile: " + Constants.SettingsFilePath, window);
                Assert.Contains("customerCode: [ACME]", window);
                Assert.Contains("proxyhost: [proxy.local]", window);
                Assert.True(Guid.TryParse(Saved.LocalIdentifier, out _));
                Assert.Equal("ACME", Saved.CustomerCode);
            }
        }

        [Fact]
        public void CheckLicenseRefusesAnIdentifierThatIsNoGuid()
        {
            using (var env = new ExplorerEnv())
            {
                // Each line names an editable field, then its text after the first space, or else
                // a button title. The refused GUID leaves settings unsaved and sends nothing to
                // the portal.
                string window = RunApp("customerCode ACME\nidentifier not-a-guid\nCheck License\n");

                Assert.Contains("labelsave: License format not valid! Please insert a correct license code. (red)", window);
                Assert.Null(Saved.CustomerCode);
                Assert.False(File.Exists(Path.Combine(env.Portal.Folder, "calls.log")));
            }
        }

        [Fact]
        public void CheckLicenseSavesPostsAndIsRefusedByThePortal()
        {
            using (var env = new ExplorerEnv())
            {
                // The proxy fields point the app at the test portal's port. That portal answers
                // KO, which keeps Install Service hidden while both attachments are still
                // uploaded.
                string window = RunApp("customerCode ACME\nidentifier " + License + "\nproxyhost 127.0.0.1\nproxyport " + env.Portal.Port + "\nCheck License\n");

                Assert.Contains("labelsave: Settings saved! (green)", window);
                Assert.Contains("checklicenseresult: Check License KO (red)", window);
                Assert.DoesNotContain("[Install Service]", window);
                Assert.Equal(License, Saved.Identifier);
                Assert.True(string.IsNullOrEmpty(Saved.UpdateKey));
                Assert.True(File.Exists(Path.Combine(env.Uploads, "PostNetworkDiscovery_postNetwork.xml")));
                Assert.True(File.Exists(Path.Combine(env.Uploads, "PostInfo_postInfo.xml")));
                Assert.Contains("/CheckLicense", env.Calls);
            }
        }

        [Fact]
        public void ServiceButtonsRunTheirScriptsAndLogButtonsShowTheLogs()
        {
            using (var env = new ExplorerEnv())
            {
                // The bundle as install-app.sh lays it out, started in its Resources folder as its launcher does.
                string contents = Path.Combine(env.Root, "eXplorer.app", "Contents"), resources = Path.Combine(contents, "Resources");
                Directory.CreateDirectory(Path.Combine(contents, "MonoBundle"));
                Directory.CreateDirectory(Path.Combine(contents, "MacOS"));
                // Stands in for the app's launcher: it touches a restarted file beside itself,
                // which shows that Update Agent started it again.
                File.WriteAllText(Path.Combine(contents, "MacOS", "eXplorer"), "#!/bin/sh\ntouch \"$(dirname \"$0\")/restarted\"\n");
                Process.Start("cp", "-R \"" + Path.Combine(Path.GetDirectoryName(typeof(AppTests).Assembly.Location), "Resources") + "\" \"" + contents + "\"").WaitForExit();
                Process.Start("chmod", "+x \"" + Path.Combine(contents, "MacOS", "eXplorer") + "\"").WaitForExit();
                Constants.InstallationCommandPath = Path.Combine(resources, "installServiceCmd.command");
                string state = Path.Combine(env.Root, "launchctl.loaded"), path = Environment.GetEnvironmentVariable("PATH"), cwd = Environment.CurrentDirectory;
                // The folder five levels up from the test output holds stubs/launchctl, which goes
                // first on PATH so the scripts use it. The three variables send what launchctl
                // writes under env.Root.
                Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(AppTests).Assembly.Location), "../../../../../stubs/launchctl")) + ":" + path);
                Environment.SetEnvironmentVariable("LAUNCHCTL_STATE", state);
                Environment.SetEnvironmentVariable("LAUNCHD_DIR", Path.Combine(env.Root, "LaunchDaemons"));
                Environment.SetEnvironmentVariable("EXPLORER_ROOT", env.Root);
                Environment.CurrentDirectory = resources;
                try
                {
                    // Log names use the day from ViewController.GetLocalDateTime, so these are the
                    // files the log buttons show.
                    string day = string.Format("{0:yyyy-MM-dd}", ViewController.GetLocalDateTime(DateTime.Now));
                    File.WriteAllText(Path.Combine(Constants.LogPath, "clientlog_" + day + ".txt"), "client log line\n");
                    File.WriteAllText(Path.Combine(Constants.LogPath, "log_" + day + ".txt"), "daemon log line\n");

                    // Without a licence the window doesn't act on its hidden buttons.
                    Assert.DoesNotContain("daemon log line", RunApp("InstallServiceButtonClick:\nViewLogButtonClick:\n"));
                    Assert.False(File.Exists(state));

                    // Act skips the hidden-button rule. Afterwards the state file holds the
                    // service label, and its plist under LaunchDaemons runs the app as daemon.
                    Act("InstallServiceButtonClick");
                    Assert.Contains("com.syrivik.eXplorer", File.ReadAllText(state));
                    Assert.Contains("<string>daemon</string>", File.ReadAllText(Path.Combine(env.Root, "LaunchDaemons", "com.syrivik.eXplorer.plist")));
                    Assert.Contains("daemon log line", Act("ViewLogButtonClick"));
                    // An update package with one entry, put where Update Agent looks for it; its
                    // text later shows up in MonoBundle.
                    using (ZipArchive zip = ZipFile.Open(Path.Combine(Constants.UpdateAgentPath, "MonoBundle.zip"), ZipArchiveMode.Create))
                    {
                        using (var writer = new StreamWriter(zip.CreateEntry("update.txt").Open())) writer.Write("new agent");
                    }
                    // These three buttons are clicked by title and act without a licence, unlike
                    // Install Service and View Log.
                    string window = RunApp("Uninstall Service\nView App Log\nUpdate Agent\n");

                    Assert.DoesNotContain("com.syrivik.eXplorer", File.ReadAllText(state));
                    Assert.Contains("eXplorer service uninstalled.", File.ReadAllText(Path.Combine(Constants.LogPath, "uninstallService.log")));
                    Assert.Contains("client log line", window);
                    // The restart may finish after RunApp returns, so this polls for its file up
                    // to 100 times 100 ms, about ten seconds.
                    for (int i = 0; i < 100 && !File.Exists(Path.Combine(contents, "MacOS", "restarted")); i++) System.Threading.Thread.Sleep(100);
                    Assert.Equal("new agent", File.ReadAllText(Path.Combine(contents, "MonoBundle", "update.txt")));
                    Assert.True(File.Exists(Path.Combine(contents, "MacOS", "restarted")));
                }
                finally
                {
                    Environment.CurrentDirectory = cwd;
                    Environment.SetEnvironmentVariable("PATH", path);
                    foreach (string name in new[] { "LAUNCHCTL_STATE", "LAUNCHD_DIR", "EXPLORER_ROOT" }) Environment.SetEnvironmentVariable(name, null);
                }
            }
        }

        [Fact]
        public void DaemonCarriesOutThePortalsScanWithValidSettingsOnly()
        {
            using (var env = new ExplorerEnv("Action=Scan process", "CommandLine=Community public", "IP=127.0.0.1"))
            {
                // Without valid settings the daemon contacts no portal, so calls.log is never
                // written.
                RunApp("", "daemon");
                Assert.False(File.Exists(Path.Combine(env.Portal.Folder, "calls.log")));

                // Customer code, both identifiers and a proxy to the test portal let the daemon
                // act on the portal's Scan process run info.
                new SettingsManager(Constants.SettingsFilePath).SaveSettings(new ApplicationSettings { CustomerCode = "ACME", Identifier = License, LocalIdentifier = "local-1", ProxyHost = "127.0.0.1", ProxyPort = env.Portal.Port.ToString() });
                RunApp("", "daemon");

                // One walk archive named for the customer is uploaded, followed by the agent-info
                // and last-upload calls.
                Assert.Single(Directory.GetFiles(env.Uploads, "UploadFile_ACME_WALK_*.zip"));
                Assert.Contains("/PostAgentInfo", env.Calls);
                Assert.Contains("/SetLastUpload", env.Calls);
            }
        }
    }
}
