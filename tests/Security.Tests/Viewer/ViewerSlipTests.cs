/*
 * Pins three behaviours: the search box shows its idle text as soon as it is initialized, even
 * without a plug-in; text typed over a successful search is kept in both the editor and the bar
 * item; and a main control is no longer exporting once ExportMainView returns.
 */
using DevExpress.XtraBars;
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
            // Initialize accepts a null plug-in here, and the idle text shows without the box ever
            // being entered.
            box.Initialize(null, parent, new BarButtonItem(), 0, 1);
            Assert.Equal("Search", parent.EditValue);
        }

        [Fact]
        public void TypingOverAnAppliedSearchKeepsTheTypedText()
        {
            var plugin = new ViewerJobsTests.TestPlugin();
            // the user enters the box, types, clicks search, and the plugin reports success
            var edit = ViewerJobsTests.SearchBox(plugin, out BarEditItem parent, out BarButtonItem button, out _);
            edit.Text = "abc";
            button.PerformClick();
            Assert.Equal("abc", plugin.Criteria);
            plugin.End(true);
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
    }
}
