/*
 * Holds process-wide settings as static properties and turns portal run-info XML, local network
 * interfaces and files on disk into the values and attachments the scanner uses. SetIPsToScan
 * expands range notation into the address list that SnmpHelper.PerformScan reads. SetCommunity and
 * SetScanTimeout pull options from the run-info command line into Community and ScanTimeout, which
 * every SNMP request reads. DownloadUpdates decrypts update details from the same XML, downloads
 * and hash-checks the package and reports success to the portal. The Prepare methods write zip and
 * XML files and return their paths, and most methods log exceptions instead of throwing them.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Xml;

namespace eXplorer.Core
{
    public static class Helpers
    {
        /// <summary>
        /// Null until SetIPsToScan first runs; PerformScan returns null for a null list but an
        /// empty result for an empty list.
        /// </summary>
        public static List<String> ListOfIPsToScan { get; private set; }
        /// <summary>
        /// These four proxy values are forwarded to ApiClient.SetExplorerUpdateCompleted when
        /// DownloadUpdates reports a verified update.
        /// </summary>
        public static string Proxyusername { get; set; }
        public static string Proxypassword { get; set; }
        public static string Proxyhost { get; set; }
        public static string Proxyport { get; set; }
        /// <summary>
        /// Chooses the log file name in Logger.Log: log_ when true, clientlog_ otherwise.
        /// </summary>
        public static bool IsDaemon { get; set; }
        /// <summary>
        /// Written into postInfo.xml and sent with the update completion report.
        /// </summary>
        public static string SystemName { get; set; }
        public static string InstallationIdentifier { get; set; }
        /// <summary>
        /// Written as the customer element of postNetwork.xml and used as the prefix of walk zip
        /// file names.
        /// </summary>
        public static string CustomerCode { get; set; }
        public static string LocalIdentifier { get; set; }
        /// <summary>
        /// Upper-cased and used as the decryption key in DownloadUpdates; a null value makes that
        /// call throw internally and return false.
        /// </summary>
        public static string UpdateKey { get; set; }
        /// <summary>
        /// Selects SNMP version 2 bulk requests instead of version 1 get-next requests, for both
        /// scanning and walking.
        /// </summary>
        public static bool UseV2 { get; set; }
        /// <summary>
        /// When true PerformWalk does one generic walk through SharpSnmpLib; when false it probes a
        /// set of OIDs and walks chosen subtrees.
        /// </summary>
        public static bool UseSharpSnmpLib { get; set; }

        public static void SetIPsToScan(List<string> RawIps)
        {
            try
            {
                // An empty input clears an existing list in place; if no list exists yet, the code
                // below runs and stores a new empty list.
                if (ListOfIPsToScan != null && RawIps.Count == 0)
                {
                    ListOfIPsToScan.Clear();
                    return;
                }

                var rangeIps = new List<String>();
                char[] ipSplitter = { '.' };
                char[] splitter = { '-' };

                foreach (var ip in RawIps)
                {
                    // Each entry must have at least four dot-separated parts; fewer make the
                    // indexing below throw and abort the whole call.
                    var splittedIp = ip.Split(ipSplitter);

                    if (splittedIp[2].Contains("-") && splittedIp[3].Contains("-"))
                    {
                        var thirdOctetArray = splittedIp[2].Split(splitter);
                        var fourthOctetArray = splittedIp[3].Split(splitter);

                        for (int i = int.Parse(fourthOctetArray[0]); i <= int.Parse(fourthOctetArray[1]); i++)
                        {
                            for (int j = int.Parse(thirdOctetArray[0]); j <= int.Parse(thirdOctetArray[1]); j++)
                            {
                                // List.Contains is a linear search, so deduplicating N generated
                                // addresses takes on the order of N squared comparisons.
                                if (!rangeIps.Contains(string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", splittedIp[0], splittedIp[1], j, i)))
                                {
                                    rangeIps.Add(string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", splittedIp[0], splittedIp[1], j, i));
                                }
                            }
                        }
                    }
                    else if (splittedIp[2].Contains("-") && !splittedIp[3].Contains("-"))
                    {
                        // Only the third part is a range here; the fourth part is copied as text.
                        var thirdOctetArray = splittedIp[2].Split(splitter);

                        for (int i = int.Parse(thirdOctetArray[0]); i <= int.Parse(thirdOctetArray[1]); i++)
                        {
                            if (!rangeIps.Contains(string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", splittedIp[0], splittedIp[1], i, splittedIp[3])))
                            {
                                rangeIps.Add(string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", splittedIp[0], splittedIp[1], i, splittedIp[3]));
                            }
                        }
                    }
                    else if (splittedIp[3].Contains("-"))
                    {
                        // Only the fourth part can be a range here, since the earlier branches
                        // took every entry with a third-part range.
                        var fourthOctetArray = splittedIp[3].Split(splitter);

                        for (int i = int.Parse(fourthOctetArray[0]); i <= int.Parse(fourthOctetArray[1]); i++)
                        {
                            if (!rangeIps.Contains(string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", splittedIp[0], splittedIp[1], splittedIp[2], i)))
                            {
                                rangeIps.Add(string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", splittedIp[0], splittedIp[1], splittedIp[2], i));
                            }
                        }
                    }
                    else if (!rangeIps.Contains(ip))
                    {
                        // Entries without a range are stored verbatim with no format check, so
                        // IPAddress.Parse in PerformScan is the first to validate them.
                        rangeIps.Add(ip);
                    }
                }

                ListOfIPsToScan = rangeIps;
            }
            catch (Exception ex)
            {
                Logger.Log("Error in SetIPsToScan. Exception: " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns true only when the update was downloaded and its hash matches. A failed
        /// download, a hash mismatch, a null object or an exception gives false.
        /// </summary>
        public static bool DownloadUpdates(string downloadComponent, string getRunInfoResult, System.Net.WebClient client)
        {
            bool retVal = false;
            string downloadedFilePath = string.Empty;
            try
            {
                Logger.Log("Trying to download updates for " + downloadComponent + " ...");
                Logger.Log("GetRunInfoResult = " + getRunInfoResult);
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver stops the parser from loading external entities or DTDs
                // referenced in the run-info text.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(getRunInfoResult);
                // The component name Agent selects UpdateAgentDetail and any other name selects
                // UpdateServiceDetail; an absent element makes Item(0) null, and the resulting
                // exception makes the method return false. The element text is decrypted with the
                // upper-cased UpdateKey into JSON carrying Hash and DownloadUrl.
                string updateInfo = CryptHelper.DecryptString(downloadComponent == "Agent"
                                                                    ? xmlDoc.GetElementsByTagName("UpdateAgentDetail").Item(0).InnerText
                                                                    : xmlDoc.GetElementsByTagName("UpdateServiceDetail").Item(0).InnerText,
                                                              UpdateKey.ToUpper());

                JObject updateObject = JObject.Parse(updateInfo);

                if (updateObject != null)
                {
                    Logger.Log("Check for updates integrity ..");
                    // The hash is read before downloading, so an absent Hash token throws here and
                    // nothing is downloaded.
                    string updateHash = updateObject.SelectToken("Hash").ToString();

                    // DownloadUpdatesFromPortal reports success and passes the local file path
                    // back through downloadedFilePath.
                    if (Utils.DownloadUpdatesFromPortal(updateObject.SelectToken("DownloadUrl").ToString(), downloadComponent, out downloadedFilePath, client))
                    {
                        Logger.Log("Updates downloaded! Matching ..");
                        // string.Compare is case-sensitive, so the portal hash and GetHashFromFile
                        // must use the same letter case.
                        retVal = string.Compare(updateHash, Utils.GetHashFromFile(downloadedFilePath)) == 0;
                        if (retVal)
                        {
                            // The completion report runs inside the try, so if it throws, the
                            // method returns false even though the hash matched.
                            ApiClient api = new ApiClient();
                            string matchingResult = api.SetExplorerUpdateCompleted(downloadComponent, InstallationIdentifier, SystemName, Proxyusername, Proxypassword, Proxyhost, Proxyport);

                            Logger.Log(string.Format("Matching OK! Result from portal = {0}", matchingResult));
                        }
                    }
                }
                else
                {
                    retVal = false;
                }
            }
            catch (Exception ex)
            {
                retVal = false;
                Logger.Log("Error in DownloadUpdates. Exception: " + ex.ToString());
            }

            return retVal;
        }

        /// <summary>
        /// Community string sent with every scan and walk request; SetCommunity replaces it.
        /// </summary>
        public static string Community { get; private set; } = "public";

        /// <summary>
        /// Timeout in milliseconds for each scan request in IsSNMPDevice; SetScanTimeout replaces
        /// it.
        /// </summary>
        public static int ScanTimeout { get; private set; } = 500;

        /// <summary>
        /// The private setter is called by no method in Helpers, so SharpSnmpLib walks always use
        /// this value.
        /// </summary>
        public static int WalkTimeout { get; private set; } = 2500;

        /// <summary>
        /// Passed as the max-repetitions argument of version 2 bulk requests and bulk walks, so
        /// each bulk response carries up to five variables.
        /// </summary>
        public static int Retry { get; } = 5;

        /// <summary>
        /// Reported as BuildNumber in postInfo.xml.
        /// </summary>
        public static string BuildNumber { get; private set; } = "3.10.0";

        /// <summary>
        /// Takes the word after the first "Community " in the run-info command-line element. For
        /// "/a Community priv2 /b" the split gives "priv2 /b", the first space is at index 5, and
        /// Community becomes priv2; at the end of the line the whole remainder is taken. Any
        /// failure is logged and keeps the previous value.
        /// </summary>
        public static void SetCommunity(string getRunInfoResult)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(getRunInfoResult);

                XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName(Constants.GetRunInfoCommandLine);

                // GetElementsByTagName returns a list even when nothing matches; then Item(0) is
                // null, and the exception this causes is caught below.
                string commandLine = xmlNodeList != null ? xmlNodeList.Item(0).InnerText : string.Empty;

                if (!String.IsNullOrEmpty(commandLine) && commandLine.Contains("Community"))
                {
                    string[] parseValue = commandLine.Split(new string[] { "Community " }, StringSplitOptions.None);
                    int valueEnd = parseValue[1].IndexOf(' ');
                    if (valueEnd < 0)
                    {
                        valueEnd = parseValue[1].Length;
                    }
                    Community = parseValue[1].Substring(0, valueEnd);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception in SetCommunity. Exception = " + ex.ToString());
            }
        }

        /// <summary>
        /// Uses the same parsing as SetCommunity for the "/scanTimeout:" switch: "/scanTimeout:750
        /// /v" gives 750. A non-numeric value makes int.Parse throw, which is logged and keeps the
        /// previous timeout.
        /// </summary>
        public static void SetScanTimeout(string getRunInfoResult)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(getRunInfoResult);

                XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName(Constants.GetRunInfoCommandLine);

                string commandLine = xmlNodeList != null ? xmlNodeList.Item(0).InnerText : string.Empty;

                if (!String.IsNullOrEmpty(commandLine) && commandLine.Contains("/scanTimeout:"))
                {
                    string[] parseValue = commandLine.Split(new string[] { "/scanTimeout:" }, StringSplitOptions.None);
                    int valueEnd = parseValue[1].IndexOf(' ');
                    if (valueEnd < 0)
                    {
                        valueEnd = parseValue[1].Length;
                    }
                    ScanTimeout = int.Parse(parseValue[1].Substring(0, valueEnd));
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception in SetCommunity. Exception = " + ex.ToString());
            }
        }

        public static string GetLocalIPAddress()
        {
            string myIP = string.Empty;
            try
            {
                // The first IPv4 address of this machine, as PerformScan compares it with the
                // dotted addresses to scan.
                myIP = GetLocalIPs().FirstOrDefault();
            }
            catch (Exception ex)
            {
                Logger.Log("Exception in GetLocalIPAddress. Error = " + ex.ToString());
            }
            // If no interface qualifies, FirstOrDefault gives null, so this can return null; an
            // empty string comes back only when GetLocalIPs throws.
            return myIP;
        }

        /// <summary>
        /// Zips every file under Constants.WalkFilesPath into Constants.ZipFilePath and then
        /// empties the walk folder, returning the zip path, or an empty string on failure.
        /// </summary>
        public static string PrepareZipFileToUpload()
        {
            byte[] packetZipData = new byte[0];
            string zipFile = string.Empty;
            try
            {
                string packetFilesPath = Constants.WalkFilesPath;
                // For customer code ABC the name is ABC_WALK_ followed by the local time as
                // yyyy-MM-dd HH_mm_ss; the underscores keep colons out of the file name. Two calls
                // in the same second build the same name, and CreateFromDirectory throws when the
                // destination file exists.
                string packetZipFile = Path.Combine(Constants.ZipFilePath, CustomerCode + "_WALK_" + string.Format("{0:yyyy-MM-dd HH_mm_ss}", Utils.GetLocalDateTime(DateTime.Now)) + ".zip");
                ZipFile.CreateFromDirectory(packetFilesPath, packetZipFile);
                
                // Walk files are deleted only after the zip exists, so a failed zip leaves them in
                // place for a later attempt.
                Utils.DeleteFilesFromDirectory(packetFilesPath);
                
                // This is assigned after the deletion, so a failure while deleting returns an
                // empty path even though the zip was written.
                zipFile = packetZipFile;
                packetZipData = File.ReadAllBytes(packetZipFile);
            }
            catch (Exception ex)
            {
                zipFile = string.Empty;
                Logger.Log("Exception in PrepareZipFileToUpload. Error =" + ex.ToString());
            }
            return zipFile;
        }

        /// <summary>
        /// Zips the whole log folder and leaves the log files in place.
        /// </summary>
        public static string PrepareLogZipFile()
        {
            string logZipFile = string.Empty;
            try
            {
                string logPath = Constants.LogPath;
                // A GUID name avoids clashes between repeated log exports. On failure an empty
                // path is returned.
                logZipFile = Path.Combine(Constants.LogZipFilePath, Guid.NewGuid().ToString() + ".zip");
                ZipFile.CreateFromDirectory(logPath, logZipFile);
            }
            catch (Exception ex)
            {
                logZipFile = string.Empty;
                Logger.Log("Exception in PrepareLogZipFile. Error =" + ex.ToString());
            }
            return logZipFile;
        }

        public static string PreparePostNetworkXmlAttachment()
        {
            string file = Path.Combine(Constants.XmlFilePath, "postNetwork.xml");
            try
            {
                StringBuilder sb = new StringBuilder();
                // CustomerCode is inserted as raw text, so it must not contain XML markup
                // characters, or LoadXml below throws and nothing is saved.
                sb.AppendFormat(
                    CultureInfo.InvariantCulture,
                    @"<NetworkInfo>
                                 <Customers>
                                  <Customer>{0}</Customer>
                                 </Customers>
                                 <Addresses>",
                    CustomerCode);

                foreach (var address in GetLocalIPs())
                {
                    sb.AppendFormat(
                        CultureInfo.InvariantCulture,
                        @"<Address>
                                    <IP>{0}</IP>
                                    <SubnetMask>255.255.255.0</SubnetMask>          
                                   </Address>",
                        address);
                }

                sb.AppendFormat(CultureInfo.InvariantCulture, @"</Addresses>
                                 </NetworkInfo>");

                XmlDocument xmlDoc = new XmlDocument();
                // Parsing the built text before saving means malformed markup raises an exception
                // instead of producing a file.
                xmlDoc.LoadXml(sb.ToString());
                xmlDoc.Save(file);
            }
            catch (Exception ex)
            {
                Logger.Log("Exception in PreparePostNetworkXmlAttachment. Error = " + ex.ToString());
            }
            return file;
        }

        /// <summary>
        /// Writes postInfo.xml with SystemName, the first local IPv4 address, BuildNumber and the
        /// assembly file date, plus fixed IsEmbedded and Platform values; the path is returned
        /// whether or not the save succeeded.
        /// </summary>
        public static string PreparePostInfoXmlAttachment()
        {
            string file = Path.Combine(Constants.XmlFilePath, "postInfo.xml");

            try
            {
                // A null SystemName or first address formats as empty text, giving an empty
                // element.
                string info = string.Format(CultureInfo.InvariantCulture, @"<Info>
                                            <Machine>
                                              <SystemName>{0}</SystemName>
                                              <Ip>{1}</Ip>
                                              <IsEmbedded>True</IsEmbedded>
                                              <Platform>mac</Platform>
                                            </Machine>
                                            <Service>
                                              <BuildNumber>{2}</BuildNumber>
                                              <BuildDate>{3}</BuildDate>
                                            </Service>
                                            <Agent/>
                                            <Configurator/>
                                           </Info>", SystemName, GetLocalIPs().FirstOrDefault(), BuildNumber, GetBuildDate());

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(info);
                xmlDoc.Save(file);
            }
            catch (Exception ex)
            {
                Logger.Log("Exception in PreparePostNetworkXmlAttachment. Error = " + ex.ToString());
            }
            return file;
        }

        /// <summary>
        /// Reports the last write time of the running assembly's file, so anything that rewrites
        /// that file changes the date; it returns an empty string on failure.
        /// </summary>
        public static string GetBuildDate()
        {
            string date = string.Empty;
            try
            {
                var fileInfo = new FileInfo(Assembly.GetExecutingAssembly().Location);

                date = string.Format("{0:yyyy-MM-dd HH:mm:ss}", fileInfo.LastWriteTime);
            }
            catch (Exception ex)
            {
                Logger.Log("Exception in GetBuildDate. Error = " + ex.ToString());
            }
            return date;
        }

        /// <summary>
        /// Collects IPv4 addresses of interfaces that are up, in enumeration order, which decides
        /// the address that GetLocalIPAddress and PreparePostInfoXmlAttachment treat as first.
        /// Exceptions are not caught here and reach the caller.
        /// </summary>
        public static IList<String> GetLocalIPs()
        {
            IList<String> addresses = new List<String>();
            foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (item.OperationalStatus == OperationalStatus.Up)
                {
                    foreach (UnicastIPAddressInformation ipInfo in item.GetIPProperties().UnicastAddresses)
                    {
                        if (ipInfo.Address.AddressFamily == AddressFamily.InterNetwork && (ipInfo.Address.ToString() != "127.0.0.1"))
                        {
                            addresses.Add(ipInfo.Address.ToString());
                        }
                    }
                }
            }
            return addresses;
        }
    }
}
