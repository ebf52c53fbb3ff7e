using System.Data;
using System.Data.SqlClient;
using DevExpress.Xpo;

namespace Seagull.XpoDataAccess
{
    public delegate void DatabaseConnectionDelegate();

    /// <summary>
    /// The System Database the program's XPO classes read: one per process. Connect hands it a
    /// session and the connection string; listeners hear before the old connection goes and
    /// after the new one is in place.
    /// </summary>
    public class XpoDatabaseConnection
    {
        private static readonly XpoDatabaseConnection m_instance = new XpoDatabaseConnection();
        private Session m_session;
        private string m_connectionString;

        private XpoDatabaseConnection() { }

        public static XpoDatabaseConnection Instance { get { return m_instance; } }

        /// <summary>Raised after the connection changed.</summary>
        public event DatabaseConnectionDelegate OnConnectionChanged;
        /// <summary>Raised while the current connection can still be used, before it goes.</summary>
        public event DatabaseConnectionDelegate OnBeforeDisconnect;

        internal Session Session { get { return m_session; } }
        public bool Connected { get { return m_session != null; } }

        public void Connect(Session session, string connectionString)
        {
            if (Connected && OnBeforeDisconnect != null)
                OnBeforeDisconnect();
            m_session = session;
            m_connectionString = connectionString;
            if (OnConnectionChanged != null)
                OnConnectionChanged();
        }

        /// <summary>
        /// A new, unopened connection to the connected database, for the caller's own SQL (the
        /// caller opens and disposes it); null when not connected.
        /// </summary>
        public IDbConnection ConnectToExisting()
        {
            string connectionString = m_connectionString;
            return connectionString == null ? null : new SqlConnection(connectionString);
        }
    }
}
