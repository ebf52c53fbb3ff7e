/*
 * Carries the customer, identifier, proxy and update-key values that SettingsManager reads from
 * and writes to its JSON settings file.
 */
namespace eXplorer.Core
{
    public class ApplicationSettings
    {
        public string CustomerCode { get; set; }
        public string Identifier { get; set; }
        public string LocalIdentifier { get; set; }
        public string ProxyHost { get; set; }
        public string ProxyPort { get; set; }
        public string ProxyUsername { get; set; }
        public string ProxyPassword { get; set; }
        public string UpdateKey { get; set; }

        /// <summary>
        /// True only when all three identifying values contain non-whitespace text; the proxy and
        /// update fields are not checked.
        /// </summary>
        public bool IsValid()
        {
            return !string.IsNullOrWhiteSpace(CustomerCode)
                && !string.IsNullOrWhiteSpace(Identifier)
                && !string.IsNullOrWhiteSpace(LocalIdentifier);
        }
    }
}
