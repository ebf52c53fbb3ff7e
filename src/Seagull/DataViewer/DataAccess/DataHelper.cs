/*
 * Maps rows of the UserActionsView view to UserAction objects, escapes text for SQL LIKE
 * templates, and opens XPO sessions on SQL Server. ConnectToDatabase builds a dictionary, wraps
 * the SqlConnection in SMsSqlConnectionProvider, puts both in a SimpleDataLayer and connects a
 * Session over it. Every query from that session goes through SMsSqlConnectionProvider.SelectData.
 * If a query fails, the caller gets an empty result and the error is passed to
 * XpoDbConnection.Instance on another thread.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

using Seagull.BtSystem.Client;
using Seagull.BtSystem.BtStringResources;

namespace Seagull.DataViewer.DataAccess {
    /// <summary>
    /// XPO reads and writes this class through UserActionsView rather than through a table named
    /// after the class.
    /// </summary>
    [Persistent("UserActionsView")]
    public class UserAction : XPLiteObject {
        private int fUserActionID;
        [Key(true)]
        public int UserActionID {
            get { return fUserActionID; }
            set { fUserActionID = value; }
        }

        private int fAction;
        public int Action {
            get { return fAction; }
            set { fAction = value; }
        }

        private int fApplication;
        public int Application {
            get { return fApplication; }
            set { fApplication = value; }
        }

        private long fActionDateTime;
        public long ActionDateTime {
            get { return fActionDateTime; }
            set { fActionDateTime = value; }
        }

        private long fActionUTC;
        public long ActionUTC {
            get { return fActionUTC; }
            set { fActionUTC = value; }
        }

        private int fPromptTypeID;
        public int PromptTypeID {
            get { return fPromptTypeID; }
            set { fPromptTypeID = value; }
        }

        private string fPromptTypeResourceName;
        public string PromptTypeResourceName {
            get { return fPromptTypeResourceName; }
            set { fPromptTypeResourceName = value; }
        }

        private string fPromptTypeDescription;
        public string PromptTypeDescription {
            get { return fPromptTypeDescription; }
            set { fPromptTypeDescription = value; }
        }

        private bool fPromptResult;
        public bool PromptResult {
            get { return fPromptResult; }
            set { fPromptResult = value; }
        }

        private bool fAllowed;
        public bool Allowed {
            get { return fAllowed; }
            set { fAllowed = value; }
        }

        private string fServerName;
        public string ServerName {
            get { return fServerName; }
            set { fServerName = value; }
        }

        private string fDomain;
        public string Domain {
            get { return fDomain; }
            set { fDomain = value; }
        }

        private string fUser;
        public string User {
            get { return fUser; }
            set { fUser = value; }
        }

        private string fPromptUser;
        public string PromptUser {
            get { return fPromptUser; }
            set { fPromptUser = value; }
        }

        public UserAction(Session session) : base(session) { }
        /// <summary>
        /// Binds the object to Session.DefaultSession, not to a session returned by
        /// DataHelper.ConnectToDatabase.
        /// </summary>
        public UserAction() : base(Session.DefaultSession) { }

        public override void AfterConstruction() {
            base.AfterConstruction();
        }

        /// <summary>
        /// NonPersistent keeps this property out of the column mapping, so the view needs no
        /// PromptType column.
        /// </summary>
        [NonPersistent]
        public string PromptType {
            get {
                try {
                    // Looks up PromptTypeResourceName in the current BtStrings culture. If the
                    // name is missing or the lookup throws, the stored PromptTypeDescription is
                    // returned instead.
                    string value = BtStrings.ResourceManager.GetString(PromptTypeResourceName, BtStrings.Culture);
                    if (value != null) {
                        return value;
                    } else {
                        return PromptTypeDescription;
                    }
                } catch {
                    return PromptTypeDescription;
                }
            }
            // The empty setter discards any assigned value; the text always comes from the lookup
            // above.
            set { }
        }
    }

    public static class DataHelper {
        public static string FilterSqlWhereClause(string clause) {
            // Quotes are doubled first, then backslashes, then the LIKE wildcards. Doing the
            // backslash step after the wildcard steps would double the backslash just added in
            // front of each "%", "_" or "[". For example, O'Neil becomes O''Neil.
            clause = clause.Replace("'", "''");
            // A backslash already in the input is doubled so that the escape clause appended by
            // FilterSqlSelectTemplate treats it as a literal. For example, a\b becomes a\\b.
            clause = clause.Replace("\\", "\\\\");
            clause = clause.Replace("%", "\\%");
            clause = clause.Replace("_", "\\_");
            clause = clause.Replace("[", "\\[");
            return clause;
        }
        public static string FilterSqlSelectTemplate(string selectTemplate, params string[] arguments) {
            try {
                // This rewrites the caller's arguments array in place. A null argument stays null,
                // which string.Format writes as empty text.
                for (int i = 0; i < arguments.Length; i++) {
                    if (arguments[i] != null)
                        arguments[i] = FilterSqlWhereClause(arguments[i]);
                }
                // The ODBC escape clause makes the backslashes added by FilterSqlWhereClause act
                // as LIKE escapes. For example, an argument 5% becomes 5\% before it is formatted
                // into the template.
                return string.Format(selectTemplate, arguments) + " {escape '\\'}";
            } catch {
                // If anything in the try throws, the template is formatted again without the
                // escape clause. The arguments rewritten before the failure stay rewritten.
                return string.Format(selectTemplate, arguments);
            }
        }
        
        public static Session ConnectToDatabase(ServerStatelessConnection server, bool useStrongCaching) {
            string connString = server.ConnectionString;
            SqlConnection conn = new SqlConnection(connString);
            return ConnectToDatabase(conn, useStrongCaching);
        }
       
        public static Session ConnectToDatabase(SqlConnection connection, bool useStrongCaching) {
            // A null connection gives a null session instead of an exception.
            if (connection == null)
                return null;
            Session session = new Session(CreateDataLayer(connection));
            // The cache and locking settings are applied between BeginInit and EndInit. Connect
            // then opens the session only after they are in place.
            session.BeginInit();
            // Optimistic-lock data is ignored when reading and no locking is used.
            session.OptimisticLockingReadBehavior = OptimisticLockingReadBehavior.Ignore;
            session.LockingOption = LockingOption.None;
            if (useStrongCaching) {
                session.CacheBehavior = CacheBehavior.Strong;
            } else {
                session.CacheBehavior = CacheBehavior.Weak;
            }
            session.EndInit();
            session.Connect();
            return session;
        }

        private static IDataLayer CreateDataLayer(SqlConnection connection) {
            XPDictionary dictionary = new ReflectionDictionary();
            // Collects persistent-class metadata from the assembly that called this method.
            dictionary.GetDataStoreSchema(System.Reflection.Assembly.GetCallingAssembly());
            SMsSqlConnectionProvider sDataStore = new SMsSqlConnectionProvider(connection);
            return new SimpleDataLayer(dictionary, sDataStore);
        }
    }

    class SMsSqlConnectionProvider : MSSqlConnectionProvider {
        /// <summary>
        /// AutoCreateOption.None stops XPO from creating or changing the database schema, so the
        /// view must already exist.
        /// </summary>
        public SMsSqlConnectionProvider(IDbConnection connection)
            : base(connection, AutoCreateOption.None) {
        }

        public override IDbCommand CreateCommand() {
            IDbCommand cmd = OptimizedDbCommand.GetInstance(Connection);
            // Each command joins the provider's current transaction, if there is one.
            cmd.Transaction = this.Transaction;
            cmd.CommandTimeout = CommandTimeout;
            return cmd;
        }

        /// <summary>
        /// Applied to every command as IDbCommand.CommandTimeout, which is measured in seconds.
        /// </summary>
        private static readonly int CommandTimeout = 60;

        public override SelectedData SelectData(params SelectStatement[] selects) {
            try {
                return base.SelectData(selects);
            } catch (Exception exc) {
                DelegateException handler = new DelegateException(this.HandleException);
                // The report runs asynchronously on a thread-pool thread, so ExceptionRaised
                // handlers do not run on the caller's thread.
                handler.BeginInvoke(exc, null, null);
                // The caller gets an empty result instead of the exception.
                return new SelectedData();
            }
        }

        private void HandleException(Exception exc) {
            try {
                // Errors thrown while reporting are swallowed, because nothing on the pool thread
                // would catch them.
                XpoDbConnection.Instance.HandleException(exc);
            } catch { }
        }
    }
}
