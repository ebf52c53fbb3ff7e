/*
 * Drives the viewer's UI-side jobs through their public classes, without a main window. It covers
 * the custom filter manager's time filters, layout heights and registry state, and the search
 * box's enter, search, cancel and clear cycle against a test plug-in. It also covers the busy
 * dialog that waits on a worker thread, the general preferences and their registry round trip, the
 * permission refusals and the plug-in helper. Protected WinForms event methods are called by
 * reflection, so focus and key handlers run without real input. Tests that change process-wide
 * state, such as preferences, culture or registry values, put it back in finally blocks or in a
 * disposable scope.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraNavBar;
using Microsoft.Win32;
using Seagull.BtSystem.UI;
using Seagull.DataViewer;
using Seagull.DataViewer.DevExpressUtil;
using Xunit;

namespace Security.Tests.Viewer
{
    /// <summary>The viewer's jobs started from their public classes: filter panel, search box, busy dialog, preferences, permission checks, plug-in helper.</summary>
    public class ViewerJobsTests
    {
        /// <summary>
        /// A scratch key under the viewer's own registry path, used only by the filter panel test
        /// and deleted in its finally block.
        /// </summary>
        static readonly string TestKey = Seagull.DataViewer.Viewer.RegistryPath + @"\ViewerJobsTests";

        /// <summary>The filter panel as a plug-in screen lays it out: view and time span combos, date and time editors, the custom filter.</summary>
        class FilterPanel
        {
            public readonly LayoutControl Layout = new LayoutControl();
            public readonly LayoutControlGroup Group = new LayoutControlGroup { Text = "Filter" };
            public readonly ComboBoxEdit View = new ComboBoxEdit(), Span = new ComboBoxEdit();
            public readonly DateEdit DateFrom = new DateEdit(), DateTo = new DateEdit();
            public readonly TimeEdit TimeFrom = new TimeEdit(), TimeTo = new TimeEdit();
            public readonly LayoutControlItem SpanItem, DateFromItem, FilterItem;
            public readonly CustomFilterManager Manager;

            /// <summary>
            /// Combo items are added in a fixed order because the manager works by index:
            /// CustomViewIndex 1 is the second View entry, and Span index 4 is the custom range
            /// that shows the date and time editors.
            /// </summary>
            public FilterPanel()
            {
                View.Properties.Items.AddRange(new object[] { "All messages", "Custom filters" });
                Span.Properties.Items.AddRange(new object[] { "All", "Today", "Last week", "Last month", "Custom" });
                Layout.Root.Items.Add(Group);
                // AddItem returns the layout items that the manager later shows or hides, so they
                // are kept and passed to it.
                LayoutControlItem viewItem = Group.AddItem("View", View);
                SpanItem = Group.AddItem("Time span", Span);
                DateFromItem = Group.AddItem("From", DateFrom);
                LayoutControlItem timeFromItem = Group.AddItem("", TimeFrom), dateToItem = Group.AddItem("To", DateTo), timeToItem = Group.AddItem("", TimeTo);
                FilterItem = Group.AddItem("", new Panel());
                // The manager receives every item it toggles plus the field name that its filter
                // strings test, here UTC.
                Manager = new CustomFilterManager(Layout, Group, DateFromItem, dateToItem, timeFromItem, timeToItem, viewItem, SpanItem, FilterItem, "UTC") { CustomViewIndex = 1 };
            }
        }

        /// <summary>
        /// Parses a filter of exactly the form [field] Between(a, b) and returns the two tick
        /// values. A filter of any other shape fails the test, with the filter text as the message.
        /// </summary>
        static long[] Between(string filter, string field)
        {
            Match m = Regex.Match(filter, @"^\[" + field + @"\] Between\((\d+), (\d+)\)$");
            Assert.True(m.Success, filter);
            return new[] { long.Parse(m.Groups[1].Value), long.Parse(m.Groups[2].Value) };
        }

        [Fact]
        public void FilterPanelGivesTimeFiltersLayoutHeightsAndKeepsItsStateInTheRegistry()
        {
            var p = new FilterPanel();
            var events = new List<string>();
            p.Manager.ViewChanged += delegate { events.Add("view"); };
            p.Manager.TimeSpanChanged += delegate { events.Add("span"); };
            p.Manager.DateTimeChanged += delegate { events.Add("date"); };
            p.Manager.FilterUpdateNeeded += delegate { events.Add("update"); };

            // Index 0 of both combos selects the plain view and the All span, which gives no time
            // filter at all.
            p.View.SelectedIndex = 0;
            p.Span.SelectedIndex = 0;
            Assert.Equal("", p.Manager.TimeFilterString);
            p.Span.SelectedIndex = 2;
            // Both ends come from the current time, so the range is checked by its length: end
            // minus start must be seven days plus at most one second.
            long[] week = Between(p.Manager.TimeFilterString, "UTC");
            Assert.InRange(week[1] - week[0] - 7 * TimeSpan.TicksPerDay, 0, TimeSpan.TicksPerSecond);
            // With a preset span the date and time editors stay hidden and the panel is 110 high;
            // the custom span below raises it to 150 to fit them.
            Assert.Equal(110, p.Layout.Height);
            Assert.Equal(LayoutVisibility.Never, p.DateFromItem.Visibility);

            // a custom range entered backwards: 2 Jan 2020 18:00 to 09:00 gives 09:00..18:00 in UTC ticks
            events.Clear();
            p.Span.SelectedIndex = 4;
            // Changing the span raises TimeSpanChanged and then FilterUpdateNeeded, in that order,
            // and nothing else.
            Assert.Equal(new[] { "span", "update" }, events);
            Assert.True(p.Manager.IsCustomTimeMode);
            Assert.Equal(150, p.Layout.Height);
            Assert.Equal(LayoutVisibility.Always, p.DateFromItem.Visibility);
            Assert.InRange(p.TimeTo.Bottom, p.TimeTo.Height, p.Layout.Height);   // From and To, date and time, show within the panel
            events.Clear();
            // The time editors carry an unrelated date part. Only their time of day is combined
            // with the dates from the date editors, as the expected ticks confirm.
            p.DateFrom.DateTime = p.DateTo.DateTime = new DateTime(2020, 1, 2);
            p.TimeFrom.Time = new DateTime(2000, 5, 6, 18, 0, 0);
            p.TimeTo.Time = new DateTime(2000, 5, 6, 9, 0, 0);
            // Only the first pair of events is pinned: the first editor change raises
            // DateTimeChanged followed by FilterUpdateNeeded.
            Assert.Equal(new[] { "date", "update" }, events.Take(2));
            // The expected ticks convert local wall time to UTC, so the assertion holds in any
            // time zone.
            Assert.Equal(new[] { new DateTime(2020, 1, 2, 9, 0, 0).ToUniversalTime().Ticks, new DateTime(2020, 1, 2, 18, 0, 0).ToUniversalTime().Ticks },
                Between(p.Manager.TimeFilterString, "UTC"));

            // the custom filter view hides the time span and shows the filter control
            events.Clear();
            // Selecting the custom filter view raises ViewChanged then FilterUpdateNeeded, and it
            // leaves custom time mode even though the span combo still holds Custom.
            p.View.SelectedIndex = 1;
            Assert.Equal(new[] { "view", "update" }, events);
            Assert.True(p.Manager.IsCustomFilterMode);
            Assert.False(p.Manager.IsCustomTimeMode);
            // With the filter control shown, the expanded panel is 215 high; collapsing the group
            // brings it down to 50.
            Assert.Equal(215, p.Layout.Height);
            Assert.Equal(LayoutVisibility.Never, p.SpanItem.Visibility);
            Assert.Equal(LayoutVisibility.Always, p.FilterItem.Visibility);
            p.Group.Expanded = false;
            Assert.Equal(50, p.Layout.Height);

            try
            {
                // SaveToRegistry writes into a key that the caller creates and disposes. A fresh
                // panel then reads it back through a read-only OpenSubKey.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(TestKey))
                    p.Manager.SaveToRegistry(key);
                var q = new FilterPanel();
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(TestKey))
                    q.Manager.LoadFromRegistry(key);
                // The new panel gets the view, the span, the collapsed state and the custom dates
                // back, so its filter string and height match the saved panel.
                Assert.Equal(1, q.View.SelectedIndex);
                Assert.Equal(4, q.Span.SelectedIndex);
                Assert.False(q.Group.Expanded);
                Assert.Equal(p.Manager.TimeFilterString, q.Manager.TimeFilterString);
                Assert.Equal(50, q.Layout.Height);
            }
            finally
            {
                // Passing false stops DeleteSubKeyTree from throwing when the key was never
                // created, so the cleanup also works after an early failure.
                Registry.CurrentUser.DeleteSubKeyTree(TestKey, false);
            }

            // Turning off AllowCustomFilter while the custom filter view is selected leaves the
            // time filter string empty.
            p.Manager.AllowCustomFilter = false;
            Assert.Equal("", p.Manager.TimeFilterString);
        }

        /// <summary>A plug-in that can search; its searches start and the test says how they end.</summary>
        internal class TestPlugin : ViewerPluginBase, IViewerPlugin, ISupportSearch
        {
            /// <summary>
            /// Counters the tests read: how often the helper repopulated the plug-in, and how often
            /// the search box cleared a search.
            /// </summary>
            public int Populated, Cleared;
            /// <summary>
            /// Filter name that the title helper appends after Name, giving Messages - Errors.
            /// </summary>
            public string Filter = "Errors";
            public string Criteria { get; private set; }
            public event DelegateISupportSearch FailedSearch;
            public event DelegateISupportSearch SuccessfulSearch;
            /// <summary>
            /// Search records the criteria and reports the search as started but never ends it, so
            /// each test decides the outcome by calling End.
            /// </summary>
            public bool Search(string criteria) { Criteria = criteria; return true; }
            public void ClearSearchInvoked() { Cleared++; }
            /// <summary>
            /// Raises SuccessfulSearch or FailedSearch with the plug-in as sender; the null check
            /// lets End run when nothing has subscribed.
            /// </summary>
            public void End(bool ok) { (ok ? SuccessfulSearch : FailedSearch)?.Invoke(this); }

            public override string Name => "Messages";
            public string CurrentFilterName => Filter;
            public void Populate() { Populated++; }
            public string RegistryKey => "Messages";
            public int SortPriority => 0;
            public string DetailsMenuName => "";
            public string DetailsName => "";
            public string PreviewMenuName => "";
            public string PreviewName => "";
            public Control DetailControl => null;
            public Control PreviewControl => null;
            /// <summary>
            /// The remaining interface members return empty or default values; only Name,
            /// CurrentFilterName and the parameterless Populate feed the assertions.
            /// </summary>
            public bool LoadPlugin() => true;
            public void Populate(NavBarItem item) { }
            public void Refresh() { }
            public void Close() { }
            public void InitializeGroup() { }
            public void LoadState() { }
            public void Localize(CultureInfo culture) { }
            public void NonResourceManagerLocalize() { }
            protected override string GetViewSelectorName(object filterType) => "";
            protected override string GetViewTitleName(object filterType) => "";
        }

        /// <summary>
        /// Calls a protected Control method such as OnEnter or OnKeyDown by name, so focus and key
        /// handlers run as if the user acted. The method must be declared on Control with one
        /// parameter matching the EventArgs passed.
        /// </summary>
        static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        /// <summary>
        /// Builds a search box wired to the plug-in and returns its hosted ComboBoxEdit, already
        /// entered. Initialize takes the plug-in, the bar item holding the box, the search button
        /// and two image indexes, which the tests see as 0 while the button searches and 1 while it
        /// cancels.
        /// </summary>
        internal static ComboBoxEdit SearchBox(TestPlugin plugin, out BarEditItem parent, out BarButtonItem button, out SRepositoryItemSearchBox box)
        {
            box = new SRepositoryItemSearchBox { IdleText = "Search" };
            parent = new BarEditItem { Edit = box };
            button = new BarButtonItem();
            // The editor is reached through the bar item's ToolStripControlHost, which exists once
            // Edit has been assigned.
            var edit = (ComboBoxEdit)((ToolStripControlHost)parent.ToolItem).Control;
            box.Initialize(plugin, parent, button, 0, 1);
            // Entering removes the idle text, so callers start with an empty editor.
            Raise(edit, "OnEnter", EventArgs.Empty);
            return edit;
        }

        [Fact]
        public void SearchBoxSearchesOnEnterKeepsTheHistoryAndClearsOnEscape()
        {
            var plugin = new TestPlugin();
            var edit = SearchBox(plugin, out BarEditItem parent, out BarButtonItem button, out SRepositoryItemSearchBox box);
            Assert.Equal("", edit.Text);
            Raise(edit, "OnLeave", EventArgs.Empty);     // leaving the empty box shows the idle text again
            Assert.Equal("Search", parent.EditValue);
            Raise(edit, "OnEnter", EventArgs.Empty);
            // Typing text enables the search button.
            edit.Text = "abc";
            Assert.True(button.Enabled);
            // Enter reaches the box through the editor's inner combo box, as a key press does
            Raise(edit.Controls[0], "OnKeyDown", new KeyEventArgs(Keys.Return));
            // Enter starts the search. The plug-in receives the text, the text joins the history
            // items, and the bar item shows Searching... and stays disabled until the plug-in
            // reports back.
            Assert.Equal("abc", plugin.Criteria);
            Assert.Contains("abc", box.Items);
            Assert.Equal("Searching...", parent.EditValue);
            Assert.False(parent.Enabled);

            // A successful end puts the searched text back and re-enables the bar item.
            plugin.End(true);
            Assert.Equal("abc", parent.EditValue);
            Assert.True(parent.Enabled);
            Assert.Equal(1, button.ImageIndex);          // the button now cancels, on Escape too
            Assert.Equal(Keys.Escape, button.ItemShortcut.Key);

            // Escape while a search is applied clears it through the plug-in, shows the idle text
            // in both the bar item and the editor, and returns the button to its disabled search
            // state.
            Raise(edit.Controls[0], "OnKeyDown", new KeyEventArgs(Keys.Escape));
            Assert.Equal(1, plugin.Cleared);
            Assert.Equal("Search", parent.EditValue);
            Assert.Equal("Search", edit.Text);
            Assert.Equal(0, button.ImageIndex);
            Assert.False(button.Enabled);
        }

        [Fact]
        public void EscapeEndsTheEditingSoTheNextTypedTextIsSearched()
        {
            var plugin = new TestPlugin();
            var edit = SearchBox(plugin, out BarEditItem parent, out _, out _);
            // A shown form is needed because the check is about focus, which moves only between
            // controls of a visible window; the TextBox gives focus somewhere to go.
            using (var form = new Form())
            {
                var bar = new ToolStrip();
                bar.Items.Add(parent.ToolItem);
                form.Controls.AddRange(new Control[] { new TextBox(), bar });
                form.Show();
                // Running the cycle twice shows that the second typed text is searched too, not
                // only the first.
                foreach (string text in new[] { "abc", "toner" })
                {
                    // the user clicks into the box, types and presses Enter, the search succeeds, and Esc clears it
                    edit.Controls[0].Focus();
                    edit.Text = text;
                    Raise(edit.Controls[0], "OnKeyDown", new KeyEventArgs(Keys.Return));
                    plugin.End(true);
                    Assert.Equal(text, plugin.Criteria);
                    Raise(edit.Controls[0], "OnKeyDown", new KeyEventArgs(Keys.Escape));
                    // Focus has left the box after Escape, so the next round starts a new edit.
                    Assert.False(edit.ContainsFocus);
                }
            }
        }

        [Fact]
        public void FailedSearchGoesBackToTheTypedTextAndAsksForFocus()
        {
            var plugin = new TestPlugin();
            var edit = SearchBox(plugin, out BarEditItem parent, out BarButtonItem button, out SRepositoryItemSearchBox box);
            int focus = 0;
            box.QueryFocus += delegate { focus++; };
            edit.Text = "xyz";
            // Clicking the button starts a search just as Enter does.
            button.PerformClick();
            // A failed end clears the search through the plug-in, raises QueryFocus once, and
            // shows the typed text again instead of the idle text.
            plugin.End(false);
            Assert.Equal(1, plugin.Cleared);
            Assert.Equal(1, focus);
            Assert.Equal("xyz", parent.EditValue);
            Assert.True(parent.Enabled);
            Assert.Equal(0, button.ImageIndex);
            Assert.True(button.Enabled);                 // searching the same text again is allowed
            // the button cancels a search still running: back to the typed text
            button.PerformClick();
            Assert.Equal("Searching...", parent.EditValue);
            // A second click while the search runs cancels it; the cancel also goes through
            // ClearSearchInvoked, so Cleared reaches 2.
            button.PerformClick();
            Assert.Equal(2, plugin.Cleared);
            Assert.Equal("xyz", parent.EditValue);
        }

        [Fact]
        public void BusyDialogShowsOnlyForThreadsLongerThanASecondAndCycles()
        {
            bool shown = false;
            // A thread that ends after 100 ms finishes inside the one-second wait, so Start
            // returns without ever showing the dialog.
            using (var quick = new ThreadForm(new Thread(() => Thread.Sleep(100))))
            {
                quick.Shown += delegate { shown = true; };
                quick.Start();
            }
            Assert.False(shown);

            // 3.1 seconds outlasts the one-second wait by enough time for several progress steps.
            var thread = new Thread(() => Thread.Sleep(3100));
            using (var form = new ThreadForm(thread))
            {
                ProgressBarControl bar = form.Controls.OfType<ProgressBarControl>().Single();
                bar.Properties.Maximum = 20;             // two steps fill the bar, so it cycles within the wait
                var positions = new List<int>();
                bar.EditValueChanged += delegate { positions.Add(bar.Position); };
                form.Shown += delegate { shown = true; };
                // Start returns only after the thread ends: by then the dialog has been shown, the
                // thread is finished and the form is hidden again.
                form.Start();
                Assert.True(shown);
                Assert.False(thread.IsAlive);
                Assert.False(form.Visible);
                // The positions 10, 20, 0 show steps of 10 and a wrap to zero once the bar is
                // full.
                Assert.Equal(new[] { 10, 20, 0 }, positions.Take(3));
            }

            // a task that ends after the one-second wait but before the dialog's handle exists closes the dialog once shown
            var ended = new Thread(() => { });
            ended.Start();
            ended.Join();
            using (var form = new ThreadForm(ended))
            using (var fallback = new System.Windows.Forms.Timer { Interval = 3000 })
            {
                // WaitForThread is non-public and is called by reflection. This runs the wait on
                // its own for a thread that has already ended, before ShowDialog creates the
                // handle.
                typeof(ThreadForm).GetMethod("WaitForThread", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                // If the dialog does not close itself, the fallback timer closes it after three
                // seconds, so a hang fails the elapsed-time check instead of blocking the run.
                fallback.Tick += delegate { fallback.Stop(); form.Close(); };
                form.Shown += delegate { fallback.Start(); };
                var watch = System.Diagnostics.Stopwatch.StartNew();
                form.ShowDialog();
                // Two seconds separates a dialog that closed itself from one closed by the
                // three-second fallback.
                Assert.InRange(watch.ElapsedMilliseconds, 0, 2000);
            }
        }

        [Fact]
        public void BusyDialogButtonAbortsTheThread()
        {
            bool aborted = false;
            var thread = new Thread(() =>
            {
                // The thread sleeps without limit, so only an abort can end it, and the catch
                // records that the abort arrived.
                try { Thread.Sleep(Timeout.Infinite); }
                catch (ThreadAbortException) { aborted = true; }
            });
            using (var form = new ThreadForm(thread))
            {
                // The click is posted with BeginInvoke so it runs inside the dialog's message loop
                // after the Shown handlers return.
                form.Shown += delegate { form.BeginInvoke(new Action(() => form.Controls.OfType<SimpleButton>().Single().PerformClick())); };
                form.Start();
                // The three-second limit on Join turns a missed abort into a failure rather than a
                // hung test.
                Assert.True(thread.Join(3000));
                Assert.True(aborted);
            }
        }

        /// <summary>Restores the preferences, their key, the language value and the culture that preference tests change.</summary>
        sealed class PreferencesScope : IDisposable
        {
            /// <summary>
            /// Field initializers capture the cultures, the stored language value and each static
            /// preference before the test body changes them.
            /// </summary>
            readonly CultureInfo m_culture = Thread.CurrentThread.CurrentCulture, m_uiCulture = Thread.CurrentThread.CurrentUICulture;
            readonly object m_language = Registry.GetValue(@"HKEY_CURRENT_USER\" + UiHelper.RegistryLanguagePath, "Language", null);
            readonly Dictionary<string, object> m_preferences;
            readonly GeneralPreferences.Units m_unit = GeneralPreferences.UnitPreference;
            readonly GeneralPreferences.DecimalSeparators m_decimal = GeneralPreferences.DecimalPreference;
            readonly GeneralPreferences.LabelImageSources m_source = GeneralPreferences.LabelImageSource;
            readonly bool m_expand = GeneralPreferences.AutoExpandGroups, m_refresh = GeneralPreferences.AutoRefreshEnabled;
            readonly int m_interval = GeneralPreferences.AutoRefreshInterval;

            public PreferencesScope()
            {
                // A missing preferences key leaves m_preferences null, and Dispose then only
                // deletes whatever key the test created.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(GeneralPreferences.RegistryPath))
                    m_preferences = key?.GetValueNames().ToDictionary(n => n, n => key.GetValue(n));
            }

            public void Dispose()
            {
                // The key is deleted before the captured values are written back, so values that
                // only the test added do not survive.
                Registry.CurrentUser.DeleteSubKeyTree(GeneralPreferences.RegistryPath, false);
                if (m_preferences != null)
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GeneralPreferences.RegistryPath))
                        foreach (KeyValuePair<string, object> value in m_preferences) key.SetValue(value.Key, value.Value);
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(UiHelper.RegistryLanguagePath))
                    if (m_language == null) key.DeleteValue("Language", false); else key.SetValue("Language", m_language);
                Thread.CurrentThread.CurrentCulture = m_culture;
                Thread.CurrentThread.CurrentUICulture = m_uiCulture;
                GeneralPreferences.UnitPreference = m_unit;
                GeneralPreferences.DecimalPreference = m_decimal;
                GeneralPreferences.LabelImageSource = m_source;
                GeneralPreferences.AutoExpandGroups = m_expand;
                GeneralPreferences.AutoRefreshEnabled = m_refresh;
                GeneralPreferences.AutoRefreshInterval = m_interval;
            }
        }

        [Fact]
        public void PreferencesRoundTripThroughTheRegistryAndLoadAtStart()
        {
            using (new PreferencesScope())
            {
                GeneralPreferences.Initialize();
                GeneralPreferences.UnitPreference = GeneralPreferences.Units.Millimeters;
                GeneralPreferences.DecimalPreference = GeneralPreferences.DecimalSeparators.Comma;
                GeneralPreferences.LabelImageSource = GeneralPreferences.LabelImageSources.Database;
                GeneralPreferences.AutoExpandGroups = false;
                GeneralPreferences.AutoRefreshEnabled = true;
                GeneralPreferences.AutoRefreshInterval = 45;
                GeneralPreferences.SaveToRegistry();

                // The saved values are overwritten in memory with different ones, so passing
                // asserts prove that LoadFromRegistry read them back from the key.
                GeneralPreferences.UnitPreference = GeneralPreferences.Units.Inches;
                GeneralPreferences.DecimalPreference = GeneralPreferences.DecimalSeparators.Period;
                GeneralPreferences.LabelImageSource = GeneralPreferences.LabelImageSources.Auto;
                GeneralPreferences.AutoExpandGroups = true;
                GeneralPreferences.AutoRefreshEnabled = false;
                GeneralPreferences.AutoRefreshInterval = 30;
                GeneralPreferences.LoadFromRegistry();
                // UnitOfMeasure and DecimalSeparator are the effective values derived from the two
                // preferences; Comma reads back as ",".
                Assert.Equal(GeneralPreferences.Units.Millimeters, GeneralPreferences.UnitOfMeasure);
                Assert.Equal(",", GeneralPreferences.DecimalSeparator);
                Assert.Equal(GeneralPreferences.LabelImageSources.Database, GeneralPreferences.LabelImageSource);
                Assert.False(GeneralPreferences.AutoExpandGroups);
                Assert.True(GeneralPreferences.AutoRefreshEnabled);
                Assert.Equal(45, GeneralPreferences.AutoRefreshInterval);

                // a new start (Initialize runs the loading) keeps a stored interval within 10..999
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GeneralPreferences.RegistryPath))
                    key.SetValue("AutoRefreshInterval", "5000");
                // The stored interval is now above the upper bound while the in-memory value is
                // reset, so only a reload can bring in 999.
                GeneralPreferences.AutoRefreshInterval = 30;
                // Invoking the type initializer reruns the static setup as on a new start. The
                // stored 5000 is brought down to 999, and the saved unit still loads.
                typeof(GeneralPreferences).TypeInitializer.Invoke(null, null);
                Assert.Equal(999, GeneralPreferences.AutoRefreshInterval);
                Assert.Equal(GeneralPreferences.Units.Millimeters, GeneralPreferences.UnitOfMeasure);
                // The setter clamps as well: 5 is raised to the lower bound of 10.
                GeneralPreferences.AutoRefreshInterval = 5;
                Assert.Equal(10, GeneralPreferences.AutoRefreshInterval);
            }
        }

        [Fact]
        public void UnitStringsFollowTheUnitAndTheDecimalSeparator()
        {
            using (new PreferencesScope())
            {
                GeneralPreferences.DecimalPreference = GeneralPreferences.DecimalSeparators.Period;
                GeneralPreferences.UnitPreference = GeneralPreferences.Units.Inches;
                // GetUnitString takes thousandths of an inch, so 12345 prints as 12.345 in.
                Assert.Equal("12.345 in", GeneralPreferences.GetUnitString(12345));
                GeneralPreferences.UnitPreference = GeneralPreferences.Units.Centimeters;
                // 1500 is 1.5 inches, and 1.5 times 2.54 gives 3.81 cm.
                Assert.Equal("3.81 cm", GeneralPreferences.GetUnitString(1500));
                GeneralPreferences.DecimalPreference = GeneralPreferences.DecimalSeparators.Comma;
                GeneralPreferences.UnitPreference = GeneralPreferences.Units.Millimeters;
                // The same 1.5 inches is 38.1 mm, written with the comma separator.
                Assert.Equal("38,1 mm", GeneralPreferences.GetUnitString(1500));
                GeneralPreferences.UnitPreference = GeneralPreferences.Units.SystemDefault;
                // SystemDefault is not a unit itself; UnitOfMeasure resolves it to
                // DefaultUnitPreference.
                Assert.Equal(GeneralPreferences.DefaultUnitPreference, GeneralPreferences.UnitOfMeasure);
            }
        }

        [Fact]
        public void LanguageChangeStoresTheLanguageAndRaisesItsEventsOnce()
        {
            using (new PreferencesScope())
            {
                CultureInfo before = GeneralPreferences.CurrentCulture;
                // German is used unless it is already current, in which case French is used, so
                // the assignment is always a real change.
                CultureInfo german = new CultureInfo(before.Name == "de-DE" ? "fr-FR" : "de-DE");
                var seen = new List<string>();
                DelegateCulture b = c => seen.Add("before " + c.Name), changing = c => seen.Add("changing " + c.Name), changed = c => seen.Add("changed " + c.Name);
                GeneralPreferences.BeforeLanguageChanging += b;
                GeneralPreferences.LanguageChanging += changing;
                GeneralPreferences.LanguageChanged += changed;
                try
                {
                    // Assigning the same culture a second time raises no events, so each event
                    // appears only once in the list.
                    GeneralPreferences.CurrentCulture = german;
                    GeneralPreferences.CurrentCulture = german;
                    Assert.Equal(new[] { "before " + german.Name, "changing " + german.Name, "changed " + german.Name }, seen);
                    // The change sets the thread's UI culture to the very object assigned and
                    // stores its name as the Language registry value.
                    Assert.Same(german, Thread.CurrentThread.CurrentUICulture);
                    Assert.Equal(german.Name, Registry.GetValue(@"HKEY_CURRENT_USER\" + UiHelper.RegistryLanguagePath, "Language", null));
                }
                finally
                {
                    // The culture is restored while the handlers are still attached; the entries
                    // they add now are no longer checked.
                    GeneralPreferences.CurrentCulture = before;
                    GeneralPreferences.BeforeLanguageChanging -= b;
                    GeneralPreferences.LanguageChanging -= changing;
                    GeneralPreferences.LanguageChanged -= changed;
                }
            }
        }

        /// <summary>Runs the action and closes each program message it shows, returning their texts.</summary>
        static List<string> CloseMessages(Action action)
        {
            var texts = new List<string>();
            // Application.Idle fires in the modal loop of each message box, so the handler can
            // read and close the boxes while the action is blocked showing them.
            EventHandler idle = delegate
            {
                foreach (SeagullMessage box in Application.OpenForms.OfType<SeagullMessage>().ToList())
                {
                    // a text shown whole, with OK below it, is given as it is
                    Control label = box.Controls["message"], ok = (Control)box.AcceptButton;
                    // A text counts as whole when the label is tall enough for the word-wrapped
                    // text at its width and the OK button sits below it. Otherwise the text gets a
                    // cut: prefix, so a clipped layout fails the equality check.
                    bool whole = label.Height >= TextRenderer.MeasureText(label.Text, label.Font, new Size(label.Width, 0), TextFormatFlags.WordBreak).Height && ok.Top > label.Bottom;
                    texts.Add(whole ? label.Text : "cut: " + label.Text);
                    box.Close();
                }
            };
            // The handler is detached in a finally block, so it does not stay attached after this
            // call even if the action throws.
            Application.Idle += idle;
            try { action(); }
            finally { Application.Idle -= idle; }
            return texts;
        }

        [Fact]
        public void PermissionChecksShowTheRefusalForTheExplorerOrConsolePermission()
        {
            bool saved = GeneralPreferences.RunAsReprintConsole;
            string user = WindowsIdentity.GetCurrent().Name;
            var results = new List<bool>();
            // The four checks run in one batch; each is expected to refuse and to show one message
            // naming its permission.
            Func<bool>[] checks = { SecuritySupport.HasRunPermission, SecuritySupport.HasReprintPermission, SecuritySupport.HasAdministerPermission, SecuritySupport.HasExportViewPermission };
            try
            {
                // RunAsReprintConsole selects which program the refusal text names.
                GeneralPreferences.RunAsReprintConsole = true;
                List<string> explorer = CloseMessages(() => results.AddRange(checks.Select(c => c())));
                GeneralPreferences.RunAsReprintConsole = false;
                List<string> console = CloseMessages(() => results.Add(SecuritySupport.HasReprintPermission()));
                // The test expects the current user to hold none of these permissions, so every
                // check returns false.
                Assert.All(results, Assert.False);
                Assert.Equal(new[] { "Run", "Reprint", "Administer", "Export View Data" }.Select(p => $"The user '{user}' does not have the '{p}' permission needed to operate History Viewer."), explorer);
                Assert.Equal(new[] { $"The user '{user}' does not have the 'Reprint' permission needed to operate Reprint Console." }, console);
            }
            finally
            {
                GeneralPreferences.RunAsReprintConsole = saved;
            }
        }

        [Fact]
        public void PluginHelperSetsTheTitleAndTheTimeSpanAndBuildsTheFilter()
        {
            var plugin = new TestPlugin();
            var title = new BarStaticItem();
            // The title is the plug-in's Name and its current filter name, joined by " - ".
            ViewerPluginHelper.UpdateViewTitle(plugin, title);
            Assert.Equal("Messages - Errors", title.Caption);

            var combo = new RepositoryItemComboBox();
            combo.Items.AddRange(new object[] { "All", "Today", "Last week", "Last month" });
            var item = new BarEditItem { Edit = combo, EditValue = "Last month" };
            // UpdateTimeSpan reads the bar item's value, maps it to a TimeSpans entry and
            // repopulates the plug-in.
            ViewerPluginHelper.UpdateTimeSpan(plugin, combo, item);
            Assert.Equal(TimeSpans.LastMonth, plugin.CurrentTimeSpan);
            Assert.Equal(1, plugin.Populated);
            item.EditValue = "Today";
            ViewerPluginHelper.UpdateTimeSpan(plugin, combo, item);
            Assert.Equal(TimeSpans.Today, plugin.CurrentTimeSpan);
            // Custom is not among the combo's items and falls back to TimeSpans.All; it still
            // repopulates, which makes three populations in all.
            item.EditValue = "Custom";
            ViewerPluginHelper.UpdateTimeSpan(plugin, combo, item);
            Assert.Equal(TimeSpans.All, plugin.CurrentTimeSpan);
            Assert.Equal(3, plugin.Populated);

            long now = DateTime.UtcNow.Ticks;
            // Today means the last 24 hours ending now, not the time since midnight: the end lies
            // within a second after the test's clock read, and the span is one day.
            long[] today = Between(ViewerPluginHelper.CreateFilterString(TimeSpans.Today, "UTC"), "UTC");
            Assert.InRange(today[1] - now, 0, TimeSpan.TicksPerSecond);
            Assert.InRange(today[1] - today[0] - TimeSpan.TicksPerDay, 0, TimeSpan.TicksPerSecond);
            // Last month is 30 days long, and the field name passed in is the one that appears in
            // the filter.
            long[] month = Between(ViewerPluginHelper.CreateFilterString(TimeSpans.LastMonth, "Created"), "Created");
            Assert.InRange(month[1] - month[0] - 30 * TimeSpan.TicksPerDay, 0, TimeSpan.TicksPerSecond);
            // All needs no time restriction, so the filter string is empty.
            Assert.Equal("", ViewerPluginHelper.CreateFilterString(TimeSpans.All, "UTC"));
        }
    }
}
