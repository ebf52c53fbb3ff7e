/*
 * Builds the example plug-in's log-message screen on top of BasePluginMainControl. It fills the
 * protected fields the base class works with (grid, views, bar items, button and custom filter
 * managers, populator engine) and overrides the hooks that produce filter strings. Severity
 * buttons filter on the IDs of MessageSeverity rows. Those IDs are only read in
 * SetButtonFilterStrings, so the buttons start with filters built from empty ID lists. Filter
 * changes call back into the plug-in's Populate. PostUpdateFilter copies the resulting filter
 * string into the plug-in's criteria box. The custom filter state is stored in the registry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraLayout;
using Seagull.BtSystem.DevExpressUtil;
using Seagull.DataViewer;
using Seagull.DataViewer.DataAccess;
using Seagull.DataViewer.DevExpressUtil;
using Seagull.XpoDataAccess;

namespace Explorer.Plugin.Example
{
    /// <summary>
    /// The plug-in's screen, wired as BasePluginMainControl expects: a bar with the title, the
    /// time span, one filter button per severity and the search box; the custom filter panel;
    /// the grid of log messages.
    /// </summary>
    public class LogMessageControl : BasePluginMainControl
    {
        /// <summary>
        /// Index i here matches m_severityButtons[i], and the loops in SetButtonFilterStrings and
        /// LocalizeControls rely on this.
        /// </summary>
        private static readonly string[] Severities = { MessageSeverity.Error, MessageSeverity.Warning, MessageSeverity.Information };
        /// <summary>
        /// Resource keys that Fill translates, so the combo's item index follows this order.
        /// </summary>
        private static readonly string[] TimeSpanNames = { "All", "Today", "LastWeek", "LastMonth" };

        private readonly TextBox m_criteria;
        private readonly RepositoryItemComboBox m_timeSpans = new RepositoryItemComboBox();
        private readonly List<BarButtonItem> m_severityButtons = new List<BarButtonItem>();
        /// <summary>
        /// Maps a severity's FallbackResourceValue to the IDs of its rows. SeverityIds hands out
        /// the same list for a name until the dictionary is cleared.
        /// </summary>
        private readonly Dictionary<string, List<int>> m_severityIds = new Dictionary<string, List<int>>();
        private readonly BarButtonItem m_searchButton = new BarButtonItem();
        private readonly SRepositoryItemSearchBox m_search = new SRepositoryItemSearchBox();
        private readonly ComboBoxEdit m_filterView = new ComboBoxEdit();
        private readonly ComboBoxEdit m_filterTimeSpan = new ComboBoxEdit();
        private readonly LayoutControlGroup m_filterGroup = new LayoutControlGroup();
        /// <summary>
        /// In the order of the editors array: 0 view, 1 time span, 2 from date, 3 from time, 4 to
        /// date, 5 to time, 6 filter control. The captions in LocalizeControls follow this order.
        /// </summary>
        private readonly LayoutControlItem[] m_filterItems;
        private LogView m_view;

        public LogMessageControl(IViewerPlugin plugin, TextBox criteria)
        {
            _plugin = plugin;
            m_criteria = criteria;
            SearchText = string.Empty;

            SGridView view = new SGridView();
            foreach (string field in new[] { "SeverityID", "UTC", "Number", "Text" })
                view.Columns.Add(new GridColumn { FieldName = field, Width = field == "Text" ? 400 : 120 });
            view.ColumnFilterChanged += OnColumnFilterChanged;
            view.StartSorting += OnGridStartSorting;
            // Set for the base class, which reads the severity column through this field.
            _severityColumn = view.Columns["SeverityID"];
            _filteredView = view;
            _mainGrid = new SGridControl { Dock = DockStyle.Fill };
            _mainGrid.MainView = view;

            _titleItem = new BarStaticItem();
            _timeSpanLabel = new BarStaticItem();
            _timeSpanEdit = new BarEditItem { Edit = m_timeSpans };
            ToolStrip bar = new ToolStrip { LayoutStyle = ToolStripLayoutStyle.Flow };
            bar.Items.AddRange(new[] { _titleItem.ToolItem, new ToolStripSeparator(), _timeSpanLabel.ToolItem, _timeSpanEdit.ToolItem, new ToolStripSeparator() });
            _buttonFilterManager = new BarButtonFilterManager(typeof(LogMessage));
            foreach (string severity in Severities)
            {
                BarButtonItem button = new BarButtonItem { Caption = Strings.Get(severity) };
                // At this point the filter is built from an empty ID list; SetButtonFilterStrings
                // replaces it once the rows are read.
                _buttonFilterManager.AddButton(button, SeverityFilter(severity));
                m_severityButtons.Add(button);
                bar.Items.Add(button.ToolItem);
            }
            _buttonFilterManager.FilterChanged += delegate { _plugin.Populate(); };
            BarEditItem searchItem = new BarEditItem { Edit = m_search };
            bar.Items.AddRange(new[] { new ToolStripSeparator(), searchItem.ToolItem, m_searchButton.ToolItem });
            m_search.Initialize(plugin, searchItem, m_searchButton, 0, 1);

            // the custom filter panel: view (predefined or custom), time span with its custom range, filter editor
            LayoutControl layout = new LayoutControl { Dock = DockStyle.Top };
            layout.Root.Items.Add(m_filterGroup);
            _filter = new SFilterControl { Height = 60, SourceControl = _mainGrid };
            _filter.Enter += OnFilterEnter;
            _filter.Leave += OnFilterLeave;
            Control[] editors = { m_filterView, m_filterTimeSpan, new DateEdit(), new TimeEdit(), new DateEdit(), new TimeEdit(), _filter };
            // Every editor goes into the group with an empty caption, which LocalizeControls sets
            // later.
            m_filterItems = Array.ConvertAll(editors, e => m_filterGroup.AddItem(string.Empty, e));
            // The manager takes the items in its own order: from date, to date, from time, to
            // time, then view, time span and filter. CustomViewIndex 1 matches "Custom", the
            // second entry Fill puts into m_filterView.
            _filterManager = new CustomFilterManager(layout, m_filterGroup, m_filterItems[2], m_filterItems[4], m_filterItems[3], m_filterItems[5],
                m_filterItems[0], m_filterItems[1], m_filterItems[6], _filterColumn) { CustomViewIndex = 1 };

            Controls.Add(_mainGrid);
            Controls.Add(layout);
            Controls.Add(bar);
            // The combos are empty until LocalizeControls fills them, so the indexes below are
            // selected afterwards. On this first call, the time span EditValue is in no list, so
            // IndexOf gives -1 and Math.Max turns it into 0.
            LocalizeControls(CultureInfo.CurrentUICulture);
            m_filterView.SelectedIndex = 0;
            m_filterTimeSpan.SelectedIndex = 0;
            AllowCustomFilterControls(false);
            // The handlers are attached last, so setting EditValue in LocalizeControls above
            // triggers neither UpdateTimeSpan nor a populate.
            _populatorEngine = new GridPopulatorEngine(this);
            _timeSpanEdit.EditValueChanged += delegate { ViewerPluginHelper.UpdateTimeSpan(_plugin, m_timeSpans, _timeSpanEdit); };
            _filterManager.FilterUpdateNeeded += delegate { _plugin.Populate(); };
        }

        /// <summary>The nav item chosen; the custom filter view swaps the time span for the filter panel.</summary>
        public LogView View
        {
            // Read back through CurrentFilterType.
            get { return m_view; }
            set { m_view = value; }
        }

        /// <summary>The text the search box applies to the messages; empty for none.</summary>
        public string SearchText { get; set; }

        public void Populate()
        {
            _populatorEngine.Execute();
        }

        public void RefreshRows()
        {
            _populatorEngine.Refresh();
        }

        public void LoadState()
        {
            // A missing key leaves the current filter. Any exception while loading is discarded,
            // so an unreadable saved state also leaves the filter as it is.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath))
            {
                if (key != null)
                    try { _filterManager.LoadFromRegistry(key); } catch { }
            }
        }

        public void SaveState()
        {
            // CreateSubKey opens the key or creates it, so saving works on first run.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPath))
                _filterManager.SaveToRegistry(key);
        }

        protected override string RegistryPath { get { return Viewer.RegistryPath + @"\LogMessages"; } }
        /// <summary>
        /// The enum's integer value: AllMessages 0, Errors 1, CustomFilter 2.
        /// </summary>
        protected override int CurrentFilterType { get { return (int)m_view; } }

        protected override bool FilterIsCustom(int filter)
        {
            return filter == (int)LogView.CustomFilter;
        }

        protected override Type GetMainDataType()
        {
            return typeof(LogMessage);
        }

        protected override string CreateFilterString(int filterType)
        {
            // Only Errors (1) adds a filter, built from the Error severity's IDs. The other views
            // add nothing here.
            return filterType == (int)LogView.Errors ? SeverityFilter(MessageSeverity.Error) : string.Empty;
        }

        protected override string CreateFilterString()
        {
            // No time filter is taken from here in custom filter mode.
            return _filterManager.IsCustomFilterMode ? string.Empty : _filterManager.TimeFilterString;
        }

        protected override void GetBaseFilter(StringBuilder viewCriteria)
        {
            base.GetBaseFilter(viewCriteria);
            // Single quotes are doubled. For example, the search O'Brien becomes Contains([Text],
            // 'O''Brien'), joined with " And " when criteria are already present.
            if (SearchText.Length > 0)
                viewCriteria.Append((viewCriteria.Length > 0 ? " And " : string.Empty) + "Contains([Text], '" + SearchText.Replace("'", "''") + "')");
        }

        protected override void PostUpdateFilter()
        {
            // The criteria box is the plug-in's detail pane.
            m_criteria.Text = _filterString;
        }

        /// <summary>The severities' keys are read from the System Database whenever it is connected.</summary>
        protected override void SetButtonFilterStrings()
        {
            // Clearing drops the old lists. SeverityIds then starts new ones, and the loop below
            // rebuilds every button filter from them.
            m_severityIds.Clear();
            IList rows = XpoCollectionUtility.GetIList(XpoCollectionUtility.CreateServerCollection(typeof(MessageSeverity), null));
            // A null result is treated as no rows. Rows whose name is none of Severities are still
            // stored but never used.
            foreach (MessageSeverity severity in rows ?? new object[0])
                SeverityIds(severity.FallbackResourceValue).Add(severity.Value);
            for (int i = 0; i < Severities.Length; i++)
                _buttonFilterManager.SetFilterString(m_severityButtons[i], SeverityFilter(Severities[i]));
        }

        protected override void LocalizeControls(CultureInfo culture)
        {
            // Reads the index against the old translated items before Fill replaces them. -1 when
            // EditValue is in none of them, which becomes 0.
            int timeSpan = Math.Max(0, m_timeSpans.Items.IndexOf(_timeSpanEdit.EditValue));
            Fill(m_timeSpans, TimeSpanNames);
            _timeSpanEdit.EditValue = m_timeSpans.Items[timeSpan];
            _timeSpanLabel.Caption = Strings.Get("TimeSpan");
            m_searchButton.Caption = Strings.Get("Search");
            m_search.IdleText = Strings.Get("Search");
            for (int i = 0; i < Severities.Length; i++)
                _buttonFilterManager.SetCaption(m_severityButtons[i], Strings.Get(Severities[i]));
            foreach (GridColumn column in _filteredView.Columns)
                column.Caption = Strings.Get(column.FieldName);
            // Saved before Fill clears the items and restored afterwards; -1 stays -1.
            int view = m_filterView.SelectedIndex, span = m_filterTimeSpan.SelectedIndex;
            Fill(m_filterView.Properties, "Predefined", "Custom");
            Fill(m_filterTimeSpan.Properties, "All", "Today", "LastWeek", "LastMonth", "CustomRange");
            m_filterView.SelectedIndex = view;
            m_filterTimeSpan.SelectedIndex = span;
            m_filterGroup.Text = Strings.Get("Filter");
            // Empty entries leave the time editors and the filter control without a caption.
            string[] texts = { "View", "TimeSpan", "From", "", "To", "", "" };
            for (int i = 0; i < texts.Length; i++)
                m_filterItems[i].Text = texts[i].Length == 0 ? string.Empty : Strings.Get(texts[i]);
            UpdateTitle();
        }

        private static void Fill(RepositoryItemComboBox combo, params string[] names)
        {
            combo.Items.Clear();
            combo.Items.AddRange(Array.ConvertAll(names, Strings.Get));
        }

        private List<int> SeverityIds(string name)
        {
            List<int> ids;
            // A null name is stored under the empty string. The list is created on first use and
            // returned as is afterwards.
            if (!m_severityIds.TryGetValue(name ?? string.Empty, out ids))
                m_severityIds[name ?? string.Empty] = ids = new List<int>();
            return ids;
        }

        private string SeverityFilter(string severity)
        {
            // Builds the criteria on SeverityID from the current ID list for that name.
            return DxGridUtility.BuildCriteria(SeverityIds(severity), "SeverityID");
        }
    }
}
