using System;
using System.Collections.Generic;
using System.IO;
using eXplorer;
using eXplorer.Core;
using Xunit;

namespace Security.Tests.Explorer
{
    /// <summary>Scan and walk against the printer stand-in: snmpd on 127.0.0.1:161 with stubs/snmpd/snmpd.conf.</summary>
    [Collection("Explorer")]
    public sealed class SnmpTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "snmp-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string logPath = Constants.LogPath;
        private readonly bool useV2 = Helpers.UseV2, useSharpSnmpLib = Helpers.UseSharpSnmpLib;
        /// <summary>
        /// A new list copies the addresses, so a later SetIPsToScan cannot change the snapshot.
        /// </summary>
        private readonly List<string> ips = Helpers.ListOfIPsToScan == null ? null : new List<string>(Helpers.ListOfIPsToScan);

        public SnmpTests()
        {
            Directory.CreateDirectory(dir);
            Constants.LogPath = dir;
        }

        public void Dispose()
        {
            Constants.LogPath = logPath;
            Helpers.UseV2 = useV2;
            Helpers.UseSharpSnmpLib = useSharpSnmpLib;
            // A null snapshot means no list was set, and nothing is restored.
            if (ips != null)
            {
                Helpers.SetIPsToScan(ips);
            }
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The expected hundredths depend only on the library: "00" when sharpSnmpLib is false, and
        /// "16" when it is true.
        /// </summary>
        [Theory]
        [InlineData(false, false, "00")]
        [InlineData(false, true, "00")]
        [InlineData(true, false, "16")]
        [InlineData(true, true, "16")]
        public void ScanFindsPrinterAndWalkFormatsItsValues(bool sharpSnmpLib, bool v2, string hundredths)
        {
            Helpers.UseSharpSnmpLib = sharpSnmpLib;
            Helpers.UseV2 = v2;
            Helpers.SetIPsToScan(new List<string> { "127.0.0.1" });

            // The scan returns only the addresses that answered, here the one configured address.
            Assert.Equal(new[] { "127.0.0.1" }, SnmpHelper.PerformScan());

            var lines = SnmpHelper.PerformWalk("127.0.0.1");
            Assert.Contains(".1.3.6.1.2.1.43.11.1.1.6.1.1 = OCTET STRING: Black Toner Cartridge HP CE410A", lines);
            Assert.Contains(".1.3.6.1.2.1.43.11.1.1.9.1.1 = Integer32: 1540", lines);
            // Octet strings that are not text are printed as dash-separated hex bytes.
            Assert.Contains(".1.3.6.1.4.1.11.2.3.9.4.2.1.1.3.5.0 = OCTET STRING HEX: 00-C0-FF-EE-01-02", lines);
            // 13405516 hundredths of a second: 1 day, 13:14:15.16; the SnmpSharpNet formatter keeps whole seconds.
            Assert.Contains(".1.3.6.1.2.1.43.18.1.1.5.1.1 = TimeTicks: 1 days, 13:14:15:" + hundredths, lines);
            Assert.Contains(".1.3.6.1.2.1.1.1.0 = OCTET STRING: HP ETHERNET MULTI-ENVIRONMENT", lines);
        }

        [Fact]
        public void ScanOfSilentAddressFindsNoPrinter()
        {
            Helpers.SetIPsToScan(new List<string> { "127.0.0.2" });

            Assert.Empty(SnmpHelper.PerformScan());
        }
    }
}
