using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.XtraEditors.Repository;
using Seagull.XpoDataAccess;

namespace Seagull.BtSystem.DevExpressUtil
{
    /// <summary>
    /// Fills a combo editor with the texts of a lookup class's rows (IPreQueryObject), read
    /// from the database before the grid queries.
    /// </summary>
    public class ImageComboPreQuery
    {
        private readonly Type m_type;
        private readonly RepositoryItemComboBox m_combo;

        public ImageComboPreQuery(Type preQueryType, RepositoryItemComboBox combo)
        {
            m_type = preQueryType;
            m_combo = combo;
        }

        /// <summary>Reads the rows again and refills the editor's items; empty when not connected.</summary>
        public void PopulateSync()
        {
            m_combo.Items.Clear();
            IList rows = XpoCollectionUtility.GetIList(XpoCollectionUtility.CreateServerCollection(m_type, null));
            if (rows == null)
                return;
            foreach (object row in rows)
            {
                IPreQueryObject obj = row as IPreQueryObject;
                if (obj != null)
                    m_combo.Items.Add(DxGridUtility.GetDescription(obj));
            }
        }
    }

    /// <summary>
    /// The lookup editors whose lists come from the database: each gets a server collection of
    /// its class while connected, and none before the connection goes.
    /// </summary>
    public class LookupDatasourceManager
    {
        private readonly List<KeyValuePair<Type, Action<object>>> m_lookups = new List<KeyValuePair<Type, Action<object>>>();

        /// <summary>Registers a lookup of the type's rows; setDataSource hands a list (or null) to its editor.</summary>
        public void Add(Type type, Action<object> setDataSource)
        {
            m_lookups.Add(new KeyValuePair<Type, Action<object>>(type, setDataSource));
        }

        public void SetDatasources()
        {
            foreach (KeyValuePair<Type, Action<object>> lookup in m_lookups)
                lookup.Value(XpoCollectionUtility.CreateServerCollection(lookup.Key, null));
        }

        public void ClearDatasources()
        {
            foreach (KeyValuePair<Type, Action<object>> lookup in m_lookups)
                lookup.Value(null);
        }
    }
}
