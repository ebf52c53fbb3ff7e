using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using DevExpress.XtraGrid;
using Seagull.BtSystem.BtStringResources;

namespace Seagull.BtSystem.DevExpressUtil
{
    public static class DxGridUtility
    {
        /// <summary>Criteria that no row meets (BuildCriteria of no keys).</summary>
        internal const string NoRowsCriteria = "1 = 0";

        private delegate void DelegateGrid(GridControl grid);
        private delegate void DelegateGridBool(GridControl grid, bool value);

        /// <summary>Unbinds the grid's rows, on the grid's thread (waiting for it).</summary>
        public static void ClearGridSync(GridControl grid)
        {
            if (grid == null)
                return;
            if (grid.IsHandleCreated && grid.InvokeRequired)
                grid.Invoke(new DelegateGrid(ClearGridSync), grid);
            else
                grid.DataSource = null;
        }

        /// <summary>
        /// Marks the grid as waiting for its rows (true: unbound, with the wait cursor over it) or
        /// not (false: the wait cursor goes; the rows stay), on the grid's thread (waiting for it).
        /// </summary>
        public static void SetGridRetrievingSync(GridControl grid, bool retrieving)
        {
            if (grid == null)
                return;
            if (grid.IsHandleCreated && grid.InvokeRequired)
            {
                grid.Invoke(new DelegateGridBool(SetGridRetrievingSync), grid, retrieving);
                return;
            }
            if (retrieving)
                grid.DataSource = null;
            grid.UseWaitCursor = retrieving;
        }

        /// <summary>The current culture's short date and long time, e.g. "M/d/yyyy h:mm:ss tt".</summary>
        public static string GetDateTimeFormat()
        {
            DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
            return format.ShortDatePattern + " " + format.LongTimePattern;
        }

        /// <summary>
        /// The date and time a tick count stands for (as stored, no time zone change), in
        /// GetDateTimeFormat's pattern; empty for a count outside DateTime's range.
        /// </summary>
        public static string ConvertTicksToDateTime(long ticks)
        {
            if (ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
                return string.Empty;
            return new DateTime(ticks).ToString(GetDateTimeFormat());
        }

        /// <summary>
        /// The text of a lookup row: the resource its ResourceName names when it is localized
        /// and that resource exists, else its FallbackResourceValue.
        /// </summary>
        public static string GetDescription(IPreQueryObject obj)
        {
            if (obj == null)
                return string.Empty;
            try
            {
                if (obj.IsLocalized && !string.IsNullOrEmpty(obj.ResourceName))
                {
                    string text = BtStrings.ResourceManager.GetString(obj.ResourceName, BtStrings.Culture);
                    if (!string.IsNullOrEmpty(text))
                        return text;
                }
            }
            catch { }
            return obj.FallbackResourceValue ?? string.Empty;
        }

        /// <summary>
        /// The values of a grid row (a DataRowView, DataRow, array or other list of values) as
        /// invariant strings, null values as "". False when the row is none of these.
        /// </summary>
        public static bool ObjectToStrings(object theRow, out string[] strings)
        {
            strings = null;
            DataRowView view = theRow as DataRowView;
            DataRow row = view != null ? view.Row : theRow as DataRow;
            IEnumerable values = row != null ? row.ItemArray : theRow as IEnumerable;
            if (values == null || theRow is string)
                return false;
            List<string> list = new List<string>();
            foreach (object value in values)
                list.Add(value == null || value is DBNull ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture));
            strings = list.ToArray();
            return true;
        }

        /// <summary>
        /// Criteria that a row meets when its field holds one of the keys, e.g.
        /// "[PrintJobID] In (7, 9)"; NoRowsCriteria for no keys.
        /// </summary>
        public static string BuildCriteria(List<int> keys, string fieldName)
        {
            if (keys == null || keys.Count == 0)
                return NoRowsCriteria;
            string[] texts = new string[keys.Count];
            for (int i = 0; i < keys.Count; i++)
                texts[i] = keys[i].ToString(CultureInfo.InvariantCulture);
            return "[" + fieldName + "] In (" + string.Join(", ", texts) + ")";
        }
    }
}
