// Stands in for DevExpress.XtraGrid: a grid (DataGridView) showing its DataSource's rows through a view with columns and a filter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using DevExpress.Data.Filtering;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    /// <summary>Shows the rows of its DataSource (an IList or IListSource) that pass its main view's active filter.</summary>
    public class GridControl : UserControl, ISupportInitialize
    {
        /// <summary>
        /// The table is always read-only here, whereas a DevExpress grid view lets cells be edited
        /// unless its behavior options turn editing off.
        /// </summary>
        readonly DataGridView m_table = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
        };
        object m_dataSource;
        BaseView m_mainView;
        RowList m_rows;

        public GridControl()
        {
            Controls.Add(m_table);
            m_table.ColumnHeaderMouseClick += (s, e) => SortBy(m_table.Columns[e.ColumnIndex].DataPropertyName);
        }

        public object DataSource { get { return m_dataSource; } set { m_dataSource = value; RefreshDataSource(); } }

        /// <summary>The view that shows the rows; a GridView unless one is set.</summary>
        public BaseView MainView
        {
            get { if (m_mainView == null) MainView = new GridView(); return m_mainView; }
            set { m_mainView = value; if (value != null) value.GridControl = this; RefreshDataSource(); }
        }

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Reads the rows of the data source again and shows those passing the view's active filter.</summary>
        public void RefreshDataSource()
        {
            IListSource listSource = m_dataSource as IListSource;
            IList source = listSource != null ? listSource.GetList() : m_dataSource as IList;
            // The rows stay empty while no view exists, because this check reads the field and not
            // MainView. A DataSource set before MainView is first read or set therefore shows
            // nothing, whereas a DevExpress GridControl comes with its default view already in
            // place.
            if (source == null || m_mainView == null)
            {
                m_rows = null;
                m_table.DataSource = null;
                return;
            }
            PropertyDescriptorCollection props = ListBindingHelper.GetListItemProperties(source);
            ColumnView view = m_mainView as ColumnView;
            CriteriaOperator filter = view != null && view.ActiveFilterEnabled ? CriteriaOperator.Parse(view.ActiveFilterString) : null;
            m_rows = new RowList(props);
            foreach (object row in source)
                if (ReferenceEquals(filter, null) || true.Equals(filter.Evaluate(name => props[name] == null ? null : props[name].GetValue(row))))
                    m_rows.Add(row);
            Bind();
        }

        void Bind()
        {
            ColumnView view = m_mainView as ColumnView;
            m_table.DataSource = null;
            m_table.AutoGenerateColumns = view == null || view.Columns.Count == 0;
            m_table.Columns.Clear();
            if (!m_table.AutoGenerateColumns)
                foreach (GridColumn c in view.Columns.Where(c => c.Visible))
                    m_table.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = c.FieldName, HeaderText = c.Caption ?? c.FieldName, Name = c.FieldName, Width = c.Width });
            m_table.DataSource = m_rows;
        }

        /// <summary>Shows a column's current caption and width.</summary>
        internal void ShowColumn(GridColumn column)
        {
            DataGridViewColumn shown = m_table.Columns.Contains(column.FieldName) ? m_table.Columns[column.FieldName] : null;
            if (shown != null) { shown.HeaderText = column.Caption ?? column.FieldName; shown.Width = column.Width; m_table.Invalidate(); }
        }

        void SortBy(string fieldName)
        {
            ColumnView view = m_mainView as ColumnView;
            PropertyDescriptor prop = m_rows == null ? null : m_rows.Properties[fieldName];
            if (prop == null) return;
            view?.RaiseStartSorting();
            List<object> sorted = m_rows.OrderBy(r => prop.GetValue(r), Comparer<object>.Create(CriteriaOperator.Compare)).ToList();
            if (sorted.SequenceEqual(m_rows)) sorted.Reverse();
            m_rows.Clear();
            m_rows.AddRange(sorted);
            Bind();
        }

        /// <summary>The captions and text values of the shown columns and rows (what printing shows).</summary>
        internal List<string[]> ShownTable()
        {
            List<string[]> table = new List<string[]>();
            if (m_rows == null) return table;
            ColumnView view = m_mainView as ColumnView;
            List<PropertyDescriptor> props = view != null && view.Columns.Count > 0
                ? view.Columns.Where(c => c.Visible && m_rows.Properties[c.FieldName] != null).Select(c => m_rows.Properties[c.FieldName]).ToList()
                : m_rows.Properties.Cast<PropertyDescriptor>().Where(p => p.IsBrowsable).ToList();
            table.Add(props.Select(p => view != null && view.Columns[p.Name] != null ? view.Columns[p.Name].Caption ?? p.Name : p.DisplayName).ToArray());
            foreach (object row in m_rows)
                table.Add(props.Select(p => Convert.ToString(p.GetValue(row))).ToArray());
            return table;
        }

        /// <summary>The shown rows, typed by the source's item properties.</summary>
        class RowList : List<object>, ITypedList
        {
            public RowList(PropertyDescriptorCollection properties) { Properties = properties; }
            public PropertyDescriptorCollection Properties { get; }
            public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors) { return Properties; }
            public string GetListName(PropertyDescriptor[] listAccessors) { return ""; }
        }
    }
}

