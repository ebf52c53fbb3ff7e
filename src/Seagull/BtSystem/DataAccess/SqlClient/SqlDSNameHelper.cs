using System;

namespace Seagull.BtSystem.DataAccess.SqlClient
{
    /// <summary>
    /// Reads a SQL Server data source ("tcp:host\instance,port", "(local)", ".\SQLEXPRESS"):
    /// FullName is "host\instance" without protocol or port, a local alias standing for this
    /// machine's name.
    /// </summary>
    public class SqlDSNameHelper
    {
        private readonly string m_server, m_instance;

        public SqlDSNameHelper(string dataSource)
        {
            string ds = (dataSource ?? string.Empty).Trim();
            int colon = ds.IndexOf(':');
            if (colon > 0 && colon < 4)          // tcp:, np:, lpc:
                ds = ds.Substring(colon + 1);
            int comma = ds.IndexOf(',');
            if (comma >= 0)
                ds = ds.Substring(0, comma).Trim();
            int slash = ds.IndexOf('\\');
            m_server = slash >= 0 ? ds.Substring(0, slash) : ds;
            m_instance = slash >= 0 ? ds.Substring(slash + 1) : string.Empty;
            string s = m_server.ToLowerInvariant();
            if (s == "." || s == "(local)" || s == "localhost")
                m_server = Environment.MachineName;
        }

        /// <summary>"server\instance", or the server alone for the default instance.</summary>
        public string FullName
        {
            get { return m_instance.Length == 0 ? m_server : m_server + "\\" + m_instance; }
        }
    }
}
