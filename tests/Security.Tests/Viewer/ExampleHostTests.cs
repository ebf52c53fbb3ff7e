/*
 * Builds HostForm from a temporary plug-in folder and checks the viewer's jobs: plug-in loading
 * order and splash progress, the link between tabs and the nav bar, the tab remembered across
 * hosts, the time span and button filters, per-view column layouts, the export title, and
 * relocalization when the culture changes. The folder's copy of this assembly contributes
 * FirstPlugin, LastPlugin and UnloadedPlugin through the ViewerPlugins class at the end. Expected
 * texts assume English, which the English helper enforces and undoes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DataViewerHost;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using DevExpress.XtraTab;
using Explorer.Plugin.Example;
using Seagull.BtSystem.BtStringResources;
using Seagull.BtSystem.Client;
using Seagull.DataViewer;
using Seagull.Framework.About;
using Xunit;

namespace Security.Tests.Viewer
{
    /// <summary>The viewer's jobs as the example host and plug-in join them (no System Database).</summary>
    public class ExampleHostTests
    {
        /// <summary>A folder holding the example plug-in, a DLL holding no plug-ins, and this assembly's plug-ins.</summary>
        static string PluginFolder()
        {
            // Each call makes its own folder, so hosts built in different tests never share
            // plug-in files.
            string dir = Path.Combine(Path.GetTempPath(), "viewer-plugins-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.Copy(typeof(LogMessagePlugin).Assembly.Location, Path.Combine(dir, "Explorer.Plugin.Example.dll"));
            File.Copy(typeof(ViewerPluginCollection).Assembly.Location, Path.Combine(dir, "Explorer.Plugin.None.dll"));
            // The copies get new file names, and the splash steps are expected to show these
            // copied names.
            File.Copy(typeof(ExampleHostTests).Assembly.Location, Path.Combine(dir, "Explorer.Plugin.TestSide.dll"));
            return dir;
        }

        [Fact]
        public void HostLoadsThePluginsOfItsFolderInDesiredOrderAndAnswersTheirQueries()
        {
            List<string> steps = new List<string>();
            // The bottom-docked splash label carries the progress text, and recording each change
            // keeps the full sequence of steps.
            Splash.Instance.Controls.OfType<Label>().Single(l => l.Dock == DockStyle.Bottom).TextChanged += (s, e) => steps.Add(((Label)s).Text);
            using (HostForm host = new HostForm(PluginFolder(), "Initial Catalog=SystemDatabase"))
            {
                IViewerPlugin[] plugins = host.Plugins.Plugins;
                // FirstPlugin (DesiredIndex 0) comes first and LastPlugin (5) last; UnloadedPlugin
                // is absent because its LoadPlugin returns false.
                Assert.Equal(new[] { typeof(FirstPlugin), typeof(LogMessagePlugin), typeof(LastPlugin) }, plugins.Select(p => p.GetType()));
                // The connection string given to HostForm is expected to reach the plug-ins
                // through CallQueryConnections.
                Assert.Equal("Initial Catalog=SystemDatabase", ((FirstPlugin)plugins[0]).Connection.ConnectionString);
            }
            Assert.Contains(string.Format(BtStrings.IDS_LOADING_MODULE, "Explorer.Plugin.Example.dll"), steps);
            Assert.Contains(string.Format(BtStrings.IDS_LOADING_MODULE, "Explorer.Plugin.TestSide.dll"), steps);
            Assert.Equal(BtStrings.IDS_LOADING_FINALIZING, steps.Last());
        }

        [Fact]
        public void ParentControlShowsEachPluginAndKeepsTheCurrentTab()
        {
            string folder = PluginFolder();
            int target;
            using (HostForm host = new HostForm(folder, null))
            {
                ViewerParentControl viewer = host.Viewer;
                IViewerPlugin[] plugins = host.Plugins.Plugins;
                XtraTabControl tabs = viewer.Controls.OfType<XtraTabControl>().Single();
                // There is one tab per plug-in, in load order, captioned with the plug-in's name.
                Assert.Equal(plugins.Select(p => p.Name), tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
                Assert.Equal(plugins.Select(p => p.NavGroup), viewer.NavBar.Groups);
                Assert.Equal(3, plugins[1].NavGroup.ItemLinks.Count);
                Assert.True(viewer.NavPanel.Width > 60);
                // The panel may grow up to 80 pixels beyond its current width.
                Assert.Equal(viewer.NavPanel.Width + 80, viewer.NavPanel.MaximumSize.Width);

                int changes = 0;
                viewer.ViewChanged += () => changes++;
                // The next tab wraps around: with three plug-ins, index 2 becomes 0.
                target = (tabs.SelectedIndex + 1) % plugins.Length;
                tabs.SelectedIndex = target;
                Assert.Equal(1, changes);
                viewer.SetDetailVisible(false);
                // SetDetailVisible affects only the current plug-in; the next one keeps its detail
                // shown.
                Assert.False(plugins[target].MyPluginControl.DetailVisible);
                Assert.True(plugins[(target + 1) % plugins.Length].MyPluginControl.DetailVisible);
                viewer.HideAll();
                Assert.False(viewer.DetailVisible);
                viewer.ShowAll();
                Assert.True(viewer.DetailVisible);
                viewer.Close();
            }
            // A second host over the same folder is expected to reopen the tab selected last.
            using (HostForm host = new HostForm(folder, null))
                Assert.Same(host.Plugins.Plugins[target], host.Viewer.CurrentPluginControl.Plugin);
        }

        /// <summary>Puts the viewer in English, the language the tests' texts assume, whatever language the user chose; the user's language comes back after.</summary>
        sealed class English : IDisposable
        {
            /// <summary>
            /// The culture is captured when the helper is built, before the constructor switches to
            /// en-US.
            /// </summary>
            readonly CultureInfo m_before = GeneralPreferences.CurrentCulture;
            public English() { GeneralPreferences.CurrentCulture = new CultureInfo("en-US"); }
            public void Dispose() { GeneralPreferences.CurrentCulture = m_before; }
        }

        [Fact]
        public void GridScreenFiltersByTimeSpanViewAndButtonsAndExportsItsTitle()
        {
            using (new English())
            using (HostForm host = new HostForm(PluginFolder(), null))
            {
                LogMessagePlugin plugin = (LogMessagePlugin)host.Plugins.Plugins[1];
                ToolStrip bar = plugin.MainControl.Controls.OfType<ToolStrip>().Single();
                ComboBoxEdit timeSpan = bar.Items.OfType<ToolStripControlHost>().Select(h => h.Control).OfType<ComboBoxEdit>().First();
                TextBox criteria = (TextBox)plugin.DetailControl;
                foreach (int days in new[] { 1, 7, 30 })
                {
                    // Combo indexes 1, 2 and 3 select spans of 1, 7 and 30 days.
                    timeSpan.SelectedIndex = days == 1 ? 1 : days == 7 ? 2 : 3;
                    Match span = Regex.Match(criteria.Text, @"^\[UTC\] Between\((\d+), (\d+)\)$");
                    Assert.True(span.Success, criteria.Text);
                    // The bounds are ticks and differ by the span, with up to one second of slack;
                    // for 1 day that is 864000000000 ticks.
                    Assert.InRange(long.Parse(span.Groups[2].Value) - long.Parse(span.Groups[1].Value), TimeSpan.FromDays(days).Ticks, TimeSpan.FromDays(days).Ticks + TimeSpan.TicksPerSecond);
                }
                List<DevExpress.XtraNavBar.NavBarItemLink> links = plugin.NavGroup.ItemLinks;
                host.Viewer.NavBar.ClickLink(links[(int)LogView.Errors]);
                // The view's own filter is joined in front of the time span with And.
                Assert.Matches(@"^1 = 0 And \[UTC\] Between\(\d+, \d+\)$", criteria.Text);
                bar.Items.OfType<ToolStripButton>().First(b => b.Text.StartsWith("Error")).PerformClick();
                // Pressing a severity button appends its own parenthesised Or group.
                Assert.Matches(@"^1 = 0 And \[UTC\] Between\(\d+, \d+\) And \(1 = 0 Or 1 = 0\)$", criteria.Text);

                GridView view = (GridView)plugin.MainControl.Controls.OfType<GridControl>().Single().MainView;
                view.Columns["Text"].Width = 111;
                // The custom filter view keeps a column layout of its own; the other views share
                // one, so the 111 set under Errors returns in AllMessages.
                host.Viewer.NavBar.ClickLink(links[(int)LogView.CustomFilter]);
                view.Columns["Text"].Width = 222;
                Assert.True(view.OptionsCustomization.AllowGroup);
                host.Viewer.NavBar.ClickLink(links[(int)LogView.AllMessages]);
                Assert.Equal(111, view.Columns["Text"].Width);
                // back from the custom filter: the time span shows again and grouping is off
                Assert.True(bar.Items.OfType<ToolStripControlHost>().Single(h => h.Control == timeSpan).Available);
                Assert.False(view.OptionsCustomization.AllowGroup);
                host.Viewer.NavBar.ClickLink(links[(int)LogView.CustomFilter]);
                Assert.Equal(222, view.Columns["Text"].Width);

                string preview = null;
                // A Windows Forms timer ticks on the UI thread while the modal preview runs its
                // message loop, so it can read and close the dialog that ExportView would
                // otherwise wait on.
                Timer timer = new Timer { Interval = 200 };
                timer.Tick += delegate
                {
                    // The most recently opened modal form is taken as the preview.
                    Form shown = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                    if (shown == null) return;
                    timer.Stop();
                    preview = shown.Text;
                    shown.Close();
                };
                timer.Start();
                plugin.ExportView();
                // The title joins the plug-in and view names, with underscores in place of spaces,
                // and today's date as yyyy-MM-dd.
                Assert.Equal("Log_Messages-Custom_Filter_" + DateTime.Today.ToString("yyyy-MM-dd"), preview);
            }
        }

        [Fact]
        public void LanguageChangeRelocalizesThePluginsAndTheParentControl()
        {
            using (new English())
            using (HostForm host = new HostForm(PluginFolder(), "Initial Catalog=SystemDatabase"))
            {
                IViewerPlugin plugin = host.Plugins.Plugins[1];
                ToolStrip bar = plugin.MainControl.Controls.OfType<ToolStrip>().Single();
                DataGridView table = plugin.MainControl.Controls.OfType<GridControl>().Single().Controls.OfType<DataGridView>().Single();
                int width = host.Viewer.NavPanel.Width;
                Assert.Equal("Log Messages - All Messages", bar.Items[0].Text);
                ComboBoxEdit[] panel = plugin.MainControl.Controls.OfType<LayoutControl>().Single().Controls.OfType<ComboBoxEdit>().ToArray();
                // Choices are made before the switch, to show that they survive with translated
                // text.
                panel[0].SelectedIndex = 0;
                panel[1].SelectedIndex = 2;
                // Setting the culture is the only trigger here; no call asks the plug-ins or the
                // parent control to relocalize.
                GeneralPreferences.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(new[] { "Vordefiniert", "Letzte Woche" }, panel.Select(c => c.Text));
                Assert.Equal("Protokollmeldungen", plugin.NavGroup.Caption);
                Assert.Equal("Benutzerdefinierter Filter", plugin.NavGroup.ItemLinks[(int)LogView.CustomFilter].Caption);
                // The German captions are longer, so the nav panel is expected to widen.
                Assert.True(host.Viewer.NavPanel.Width > width);
                Assert.Contains(bar.Items.Cast<ToolStripItem>(), i => i.Text.StartsWith("Fehler"));
                // After the switch the Text column has the header "Meldung" and a width of 400.
                Assert.Equal(new[] { "Meldung:400" }, table.Columns.Cast<DataGridViewColumn>().Where(c => c.Name == "Text").Select(c => c.HeaderText + ":" + c.Width));
                host.Show();
                host.Viewer.NavBar.ClickLink(plugin.NavGroup.ItemLinks[(int)LogView.CustomFilter]);
                // In the custom filter view the criteria hold only the time span.
                Assert.Matches(@"^\[UTC\] Between\(\d+, \d+\)$", ((TextBox)plugin.DetailControl).Text);
            }
        }
    }

    /// <summary>Plug-ins of this assembly, found by the loader when the assembly is copied into a plug-in folder.</summary>
    public class FirstPlugin : LogMessagePlugin
    {
        public override int DesiredIndex { get { return 0; } }
        /// <summary>
        /// This exposes the result of CallQueryConnections so that the loading test can read the
        /// connection string.
        /// </summary>
        public ServerStatelessConnection Connection { get { return CallQueryConnections(); } }
    }

    public class LastPlugin : LogMessagePlugin
    {
        public override int DesiredIndex { get { return 5; } }
    }

    public class UnloadedPlugin : LogMessagePlugin
    {
        /// <summary>
        /// Returning false makes the host leave this plug-in out.
        /// </summary>
        public override bool LoadPlugin() { return false; }
    }
}

namespace Seagull.DataViewer
{
    /// <summary>
    /// Yields this assembly's plug-ins in an order that differs from the expected result, so the
    /// final order must come from DesiredIndex and not from the enumeration.
    /// </summary>
    public class ViewerPlugins : IViewerPlugins
    {
        public IEnumerator<IViewerPlugin> GetEnumerator()
        {
            yield return new global::Security.Tests.Viewer.UnloadedPlugin();
            yield return new global::Security.Tests.Viewer.LastPlugin();
            yield return new global::Security.Tests.Viewer.FirstPlugin();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