namespace DevExpress.XtraGrid.Localization
{
    /// <summary>The localizer of the grid's own texts; Active is the one in use.</summary>
    public class GridLocalizer
    {
        public static GridLocalizer Active { get; set; } = new GridLocalizer();
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component
    {
        public GridControl GridControl { get; internal set; }

        /// <summary>The printed form of the view, made when first printed and kept until ClearDocument.</summary>
        internal List<string[]> Document { get; set; }

        public void ClearDocument() { Document = null; }
    }

    /// <summary>A view with columns and an active filter (criteria text applied to the grid's rows).</summary>
    public class ColumnView : BaseView
    {
        string m_filter = "";
        bool m_filterEnabled = true;

        public ColumnView() { Columns = new GridColumnCollection(this); }

        public GridColumnCollection Columns { get; }
        public event EventHandler ColumnFilterChanged;
        public event EventHandler StartSorting;

        public string ActiveFilterString
        {
            get { return m_filter; }
            set
            {
                value = value ?? "";
                if (value == m_filter) return;
                m_filter = value;
                OnFilterChanged();
            }
        }

        public bool ActiveFilterEnabled
        {
            get { return m_filterEnabled; }
            set { if (m_filterEnabled == value) return; m_filterEnabled = value; OnFilterChanged(); }
        }

