/*
 * Checks framework rules the viewer depends on, without a server. A label search's criteria are
 * built from an injected result table, and a button filter joins a base filter with a view filter
 * through a derived control. Tick values are formatted as dates, the LRU cache evicts and disposes
 * entries, and XpoCollectionUtility escapes text the same way DataHelper does. Private state is
 * reached through reflection or a subclass, so the results depend only on the values shown.
 */
using System;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using DevExpress.XtraGrid.Views.Grid;
using Seagull.BtSystem.Support;
using Seagull.DataViewer;
using Seagull.DataViewer.DataAccess;
using Seagull.XpoDataAccess;
using Xunit;

namespace Security.Tests.Viewer
{
    /// <summary>The framework rules the viewer's jobs rest on, through the viewer's callers where they need no server.</summary>
    public class FrameworkRulesTests
    {
        [Fact]
        public void LabelSearchBuildsInCriteriaFromTheFoundRows()
        {
            // rows as PerformQuery publishes them: PrintJobID, PrintedLabelID, ObjectID
            var search = new DbSearchLabels();
            var table = new DataTable();
            foreach (string column in new[] { "PrintJobID", "PrintedLabelID", "ObjectID" })
                table.Columns.Add(column, typeof(int));
            table.Rows.Add(7, 1, 100);
            table.Rows.Add(7, 2, 101);
            table.Rows.Add(9, 3, 102);
            // The cache is dropped before m_table is replaced, so the criteria below come from
            // this table alone.
            typeof(DbSearchLabels).GetMethod("DropCache", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(search, null);
            typeof(DbSearchLabels).GetField("m_table", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(search, table);

            // Job IDs 7, 7, 9 are reduced to the distinct values 7 and 9, in the order they
            // appear.
            Assert.Equal("[PrintJobID] In (7, 9)", search.GetPrintJobCriteria());
            // Job 7's rows carry ObjectIDs 100 and 101.
            Assert.Equal("[ObjectID] In (100, 101)", search.GetLabelObjectCriteria(7));
            Assert.Equal("[PrintedLabelID] In (3)", search.GetLabelCriteria(9));
            // a job with no found rows gets criteria that no row meets, not an empty (unfiltered) one
            Assert.Equal("1 = 0", search.GetLabelCriteria(11));
        }

        [Fact]
        public void ButtonCountsCombineTheBaseAndTheViewFilterKeepingTheirOrs()
        {
            var control = new ButtonFilterControl();
            // Each side is parenthesised so that the view's Or cannot bind to the base; without
            // the parentheses "A And B Or C" would match every C.
            Assert.Equal("([UTC] Between(1, 2)) And ([Severity] = 1 Or [Severity] = 2)",
                control.ForButtons("[UTC] Between(1, 2)", "[Severity] = 1 Or [Severity] = 2"));
            // When one side is empty, the other is returned bare, without parentheses or And.
            Assert.Equal("[UTC] Between(1, 2)", control.ForButtons("[UTC] Between(1, 2)", ""));
            Assert.Equal("[Severity] = 1", control.ForButtons("", "[Severity] = 1"));
        }

        /// <summary>
        /// The subclass reaches the protected _filteredView and GetFilterForButtons that ForButtons
        /// needs.
        /// </summary>
        class ButtonFilterControl : BasePluginMainControl
        {
            public string ForButtons(string baseFilter, string viewFilter)
            {
                // GetFilterForButtons takes the view filter from this view's ActiveFilterString.
                _filteredView = new GridView { ActiveFilterString = viewFilter };
                return GetFilterForButtons(new StringBuilder(baseFilter));
            }
        }

        [Fact]
        public void TickColumnsShowTheStoredDateAndTimeInTheCulturesPattern()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                long ticks = new DateTime(2020, 1, 2, 3, 4, 5).Ticks;
                // The invariant culture's pattern gives MM/dd/yyyy HH:mm:ss.
                Assert.Equal("01/02/2020 03:04:05", new PrintJob { CreatedTimeNonFormatted = ticks }.CreatedTime);
                Assert.Equal("01/02/2020 03:04:05", new InventoryEvent { UTC = ticks }.UtcText);
                // A UTC value of -1 is shown as empty text.
                Assert.Equal("", new InventoryEvent { UTC = -1 }.UtcText);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void CacheDropsTheLeastRecentlyUsedEntryAndDisposesIt()
        {
            // The cache holds at most two entries and disposes the ones it releases.
            var cache = new CacheDictionary<int, DataTable>(2) { DisposeReleasedItems = true };
            DataTable a = new DataTable(), b = new DataTable(), c = new DataTable();
            bool aDisposed = false, bDisposed = false;
            a.Disposed += delegate { aDisposed = true; };
            b.Disposed += delegate { bDisposed = true; };
            cache[1] = a;
            cache[2] = b;
            Assert.Same(a, cache[1]);      // 1 is now the most recently used
            // Adding a third entry evicts key 2, which is the least recently used because key 1
            // was just read.
            cache[3] = c;
            Assert.True(cache.ContainsKey(1) && cache.ContainsKey(3));
            Assert.False(cache.ContainsKey(2));
            Assert.True(bDisposed);
            Assert.False(aDisposed);
        }

        [Fact]
        public void LikeSearchTextIsEscapedAsDataHelperDoesAndMatchesOnlyItself()
        {
            const string template = "select count(*) from ObjectsView where ObjectsView.ObjectString Like N'%{0}%'";
            string text = @"O'Neil 50% a\b";
            // With escaping on, both helpers produce the same text for quotes, percent signs and
            // backslashes.
            Assert.Equal(DataHelper.FilterSqlSelectTemplate(template, text),
                XpoCollectionUtility.FilterSqlSelectTemplate(template, true, text));
            // Traced: "_" becomes "\_" and "[" becomes "\[", while "]" is left as it is.
            Assert.Equal(@"select count(*) from ObjectsView where ObjectsView.ObjectString Like N'%a\_b\[c]%' {escape '\'}",
                XpoCollectionUtility.FilterSqlSelectTemplate(template, true, "a_b[c]"));
            // SQL parts (a view name and a where clause) are placed as they are
            Assert.Equal("SELECT COUNT(*) FROM [PrintJobsView] WHERE [Name] = 'x'",
                XpoCollectionUtility.FilterSqlSelectTemplate("SELECT COUNT(*) FROM [{0}] WHERE {1}", false, "PrintJobsView", "[Name] = 'x'"));
        }
    }
}
