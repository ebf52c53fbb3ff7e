using System;
using System.Collections;
using System.ComponentModel;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Seagull.XpoDataAccess
{
    /// <summary>Reads the persistent classes through the session of XpoDatabaseConnection.</summary>
    public static class XpoCollectionUtility
    {
        private static Session Session { get { return XpoDatabaseConnection.Instance.Session; } }

        /// <summary>The object with the key; default (null) when not connected or not found.</summary>
        public static T GetObjectByKey<T>(object key)
        {
            Session session = Session;
            return session == null ? default(T) : session.GetObjectByKey<T>(key);
        }

        /// <summary>
        /// The number of objects of the type that meet the criteria text (all for empty
        /// criteria); -1 when not connected or the count fails.
        /// </summary>
        public static int GetObjectCount(Type type, string criteria)
        {
            try
            {
                CriteriaOperator op = string.IsNullOrEmpty(criteria) ? null : CriteriaOperator.Parse(criteria);
                IListServer list = GetIListServer(CreateServerCollection(type, op));
                return list == null ? -1 : list.Count;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>A server-mode collection of the type's objects meeting the criteria; null when not connected.</summary>
        public static XPServerCollectionSource CreateServerCollection(Type type, CriteriaOperator criteria)
        {
            Session session = Session;
            return session == null || type == null ? null : new XPServerCollectionSource(session, type, criteria);
        }

        /// <summary>A grid data source that loads the type's objects meeting the criteria in the background; null when not connected.</summary>
        public static XPInstantFeedbackSource CreateInstantFeedbackCollection(Type type, CriteriaOperator criteria)
        {
            Session session = Session;
            return session == null || type == null ? null : new XPInstantFeedbackSource(session, type, criteria);
        }

        public static IList GetIList(XPServerCollectionSource collection)
        {
            return collection == null ? null : ((IListSource)collection).GetList();
        }

        public static IListServer GetIListServer(XPServerCollectionSource collection)
        {
            return GetIList(collection) as IListServer;
        }

        /// <summary>
        /// Formats a SQL template with its arguments. With <paramref name="likePattern"/> true the
        /// arguments are text placed inside a quoted LIKE pattern: quotes are doubled and the
        /// backslash, %, _ and [ are escaped with a backslash, and the ODBC escape clause that
        /// names the backslash is appended (as DataHelper.FilterSqlSelectTemplate does), so the
        /// text matches only itself. With false the arguments are SQL parts (names, clauses)
        /// placed as they are. The caller's array is not changed.
        /// </summary>
        public static string FilterSqlSelectTemplate(string selectTemplate, bool likePattern, params string[] arguments)
        {
            if (!likePattern)
                return string.Format(selectTemplate, arguments);
            string[] escaped = new string[arguments.Length];
            for (int i = 0; i < arguments.Length; i++)
                escaped[i] = (arguments[i] ?? string.Empty).Replace("'", "''").Replace("\\", "\\\\")
                    .Replace("%", "\\%").Replace("_", "\\_").Replace("[", "\\[");
            return string.Format(selectTemplate, escaped) + " {escape '\\'}";
        }
    }
}
