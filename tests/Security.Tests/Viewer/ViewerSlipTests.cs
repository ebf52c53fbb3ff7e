using System;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;
using Seagull.BtSystem.Client;
using Seagull.DataViewer;
using Seagull.DataViewer.DevExpressUtil;
using Xunit;

namespace Security.Tests.Viewer
{
    public class ViewerSlipTests
    {
        [Fact]
        public void SearchBoxShowsIdleTextOnceInitialized()
        {
            var box = new SRepositoryItemSearchBox { IdleText = "Search" };
            var parent = new BarEditItem { Edit = box };
            box.Initialize(null, parent, new BarButtonItem(), 0, 1);
            Assert.Equal("Search", parent.EditValue);
        }

        [Fact]
        public void TypingOverAnAppliedSearchKeepsTheTypedText()
        {
            var plugin = new SearchablePlugin();
            var box = new SRepositoryItemSearchBox { IdleText = "Search" };
            var parent = new BarEditItem { Edit = box };
            var button = new BarButtonItem();
            var edit = (ComboBoxEdit)((ToolStripControlHost)parent.ToolItem).Control;
            box.Initialize(plugin, parent, button, 0, 1);
            // the user enters the box, types, clicks search, and the plugin reports success
            typeof(Control).GetMethod("OnEnter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(edit, new object[] { EventArgs.Empty });
            edit.Text = "abc";
            button.PerformClick();
            Assert.Equal("abc", plugin.Criteria);
            plugin.Succeed();
            edit.EditValue = "abd";
            Assert.Equal("abd", edit.Text);
            Assert.Equal("abd", parent.EditValue);
        }

        [Fact]
        public void ExportingEndsWhenExportMainViewReturns()
        {
            var control = new BasePluginMainControl();
            control.ExportMainView();
            Assert.False(control.IsExporting);
        }

        /// <summary>A plugin whose searches succeed once the test says so.</summary>
        class SearchablePlugin : IViewerPlugin, ISupportSearch
        {
            public string Criteria { get; private set; }
            public bool Search(string criteria) { Criteria = criteria; return true; }
            public void ClearSearchInvoked() { Criteria = null; }
            public event DelegateISupportSearch FailedSearch;
            public event DelegateISupportSearch SuccessfulSearch;

            public void Succeed() { SuccessfulSearch?.Invoke(this); }

            public event QueryConnections QueryConnections;
            public event DelegateViewerPluginBool GetFocus;
            public event DelegateBool OnSetTimespanVisible;
            public bool IsDataAvailable => true;
            public int DesiredIndex => -1;
            public string Name => "Searchable";
            public string RegistryKey => "Searchable";
            public int SortPriority => 0;
            public string DetailsMenuName => "";
            public string DetailsName => "";
            public string PreviewMenuName => "";
            public string PreviewName => "";
            public Control MainControl => null;
            public string CurrentFilterName => "";
            public TimeSpans CurrentTimeSpan { get; set; }
            public Control DetailControl => null;
            public Control PreviewControl => null;
            public NavBarGroup NavGroup => null;
            public PluginControl MyPluginControl { get; set; }
            public bool IsRefreshing => false;
            public bool LoadPlugin() => true;
            public void Populate() { }
            public void Populate(NavBarItem item) { }
            public void Refresh() { }
            public void Close() { }
            public void InitializeGroup() { }
            public void UpdatePanelNames() { }
            public void ExportView() { }
            public void LoadState() { }
            public void Localize(System.Globalization.CultureInfo culture) { }
            public void NonResourceManagerLocalize() { }
        }
    }
}
