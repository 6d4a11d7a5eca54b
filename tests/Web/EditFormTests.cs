/*
 * Drives CustomerEdit.aspx in the shared WebSite fixture through Browser, and checks the database
 * directly through _site.Customers. The tests cover insert, update and delete, enabling Delete by
 * signed-in user, saving a calendar pick, serving the photo as a GIF, and a Method whose signature
 * the page does not load. All Web classes share one site and database, so each test adds the
 * customers it needs and relies on none being absent.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using JalmeLia;
using Xunit;

namespace TierDeveloper.Tests.Web
{
    /// <summary>
    /// xUnit gives every class in the "Web" collection the same WebSite instance and runs those
    /// classes one after another.
    /// </summary>
    [Collection("Web")]
    public class EditFormTests
    {
        private readonly WebSite _site;

        public EditFormTests(WebSite site)
        {
            _site = site;
        }

        [Fact]
        public void SaveInsertsThenUpdatesAndDeleteRemoves()
        {
            // Login.aspx sets a cookie, and the Browser sends it on the following requests.
            Browser b = new Browser(_site.Host).Get("Login.aspx?user=alice").Get("CustomerEdit.aspx");
            Assert.Equal(new[] { "Retail", "Wholesale" }, b.Options("ddlCategory"));   // ListValidator filled it
            // The drop-down posts its value "2", which must land in CategoryId 2.
            b.Set("txtName", "Edna").Set("txtBalance", "12.5").Set("ddlCategory", "2").Click("btnSave");

            // After the first save, lblId shows the new key, which is used to read the row back.
            int id = int.Parse(b.Text("lblId"));
            Sample.Business.Customer saved = _site.Customers.Get(id);
            Assert.Equal(new object[] { "Edna", 12.5m, 2 }, new object[] { saved.Name, saved.Balance, saved.CategoryId });

            // The second save on the same page must update that row: the name changes and lblId
            // stays the same.
            b.Set("txtName", "Edwina").Click("btnSave");
            Assert.Equal("Edwina", _site.Customers.Get(id).Name);
            Assert.Equal(id.ToString(), b.Text("lblId"));

            // Delete removes the row and clears the form, so Get throws and the name box is empty.
            b.Click("btnDelete");
            Assert.Throws<RecordNotFoundException>(() => _site.Customers.Get(id));
            Assert.Equal("", b.Value("txtName"));
        }

        [Fact]
        public void DeleteIsEnabledOnlyForUsersTheRuleAllows()
        {
            int id = _site.AddCustomer("Pia").CustomerId;
            string url = "CustomerEdit.aspx?Method=Get(Int32)&prm0=" + id;
            // Anonymous visitors and bob see Delete disabled, even after a save postback; only
            // alice gets it enabled.
            Assert.Contains("disabled", new Browser(_site.Host).Get(url).Tag("btnDelete"));
            Browser bob = new Browser(_site.Host).Get("Login.aspx?user=bob").Get(url);
            Assert.Contains("disabled", bob.Tag("btnDelete"));
            Assert.Contains("disabled", bob.Click("btnSave").Tag("btnDelete"));
            Assert.DoesNotContain("disabled", new Browser(_site.Host).Get("Login.aspx?user=alice").Get(url).Tag("btnDelete"));
        }

        [Fact]
        public void DatePickerSelectionIsSaved()
        {
            int id = _site.AddCustomer("Dora").CustomerId;
            Browser b = new Browser(_site.Host).Get("CustomerEdit.aspx?Method=Get(Int32)&prm0=" + id);
            DateTime date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 15);   // in the month shown
            // The Calendar postback argument is the number of days since 1 January 2000. For
            // example, 15 January 2000 posts "14".
            b.PostBack("dtpBirthDate", (date - new DateTime(2000, 1, 1)).Days.ToString()).Click("btnSave");
            Assert.Equal(date, _site.Customers.Get(id).BirthDate);
        }

        [Fact]
        public void PictureBoxServesThePhotoAsGif()
        {
            MemoryStream png = new MemoryStream();
            using (Bitmap bmp = new Bitmap(4, 3))
                bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            // A 4×3 PNG is stored as the photo; the page must hand it out as a GIF.
            int id = _site.AddCustomer("Pete", 0m, png.ToArray()).CustomerId;

            Browser b = new Browser(_site.Host).Get("CustomerEdit.aspx?Method=Get(Int32)&prm0=" + id);
            string src = Browser.Attr(b.Tag("picPhoto"), "src");
            Assert.Contains("ImageControl_picPhoto=1", src);
            // Browser paths carry no leading slash, so the src is requested from
            // "CustomerEdit.aspx" onward.
            b.Get(src.Substring(src.IndexOf("CustomerEdit.aspx")));
            // "GIF8" is the start of every GIF header.
            Assert.Equal("GIF8", Encoding.ASCII.GetString(b.Body, 0, 4));
        }

        [Fact]
        public void MethodOfAnotherSignatureLoadsNothing()
        {
            int id = _site.AddCustomer("Sig").CustomerId;
            // The same id with Get(String) must load nothing; the Get(Int32) request below shows
            // the id itself is valid.
            Browser b = new Browser(_site.Host).Get("CustomerEdit.aspx?Method=Get(String)&prm0=" + id);
            Assert.Equal("", b.Value("txtName"));
            Assert.Equal("Sig", new Browser(_site.Host).Get("CustomerEdit.aspx?Method=Get(Int32)&prm0=" + id).Value("txtName"));
        }
    }
}
