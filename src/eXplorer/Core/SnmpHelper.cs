/*
 * Finds SNMP devices among the configured addresses and collects walk data from a single device.
 * PerformScan reads Helpers.ListOfIPsToScan, skips this machine's own address and calls
 * IsSNMPDevice for each remaining address, keeping those whose first returned variable lies under
 * Constants.OID_SCAN. PerformWalk reads one device either with a single SharpSnmpLib walk from
 * 1.3.6 or, when Helpers.UseSharpSnmpLib is false, by probing seven OIDs with Get and walking a
 * fixed subtree list chosen by the first probe that answers. Both methods read Community, UseV2,
 * timeouts and Retry from Helpers, so SetCommunity, SetScanTimeout and SetIPsToScan take effect
 * only if called beforehand.
 */
using Lextm.SharpSnmpLib;
using Lextm.SharpSnmpLib.Messaging;
using Lextm.SharpSnmpLib.Security;
using System;
using System.Collections.Generic;
using System.Net;

namespace eXplorer.Core
{
    public static partial class SnmpHelper
    {
        #region Private Section

        /// <summary>
        /// Supplies the request ID for every message IsSNMPDevice sends; this single static
        /// generator is shared by all scans in the process.
        /// </summary>
        private static readonly NumberGenerator RequestCounter = new NumberGenerator(int.MinValue, int.MaxValue);

        #endregion Private Section

        #region Public and internal method Section

