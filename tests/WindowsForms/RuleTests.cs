/*
 * Checks ParameterDescriptor resolution, event wiring and report sources directly on the library
 * types, without running the example application or the designer.
 */
using System;
using TierDeveloper.Windows.Forms;
using TierDeveloper.Windows.Forms.Utility;
using Xunit;

namespace TierDeveloper.Tests.WindowsForms
{
    /// <summary>The rules the commands and managers rest on: hard-coded parameter values resolved when a command runs, event handlers, the report source.</summary>
    public class RuleTests
    {
        [Fact]
        public void TodayWithAnOffsetResolvesToADateForDateParameters()
        {
            // For DateTime parameters "Today +3 days" becomes today plus three days, and "today"
            // matches regardless of case; for a string parameter the same text stays literal.
            Assert.Equal(DateTime.Today.AddDays(3), Common.ResolveParameter(new ParameterDescriptor(typeof(DateTime), "Today +3 days")));
            Assert.Equal(DateTime.Today, Common.ResolveParameter(new ParameterDescriptor(typeof(DateTime), "today")));
            Assert.Equal("today", Common.ResolveParameter(new ParameterDescriptor(typeof(string), "today")));
        }

        [Fact]
        public void UserResolvesToTheMenuManagersLoggedInUser()
        {
            MenuManager menu = new MenuManager { LoggedInUser = "ann" };
            // "$user" resolves only when a MenuManager is passed; without one the literal "$user"
            // comes back.
            Assert.Equal("ann", Common.ResolveParameter(new ParameterDescriptor(typeof(string), "$user"), menu));
            Assert.Equal("$user", Common.ResolveParameter(new ParameterDescriptor(typeof(string), "$user")));
        }

        [Fact]
        public void EachEventOfAFormManagerReachesOnlyItsOwnHandlers()
        {
            ReadOnlyFormManager form = new ReadOnlyFormManager();
            int executing = 0, failed = 0;
            form.CommandExecuting += delegate { executing++; };
            form.ExceptionOccured += delegate { failed++; };
            // Raising CommandExecuting must not reach the ExceptionOccured handler.
            form.OnCommandExecuting(form, EventArgs.Empty);
            Assert.Equal(1, executing);
            Assert.Equal(0, failed);
        }

        [Fact]
        public void AReportWhoseSourceIsAFileTakesTheDataSetOnIt()
        {
            ReportFormManager report = new ReportFormManager();
            // GetTempFileName creates an empty file, so ReportSource is given a path that exists.
            report.ReportSource = System.IO.Path.GetTempFileName();
            System.Data.DataTable table = new System.Data.DataTable();
            report.DataSource = table;
            // After DataSource is set, ReportSource holds a ReportDocument whose DataSource is
            // that same table.
            Assert.Same(table, ((CrystalDecisions.CrystalReports.Engine.ReportDocument)report.ReportSource).DataSource);
        }
    }
}
