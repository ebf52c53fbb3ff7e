/*
 * Runs agent tasks against the portal. The constructor copies its run parameters into static
 * Helpers fields, and each Do method builds a fresh ApiClient and hands it those fields. Because
 * the fields are static, all instances share one set of values, and constructing another Workflow
 * replaces them for every instance. DoScan chains the SNMP scan, a walk per printer, zipping,
 * upload and deletion of the zip.
 */
using eXplorer.Core;
using System.Collections.Generic;
using System.Linq;

namespace eXplorer.Core
{
    public class Workflow
    {
        public Workflow(string systemName, string identifier, string customerCode, string localIdentifier, string updateKey, string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null, bool isDaemon = false)
        {
            // Overwrites whatever an earlier Workflow stored; nothing is validated, so nulls reach
            // the API calls unchanged.
            Helpers.SystemName = systemName;
            Helpers.InstallationIdentifier = identifier;
            Helpers.CustomerCode = customerCode;
            Helpers.LocalIdentifier = localIdentifier;
            Helpers.Proxyusername = proxyusername;
            Helpers.Proxypassword = proxypassword;
            Helpers.Proxyhost = proxyhost;
            Helpers.Proxyport = proxyport;
            Helpers.IsDaemon = isDaemon;
            Helpers.UpdateKey = updateKey;
        }

        public string DoGetRunInfo()
        {
            // Only this method sends the system, installation, customer and local identifiers; the
            // other Do methods send just the proxy settings.
            ApiClient apiClient = new ApiClient();
            return apiClient.GetRunInfo(Helpers.SystemName, Helpers.InstallationIdentifier, Helpers.CustomerCode,Helpers.LocalIdentifier, Helpers.Proxyusername, Helpers.Proxypassword, Helpers.Proxyhost, Helpers.Proxyport);
        }

        public string DoSendLog()
        {
            ApiClient apiClient = new ApiClient();
            return apiClient.SendLogToPortal(Helpers.Proxyusername, Helpers.Proxypassword, Helpers.Proxyhost, Helpers.Proxyport);
        }

        public void DoScan()
        {
            ApiClient apiClient = new ApiClient();
            List<string> printersList = new List<string> ();
            // Old logs are cleaned before scanning, even when no printer turns up.
            Utils.CheckAndDeleteOlderLogFiles();
            Logger.Log($"Executing Scan process on ip range read from portal");
            printersList = SnmpHelper.PerformScan();
            // With an empty list nothing is walked, zipped or uploaded; only a log line is
            // written.
            if (printersList.Count > 0)
            {
                Logger.Log($"{printersList.Count} printers found");
                foreach (var printerIp in printersList)
                {
                    Logger.Log($"Performing walk on printer with ip address: {printerIp}");
                    // Walks run one printer at a time in scan order; an exception from any walk
                    // ends DoScan before the upload.
                    Utils.SaveWalkFile(SnmpHelper.PerformWalk(printerIp), printerIp);
                }

                Logger.Log("All walks were created! Creating zip file ...");
                var zipFile = Helpers.PrepareZipFileToUpload();

                Logger.Log("Zip file created. Executing upload for zip file ...");
                // The result string is only logged, so callers of DoScan cannot see whether the
                // upload succeeded.
                var msg = apiClient.UploadFile(zipFile, Helpers.Proxyusername, Helpers.Proxypassword, Helpers.Proxyhost, Helpers.Proxyport);

                Logger.Log("Upload result: " + msg);

                // Runs once UploadFile returns, whatever its message; an exception before this
                // skips it.
                System.IO.File.Delete(zipFile);
                Logger.Log($"Scan process is finished.");
            }
            else
            {
                Logger.Log($"No printers found");
            }
        }

        public string DoPostNetworkDiscovery()
        {
            ApiClient apiClient = new ApiClient();
            return apiClient.PostNetworkDiscovery(Helpers.Proxyusername, Helpers.Proxypassword, Helpers.Proxyhost, Helpers.Proxyport);
        }

        public string DoPostInfo()
        {
            ApiClient apiClient = new ApiClient();
            return apiClient.PostInfo(Helpers.Proxyusername, Helpers.Proxypassword, Helpers.Proxyhost, Helpers.Proxyport);
        }

        public string DoPostAgentInfo()
        {
            ApiClient apiClient = new ApiClient();
            return apiClient.PostAgentInfo(Helpers.Proxyusername, Helpers.Proxypassword, Helpers.Proxyhost, Helpers.Proxyport);
        }

        public string DoSetLastUpload()
        {
            ApiClient apiClient = new ApiClient();
            return apiClient.SetLastUpload(Helpers.Proxyusername, Helpers.Proxypassword, Helpers.Proxyhost, Helpers.Proxyport);
        }

        /// <summary>
        /// As in every Do method, a new ApiClient per call, so no client state carries between
        /// calls.
        /// </summary>
        public string DoCheckLicense()
        {
            ApiClient apiClient = new ApiClient();
            return apiClient.CheckLicense(Helpers.Proxyusername, Helpers.Proxypassword, Helpers.Proxyhost, Helpers.Proxyport);
        }
    
    }
}