        /// <summary>
        /// Perform SNMP walk on a device
        /// </summary>
        /// <param name="endpoint">IP address of the device which should be scanned</param>
        /// <returns>A list of results (OID + result)</returns>
        public static List<string> PerformWalk(string endpoint)
        {
            // Get endpoint

            IPEndPoint receiver = new IPEndPoint(IPAddress.Parse(endpoint), 161);

            // IPAddress.Parse above sits outside any try, so an invalid endpoint string throws to
            // the caller before either library is used; 161 is the standard SNMP agent port.
            if (Helpers.UseSharpSnmpLib)
            {
                var results = new List<Variable>();
                var community = new OctetString(Helpers.Community);
                // Both versions walk everything beneath this root with the same community.
                var walkRootOid = new ObjectIdentifier("1.3.6");

                try
                {
                    if (Helpers.UseV2)
                    {
                        // Version 2 uses a bulk walk with no context name, privacy provider or
                        // report, Retry as the max-repetitions count, and WithinSubtree so the
                        // walk stops at the end of the 1.3.6 subtree.
                        Messenger.BulkWalk(VersionCode.V2,
                                           receiver,
                                           community,
                                           null,
                                           walkRootOid,
                                           results,
                                           Helpers.WalkTimeout,
                                           Helpers.Retry,
                                           WalkMode.WithinSubtree,
                                           null,
                                           null);
                    }
                    else
                    {
                        // Version 1 has no bulk request, so this walk steps through the tree with
                        // get-next requests.
                        Messenger.Walk(VersionCode.V1,
                                       receiver,
                                       community,
                                       walkRootOid,
                                       results,
                                       Helpers.WalkTimeout,
                                       WalkMode.Default);
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is logged, and results is still formatted with whatever it
                    // already holds.
                    Logger.Log("Exception in SharpSnmpLib walk: " + ex.Message);
                }

                return Utils.FormatSharpSnmpLibWalk(results);
            }
            else
            {
                // All seven probes are sent on every call, one after another, before any walk;
                // only whether each result is null matters below.
                var hp = Get(receiver, "1.3.6.1.4.1.11.2.3.9.1.1.7.0");
                var konica = Get(receiver, "1.3.6.1.4.1.18334.1.1.1.5.7.2.3.1.7.1");
                var lexmark = Get(receiver, "1.3.6.1.4.1.641.2.1.2.1.6.1");
                var okidata = Get(receiver, "1.3.6.1.4.1.2001.1.1.1.1.11.1.10.45.0");
                var brother = Get(receiver, "1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.1.0");
                var epson = Get(receiver, "1.3.6.1.4.1.1248.1.1.3.1.1.1.0");
                var canon = Get(receiver, "1.3.6.1.4.1.1602.1.1.1.1.0");

                List<SnmpSharpNet.Vb> results = null;

                try
                {
                    // The first non-null probe in this order wins, so a device that answers
                    // several probes gets only the earliest branch.
                    if (hp != null)
                    {
                        Logger.Log("HP printer detected");

                        // Each branch first walks the same five subtrees under 1.3.6.1.2.1 and
                        // then its own extra subtrees; the first Walk creates results and later
                        // ones extend it with AddRange.
                        results = Walk(receiver, "1.3.6.1.2.1.1");
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.2"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.4"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.25"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.43"));
                        results.AddRange(Walk(receiver, "1.3.6.1.4.1.11.2.3.9.4.2.1"));
                    }
                    else if (konica != null)
                    {
                        Logger.Log("KONICA printer detected");

                        results = Walk(receiver, "1.3.6.1.2.1.1");
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.2"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.4"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.25"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.43"));
                        results.AddRange(Walk(receiver, "1.3.6.1.4.1.18334.1.1.1.5"));
                    }
                    else if (lexmark != null)
                    {
                        Logger.Log("LEXMARK printer detected");

                        results = Walk(receiver, "1.3.6.1.2.1.1");
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.2"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.4"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.25"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.43"));
                        results.AddRange(Walk(receiver, "1.3.6.1.4.1.641.2.1.2"));
                        results.AddRange(Walk(receiver, "1.3.6.1.4.1.641.6.4.2"));
                    }
                    else if (okidata != null)
                    {
                        Logger.Log("OKI printer detected");

                        results = Walk(receiver, "1.3.6.1.2.1.1");
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.2"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.4"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.25"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.43"));
                        results.AddRange(Walk(receiver, "1.3.6.1.4.1.2001.1.1.1.1.11"));
                        results.AddRange(Walk(receiver, "1.3.6.1.4.1.2001.1.1.1.1.100"));
                        results.AddRange(Walk(receiver, "1.3.6.1.4.1.1129.2.3.50.1"));
                    }
                    else if (brother != null)
                    {
                        Logger.Log("BROTHER printer detected");

                        results = Walk(receiver, "1.3.6.1.2.1.1");
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.2"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.4"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.25"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.43"));
                        results.AddRange(Walk(receiver, "1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5"));
                    }
                    else if (epson != null)
                    {
                        Logger.Log("EPSON printer detected");

                        results = Walk(receiver, "1.3.6.1.2.1.1");
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.2"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.4"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.25"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.43"));
                        results.AddRange(Walk(receiver, "1.3.6.1.4.1.1248.1.1.3"));
                        results.AddRange(Walk(receiver, "1.3.6.1.4.1.1248.1.2.2"));
                    }
                    else if (canon != null)
                    {
                        Logger.Log("CANON printer detected");
                        results = Walk(receiver, "1.3.6.1.2.1.1");
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.2"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.4"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.25"));
                        results.AddRange(Walk(receiver, "1.3.6.1.2.1.43"));
                        results.AddRange(Walk(receiver, "1.3.6.1.4.1.1602.1.1.1"));
                        results.AddRange(Walk(receiver, "1.3.6.1.4.1.1602.1.2.1"));
                        results.AddRange(Walk(receiver, "1.3.6.1.4.1.1602.1.11.1.3.1.4"));
                        results.AddRange(Walk(receiver, "1.3.6.1.4.1.1602.1.11.1.4.1.4"));
                        results.AddRange(Walk(receiver, "1.3.6.1.4.1.1602.1.11.2.1.1"));
                        results.AddRange(Walk(receiver, "1.3.6.1.4.1.1602.1.11.2.2.1.4"));
                    }
                    else
                    {
                        // No probe answered, so the whole tree under 1.3.6 is walked.
                        results = Walk(receiver, "1.3.6");
                    }
                }
                catch (Exception ex)
                {
                    // If a later Walk throws, the subtrees already added stay in results and are
                    // still formatted.
                    Logger.Log("Exception in SnmpSharpNet walk: " + ex.Message);
                }

                // results stays null if the first Walk throws. The formatter receives null in
                // that case.
                return Utils.FormatSnmpSharpNetWalk(results);
            }
        }

        /// <summary>
        /// Probes each listed address in turn and keeps those that answer within the scan subtree.
        /// </summary>
        public static List<string> PerformScan()
        {
            var retVal = new List<string>();

            var printerMibRoot = new ObjectIdentifier(Constants.OID_SCAN);

            var listOfIPsToScan = Helpers.ListOfIPsToScan;
            // Compared as text with each entry so this machine is not scanned; a null value
            // matches no entry.
            var thisClientIP = Helpers.GetLocalIPAddress();

            // Null means SetIPsToScan never ran, and callers get null rather than an empty list.
            if (listOfIPsToScan == null)
            {
                return null;
            }

            try
            {
                // The try wraps the whole loop, so an exception such as an unparsable address ends
                // the scan and returns the addresses found so far.
                foreach (var ipToScan in listOfIPsToScan)
                {
                    IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(ipToScan), 161);

                    Variable seed;
                    // seed and output both start as the root OID; IsSNMPDevice overwrites output
                    // through its out parameter.
                    Variable output = seed = new Variable(printerMibRoot);
                    string subtreePrefix = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.", printerMibRoot);

                    if (ipToScan != thisClientIP)
                    {
                        // When IsSNMPDevice returns false, output may be null, but && then skips
                        // the Id check. A device that answers only the fallback OID still needs
                        // its first variable under the scan root.
                        if (IsSNMPDevice(endPoint, seed, out output) && output.Id.ToString().StartsWith(subtreePrefix, StringComparison.Ordinal))
                        {
                            retVal.Add(ipToScan);
                        }
                    }
                }
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Perform quick SNMP scan
        /// </summary>
        /// <param name="endpoint">Device which should be scanned</param>
        /// <param name="seed">Next id to scan</param>
        /// <returns>True if the device answered with at least one variable</returns>
        private static bool IsSNMPDevice(IPEndPoint endpoint, Variable seed, out Variable next)
        {
            if (seed == null)
            {
                throw new ArgumentNullException("seed");
            }

            var variables = new List<Variable>();
            // Only the OID is copied, so the request variable carries no value.
            variables.Add(new Variable(seed.Id));

            var fallbackVariables = new List<Variable>();
            // This second OID is sent only when the request for the seed gets a null response.
            fallbackVariables.Add(new Variable(new ObjectIdentifier(Constants.OID_SCAN_ALTERNATIVE)));

            var community = new OctetString(Helpers.Community);
            int timeout = Helpers.ScanTimeout;

            try
            {
                ISnmpMessage response;

                if (Helpers.UseV2)
                {
                    // Zero non-repeaters and Retry repetitions ask for up to five variables after
                    // the seed; only the first one is used below.
                    response = new GetBulkRequestMessage(RequestCounter.NextId, VersionCode.V2, community, 0, Helpers.Retry, variables).GetResponse(timeout, endpoint);

                    if (response == null)
                    {
                        response = new GetBulkRequestMessage(RequestCounter.NextId, VersionCode.V2, community, 0, Helpers.Retry, fallbackVariables).GetResponse(timeout, endpoint);
                    }
                }
                else
                {
                    // A version 1 get-next returns the variable that follows the seed OID.
                    response = new GetNextRequestMessage(RequestCounter.NextId, VersionCode.V1, community, variables).GetResponse(timeout, endpoint);

                    if (response == null)
                    {
                        response = new GetNextRequestMessage(RequestCounter.NextId, VersionCode.V1, community, fallbackVariables).GetResponse(timeout, endpoint);
                    }
                }

                // With no response from either request, next is set back to the seed, so the out
                // value is non-null.
                if (response == null)
                {
                    next = seed;
                    return false;
                }

                var pdu = response.Pdu();
                // A response with no variables counts as no device.
                if (pdu.Variables.Count == 0)
                {
                    next = null;
                    return false;
                }

                // The first returned variable is handed back; PerformScan then checks whether its
                // OID lies under the scan root.
                next = pdu.Variables[0];
                return true;
            }
            catch
            {
                // Any exception while building or sending a request counts as no device, with next
                // set to null.
                next = null;
                return false;
            }
        }

        #endregion Public and internal method Section
    }
}
