/*
 * Checks the read-only, search and report pages of the example site through Browser, using
 * customers added to the shared database. These cover loading by prm0 and moving to the edit page,
 * filtering a search by a name prefix, filling a report from the Method and PersistenceObject in
 * the query string, and ignoring an unrelated query key.
 */
using System.Linq;
using Xunit;

namespace TierDeveloper.Tests.Web
{
    [Collection("Web")]
    public class FormPagesTests
    {
        private readonly WebSite _site;

        public FormPagesTests(WebSite site)
        {
            _site = site;
        }

        [Fact]
        public void ReadOnlyPageLoadsThroughItsInitializationAndLinksToTheEditPage()
        {
            int id = _site.AddCustomer("Rita", 7m).CustomerId;
            Browser b = new Browser(_site.Host).Get("CustomerView.aspx?prm0=" + id);
            Assert.Equal("Rita", b.Text("lblName"));
            // The label text is parsed as a decimal, so only its value is compared, not its
            // format.
            Assert.Equal(7m, decimal.Parse(b.Text("lblBalance")));
            b.Click("btnEdit");
            // Edit must redirect to the edit page with the same key, and that page loads the
            // customer.
            Assert.Equal("CustomerEdit.aspx?Method=Get(Int32)&prm0=" + id, b.Url);
            Assert.Equal("Rita", b.Value("txtName"));
        }

        [Fact]
        public void SearchFillsTheListOnThePage()
        {
            foreach (string name in new[] { "Sven", "Svea", "Otto" })
                _site.AddCustomer(name);
            Browser b = new Browser(_site.Host).Get("CustomerSearch.aspx").Set("txtName", "Sve").Click("btnSearch");
            // "Sve" matches Svea and Sven but not Otto. Column 1 of each row holds the name.
            Assert.Equal(new[] { "Svea", "Sven" }, b.Rows("resultGrid").Select(r => r[1]));
        }

        [Fact]
        public void ReportShowsTheRowsOfTheMethodInTheQueryString()
        {
            _site.AddCustomer("Rolf");
            Browser b = new Browser(_site.Host).Get("CustomerReport.aspx?Method=GetAll()&PersistenceObject=Sample.Business.CustomerPersistence");
            Assert.Contains(b.Rows("report_report"), r => r.Contains("Rolf"));
        }

        [Fact]
        public void PagesOpenedWithAnUnrelatedKeyInTheQueryStringStillLoad()
        {
            _site.AddCustomer("Rune");
            // With no prm0, the view page must still return 200 (Send fails the test otherwise)
            // and show an empty name.
            Assert.Equal("", new Browser(_site.Host).Get("CustomerView.aspx?from=menu").Text("lblName"));
            Browser b = new Browser(_site.Host).Get("CustomerReport.aspx?Method=GetAll()&PersistenceObject=Sample.Business.CustomerPersistence&from=menu");
            Assert.Contains(b.Rows("report_report"), r => r.Contains("Rune"));
        }
    }
}
