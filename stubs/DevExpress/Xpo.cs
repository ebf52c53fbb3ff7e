// Stands in for DevExpress XPO (DevExpress.Xpo, .DB, .Metadata): persistent objects read from views over ADO.NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    /// <summary>On a class: the table or view it is read from; on a property: its column.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public sealed class PersistentAttribute : Attribute
    {
        public PersistentAttribute() { }
        public PersistentAttribute(string mapTo) { MapTo = mapTo; }
        public string MapTo { get; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class KeyAttribute : Attribute
    {
        public KeyAttribute() { }
        public KeyAttribute(bool autoGenerate) { AutoGenerate = autoGenerate; }
        public bool AutoGenerate { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class OptimisticLockingAttribute : Attribute
    {
        public OptimisticLockingAttribute(bool enabled) { Enabled = enabled; }
        public bool Enabled { get; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class)]
    public sealed class NonPersistentAttribute : Attribute { }

    /// <summary>A property computed from the given expression; it is not read from a column of its own.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PersistentAliasAttribute : Attribute
    {
        public PersistentAliasAttribute(string aliasExpression) { AliasExpression = aliasExpression; }
        public string AliasExpression { get; }
    }

    public enum OptimisticLockingReadBehavior { Default, Ignore }
    public enum LockingOption { None }
    public enum CacheBehavior { Default, Strong, Weak }

    /// <summary>Base of the persistent classes: an object that belongs to a session.</summary>
    public class XPLiteObject : INotifyPropertyChanged
    {
        public XPLiteObject(Session session)
        {
            Session = session;
            if (session == null || !session.IsObjectsLoading) AfterConstruction();
        }

        [Browsable(false)]
        public Session Session { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void AfterConstruction() { }

        /// <summary>
        /// Only PropertyChanged is raised in this stub. In DevExpress, SetPropertyValue also calls
        /// OnChanged, which marks the object as modified so its session can save it.
        /// </summary>
        protected bool SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(propertyValueHolder, newValue)) return false;
            propertyValueHolder = newValue;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }

    /// <summary>The channel between a session and its data store.</summary>
    public interface IDataLayer
    {
        XPDictionary Dictionary { get; }
        SelectedData SelectData(params SelectStatement[] selects);
    }

    public class SimpleDataLayer : IDataLayer
    {
        public SimpleDataLayer(XPDictionary dictionary, IDataStore provider) { Dictionary = dictionary; DataStore = provider; }
        public XPDictionary Dictionary { get; }
        public IDataStore DataStore { get; }
        public SelectedData SelectData(params SelectStatement[] selects) { return DataStore.SelectData(selects); }
    }

    /// <summary>Reads persistent objects through a data layer and keeps them by key (strongly or weakly).</summary>
    public class Session : Component, ISupportInitialize
    {
        static Session s_default = new Session();
        readonly Dictionary<Type, Dictionary<object, object>> m_cache = new Dictionary<Type, Dictionary<object, object>>();

        /// <summary>
        /// A session made this way has no data layer, so Connect and every query throw in this
        /// stub. A DevExpress Session without one uses the default data layer from XpoDefault.
        /// </summary>
        public Session() { }
        public Session(IDataLayer layer) { DataLayer = layer; }

        public static Session DefaultSession { get { return s_default; } }
        public IDataLayer DataLayer { get; }
        public XPDictionary Dictionary { get { return DataLayer != null ? DataLayer.Dictionary : ReflectionDictionary.Default; } }
        public OptimisticLockingReadBehavior OptimisticLockingReadBehavior { get; set; }
        public LockingOption LockingOption { get; set; }
        public CacheBehavior CacheBehavior { get; set; }
        public bool IsObjectsLoading { get; private set; }

        public void BeginInit() { }
        public void EndInit() { }
        public void Connect()
        {
            if (DataLayer == null) throw new InvalidOperationException("The session has no data layer.");
        }

        public T GetObjectByKey<T>(object id) { return (T)GetObjectByKey(typeof(T), id); }

        public object GetObjectByKey(Type classType, object id)
        {
            if (id == null) return null;
            object found = FromCache(classType, id);
            if (found != null) return found;
            XPClassInfo info = Dictionary.GetClassInfo(classType);
            IList list = GetObjects(classType, new BinaryOperator(info.KeyProperty.Name, id), null, 0);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>Objects of the class matching the criteria (null: all), in the given order, at most top (0: all).</summary>
        public IList GetObjects(Type classType, CriteriaOperator criteria, ICollection<ServerModeOrderDescriptor> sorting, int top)
        {
            XPClassInfo info = Dictionary.GetClassInfo(classType);
            SelectStatement select = Statement(info, criteria);
            select.Columns.AddRange(info.Members.Select(m => "[" + m.Column + "]"));
            select.TopSelectedRecords = top;
            if (sorting != null)
                foreach (ServerModeOrderDescriptor d in sorting)
                    select.SortProperties.Add(new KeyValuePair<CriteriaOperator, bool>(d.SortExpression, d.IsDesc));
            List<object> result = new List<object>();
            List<object[]> rows = Rows(select);
            lock (m_cache)
            {
                IsObjectsLoading = true;
                try
                {
                    foreach (object[] row in rows)
                    {
                        object key = row[info.Members.IndexOf(info.KeyProperty)];
                        object obj = key == null ? null : FromCache(classType, key);
                        if (obj == null)
                        {
                            obj = Activator.CreateInstance(classType, this);
                            for (int i = 0; i < info.Members.Count; i++)
                                if (!info.Members[i].IsReference) info.Members[i].SetValue(obj, row[i]);
                            if (key != null) ToCache(classType, key, obj);
                        }
                        result.Add(obj);
                    }
                }
                finally { IsObjectsLoading = false; }
            }
            // referenced objects are read by their keys once the rows are in
            for (int i = 0; i < info.Members.Count; i++)
                if (info.Members[i].IsReference)
                    for (int r = 0; r < rows.Count; r++)
                        info.Members[i].Property.SetValue(result[r], GetObjectByKey(info.Members[i].Property.PropertyType, rows[r][i]), null);
            return result;
        }

        SelectStatement Statement(XPClassInfo info, CriteriaOperator criteria)
        {
            if (DataLayer == null) throw new InvalidOperationException("The session has no data layer.");
            return new SelectStatement(info.TableName) { Condition = criteria, ColumnOf = info.ColumnOf };
        }

        List<object[]> Rows(SelectStatement select)
        {
            SelectedData data = DataLayer.SelectData(select);
            return data.ResultSet.Length == 0 ? new List<object[]>() : data.ResultSet[0].Rows;
        }

        object FromCache(Type type, object key)
        {
            lock (m_cache)
            {
                Dictionary<object, object> byKey;
                object value;
                if (!m_cache.TryGetValue(type, out byKey) || !byKey.TryGetValue(key, out value)) return null;
                WeakReference weak = value as WeakReference;
                return weak != null ? weak.Target : value;
            }
        }

        void ToCache(Type type, object key, object obj)
        {
            lock (m_cache)
            {
                if (!m_cache.ContainsKey(type)) m_cache[type] = new Dictionary<object, object>();
                m_cache[type][key] = CacheBehavior == CacheBehavior.Strong ? obj : new WeakReference(obj);
            }
        }
    }

    /// <summary>Sort order of a server-mode list: an expression (usually a property) and its direction.</summary>
    public class ServerModeOrderDescriptor
    {
        public ServerModeOrderDescriptor(CriteriaOperator sortExpression, bool isDesc) { SortExpression = sortExpression; IsDesc = isDesc; }
        public CriteriaOperator SortExpression { get; }
        public bool IsDesc { get; }
    }

    /// <summary>The rows of a class that match a fixed criteria, read when first used (the whole result, no paging).</summary>
    public class XPServerModeList : IListServer, ITypedList
    {
        readonly Session m_session;
        readonly Type m_type;
        readonly CriteriaOperator m_fixed;
        CriteriaOperator m_filter;
        ICollection<ServerModeOrderDescriptor> m_sort;
        IList m_rows;

        public XPServerModeList(Session session, Type objectType, CriteriaOperator fixedCriteria) { m_session = session; m_type = objectType; m_fixed = fixedCriteria; }

        IList Rows
        {
            get
            {
                if (m_rows == null)
                    m_rows = m_session.GetObjects(m_type, ReferenceEquals(m_filter, null) ? m_fixed : new GroupOperator(GroupOperatorType.And, m_fixed, m_filter), m_sort, 0);
                return m_rows;
            }
        }

        /// <summary>
        /// This stub ignores groupCount and both summary collections. DevExpress server mode uses
        /// them to group rows and to compute group and total summaries at the data source.
        /// </summary>
        public void Apply(CriteriaOperator filterCriteria, ICollection<ServerModeOrderDescriptor> sortInfo, int groupCount, ICollection groupSummaryInfo, ICollection totalSummaryInfo)
        {
            m_filter = filterCriteria;
            m_sort = sortInfo;
            m_rows = null;
        }

        public object this[int index] { get { return Rows[index]; } set { throw new NotSupportedException(); } }
        public int Count { get { return Rows.Count; } }
        public bool IsReadOnly { get { return true; } }
        public bool IsFixedSize { get { return true; } }
        public object SyncRoot { get { return this; } }
        public bool IsSynchronized { get { return false; } }
        public int Add(object value) { throw new NotSupportedException(); }
        public void Clear() { throw new NotSupportedException(); }
        public bool Contains(object value) { return Rows.Contains(value); }
        public int IndexOf(object value) { return Rows.IndexOf(value); }
        public void Insert(int index, object value) { throw new NotSupportedException(); }
        public void Remove(object value) { throw new NotSupportedException(); }
        public void RemoveAt(int index) { throw new NotSupportedException(); }
        public void CopyTo(Array array, int index) { Rows.CopyTo(array, index); }
        public IEnumerator GetEnumerator() { return Rows.GetEnumerator(); }
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors) { return TypeDescriptor.GetProperties(m_type); }
        public string GetListName(PropertyDescriptor[] listAccessors) { return m_type.Name; }
    }

    /// <summary>Binding source over the objects of a class in a session; its list is an IListServer.</summary>
    public class XPServerCollectionSource : Component, IListSource
    {
        XPServerModeList m_list;

        public XPServerCollectionSource(Session session, Type objectType, CriteriaOperator fixedFilterCriteria)
        {
            Session = session;
            ObjectType = objectType;
            FixedFilterCriteria = fixedFilterCriteria;
        }

        public Session Session { get; }
        public Type ObjectType { get; }
        public CriteriaOperator FixedFilterCriteria { get; }
        public bool ContainsListCollection { get { return false; } }
        public IList GetList() { return m_list ?? (m_list = new XPServerModeList(Session, ObjectType, FixedFilterCriteria)); }
    }

    /// <summary>Same rows as XPServerCollectionSource; the grid binds to it for background loading.</summary>
    public class XPInstantFeedbackSource : XPServerCollectionSource
    {
        /// <summary>
        /// In this stub the rows are read synchronously on first access, exactly as for
        /// XPServerCollectionSource. The DevExpress instant feedback source loads them on a
        /// background thread.
        /// </summary>
        public XPInstantFeedbackSource(Session session, Type objectType, CriteriaOperator fixedFilterCriteria) : base(session, objectType, fixedFilterCriteria) { }
    }
}

namespace DevExpress.Xpo.DB
{
    public enum AutoCreateOption { None }

    public interface IDataStore
    {
        AutoCreateOption AutoCreateOption { get; }
        SelectedData SelectData(params SelectStatement[] selects);
    }

    /// <summary>A SELECT over one table or view: columns, a criteria on property names mapped by ColumnOf, order, top.</summary>
    public class SelectStatement
    {
        public SelectStatement(string tableName) { TableName = tableName; }
        public string TableName { get; }
        public List<string> Columns { get; } = new List<string>();
        public CriteriaOperator Condition { get; set; }
        public Func<string, string> ColumnOf { get; set; } = name => name;
        public List<KeyValuePair<CriteriaOperator, bool>> SortProperties { get; } = new List<KeyValuePair<CriteriaOperator, bool>>();
        public int TopSelectedRecords { get; set; }

        /// <summary>The T-SQL text; values of the criteria are added to args.</summary>
        public string ToSql(IList<object> args)
        {
            Func<string, string> column = p => "[" + ColumnOf(p) + "]";
            string sql = "SELECT " + (TopSelectedRecords > 0 ? "TOP " + TopSelectedRecords + " " : "") + string.Join(", ", Columns.ToArray()) + " FROM [" + TableName + "]";
            if (!ReferenceEquals(Condition, null)) sql += " WHERE " + Condition.ToSql(column, args);
            if (SortProperties.Count > 0) sql += " ORDER BY " + string.Join(", ", SortProperties.Select(s => s.Key.ToSql(column, args) + (s.Value ? " DESC" : "")).ToArray());
            return sql;
        }
    }

    public class SelectStatementResult
    {
        public SelectStatementResult(List<object[]> rows) { Rows = rows; }
        public List<object[]> Rows { get; }
    }

    /// <summary>The results of the statements of one SelectData call; none when the query failed.</summary>
    public class SelectedData
    {
        public SelectedData(params SelectStatementResult[] resultSet) { ResultSet = resultSet; }
        public SelectStatementResult[] ResultSet { get; }
    }

    /// <summary>Runs select statements on a SQL Server connection; DBNull comes back as null.</summary>
    public class MSSqlConnectionProvider : IDataStore
    {
        public MSSqlConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption) { Connection = connection; AutoCreateOption = autoCreateOption; }

        public IDbConnection Connection { get; }
        public IDbTransaction Transaction { get; protected set; }
        public AutoCreateOption AutoCreateOption { get; }

        public virtual IDbCommand CreateCommand()
        {
            IDbCommand cmd = Connection.CreateCommand();
            cmd.Transaction = Transaction;
            return cmd;
        }

        public virtual SelectedData SelectData(params SelectStatement[] selects)
        {
            lock (this)
            {
                if (Connection.State != ConnectionState.Open) Connection.Open();
                List<SelectStatementResult> results = new List<SelectStatementResult>();
                foreach (SelectStatement select in selects)
                {
                    List<object> args = new List<object>();
                    List<object[]> rows = new List<object[]>();
                    using (IDbCommand cmd = CreateCommand())
                    {
                        cmd.CommandText = select.ToSql(args);
                        for (int i = 0; i < args.Count; i++)
                        {
                            IDbDataParameter p = cmd.CreateParameter();
                            p.ParameterName = "@p" + i;
                            p.Value = args[i] is Enum ? Convert.ToInt64(args[i]) : args[i];
                            cmd.Parameters.Add(p);
                        }
                        using (IDataReader reader = cmd.ExecuteReader())
                            while (reader.Read())
                            {
                                object[] row = new object[reader.FieldCount];
                                reader.GetValues(row);
                                rows.Add(row.Select(v => v is DBNull ? null : v).ToArray());
                            }
                    }
                    results.Add(new SelectStatementResult(rows));
                }
                return new SelectedData(results.ToArray());
            }
        }
    }
}

namespace DevExpress.Xpo.Metadata
{
    /// <summary>One mapped property: its column, and whether it holds the key of another persistent object.</summary>
    public class XPMemberInfo
    {
        public XPMemberInfo(PropertyInfo property, string column) { Property = property; Column = column; }
        public PropertyInfo Property { get; }
        public string Name { get { return Property.Name; } }
        public string Column { get; }
        public bool IsReference { get { return typeof(XPLiteObject).IsAssignableFrom(Property.PropertyType); } }

        public void SetValue(object obj, object value)
        {
            Type t = Nullable.GetUnderlyingType(Property.PropertyType) ?? Property.PropertyType;
            if (value != null && !t.IsInstanceOfType(value))
                value = t.IsEnum ? Enum.ToObject(t, value) : t == typeof(Guid) ? new Guid(value.ToString()) : Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture);
            if (value == null && t.IsValueType && Nullable.GetUnderlyingType(Property.PropertyType) == null) value = Activator.CreateInstance(t);
            Property.SetValue(obj, value, null);
        }
    }

    /// <summary>How a persistent class maps: the view its [Persistent] names, its key, its read/write properties' columns.</summary>
    public class XPClassInfo
    {
        public XPClassInfo(Type type)
        {
            ClassType = type;
            PersistentAttribute table = (PersistentAttribute)Attribute.GetCustomAttribute(type, typeof(PersistentAttribute));
            TableName = table != null && !string.IsNullOrEmpty(table.MapTo) ? table.MapTo : type.Name;
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.DeclaringType == typeof(XPLiteObject) || !p.CanWrite || p.GetIndexParameters().Length > 0
                    || p.IsDefined(typeof(NonPersistentAttribute), true) || p.IsDefined(typeof(PersistentAliasAttribute), true)) continue;
                PersistentAttribute column = (PersistentAttribute)Attribute.GetCustomAttribute(p, typeof(PersistentAttribute));
                XPMemberInfo member = new XPMemberInfo(p, column != null && !string.IsNullOrEmpty(column.MapTo) ? column.MapTo : p.Name);
                Members.Add(member);
                if (p.IsDefined(typeof(KeyAttribute), true)) KeyProperty = member;
            }
            if (KeyProperty == null) throw new InvalidOperationException(type.FullName + " has no [Key] property.");
        }

        public Type ClassType { get; }
        public string TableName { get; }
        public List<XPMemberInfo> Members { get; } = new List<XPMemberInfo>();
        public XPMemberInfo KeyProperty { get; }

        /// <summary>The column of a property name (a column name or unknown name is kept).</summary>
        public string ColumnOf(string propertyName)
        {
            XPMemberInfo m = Members.FirstOrDefault(x => x.Name == propertyName);
            if (m != null) return m.Column;
            PropertyInfo alias = ClassType.GetProperty(propertyName);
            PersistentAliasAttribute a = alias == null ? null : (PersistentAliasAttribute)Attribute.GetCustomAttribute(alias, typeof(PersistentAliasAttribute));
            // Only an alias that is a single bracketed property such as [Name] is followed to a
            // column in this stub. DevExpress accepts any criteria expression, such as [Price] *
            // [Quantity], as a persistent alias, while here that text would be returned unchanged
            // as the column name.
            return a != null ? ColumnOf(a.AliasExpression.Trim('[', ']')) : propertyName;
        }
    }

    public abstract class XPDictionary
    {
        readonly Dictionary<Type, XPClassInfo> m_classes = new Dictionary<Type, XPClassInfo>();

        public XPClassInfo GetClassInfo(Type type)
        {
            lock (m_classes)
            {
                XPClassInfo info;
                if (!m_classes.TryGetValue(type, out info)) m_classes[type] = info = new XPClassInfo(type);
                return info;
            }
        }

        /// <summary>Maps every persistent class of the assemblies.</summary>
        public XPClassInfo[] GetDataStoreSchema(params Assembly[] assemblies)
        {
            return assemblies.SelectMany(a => a.GetTypes())
                .Where(t => typeof(XPLiteObject).IsAssignableFrom(t) && !t.IsAbstract && t.IsDefined(typeof(PersistentAttribute), true))
                .Select(GetClassInfo).ToArray();
        }
    }

    public class ReflectionDictionary : XPDictionary
    {
        internal static readonly ReflectionDictionary Default = new ReflectionDictionary();
    }
}
