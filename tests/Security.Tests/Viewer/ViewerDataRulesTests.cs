/*
 * Checks two data rules that need no server. The command wrapper rewrites SQL on assignment,
 * adding a join hint when the text names certain views, and it returns to a pool when disposed.
 * The lookup types build multi-line tooltips from only the fields that hold a value. The tooltip
 * test pins the thread culture to invariant so the formatted time compares exactly, and it
 * restores the culture in a finally block.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading;
using Seagull.DataViewer.DataAccess;
using Xunit;

namespace Security.Tests.Viewer
{
    /// <summary>Data rules that need no server: the join hints of the data layer's commands and the tooltips of the lookups.</summary>
    public class ViewerDataRulesTests
    {
        [Fact]
        public void CommandsOnTheNamedViewsGetTheirJoinHint()
        {
            // A bare SqlConnection is enough because this test only sets and reads CommandText and
            // never opens or executes anything.
            IDbCommand cmd = OptimizedDbCommand.GetInstance(new SqlConnection());
            // The hint is added when CommandText is set, so reading the property back right away
            // shows the rewritten SQL.
            cmd.CommandText = "SELECT * FROM PrintJobsDetailsView WHERE PrintJobID = @p0";
            Assert.Equal("SELECT * FROM PrintJobsDetailsView WHERE PrintJobID = @p0 OPTION (LOOP JOIN)", cmd.CommandText);
            // Different views get different hints: the two print views get LOOP, the preview view
            // gets MERGE and schema queries get HASH.
            cmd.CommandText = "SELECT N FROM PrintMessagesView";
            Assert.Equal("SELECT N FROM PrintMessagesView OPTION (LOOP JOIN)", cmd.CommandText);
            cmd.CommandText = "SELECT B FROM PreviewInfoView";
            Assert.Equal("SELECT B FROM PreviewInfoView OPTION (MERGE JOIN)", cmd.CommandText);
            cmd.CommandText = "SELECT * FROM INFORMATION_SCHEMA.TABLES";
            Assert.Equal("SELECT * FROM INFORMATION_SCHEMA.TABLES OPTION (HASH JOIN)", cmd.CommandText);
            // A view outside the hinted set passes through unchanged, so no default hint is added.
            cmd.CommandText = "SELECT * FROM PrintersView";
            Assert.Equal("SELECT * FROM PrintersView", cmd.CommandText);
            // a disposed command goes back to the pool and comes out again with a fresh inner command
            cmd.Dispose();
            // Asked for again straight after disposal, the pool hands back the very same wrapper
            // object, which Assert.Same checks by reference.
            IDbCommand again = OptimizedDbCommand.GetInstance(new SqlConnection());
            Assert.Same(cmd, again);
            Assert.Equal("", again.CommandText);
            again.Dispose();
        }

        [Fact]
        public void TooltipsListTheFieldsThatAreSet()
        {
            // The culture is forced to invariant so the Last Modified text comes out the same on
            // every machine, as the exact-string assertion below needs.
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                var format = new LabelFormat { BaseFileName = "a.btw", FileName = @"C:\f\a.btw", ModifiedDateTime = new DateTime(2020, 1, 2, 3, 4, 0) };
                // Revision is not set yet, so no Document Revision line appears, and every line,
                // including the last, ends in CRLF.
                Assert.Equal("Document Name: a.btw\r\nDocument Path: C:\\f\\a.btw\r\nLast Modified: 01/02/2020 03:04\r\n", LabelFormat.GetFormatTooltip(format));
                format.Revision = 3;
                // Once Revision is set, its line appears between the path and the Last Modified
                // line.
                Assert.Contains("\r\nDocument Revision: 3\r\nLast Modified", LabelFormat.GetFormatTooltip(format));

                // An empty Comment counts as unset and gives no line, as the exact match shows.
                var printer = new Printer { Name = "P1", Model = "M", Host = "srv", Port = "LPT1", Comment = "" };
                Assert.Equal("Name: P1\r\nModel: M\r\nServer: srv\r\nPort: LPT1\r\n", Printer.GetPrinterTooltip(printer));
                printer.Comment = "hall";
                Assert.EndsWith("Port: LPT1\r\nComment: hall\r\n", Printer.GetPrinterTooltip(printer));

                // Server tooltips end their lines with Environment.NewLine rather than the fixed
                // CRLF of the other two, so the expected text is built from it.
                string nl = Environment.NewLine;
                var server = new Server { Name = "PS1", Domain = "corp", Workgroup = "wg" };
                Assert.Equal("Name: PS1" + nl + "Domain: corp" + nl, Server.GetServerTooltip(server));
                // With Domain empty, Workgroup is listed in its place; with both set, only Domain
                // appears.
                server.Domain = "";
                Assert.Equal("Name: PS1" + nl + "Workgroup: wg" + nl, Server.GetServerTooltip(server));

                // A null item gives an empty string, not an exception, for all three tooltip
                // builders.
                Assert.Equal("", LabelFormat.GetFormatTooltip(null));
                Assert.Equal("", Printer.GetPrinterTooltip(null));
                Assert.Equal("", Server.GetServerTooltip(null));
            }
            finally
            {
                // Runs even when an assertion fails, so later tests on this thread see the culture
                // they started with.
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }
    }
}
