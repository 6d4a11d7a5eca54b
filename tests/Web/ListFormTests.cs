/*
 * Checks the list page's GridView: sorting, paging, selecting and opening the selected row on the
 * edit page. It also checks that initialization runs only on the first load, that sort state
 * belongs to each visitor's session, and that the signed-in user's name filters the list. Column 1
 * of a row is the id and column 2 the name. Expected values come from the whole shared table,
 * since other tests add rows too.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace TierDeveloper.Tests.Web
{
    [Collection("Web")]
    public class ListFormTests
    {
        private readonly WebSite _site;

        public ListFormTests(WebSite site)
        {
            _site = site;
        }

        [Fact]
        public void GridSortsPagesAndOpensTheSelectedRowInTheEditPage()
        {
            foreach (string name in new[] { "Lars", "Lena", "Lutz", "Lore" })
                _site.AddCustomer(name);
            // The expected order covers every customer in the table, descending in the current
            // culture, because the first click on a column sorts it descending.
            List<string> names = _site.Customers.GetAll().Select(c => c.Name).OrderByDescending(n => n, System.StringComparer.CurrentCulture).ToList();

            Browser b = new Browser(_site.Host).Get("CustomerList.aspx");
            // A page holds three rows, and Edit stays disabled until a row is selected.
            Assert.Equal(3, b.Rows("grid").Count);
            Assert.Contains("disabled", b.Tag("btnEdit"));

            b.PostBack("grid", "Sort$Name");                    // the first sort is descending
            Assert.Equal(names.Take(3), b.Rows("grid").Select(r => r[2]));
            b.PostBack("grid", "Page$2");
            // Page 2 continues at index 3 of the descending list.
            Assert.Equal(names.Skip(3).Take(3), b.Rows("grid").Select(r => r[2]));

            b.PostBack("grid", "Select$0");
            Assert.DoesNotContain("disabled", b.Tag("btnEdit"));
            string id = b.Rows("grid")[0][1];
            b.Click("btnEdit");
            Assert.Equal("CustomerEdit.aspx?Method=Get(Int32)&prm0=" + id, b.Url);
            // Row 0 of page 2 is names[3], so the edit page opened for it must show that name.
            Assert.Equal(names[3], b.Value("txtName"));
        }

        [Fact]
        public void InitializationRunsOnTheFirstLoadAndTheWiredButtonOnPostBack()
        {
            Browser b = new Browser(_site.Host).Get("CustomerList.aspx");
            _site.AddCustomer("Late");
            // An empty postback must not reload the grid, so a customer added after the first load
            // stays hidden until Refresh.
            b.PostBack("", "");
            Assert.DoesNotContain(b.Rows("grid"), r => r[2] == "Late");
            // Refresh reloads the grid, and sorting by CustomerId descending puts the newest row,
            // Late, first.
            b.Click("btnRefresh").PostBack("grid", "Sort$CustomerId");   // newest first
            Assert.Equal("Late", b.Rows("grid")[0][2]);
        }

        [Fact]
        public void EachVisitorSortsTheirOwnList()
        {
            _site.AddCustomer("Nora");
            _site.AddCustomer("carol-2");
            Browser a = new Browser(_site.Host).Get("CustomerList.aspx");
            // carol narrows her own list with Mine in a second browser. The first browser's sort
            // must still list everyone, including Nora.
            new Browser(_site.Host).Get("Login.aspx?user=carol").Get("CustomerList.aspx").Click("btnMine");
            a.PostBack("grid", "Sort$CustomerId");   // newest first
            Assert.Contains(a.Rows("grid"), r => r[2] == "Nora");
        }

        [Fact]
        public void UserParameterIsTheSignedInName()
        {
            _site.AddCustomer("carol-1");
            _site.AddCustomer("dave-1");
            Browser b = new Browser(_site.Host).Get("Login.aspx?user=carol").Get("CustomerList.aspx").Click("btnMine");
            // Only carol's row remains, so Mine filters on the signed-in name and dave-1 is left
            // out.
            Assert.Equal(new[] { "carol-1" }, b.Rows("grid").Select(r => r[2]));
        }
    }
}
