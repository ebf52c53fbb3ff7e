/*
 * Checks viewer data helpers that need no database: escaping for SQL literals and LIKE templates,
 * sharing of equal values through a pool, file size captions, and the record counter's result on
 * empty input.
 */
using System.Globalization;
using System.Threading;
using Seagull.DataViewer.DataAccess;
using Xunit;

namespace Security.Tests.Viewer
{
    public class DataRuleTests
    {
        [Fact]
        public void SqlFilteringEscapesQuotesBackslashesAndPercents()
        {
            // Traced: the quote is doubled, the percent sign gets a backslash, and the backslash
            // is doubled.
            Assert.Equal(@"O''Neil 50\% a\\b", DataHelper.FilterSqlWhereClause(@"O'Neil 50% a\b"));
            // The LIKE template gains an {escape '\'} clause so that the backslash escapes are
            // honoured.
            Assert.Equal(@"SELECT * FROM T WHERE N LIKE '50\%' {escape '\'}",
                DataHelper.FilterSqlSelectTemplate("SELECT * FROM T WHERE N LIKE '{0}'", "50%"));
            // a null argument is written empty and the arguments after it are still escaped
            Assert.Equal(@"SELECT * FROM T WHERE A = '' AND N = 'O''Neil' {escape '\'}",
                DataHelper.FilterSqlSelectTemplate("SELECT * FROM T WHERE A = '{0}' AND N = '{1}'", null, "O'Neil"));
        }

        [Fact]
        public void PoolSharesOneInstanceForEqualValues()
        {
            var pool = new FieldValuePool<string>(60000);
            // new string creates two distinct instances with equal text, so Assert.Same shows that
            // the pool hands back the first one stored.
            string a = new string('x', 3), b = new string('x', 3);
            Assert.Same(a, pool.GetPooledValue(a));
            Assert.Same(a, pool.GetPooledValue(b));
            Assert.Equal("y", pool.GetPooledValue("y"));
        }

        [Fact]
        public void FileSizeShowsTheNumberInEachUnit()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            // Invariant culture fixes "." as the decimal separator that the expected strings use.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("File Size (bytes): 500", MaestroJobDetails.FileSize(500));
                // 5000 / 1024 = 4.8828, shown as 4.88, and 20480 / 1024 = 20, shown as 20.0; in
                // these cases three significant digits are kept.
                Assert.Equal("Spool File Size (KB): 4.88", MaestroJobDetails.FileSize(5000));
                Assert.Equal("Spool File Size (KB): 20.0", MaestroJobDetails.FileSize(20480));
                Assert.Equal("Spool File Size (MB): 5.00", MaestroJobDetails.FileSize(5u * 1024 * 1024));
                // 3 × 1024³ = 3221225472, which still fits the uint that the u suffixes produce.
                Assert.Equal("Spool File Size (GB): 3.00", MaestroJobDetails.FileSize(3u * 1024 * 1024 * 1024));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void RecordCounterGivesMinusOneForMissingInput()
        {
            // An empty view name, a null where clause or empty SQL yields -1 from these calls.
            Assert.Equal(-1, DbRecordCounter.Execute("", "[A] = 1", 30));
            Assert.Equal(-1, DbRecordCounter.Execute("PrintJobsView", null, 30));
            Assert.Equal(-1, DbRecordCounter.ExecuteCountSql("", 30));
        }
    }
}
