using System.Data;
using System.Data.SqlClient;
using DevExpress.Xpo;

namespace Seagull.XpoDataAccess
{
    public delegate void DatabaseConnectionDelegate();

    /// <summary>
    /// The System Database the program's XPO classes read: one per process. Connect hands it a
    /// session and the connection string; listeners hear before the old connection goes and
    /// after a new one (or none) is in place.
    /// </summary>
    public class XpoDatabaseConnection
    {
        static readonly XpoDatabaseConnection s_instance = new XpoDatabaseConnection();
        XpoDatabaseConnection() { }

        public static XpoDatabaseConnection Instance { get { return s_instance; } }

        /// <summary>Raised after the connection changed, also when it was dropped.</summary>
        public event DatabaseConnectionDelegate OnConnectionChanged;
        /// <summary>Raised while the current connection can still be used, before it goes.</summary>
        public event DatabaseConnectionDelegate OnBeforeDisconnect;

        internal Session Session { get; private set; }
        string ConnectionString { get; set; }
        public bool Connected { get { return Session != null; } }

        public void Connect(Session session, string connectionString)
        {
            Drop();
            Session = session;
            ConnectionString = connectionString;
            Raise(OnConnectionChanged);
        }

        public void Disconnect()
        {
            if (Drop())
                Raise(OnConnectionChanged);
        }

        bool Drop()
        {
            if (!Connected)
                return false;
            Raise(OnBeforeDisconnect);
            Session = null;
            ConnectionString = null;
            return true;
        }

        static void Raise(DatabaseConnectionDelegate handlers)
        {
            if (handlers != null)
                handlers();
        }

        /// <summary>
        /// A new, unopened connection to the connected database, for the caller's own SQL (the
        /// caller opens and disposes it); null when not connected.
        /// </summary>
        public IDbConnection ConnectToExisting()
        {
            string connectionString = ConnectionString;
            return connectionString == null ? null : new SqlConnection(connectionString);
        }
    }
}
