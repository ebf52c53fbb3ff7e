/*
 * Declares the portal calls a client offers, each returning the response as a string: ping and
 * run-info lookups keyed by system, installation, customer and local identifiers, a file upload,
 * several info posts, and an update acknowledgement. Every call ends with optional proxy user,
 * password, host and port, all null by default and all strings, the port included.
 */
namespace eXplorer.Core
{
    public interface IApiClient
    {
        string Ping(string systemName, string identifier, string customers, string localIdentifier, string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null);
        string GetRunInfo(string systemName, string identifier, string customers, string localIdentifier, string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null);
        /// <summary>
        /// Workflow passes the path of the scan zip here and deletes that file once this returns.
        /// </summary>
        string UploadFile(string fileName, string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null);
        string PostNetworkDiscovery(string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null);
        string PostInfo(string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null);
        string PostAgentInfo(string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null);
        string SetLastUpload(string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null);
        string SetExplorerUpdateCompleted(string component, string identifier, string systemName, string proxyusername = null, string proxypassword = null, string proxyhost = null, string proxyport = null);
    }
}