        void OnFilterChanged()
        {
            if (GridControl != null) GridControl.RefreshDataSource();
            ColumnFilterChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseStartSorting() { StartSorting?.Invoke(this, EventArgs.Empty); }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridOptionsCustomization
    {
        /// <summary>
        /// AllowGroup and ShowGroupPanel are only stored, and this grid never groups rows or draws
        /// a group panel. In DevExpress they let users group by dragging column headers and show
        /// the panel for that.
        /// </summary>
        public bool AllowGroup { get; set; } = true;
    }

    public class GridOptionsView
    {
        public bool ShowGroupPanel { get; set; } = true;
    }

    /// <summary>A table view; the stand-in grid shows flat rows (no groups, no detail rows).</summary>
    public class GridView : ColumnView
    {
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        /// <summary>
        /// EndGrouping is never raised in this stub, since rows are never grouped, whereas the
        /// DevExpress view raises it after regrouping.
        /// </summary>
        public event EventHandler EndGrouping;

        /// <summary>Collapses the detail rows; the flat stand-in rows have none.</summary>
        public void CollapseAllDetails() { }
        /// <summary>Expands the row groups; the flat stand-in rows have none.</summary>
        public void ExpandAllGroups() { }

        /// <summary>Saves the active filter and each column's visibility, position and width under HKCU\path.</summary>
        public void SaveLayoutToRegistry(string path)
        {
            // The registry values use this stub's own comma-separated form (visible, position,
            // width per column), not the layout the DevExpress grid stores, so a layout saved by
            // the DevExpress grid leaves every column unchanged and at the end when restored here.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
            {
                key.SetValue("ActiveFilterString", ActiveFilterString);
                for (int i = 0; i < Columns.Count; i++)
                    key.SetValue("Column." + Columns[i].FieldName, string.Join(",", Columns[i].Visible.ToString(), i.ToString(), Columns[i].Width.ToString()));
            }
        }

        /// <summary>Restores what SaveLayoutToRegistry saved; nothing changes when the key is missing.</summary>
        public void RestoreLayoutFromRegistry(string path)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
            {
                if (key == null) return;
                List<KeyValuePair<int, GridColumn>> order = new List<KeyValuePair<int, GridColumn>>();
                foreach (GridColumn c in Columns.ToList())
                {
                    string[] v = ((key.GetValue("Column." + c.FieldName) as string) ?? "").Split(',');
                    if (v.Length != 3) { order.Add(new KeyValuePair<int, GridColumn>(int.MaxValue, c)); continue; }
                    c.Visible = bool.Parse(v[0]);
                    c.Width = int.Parse(v[2]);
                    order.Add(new KeyValuePair<int, GridColumn>(int.Parse(v[1]), c));
                }
                Columns.Clear();
                foreach (KeyValuePair<int, GridColumn> c in order.OrderBy(p => p.Key)) Columns.Add(c.Value);
                ActiveFilterString = key.GetValue("ActiveFilterString") as string;
                if (GridControl != null) GridControl.RefreshDataSource();
            }
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class ColumnFilterInfo
    {
        public ColumnFilterInfo() : this("") { }
        public ColumnFilterInfo(string filterString) { FilterString = filterString ?? ""; }
        public string FilterString { get; }
    }

    public class GridColumn
    {
        string m_caption;
        int m_width = 75;

        public string FieldName { get; set; }
        public string Caption { get { return m_caption; } set { m_caption = value; View?.GridControl?.ShowColumn(this); } }
        /// <summary>
        /// Setting Visible neither calls ShowColumn nor refreshes the grid, so the change appears
        /// only at the next RefreshDataSource, whereas a DevExpress column hides or shows at once.
        /// </summary>
        public bool Visible { get; set; } = true;
        public int Width { get { return m_width; } set { m_width = value; View?.GridControl?.ShowColumn(this); } }
        public ColumnView View { get; internal set; }

        /// <summary>The parts of the view's active filter (its And terms) that read only this column.</summary>
        public ColumnFilterInfo FilterInfo
        {
            get
            {
                CriteriaOperator filter = View == null ? null : CriteriaOperator.Parse(View.ActiveFilterString);
                if (ReferenceEquals(filter, null)) return new ColumnFilterInfo();
                GroupOperator and = filter as GroupOperator;
                IEnumerable<CriteriaOperator> terms = and != null && and.OperatorType == GroupOperatorType.And ? and.OperandsList : new[] { filter };
                CriteriaOperator[] mine = terms.Where(t => t.GetPropertyNames().Any() && t.GetPropertyNames().All(n => n == FieldName)).ToArray();
                return new ColumnFilterInfo(mine.Length == 0 ? "" : mine.Length == 1 ? mine[0].ToString() : new GroupOperator(GroupOperatorType.And, mine).ToString());
            }
        }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        readonly ColumnView m_view;
        public GridColumnCollection(ColumnView view) { m_view = view; }

        public GridColumn this[string fieldName] { get { return this.FirstOrDefault(c => c.FieldName == fieldName); } }
        protected override void InsertItem(int index, GridColumn item) { item.View = m_view; base.InsertItem(index, item); Changed(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed(); }
        protected override void ClearItems() { base.ClearItems(); Changed(); }
        void Changed() { if (m_view.GridControl != null) m_view.GridControl.RefreshDataSource(); }
    }
}
