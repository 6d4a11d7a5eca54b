/*
 * Starts the TDS server on a new database file with the sample tables, then locates the repository
 * by walking up to TierDeveloper.sln. It hosts examples/WebExample/Site through SiteHost and
 * points the site's SampleDb at the server from inside the site's domain. Tests reach the same
 * database directly through Customers and AddCustomer. Browser sends every request through Send,
 * which carries cookies, follows redirects, fails the test on any status other than 200, and
 * rereads the page's form. Set, Click and PostBack therefore always work on the latest page's
 * fields and action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Sample.Business;
using WebExample;
using Xunit;

namespace TierDeveloper.Tests.Web
{
    /// <summary>
    /// The SQL stand-in on a free port with fresh sample tables, and examples/WebExample/Site in its
    /// own application domain (as WebHost serves it) connected to that server.
    /// </summary>
    public class WebSite : IDisposable
    {
        public readonly Stubs.TdsServer.TdsServer Server;
        public readonly SiteHost Host;

        public WebSite()
        {
            // A new GUID in the file name gives each fixture its own database file.
            string db = Path.Combine(Path.GetTempPath(), "web-tests-" + Guid.NewGuid().ToString("N") + ".db");
            Server = new Stubs.TdsServer.TdsServer(db, 0).Start();
            new SampleDatabase(Server.ConnectionString).Create();
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks upward until the folder holds TierDeveloper.sln. TrimEnd makes
            // GetDirectoryName drop a whole segment: "/r/tests/bin/" becomes "/r/tests/bin", then
            // "/r/tests".
            while (!File.Exists(Path.Combine(root, "TierDeveloper.sln")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            Host = SiteHost.Create(Path.Combine(root, "examples", "WebExample", "Site"));
            // Static fields are per application domain, so SiteSetup is created inside Host.Domain
            // from this assembly. Because it is a MarshalByRefObject, Connect runs there through
            // the proxy.
            SiteSetup setup = (SiteSetup)Host.Domain.CreateInstanceFromAndUnwrap(typeof(SiteSetup).Assembly.Location, typeof(SiteSetup).FullName);
            setup.Connect(Server.ConnectionString);
        }

        public CustomerPersistence Customers
        {
            // Each access builds a new persistence object on the server's connection string,
            // working in the test's own domain.
            get { return new CustomerPersistence(Server.ConnectionString); }
        }

        public Customer AddCustomer(string name, decimal balance = 0m, byte[] photo = null)
        {
            Customer c = new Customer { Name = name, Email = name.ToLower() + "@example.org", Balance = balance, Photo = photo };
            Customers.Insert(c);
            // Tests read CustomerId from the returned object after Insert.
            return c;
        }

        public void Dispose()
        {
            // The shared fixture is disposed once, after the last test of the collection.
            Server.Stop();
        }
    }

    /// <summary>Runs inside the site's domain: points the sample classes at the test's server.</summary>
    public class SiteSetup : MarshalByRefObject
    {
        public void Connect(string connectionString)
        {
            // This sets the static in the site's domain, which is the copy its pages use.
            SampleDb.ConnectionString = connectionString;
        }
    }

    /// <summary>
    /// Links the name "Web" to one WebSite shared by every test class marked with that collection.
    /// </summary>
    [CollectionDefinition("Web")]
    public class WebCollection : ICollectionFixture<WebSite> { }

    /// <summary>
    /// A browser over SiteHost: keeps cookies, follows redirects and posts a page's form back with
    /// its view state, its field values (changed by Set) and the clicked button or event target.
    /// </summary>
    public class Browser
    {
        private readonly SiteHost _host;
        /// <summary>
        /// Cookies are kept by name, so a later Set-Cookie for the same name replaces the value.
        /// </summary>
        private readonly Dictionary<string, string> _cookies = new Dictionary<string, string>();
        /// <summary>
        /// The field values of the current page's form. ReadForm replaces them on every response,
        /// and Set edits them in between.
        /// </summary>
        private Dictionary<string, string> _fields = new Dictionary<string, string>();
        /// <summary>
        /// Where Post sends the form, taken from the current page's form tag.
        /// </summary>
        private string _action;

        public string Html;
        public string Url;
        public int Status;
        public string[][] Headers;
        public byte[] Body;

        public Browser(SiteHost host)
        {
            _host = host;
        }

        public Browser Get(string url)
        {
            return Send("GET", url, null);
        }

        public Browser Set(string name, string value)
        {
            // The value stays only until the next response replaces the fields, so Set must come
            // before the Click or PostBack that should carry it.
            _fields[name] = value;
            return this;
        }

        public Browser Click(string button)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>(_fields);
            // Only the clicked button is posted, with the value "x", on a copy so the button name
            // does not stick to later posts.
            fields[button] = "x";
            return Post(fields);
        }

        /// <summary>A __doPostBack(target, argument) postback (grid commands, calendar days).</summary>
        public Browser PostBack(string target, string argument)
        {
            // On a copy, the target and argument fill the ASP.NET event fields. PostBack("", "")
            // posts the form with no event.
            Dictionary<string, string> fields = new Dictionary<string, string>(_fields);
            fields["__EVENTTARGET"] = target;
            fields["__EVENTARGUMENT"] = argument;
            return Post(fields);
        }

        private Browser Post(Dictionary<string, string> fields)
        {
            StringBuilder body = new StringBuilder();
            // Keys and values are URL-encoded and joined with "&"; {txtName: "Ada Lovelace"}
            // becomes "txtName=Ada+Lovelace".
            foreach (KeyValuePair<string, string> f in fields)
                body.Append(body.Length == 0 ? "" : "&").Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
            return Send("POST", _action, Encoding.UTF8.GetBytes(body.ToString()));
        }

        private Browser Send(string method, string url, byte[] body)
        {
            // At most five requests follow one another. A chain still redirecting after that
            // leaves the status at 302 and fails the check below.
            for (int hops = 0; hops < 5; hops++)
            {
                // Url is reset on each hop, so it ends as the address of the final page.
                Url = url;
                int q = url.IndexOf('?');
                List<string[]> headers = new List<string[]>();
                List<string> cookies = new List<string>();
                foreach (KeyValuePair<string, string> c in _cookies)
                    cookies.Add(c.Key + "=" + c.Value);
                // The Cookie header is sent even when no cookie is held yet.
                headers.Add(new[] { "Cookie", string.Join("; ", cookies) });
                if (body != null)
                    headers.Add(new[] { "Content-Type", "application/x-www-form-urlencoded" });
                Body = _host.Process(method, q < 0 ? url : url.Substring(0, q), q < 0 ? "" : url.Substring(q + 1),
                    headers.ToArray(), body, out Status, out Headers);
                foreach (string[] h in Headers)
                    if (h[0] == "Set-Cookie")
                    {
                        // The part before the first ";" is name=value, split at its first "=";
                        // "a=b=c; path=/" stores a with the value "b=c".
                        string pair = h[1].Split(';')[0];
                        _cookies[pair.Substring(0, pair.IndexOf('='))] = pair.Substring(pair.IndexOf('=') + 1);
                    }
                Html = Encoding.UTF8.GetString(Body);
                // Only a 302 is followed; any other status ends the loop.
                if (Status != 302)
                    break;
                // The follow-up is a GET without a body to the decoded Location, with its leading
                // "/" removed because the host takes relative paths.
                url = WebUtility.UrlDecode(Header("Location")).TrimStart('/');
                method = "GET";
                body = null;
            }
            // The failure message starts at "Application Exception" when present (at the page
            // start otherwise), turns tags and whitespace runs into spaces, and keeps 600
            // characters.
            if (Status != 200)
                Assert.Fail("HTTP " + Status + " for " + Url + ": " + Regex.Replace(Html.Substring(Math.Max(0, Html.IndexOf("Application Exception"))), "<[^>]*>|\\s+", " ").Substring(0, 600));
            // Every final page is reread, so a following Set, Click or PostBack builds on its
            // form.
            ReadForm();
            return this;
        }

        /// <summary>The values the browser would post: inputs, checked boxes, selected options.</summary>
        private void ReadForm()
        {
            // A new dictionary, so fields of the previous page never carry over.
            _fields = new Dictionary<string, string>();
            Match form = Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"");
            // The action is HTML-decoded with any leading "./" trimmed;
            // "./CustomerEdit.aspx?a=1&amp;b=2" becomes "CustomerEdit.aspx?a=1&b=2". A page
            // without a form posts back to its own Url.
            _action = form.Success ? WebUtility.HtmlDecode(form.Groups[1].Value).TrimStart('.', '/') : Url;
            foreach (Match m in Regex.Matches(Html, "<input([^>]*)>"))
            {
                string type = Attr(m.Value, "type"), name = Attr(m.Value, "name");
                // Unnamed inputs, submit buttons (Click adds the one pressed) and unchecked check
                // boxes are not posted.
                if (name == null || type == "submit" || (type == "checkbox" && Attr(m.Value, "checked") == null))
                    continue;
                // A checked check box posts "on"; any other input posts its value, or "" when it
                // has no value attribute.
                _fields[name] = type == "checkbox" ? "on" : Attr(m.Value, "value") ?? "";
            }
            foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // The option rendered with selected="selected" right before its value wins;
                // otherwise the first option with a value does. A select without such an option
                // gets no field.
                Match option = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (!option.Success)
                    option = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                if (option.Success)
                    _fields[m.Groups[1].Value] = WebUtility.HtmlDecode(option.Groups[1].Value);
            }
        }

        /// <summary>
        /// Matches the header name ignoring case and returns the first one found, or null.
        /// </summary>
        public string Header(string name)
        {
            foreach (string[] h in Headers)
                if (string.Equals(h[0], name, StringComparison.OrdinalIgnoreCase))
                    return h[1];
            return null;
        }

        public static string Attr(string tag, string name)
        {
            // The attribute must follow whitespace and use double quotes. "\sname=" finds name="x"
            // but not data-name="x".
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        /// <summary>The whole tag of the element with the given id.</summary>
        public string Tag(string id)
        {
            // Only a lower-case tag whose id matches exactly is found; a missing element fails the
            // test.
            Match m = Regex.Match(Html, "<[a-z]+[^>]*\\sid=\"" + id + "\"[^>]*>");
            Assert.True(m.Success, "no element " + id + " in " + Url);
            return m.Value;
        }

        public string Text(string id)
        {
            // Only span or td elements count, and the text ends at the first "</", so a nested tag
            // cuts it short. Returns null when the element is absent.
            Match m = Regex.Match(Html, "<(span|td)[^>]*\\sid=\"" + id + "\"[^>]*>(.*?)</", RegexOptions.Singleline);
            return m.Success ? WebUtility.HtmlDecode(m.Groups[2].Value) : null;
        }

        /// <summary>The data rows of a grid (cells as text), without header and pager rows.</summary>
        public List<string[]> Rows(string id)
        {
            List<string[]> rows = new List<string[]>();
            // The grid runs from its id to the next "</table>". Rows holding a nested table or no
            // td cell, such as header and pager rows, are skipped.
            int start = Html.IndexOf("id=\"" + id + "\"");
            if (start < 0)
                return rows;
            string table = Html.Substring(start, Html.IndexOf("</table>", start) - start);
            foreach (Match row in Regex.Matches(table, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline))
            {
                if (row.Value.Contains("<table") || !row.Value.Contains("<td"))
                    continue;
                List<string> cells = new List<string>();
                foreach (Match cell in Regex.Matches(row.Groups[1].Value, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline))
                    cells.Add(WebUtility.HtmlDecode(Regex.Replace(cell.Groups[1].Value, "<[^>]*>", "")).Trim());
                rows.Add(cells.ToArray());
            }
            return rows;
        }

        /// <summary>The texts of a drop-down's options.</summary>
        public string[] Options(string id)
        {
            // A missing drop-down leaves the group empty and yields no texts. Without Singleline,
            // an option's text must sit on one line.
            Match select = Regex.Match(Html, "<select[^>]*id=\"" + id + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline);
            List<string> texts = new List<string>();
            foreach (Match option in Regex.Matches(select.Groups[1].Value, "<option[^>]*>(.*?)</option>"))
                texts.Add(WebUtility.HtmlDecode(option.Groups[1].Value));
            return texts.ToArray();
        }

        public string Value(string name)
        {
            string v;
            // Reads the current form value as ReadForm found it or Set changed it, or null when
            // the form has no such field.
            return _fields.TryGetValue(name, out v) ? v : null;
        }
    }
}
