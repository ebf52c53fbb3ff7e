/*
 * Sends each portal call as an HTTP POST through a new WebClient from CreateClient. Form calls go
 * through Post, which builds a form from alternating name and value arguments and decodes the
 * reply as UTF-8. File calls go through Upload, which puts the installation's identifiers in the
 * query string and passes the file to Utils.SendPostFileWithWebClient. GetRunInfo parses its XML
 * reply and pushes scan settings and update downloads into Helpers before it returns the action
 * text.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

namespace eXplorer.Core
{
    /// <summary>
    /// Talks to the portal over HTTP: plain form posts to Constants.BasePingUrl, file uploads to
    /// Constants.BaseUploadUrl, through the given proxy when a proxy host is set. A failed call is
    /// logged and gives an empty string.
    /// </summary>
    public class ApiClient : IApiClient
    {
        public string Ping(string systemName, string identifier, string customers, string localIdentifier, string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null)
        {
            // The proxy values come first, then the field names and values in alternating order.
            return Post("Ping", proxyusername, proxypassword, proxyhost, proxyport, "systemName", systemName, "identifier", identifier, "customers", customers, "localIdentifier", localIdentifier);
        }

        public string GetRunInfo(string systemName, string identifier, string customers, string localIdentifier, string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null)
        {
            try
            {
                // The client stays open for the whole block because DownloadUpdates reuses it to
                // fetch update files.
                using (WebClient client = CreateClient(proxyusername, proxypassword, proxyhost, proxyport))
                {
                    string getRunInfoResult = Encoding.UTF8.GetString(client.UploadValues(Constants.BasePingUrl + "/GetRunInfo", Form("systemName", systemName, "identifier", identifier, "customers", customers, "localIdentifier", localIdentifier)));
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, the parser fetches no external DTDs or entities named in
                    // the reply.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(getRunInfoResult);

                    // Collects every IP element's trimmed text in document order; the list is
                    // empty when the reply has none.
                    Helpers.SetIPsToScan(xmlDoc.GetElementsByTagName("IP").Cast<XmlNode>().Select(node => node.InnerText.Trim()).ToList());
                    // The community and the timeout are read by Helpers from the raw reply text,
                    // not from the parsed document.
                    Helpers.SetCommunity(getRunInfoResult);
                    Helpers.SetScanTimeout(getRunInfoResult);

                    // A missing element gives an empty string, so both flags become false. A
                    // command line such as "/v2 /sharpSnmpLib" sets both to true.
                    string commandLine = xmlDoc.GetElementsByTagName(Constants.GetRunInfoCommandLine).Item(0)?.InnerText ?? string.Empty;
                    Helpers.UseV2 = commandLine.Contains("/v2");
                    Helpers.UseSharpSnmpLib = commandLine.Contains("/sharpSnmpLib");

                    // Agent updates are fetched before service updates, each only when its detail
                    // element is present.
                    if (xmlDoc.GetElementsByTagName("UpdateAgentDetail").Count > 0)
                    {
                        Helpers.DownloadUpdates("Agent", getRunInfoResult, client);
                    }
                    if (xmlDoc.GetElementsByTagName("UpdateServiceDetail").Count > 0)
                    {
                        Helpers.DownloadUpdates("Service", getRunInfoResult, client);
                    }

                    // Returns the first Action element's text, or an empty string when there is
                    // none. Settings already pushed into Helpers stay in place either way.
                    return xmlDoc.GetElementsByTagName("Action").Item(0)?.InnerText ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                // A malformed reply or a failed download also ends here. Any Helpers settings
                // applied before the failure are kept.
                Logger.Log("Error in GetRunInfo. Exception: " + ex.ToString());
                return string.Empty;
            }
        }

        public string UploadFile(string fileName, string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null)
        {
            return Upload("UploadFile", fileName, proxyusername, proxypassword, proxyhost, proxyport);
        }

        public string SendLogToPortal(string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null)
        {
            // Helpers builds the log zip, and its path is uploaded under the SendLog call.
            return Upload("SendLog", Helpers.PrepareLogZipFile(), proxyusername, proxypassword, proxyhost, proxyport);
        }

        public string PostNetworkDiscovery(string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null)
        {
            return Upload("PostNetworkDiscovery", Helpers.PreparePostNetworkXmlAttachment(), proxyusername, proxypassword, proxyhost, proxyport);
        }

        public string PostInfo(string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null)
        {
            return Upload("PostInfo", Helpers.PreparePostInfoXmlAttachment(), proxyusername, proxypassword, proxyhost, proxyport);
        }

        public string PostAgentInfo(string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null)
        {
            // Every value comes from Helpers, so those values must be set before this call.
            return Post("PostAgentInfo", proxyusername, proxypassword, proxyhost, proxyport, "systemName", Helpers.SystemName, "identifier", Helpers.InstallationIdentifier, "localIdentifier", Helpers.LocalIdentifier, "buildNumber", Helpers.BuildNumber, "buildDate", Helpers.GetBuildDate());
        }

        public string SetLastUpload(string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null)
        {
            return Post("SetLastUpload", proxyusername, proxypassword, proxyhost, proxyport, "systemName", Helpers.SystemName, "identifier", Helpers.InstallationIdentifier, "localIdentifier", Helpers.LocalIdentifier);
        }

        public string SetExplorerUpdateCompleted(string component, string identifier, string systemName, string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null)
        {
            return Post("SetExplorerUpdateCompleted", proxyusername, proxypassword, proxyhost, proxyport, "component", component, "identifier", identifier, "systemName", systemName);
        }

        /// <summary>
        /// Returns the update key that the portal gives for this installation (empty when none).
        /// </summary>
        public string CheckLicense(string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null)
        {
            // Trim strips the whitespace around the key. After a failure, Post's empty string
            // stays empty.
            return Post("CheckLicense", proxyusername, proxypassword, proxyhost, proxyport, "customerCode", Helpers.CustomerCode, "identifier", Helpers.InstallationIdentifier, "localIdentifier", Helpers.LocalIdentifier, "systemName", Helpers.SystemName).Trim();
        }

        private static string Post(string call, string proxyusername, string proxypassword, string proxyhost, string proxyport, params string[] values)
        {
            try
            {
                using (WebClient client = CreateClient(proxyusername, proxypassword, proxyhost, proxyport))
                {
                    // The call name is appended to the base URL, e.g. BasePingUrl + "/Ping".
                    return Encoding.UTF8.GetString(client.UploadValues(Constants.BasePingUrl + "/" + call, Form(values)));
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Error in " + call + ". Exception: " + ex.ToString());
                return string.Empty;
            }
        }

        private static string Upload(string call, string fileName, string proxyusername, string proxypassword, string proxyhost, string proxyport)
        {
            try
            {
                // Each value is escaped and null becomes empty, so an identifier "a b" is sent as
                // "a%20b".
                string url = string.Format("{0}/{1}?customerCode={2}&identifier={3}&localIdentifier={4}", Constants.BaseUploadUrl, call,
                    Uri.EscapeDataString(Helpers.CustomerCode ?? ""), Uri.EscapeDataString(Helpers.InstallationIdentifier ?? ""), Uri.EscapeDataString(Helpers.LocalIdentifier ?? ""));
                string responseMsg;
                // The callee disposes the client. responseMsg stays empty when the upload fails,
                // because the callee sets it first and catches its own errors.
                Utils.SendPostFileWithWebClient(fileName, url, CreateClient(proxyusername, proxypassword, proxyhost, proxyport), out responseMsg);
                return responseMsg;
            }
            catch (Exception ex)
            {
                Logger.Log("Error in " + call + ". Exception: " + ex.ToString());
                return string.Empty;
            }
        }

        private static WebClient CreateClient(string proxyusername, string proxypassword, string proxyhost, string proxyport)
        {
            WebClient client = new WebClient();
            if (!string.IsNullOrEmpty(proxyhost))
            {
                // int.Parse throws on a port that is not numeric. The caller's catch then logs it,
                // and the call returns an empty string. Without a port, the host string alone is
                // given to WebProxy.
                WebProxy proxy = string.IsNullOrEmpty(proxyport) ? new WebProxy(proxyhost) : new WebProxy(proxyhost, int.Parse(proxyport));
                // Without a user name no credentials are set, even when a password is given.
                if (!string.IsNullOrEmpty(proxyusername))
                {
                    proxy.Credentials = new NetworkCredential(proxyusername, proxypassword);
                }
                client.Proxy = proxy;
            }
            return client;
        }

        private static NameValueCollection Form(params string[] values)
        {
            NameValueCollection form = new NameValueCollection();
            // Reads the values as name and value pairs and drops a trailing unpaired name, so
            // ("a", "1", "b") gives only a=1. A null value is sent as an empty string.
            for (int i = 0; i + 1 < values.Length; i += 2)
            {
                form.Add(values[i], values[i + 1] ?? string.Empty);
            }
            return form;
        }
    }
}
