/*
 * Maps several database views to XPO persistent classes, and adds three helpers: a static row
 * counter, a background label search with cached results, and a localized-string lookup with a
 * small shared cache. The counter runs COUNT(*) SQL over a connection from XpoDatabaseConnection,
 * and the search and lookup reuse its timeout. DbSearchLabels is used in order: StartSearch queues
 * PerformQuery on the thread pool, which raises ApplySearch or FailedSearch when it finishes.
 * After success, callers turn the cached rows into criteria strings through GetPrintJobCriteria,
 * GetLabelObjectCriteria and GetLabelCriteria. ClearSearch and a database disconnect stop that
 * flow and drop the cache, and a connection change empties the StringResources cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DevExpress.Xpo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.Data;

using DevExpress.XtraPrinting;

using Seagull.XpoDataAccess;
using Seagull.BtSystem.DevExpressUtil;
using Seagull.BtSystem.Support;

namespace Seagull.DataViewer.DataAccess
{
    [Persistent("MessageResponseView")]
    public class MessagesResponse : XPLiteObject, IPreQueryObject
    {
        int fValue;
        [Key(true)]
        public int Value { get { return fValue; } set { fValue = value; } }

        string fResourceName;
        public string ResourceName { get { return fResourceName; } set { fResourceName = value; } }

        /// <summary>
        /// Because of the alias, criteria and sorting on ResponseDescription are evaluated against
        /// the ResourceName column, while the getter returns the computed Description text.
        /// </summary>
        [PersistentAlias("ResourceName")]
        public string ResponseDescription { get { return Description; } }
        string fFallbackResourceValue;
        public string FallbackResourceValue { get { return fFallbackResourceValue; } set { fFallbackResourceValue = value; } }

        /// <summary>
        /// Computed on each read by handing this object to DxGridUtility.GetDescription; nothing is
        /// cached or stored.
        /// </summary>
        [NonPersistent] 
        public string Description { get { return DxGridUtility.GetDescription(this); } }
        /// <summary>
        /// Returns true for every instance.
        /// </summary>
        [NonPersistent]
        public bool IsLocalized { get { return true; } }
        public MessagesResponse(Session session) : base(session) { }
        /// <summary>
        /// Binds the object to Session.DefaultSession, so that session must be configured before
        /// this constructor is used.
        /// </summary>
        public MessagesResponse() : base(Session.DefaultSession) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
    [Persistent("FormatNameView")]
    public class FormatName : XPLiteObject
    {
        int fNameID;
        [Key(true)]
        public int NameID { get { return fNameID; } set { fNameID = value; } }

        string fName;
        public string Name { get { return fName; } set { fName = value; } }
        public FormatName(Session session) : base(session) { }
        public FormatName() : base(Session.DefaultSession) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }


    public static class DbRecordCounter
    {
        /// <summary>
        /// Format template where {0} is the table or view name, placed inside brackets, and {1} is
        /// the WHERE condition; FilterSqlSelectTemplate fills it in.
        /// </summary>
        private static readonly string CountSql =
            "SELECT COUNT(*) FROM [{0}] WHERE {1}";
        /// <summary>
        /// Value in seconds, as IDbCommand.CommandTimeout expects; DbSearchLabels and
        /// StringResources also use it for their commands.
        /// </summary>
        public static readonly int StandardTimeout = 30;

        #region public static int Execute(string tableOrView, string criteria, int timeout)
        /// <summary>
        /// Returns -1 when either argument is null or empty, so callers can tell missing input
        /// apart from a real count of 0. For example, Execute("ObjectsView", "", 30) returns -1
        /// without opening a connection.
        /// </summary>
        public static int Execute(string tableOrView, string criteria, int timeout)
        {
            if (string.IsNullOrEmpty(tableOrView) || string.IsNullOrEmpty(criteria))
                return -1;
            return ExecuteCountSql(XpoCollectionUtility.FilterSqlSelectTemplate(CountSql, false, tableOrView, criteria), timeout);
        }
        #endregion
        #region public static int ExecuteCountSql(string countSql, int timeout)
        /// <summary>
        /// Results: -1 for empty SQL, 0 when the query yields no value, otherwise the first column
        /// of the first row as an int. Connection and command exceptions are not caught and reach
        /// the caller.
        /// </summary>
        public static int ExecuteCountSql(string countSql, int timeout)
        {
            if (string.IsNullOrEmpty(countSql))
                return -1;
            // Each call opens its own connection from ConnectToExisting, and the using block
            // disposes it when the count has been read.
            using (IDbConnection connection = XpoDatabaseConnection.Instance.ConnectToExisting())
            {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = countSql;
                    command.CommandTimeout = timeout;
                    object val = command.ExecuteScalar();
                    // ExecuteScalar gives null when there are no rows and DBNull when the first
                    // column is NULL; both cases fall through to return 0.
                    if (val != null && val != System.DBNull.Value)
                    {
                        // Convert.ChangeType accepts providers that return long or decimal for a
                        // count; a value outside the int range throws OverflowException.
                        return (int)Convert.ChangeType(val, typeof(int));
                    }
                }
            }
            return 0;
        }
        #endregion
    }

    /// <summary>
    /// Row of MessageTypeView, with the same layout and computed description as MessagesResponse;
    /// MessageDescription aliases the ResourceName column.
    /// </summary>
    [Persistent("MessageTypeView")]
    public class MessageType : XPLiteObject, IPreQueryObject
    {
        int fValue;
        [Key(true)]
        public int Value { get { return fValue; } set { fValue = value; } }

        string fResourceName;
        public string ResourceName { get { return fResourceName; } set { fResourceName = value; } }

        [PersistentAlias("ResourceName")]
        public string MessageDescription { get { return Description; } }
        string fFallbackResourceValue;
        public string FallbackResourceValue { get { return fFallbackResourceValue; } set { fFallbackResourceValue = value; } }

        [NonPersistent]
        public string Description { get { return DxGridUtility.GetDescription(this); } }
        [NonPersistent]
        public bool IsLocalized { get { return true; } }
        public MessageType(Session session) : base(session) { }
        public MessageType() : base(Session.DefaultSession) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }

    /// <summary>
    /// Row of ObjectsView describing one object printed on a label. Optimistic locking is off, so
    /// no version field is checked on save. AbsorbRow can also fill its fields from a grid row.
    /// </summary>
    [Persistent("ObjectsView")]
    [OptimisticLocking(false)]
    public class LabelObject : XPLiteObject, ILabelDetails, IAbsorbGridRow
    {
        int fObjectID;
        [Key(true)]
        public int ObjectID { get { return fObjectID; } set { fObjectID = value; } }
        int fPrintJobID;
        public int PrintJobID { get { return fPrintJobID; } set { fPrintJobID = value; } }
        int fPrintedLabelID;
        public int PrintedLabelID { get { return fPrintedLabelID; } set { fPrintedLabelID = value; } }

        int fPrintedPageNumber;
        public int PrintedPageNumber { get { return fPrintedPageNumber; } set { fPrintedPageNumber = value; } }

        /// <summary>
        /// Exposes PrintedPageNumber under a second name without adding a column.
        /// </summary>
        [NonPersistent]
        public int PageNumber { get { return PrintedPageNumber; } }

        int fPageLabelNumber;
        public int PageLabelNumber { get { return fPageLabelNumber; } set { fPageLabelNumber = value; } }
        int fJobLabelNumber;
        public int JobLabelNumber { get { return fJobLabelNumber; } set { fJobLabelNumber = value; } }
        bool fBack;
        public bool Back { get { return fBack; } set { fBack = value; } }

        ObjectName fObjectNameID;
        public ObjectName ObjectNameID { get { return fObjectNameID; } set { fObjectNameID = value; } }

        ObjectType fTypeID;
        public ObjectType TypeID { get { return fTypeID; } set { fTypeID = value; } }

        /// <summary>
        /// Pool shared by all LabelObject instances. The setter passes only strings longer than
        /// 8192 characters through GetPooledValue and stores the value returned; shorter strings
        /// are stored as given.
        /// </summary>
        static FieldValuePool<string> objectStringPool = new FieldValuePool<string>(60000);
        string fObjectString;
        public string ObjectString { get { return fObjectString; } set { if (value.Length > 8192) fObjectString = objectStringPool.GetPooledValue(value); else fObjectString = value; } }

        /// <summary>
        /// Converts the row to strings and fills seven fields in this order: ObjectID, PrintJobID,
        /// PrintedLabelID, PrintedPageNumber, PageLabelNumber, JobLabelNumber, Back. It returns
        /// false if the conversion fails or fewer than seven values exist, and fields parsed before
        /// that point keep their new values. For example, {"5","12","3"} sets ObjectID 5,
        /// PrintJobID 12 and PrintedLabelID 3, then returns false at the fourth check.
        /// </summary>
        public bool AbsorbRow(object theRow)
        {
            string[] values;
            if (!DxGridUtility.ObjectToStrings(theRow, out values))
                return false;
            int ind = 0;
            if (values.Length <= ind) return false;
            // TryParse writes straight into the backing fields, so property setters are skipped,
            // and unparsable text sets the field to 0 rather than failing the row.
            Int32.TryParse(values[ind++], out fObjectID);
            if (values.Length <= ind) return false;
            Int32.TryParse(values[ind++], out fPrintJobID);
            if (values.Length <= ind) return false;
            Int32.TryParse(values[ind++], out fPrintedLabelID);
            if (values.Length <= ind) return false;
            Int32.TryParse(values[ind++], out fPrintedPageNumber);
            if (values.Length <= ind) return false;
            Int32.TryParse(values[ind++], out fPageLabelNumber);
            if (values.Length <= ind) return false;
            Int32.TryParse(values[ind++], out fJobLabelNumber);
            if (values.Length <= ind) return false;
            // bool.TryParse accepts only "True" or "False" (any case, surrounding spaces allowed);
            // text such as "1" leaves Back false.
            bool.TryParse(values[ind++], out fBack);

            return true;
        }

        public LabelObject(Session session) : base(session) { }
        public LabelObject() : base(Session.DefaultSession) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }


    #region public class DbSearchLabels
    /// <summary>
    /// Runs a substring search over ObjectsView on a thread-pool thread and keeps the matching
    /// (PrintJobID, PrintedLabelID, ObjectID) rows in a DataTable. From that table it builds
    /// criteria strings on demand and caches them.
    /// </summary>
    public class DbSearchLabels
    {
        #region Member Variables
        /// <summary>
        /// The explicit add/remove accessors store the delegates in private fields, which
        /// PerformQuery invokes directly; handlers therefore run on the thread-pool thread.
        /// </summary>
        DelegateLabelSearch m_applySearch, m_failedSearch;
        public event DelegateLabelSearch ApplySearch
        {
            add { m_applySearch = (DelegateLabelSearch)Delegate.Combine(m_applySearch, value); }
            remove { m_applySearch = (DelegateLabelSearch)Delegate.Remove(m_applySearch, value); }
        }
        public event DelegateLabelSearch FailedSearch
        {
            add { m_failedSearch = (DelegateLabelSearch)Delegate.Combine(m_failedSearch, value); }
            remove { m_failedSearch = (DelegateLabelSearch)Delegate.Remove(m_failedSearch, value); }
        }
        #endregion
        /// <summary>
        /// Upper bound on matching rows. Both the count query and the row fetch reject larger
        /// results with TooManyResults.
        /// </summary>
        const int MaxSqlClauses = 2000;

        string m_searchCriteria;
        string m_savedPrintJobCriteria;
        Dictionary<long, string> m_savedLabelObjectCriteria = new Dictionary<long, string>();
        Dictionary<long, string> m_savedLabelCriteria = new Dictionary<long, string>();
        /// <summary>
        /// Volatile because ClearSearch writes it on the caller's thread while PerformQuery reads
        /// it on a worker thread between steps.
        /// </summary>
        volatile bool m_abortSearch;
        DbSearchError m_error;
        System.Data.DataTable m_table;

        /// <summary>
        /// Columns come back in the order PrintJobID, PrintedLabelID, ObjectID, and the criteria
        /// getters read them by index 0, 1 and 2. The search text is placed between % wildcards, so
        /// it matches anywhere in ObjectString.
        /// </summary>
        static readonly string QueryText =
            "select PrintJobID, PrintedLabelID, ObjectID from ObjectsView where ObjectsView.ObjectString Like N'%{0}%'";
        /// <summary>
        /// Runs before QueryText so that an oversized result is rejected before any rows are
        /// fetched.
        /// </summary>
        static readonly string QueryCountText =
            "select count(*) from ObjectsView where ObjectsView.ObjectString Like N'%{0}%'";
        public DbSearchLabels()
        {
            // Subscribing here means a disconnect clears this instance's search and cached
            // results.
            XpoDatabaseConnection.Instance.OnBeforeDisconnect += new DatabaseConnectionDelegate(OnBeforeDisconnect);
        }
        public DbSearchError LastError { get { return m_error; } }
        /// <summary>
        /// Get the search criteria used in the last search operation.
        /// </summary>
        public string Criteria { get { return m_searchCriteria; } }
        /// <summary>
        /// Called right before the database connection is terminated.
        /// </summary>
        private void OnBeforeDisconnect()
        {
            // Exceptions from ClearSearch are swallowed so they do not interrupt the disconnect.
            try { ClearSearch(); } catch { }
        }
        /// <summary>
        /// Indicates wheither or not a search operation has been performed and has results available.
        /// </summary>
        public bool SearchLoaded { get { return m_table != null; } }
        /// <summary>
        /// Starts a search operation using the specified search criteria.
        /// </summary>
        /// <param name="criteria">The search criteria used.</param>
        /// <returns>
        /// True if the search process was successfully started, otherwise false.
        /// </returns>
        public bool StartSearch(string criteria)
        {
            try
            {
                // Only the exact empty string is rejected; a null criteria is not caught here and
                // is queued as is.
                if (criteria == string.Empty)
                    return false;

                // Clearing the flag lets a search run again after ClearSearch. The true return
                // only means the work was queued; the outcome arrives through ApplySearch or
                // FailedSearch.
                m_abortSearch = false;
                System.Threading.ThreadPool.QueueUserWorkItem(PerformQuery, criteria);
                return true;
            }
            catch { }

            // Reached only when queuing the work item threw.
            return false;
        }
        /// <summary>
        /// Refreshes the results of the last search operation.
        /// </summary>
        public void RefreshSearch()
        {
            // Reruns the last successful criteria. After ClearSearch, the abort flag and the
            // emptied criteria make this a no-op until StartSearch is called again.
            if (!m_abortSearch && !string.IsNullOrEmpty(m_searchCriteria))
                System.Threading.ThreadPool.QueueUserWorkItem(PerformQuery, m_searchCriteria);
        }
        /// <summary>
        /// Drops all the previously saved search results.
        /// </summary>
        private void DropCache()
        {
            // Resets all derived state. string.Empty marks the print-job criteria as not built,
            // and the dictionaries are cleared under the same locks the getters use.
            if (m_table != null)
                m_table.Dispose();
            m_table = null;
            m_savedPrintJobCriteria = string.Empty;

            lock (m_savedLabelObjectCriteria)
                m_savedLabelObjectCriteria.Clear();
            lock (m_savedLabelCriteria)
                m_savedLabelCriteria.Clear();
        }
        /// <summary>
        /// Executes the database query and returns the result in a raw datatable.
        /// </summary>
        /// <param name="state">Internal use only.</param>
        public void PerformQuery(object state)
        {
            // Any failure, including the deliberate throws for empty or oversized results, lands
            // in the catch, which reports through FailedSearch. An abort returns silently and
            // raises no event. The old cache is dropped only after the row query succeeds, so a
            // failed search leaves the previous results in place.
            try
            {

                String searchCriteria = state as String;

                // Reset at the start so LastError describes this run only.
                m_error = DbSearchError.None;

                if (m_abortSearch)
                    return;


                using (IDbConnection connection = XpoDatabaseConnection.Instance.ConnectToExisting())
                {
                    // A missing connection ends the search silently; neither event is raised.
                    if (connection == null) return;
                    connection.Open();

                    if (m_abortSearch)
                        return;

                    using (IDbCommand command = connection.CreateCommand())
                    {
                        command.CommandText = XpoCollectionUtility.FilterSqlSelectTemplate(QueryCountText, true, searchCriteria);
                        command.CommandTimeout = DbRecordCounter.StandardTimeout;
                        if (m_abortSearch)
                            return;

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            System.Data.DataTable table = new System.Data.DataTable();
                            table.Load(reader);

                            // A COUNT query normally yields one row; if none comes back it is
                            // treated as no results.
                            if (table.Rows.Count == 0)
                            {
                                m_error = DbSearchError.NoResults;
                                throw new System.Exception("Empty result");
                            }

                            DataRow rw = table.Rows[0];
                            // The unboxing cast needs the count to arrive as a 32-bit integer; any
                            // other type throws and the run ends as Unknown.
                            int iCount = (int)rw[0];

                            // For example, a count of 2500 exceeds 2000, so TooManyResults is set,
                            // FailedSearch fires, and the row query never runs.
                            if (iCount > MaxSqlClauses)
                            {
                                m_error = DbSearchError.TooManyResults;
                                throw new System.Exception("Too Many results");
                            }
                        }
                    }

                    using (IDbCommand command = connection.CreateCommand())
                    {
                        command.CommandText = XpoCollectionUtility.FilterSqlSelectTemplate(QueryText, true, searchCriteria);
                        command.CommandTimeout = DbRecordCounter.StandardTimeout;
                        if (m_abortSearch)
                            return;
                        using (IDataReader reader = command.ExecuteReader())
                        {
                            System.Data.DataTable table = new System.Data.DataTable();
                            table.Load(reader);

                            if (table.Rows.Count == 0)
                            {
                                m_error = DbSearchError.NoResults;
                                throw new System.Exception("Empty result");
                            }

                            // Checked again on the fetched rows, because the count and the fetch
                            // are separate queries and the data can change between them.
                            if (table.Rows.Count > MaxSqlClauses)
                            {
                                m_error = DbSearchError.TooManyResults;
                                throw new System.Exception("Too Many results");
                            }

                            if (m_abortSearch)
                                return;

                            // blow away the old cache.
                            DropCache();

                            // now store current resuts.
                            m_searchCriteria = searchCriteria;
                            // The table becomes the source for the criteria getters. Any criteria
                            // cached for the previous table were cleared by the DropCache just
                            // above.
                            m_table = table;

                            // finally invoke the delegate to indicate completion.
                            try
                            {
                                // If ClearSearch ran during the fetch, the new table is discarded
                                // and ApplySearch is not raised.
                                if (m_abortSearch)
                                {
                                    m_table = null;
                                    return;
                                }
                                if (m_applySearch != null)
                                {
                                    // Exceptions thrown by handlers are swallowed by the inner
                                    // catch, so they never turn a successful search into a
                                    // FailedSearch.
                                    m_applySearch(this);
                                }
                            }
                            catch { }
                        }
                    }
                }

            }
            catch (Exception)
            {
                // NoResults and TooManyResults set before the throw are kept; connection, timeout
                // and cast failures become Unknown.
                if (m_error == DbSearchError.None)
                    m_error = DbSearchError.Unknown;
                // notification of failure.
                try
                {
                    // An aborted search reports nothing, even when it failed.
                    if (m_abortSearch) return;
                    if (m_failedSearch != null)
                    {
                        m_failedSearch(this);
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Tells to component to drop its cache and reset itself.
        /// </summary>
        public void ClearSearch()
        {
            // Setting the flag first makes a running PerformQuery stop at its next check without
            // raising events.
            m_abortSearch = true;
            m_searchCriteria = string.Empty;
            DropCache();
        }
        /// <summary>
        /// Collects the distinct PrintJobIDs in first-seen order and passes them to BuildCriteria
        /// with "PrintJobID". For example, rows with job IDs 7, 3, 7 give the keys [7, 3]. Returns
        /// empty when no search is loaded.
        /// </summary>
        public string GetPrintJobCriteria()
        {
            // The table is read once, so a DropCache on another thread cannot null it mid-loop.
            System.Data.DataTable table = m_table;
            if (table == null)
                return string.Empty;
            // DropCache always runs before a new table is stored, so here the field is either
            // empty or holds criteria built from the current table.
            if (m_savedPrintJobCriteria != string.Empty)
                return m_savedPrintJobCriteria;

            List<int> keysList = new List<int>();
            int printJobID;
            foreach (System.Data.DataRow dr in table.Rows)
            {
                printJobID = (int)dr[0];
                // List.Contains is a linear scan, but the row count is capped at 2000 by
                // PerformQuery.
                if (!keysList.Contains(printJobID))
                    keysList.Add(printJobID);

            }
            string crit = DxGridUtility.BuildCriteria(keysList, "PrintJobID");
            // The result is kept only if the table is still the current one; criteria built from a
            // table that was dropped meanwhile are returned but not cached.
            if (table == m_table)
                m_savedPrintJobCriteria = crit;
            return crit;
        }
        /// <summary>
        /// For one print job, collects the distinct ObjectIDs from column 2 and caches the criteria
        /// per job ID. For example, printJobId 7 with rows (7,10,100), (7,11,101) and (3,12,102)
        /// gives [100, 101] for "ObjectID".
        /// </summary>
        public string GetLabelObjectCriteria(long printJobId)
        {
            // The table is read once, so a DropCache on another thread cannot null it mid-loop,
            // and criteria built from a table that was dropped meanwhile are not kept.
            System.Data.DataTable table = m_table;
            if (table == null)
                return string.Empty;

            // The lock covers only dictionary access and the build runs outside it, so two threads
            // may build the same criteria; both produce the same text from the same table.
            lock (m_savedLabelObjectCriteria)
                if (m_savedLabelObjectCriteria.ContainsKey(printJobId))
                    return m_savedLabelObjectCriteria[printJobId];

            List<int> keysList = new List<int>();
            foreach (System.Data.DataRow dr in table.Rows)
            {

                int printJobID = (int)dr[0];
                // The int column value is widened to long for the comparison with printJobId.
                if (printJobID != printJobId)
                    continue;
                int objectId = (int)dr[2];
                if (!keysList.Contains(objectId))
                    keysList.Add(objectId);

            }
            string crit = DxGridUtility.BuildCriteria(keysList, "ObjectID");
            lock (m_savedLabelObjectCriteria)
                if (table == m_table)
                    m_savedLabelObjectCriteria[printJobId] = crit;
            return crit;
        }
        /// <summary>
        /// Same pattern as GetLabelObjectCriteria, but collects the distinct PrintedLabelIDs from
        /// column 1. The table is read once for the same reasons.
        /// </summary>
        public string GetLabelCriteria(long printJobId)
        {
            System.Data.DataTable table = m_table;
            if (table == null)
                return string.Empty;

            lock (m_savedLabelCriteria)
                if (m_savedLabelCriteria.ContainsKey(printJobId))
                    return m_savedLabelCriteria[printJobId];

            List<int> keysList = new List<int>();
            foreach (System.Data.DataRow dr in table.Rows)
            {

                int printJobID = (int)dr[0];
                if (printJobID != printJobId)
                    continue;
                int printedLabelID = (int)dr[1];
                if (!keysList.Contains(printedLabelID))
                    keysList.Add(printedLabelID);

            }
            string crit = DxGridUtility.BuildCriteria(keysList, "PrintedLabelID");
            lock (m_savedLabelCriteria)
                if (table == m_table)
                    m_savedLabelCriteria[printJobId] = crit;
            return crit;
        }
    }
    #endregion


    /// <summary>
    /// Row of StringResourcesView. The static members map stored non-localized text to its
    /// translation through a cache shared by the whole process.
    /// </summary>
    [OptimisticLocking(false)]
    [Persistent("StringResourcesView")]
    public class StringResources : XPLiteObject
    {
        /// <summary>
        /// Capacity handed to CacheDictionary; how entries leave when it is full is up to that
        /// class.
        /// </summary>
        private const int MaxCacheSize = 50;
        private static readonly CacheDictionary<string, string> m_localized;
        private static readonly string SelectText = "select dbo.StringResources.String, dbo.StringResources.ResourceName from dbo.StringResources WITH (NOLOCK) where String = @nonLocalized";

        #region static StringResources()
        /// <summary>
        /// The cache is created before the handler is subscribed, so a connection change can always
        /// clear it. This stops translations cached against one database from being served for
        /// another.
        /// </summary>
        static StringResources()
        {
            m_localized = new CacheDictionary<string, string>(MaxCacheSize);
            XpoDatabaseConnection.Instance.OnConnectionChanged += new DatabaseConnectionDelegate(OnConnectionChanged);
            m_localized.DisposeReleasedItems = true;

        }
        #endregion
        #region private static void OnConnectionChanged()
        private static void OnConnectionChanged()
        {
            try
            {
                // Exceptions are swallowed so a failed clear does not interrupt the connection
                // change.
                m_localized.Clear();
            }
            catch
            { }
        }
        #endregion
        #region public static bool IsLocalizedInCache(string nonLocalized)
        public static bool IsLocalizedInCache(string nonLocalized)
        {
            return m_localized.ContainsKey(nonLocalized);
        }
        #endregion
        #region public static bool RemoveLocalizedFromCache(string nonLocalized)
        /// <summary>
        /// Returns false when the key is absent, and true after removing it.
        /// </summary>
        public static bool RemoveLocalizedFromCache(string nonLocalized)
        {
            if (!IsLocalizedInCache(nonLocalized))
                return false;
            m_localized.Remove(nonLocalized);
            return true;
        }
        #endregion
        #region public static void ClearLocalized()
        public static void ClearLocalized()
        {
            m_localized.Clear();
        }
        #endregion

        #region public static string QueryLocalized(string nonLocalized)
        /// <summary>
        /// Null or empty input is returned unchanged. A cache hit is returned without a query, and
        /// the result is null when disconnected. When the row's resource key is empty, the input is
        /// returned unchanged and not cached. Only non-empty translations are cached, so misses
        /// query again on the next call. Any exception yields null.
        /// </summary>
        public static string QueryLocalized(string nonLocalized)
        {
            try
            {
                if (string.IsNullOrEmpty(nonLocalized))
                    return nonLocalized;

                if (m_localized.ContainsKey(nonLocalized))
                    return m_localized[nonLocalized];

                if (!XpoDatabaseConnection.Instance.Connected)
                    return null;

                string localized = nonLocalized;

                using (IDbConnection connection = XpoDatabaseConnection.Instance.ConnectToExisting())
                {
                    connection.Open();
                    using (IDbCommand cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = SelectText;
                        IDbDataParameter param = cmd.CreateParameter();
                        param.ParameterName = "@nonLocalized";
                        param.Value = nonLocalized;
                        cmd.Parameters.Add(param);
                        cmd.CommandTimeout = DbRecordCounter.StandardTimeout;
                        using (IDataReader rdr = cmd.ExecuteReader())
                        {
                            // The result of Read is ignored. When no row matches, GetValue throws
                            // and the catch returns null; a NULL String column fails the cast the
                            // same way.
                            rdr.Read();
                            string storedString = (string)rdr.GetValue(0);
                            // The SQL comparison can match text that is not an exact C# string
                            // match; such rows give null instead of a translation.
                            if (storedString != nonLocalized)
                                return null;

                            string key = rdr.GetValue(1) as string;
                            if (!string.IsNullOrEmpty(key))
                            {
                                // If the resource is missing, localized becomes null (or empty)
                                // and that value is returned uncached, rather than the input text.
                                localized = BtSystem.BtStringResources.BtStrings.ResourceManager.GetString(key, BtSystem.BtStringResources.BtStrings.Culture);
                                if (!string.IsNullOrEmpty(localized))
                                    m_localized[nonLocalized] = localized;
                            }
                        }
                    }
                }
                return localized;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        private int fStringID;
        [Key(true)]
        public int StringID { get { return fStringID; } set { fStringID = value; } }
        private string fResourceName;
        public string ResourceName { get { return fResourceName; } set { fResourceName = value; } }
        private string fString;
        public string String { get { return fString; } set { fString = value; } }

        /// <summary>
        /// Looks up ResourceName in the culture set on BtStrings. It falls back to the stored
        /// String when the lookup yields nothing or throws, for example when ResourceName is null.
        /// </summary>
        [NonPersistent]
        public string Localized
        {
            get
            {
                try
                {
                    string localized = BtSystem.BtStringResources.BtStrings.ResourceManager.GetString(ResourceName, BtSystem.BtStringResources.BtStrings.Culture);
                    return string.IsNullOrEmpty(localized) ? String : localized;
                }
                catch { return String; }
            }
        }

        /// <summary>
        /// Checks the shared static cache, using this row's String as the key.
        /// </summary>
        [NonPersistent]
        public bool IsLocalizedCached
        {
            get { return IsLocalizedInCache(String); }
        }

        public StringResources(Session session) : base(session) { }
        public StringResources() : base(Session.DefaultSession) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }

    [OptimisticLocking(false)]
    [Persistent("PmStringsView")]
    public class PmStrings : XPLiteObject
    {
        private int fId;
        [Key(true)]
        public int Id { get { return fId; } set { fId = value; } }
        private string fText;
        /// <summary>
        /// A NULL column value reads back as an empty string; the setter stores null as given.
        /// </summary>
        public string Text { get { return fText==null?"":fText; } set { fText = value; } }
        public PmStrings(Session session) : base(session) { }
        public PmStrings() : base(Session.DefaultSession) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }

}
