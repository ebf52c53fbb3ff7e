using System.IO;
using System.IO.Compression;
using System.Linq;
using eXplorer;
using eXplorer.Core;
using Xunit;

namespace Security.Tests.Explorer
{
    [Collection("Explorer")]
    public class WorkflowTests
    {
        [Theory]
        [InlineData("Community public /scanTimeout:1000", false)]
        [InlineData("Community public /sharpSnmpLib /v2", true)]
        public void ScanProcessWalksThePrinterAndUploadsTheZip(string commandLine, bool switches)
        {
            // The CommandLine line carries switches that DoGetRunInfo is expected to apply to the
            // Helpers settings.
            using (var env = new ExplorerEnv("Action=Scan process", "CommandLine=" + commandLine, "IP=127.0.0.1"))
            {
                Workflow workflow = env.Workflow();
                Assert.Equal("Scan process", workflow.DoGetRunInfo());
                // The AND check together with the OR check below shows that the two switches are
                // either both set or both cleared.
                Assert.Equal(switches, Helpers.UseV2 && Helpers.UseSharpSnmpLib);
                Assert.Equal(switches, Helpers.UseV2 || Helpers.UseSharpSnmpLib);
                workflow.DoPostAgentInfo();
                workflow.DoScan();
                workflow.DoSetLastUpload();

                // Single also asserts that exactly one walk zip was uploaded.
                string zip = Directory.GetFiles(env.Uploads, "UploadFile_CUST_WALK_*.zip").Single();
                using (ZipArchive archive = ZipFile.OpenRead(zip))
                {
                    // Walk entries are named after the customer and the walked address.
                    ZipArchiveEntry walk = archive.Entries.Single(e => e.Name.StartsWith("CUST_127.0.0.1_") && e.Name.EndsWith(".wlk"));
                    string text = new StreamReader(walk.Open()).ReadToEnd();
                    Assert.Contains(".1.3.6.1.2.1.43.11.1.1.6.1.1 = OCTET STRING: Black Toner Cartridge HP CE410A", text);
                }
                // After the upload the walk and zip work folders are expected to be empty.
                Assert.Empty(Directory.GetFiles(Constants.WalkFilesPath));
                Assert.Empty(Directory.GetFiles(Constants.ZipFilePath));
                Assert.Contains("/PostAgentInfo", env.Calls);
                Assert.Contains("/SetLastUpload", env.Calls);
            }
        }

        [Fact]
        public void SendLogUploadsTheZippedLogs()
        {
            using (var env = new ExplorerEnv("Action=Send Log"))
            {
                Workflow workflow = env.Workflow();
                Assert.Equal("Send Log", workflow.DoGetRunInfo());
                workflow.DoSendLog();

                using (ZipArchive archive = ZipFile.OpenRead(Directory.GetFiles(env.Uploads, "SendLog_*.zip").Single()))
                {
                    Assert.Contains(archive.Entries, e => e.Name.StartsWith("log_"));
                }
            }
        }

        [Fact]
        public void NothingToDoUploadsNothing()
        {
            using (var env = new ExplorerEnv("Action=Nothing to do!", "IP=127.0.0.1"))
            {
                Assert.Equal("Nothing to do!", env.Workflow().DoGetRunInfo());
                Assert.Empty(Directory.GetFiles(env.Uploads));
                // Only one call reaches the portal when the action is "Nothing to do!".
                Assert.Single(File.ReadAllLines(Path.Combine(env.Portal.Folder, "calls.log")));
            }
        }

        [Fact]
        public void UnreachablePortalGivesEmptyAnswers()
        {
            using (var env = new ExplorerEnv())
            {
                string port = env.Portal.Port.ToString();
                // Once the server is stopped, the same port refuses connections, and each Do* call
                // is expected to return an empty string.
                env.Portal.Stop();
                Workflow workflow = env.Workflow(proxyPort: port);
                Assert.Equal("", workflow.DoGetRunInfo());
                Assert.Equal("", workflow.DoSendLog());
                Assert.Equal("", workflow.DoPostInfo());
                Assert.Equal("", workflow.DoCheckLicense());
                // Single also asserts that the failure produced exactly one log file.
                Assert.Contains("Error in GetRunInfo", File.ReadAllText(Directory.GetFiles(Constants.LogPath, "log_*").Single()));
            }
        }
    }
}
