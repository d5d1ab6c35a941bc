/*
 * Drives the running site over HTTP the way a browser would, for the test classes. One HttpClient
 * and its cookie container carry the session across calls. Every Get, Post and Event goes through
 * Send, which stores the final URL after redirects in Url and the returned body in Html. Post and
 * Field read the form from that stored Html, so a page must be fetched before it is posted back.
 * Rows, Column and Parameter pull the report viewer's table and heading out of the current Html
 * with regular expressions.
 */
global using Xunit;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace EllaBex.Tests;

/// <summary>
/// Talks to the running site as a browser does: keeps cookies, follows redirects and posts a
/// page's form back with its hidden state and the fields a person would set.
/// </summary>
public class Browser
{
    /// <summary>
    /// Default account for SignedIn; the sign-in tests expect it to be served the admin pages.
    /// </summary>
    public const string Admin = "admin", AdminPassword = "Ella#2026";

    /// <summary>
    /// Shared with the handler so the session cookie set at sign-in is sent on every later request;
    /// SessionId reads it back from here.
    /// </summary>
    readonly CookieContainer cookies = new CookieContainer();
    readonly HttpClient client;

    public Uri Url { get; private set; }
    public string Html { get; private set; }

    public Browser()
    {
        // The default handler follows redirects, so a post that redirects ends with Url on the
        // target page.
        client = new HttpClient(new HttpClientHandler { CookieContainer = cookies })
        {
            // Relative paths such as "Default.aspx" resolve against this address.
            BaseAddress = new Uri("http://127.0.0.1:8080/")
        };
    }

    /// <summary>
    /// The login page is fetched first so that Post has its hidden state to send back. On success
    /// the result is the page the login redirects to; with a wrong password it stays on the login
    /// page.
    /// </summary>
    public static Browser SignedIn(string user = Admin, string password = AdminPassword)
    {
        var browser = new Browser().Get("AccountLogin.aspx");
        return browser.Post(new() { ["UserName"] = user, ["Password"] = password }, "LoginButton");
    }

    /// <summary>The page the browser is on, e.g. "Default.aspx".</summary>
    public string Page => Url.Segments.Last();

    /// <summary>
    /// Null until the site has set a session cookie.
    /// </summary>
    public string SessionId => cookies.GetCookies(client.BaseAddress)["ASP.NET_SessionId"]?.Value;

    public Browser Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, path));

    /// <summary>Posts the form back with these fields set (by the end of their names) and the button pressed.</summary>
    public Browser Post(Dictionary<string, string> set, string button = null)
    {
        var form = Fields();
        // Every name attribute on the page, HTML-decoded and in page order, including those of
        // selects and submit buttons that Fields leaves out.
        var names = Regex.Matches(Html, "name=\"([^\"]*)\"").Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();
        foreach (var field in set)
            form[names.FirstOrDefault(n => n == field.Key || n.EndsWith("$" + field.Key)) ?? field.Key] = field.Value;
        if (button != null)
            form[names.First(n => n.EndsWith("$" + button))] = "pressed";
        // Posts to the current URL, which is the page after any redirects.
        return Send(new HttpRequestMessage(HttpMethod.Post, Url) { Content = new FormUrlEncodedContent(form) });
    }

    /// <summary>Posts back as a link does through __doPostBack.</summary>
    public Browser Event(string target, string argument, Dictionary<string, string> set = null)
    {
        // Copies set, so the caller's dictionary is left unchanged. Post matches the two keys
        // exactly against the page's own hidden fields of those names.
        var fields = new Dictionary<string, string>(set ?? new()) { ["__EVENTTARGET"] = target, ["__EVENTARGUMENT"] = argument };
        return Post(fields);
    }

    public Browser CreateReport(Dictionary<string, string> set) => Post(set, "btn_CreateReport");

    /// <summary>The report that the page opened in ReportViewer.aspx.</summary>
    public Browser Viewer()
    {
        // The report pages answer a good request with a script opening the viewer; asserting it
        // first makes a failed request fail here instead of reading an empty viewer.
        Assert.Contains("window.open('ReportViewer.aspx?Param=CarRegister_Document')", Html);
        return Get("ReportViewer.aspx?Param=CarRegister_Document");
    }

    public string PostJson(string path, string json)
    {
        // Blocks on the result and returns the body whatever the status code.
        var response = client.PostAsync(path, new StringContent(json, Encoding.UTF8, "application/json")).Result;
        return response.Content.ReadAsStringAsync().Result;
    }

    public string GetJson(string path)
    {
        var request = new HttpRequestMessage(HttpMethod.Get, path);
        // An empty body gives the GET a JSON content type, so the service answers in JSON.
        request.Content = new StringContent("", Encoding.UTF8, "application/json");
        return client.Send(request).Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// Finds only names with a "$"-separated prefix, and throws if none matches.
    /// </summary>
    public string Field(string name) => Fields().First(f => f.Key.EndsWith("$" + name)).Value;

    /// <summary>The rows of the viewer's table, without its heading row.</summary>
    public List<string[]> Rows
    {
        get
        {
            // The lazy match ends at the first closing table tag after the first report table.
            var table = Regex.Match(Html, "<table class=\"report-table\".*?</table>", RegexOptions.Singleline);
            Assert.True(table.Success, "no report table in " + Page);
            // Skip drops the heading row, whose cells are th rather than td; every other row
            // yields its decoded td cells in order.
            return Regex.Matches(table.Value, "<tr>(.*?)</tr>", RegexOptions.Singleline).Skip(1)
                .Select(r => Regex.Matches(r.Groups[1].Value, "<td>(.*?)</td>").Select(c => WebUtility.HtmlDecode(c.Groups[1].Value)).ToArray())
                .ToList();
        }
    }

    /// <summary>The cells of one column of the viewer's table.</summary>
    public List<string> Column(string name)
    {
        // Headings come from the table's first row and are compared undecoded and exactly.
        var heading = Regex.Matches(Regex.Match(Html, "<table class=\"report-table\".*?</tr>", RegexOptions.Singleline).Value, "<th>(.*?)</th>")
            .Select(h => h.Groups[1].Value).ToList();
        int index = heading.IndexOf(name);
        Assert.True(index >= 0, "no column " + name);
        // Throws if a row has fewer cells than the heading.
        return Rows.Select(r => r[index]).ToList();
    }

    /// <summary>A report parameter as the viewer shows it in the heading.</summary>
    public string Parameter(string name) =>
        WebUtility.HtmlDecode(Regex.Match(Html, "<dt>" + name + "</dt><dd>(.*?)</dd>").Groups[1].Value);

    /// <summary>
    /// RequestMessage on the response carries the URL after redirects, which is how Page sees where
    /// the site sent the browser. The status code is not checked.
    /// </summary>
    Browser Send(HttpRequestMessage request)
    {
        var response = client.Send(request);
        Url = response.RequestMessage.RequestUri;
        Html = response.Content.ReadAsStringAsync().Result;
        return this;
    }

    /// <summary>
    /// Builds what a browser would submit: named inputs except submit buttons, and checkboxes and
    /// radios only when ticked. Attributes match only in double quotes, and a missing one reads as
    /// "". A later input with the same name overwrites an earlier one.
    /// </summary>
    Dictionary<string, string> Fields()
    {
        var form = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
        {
            string Attribute(string a) => WebUtility.HtmlDecode(Regex.Match(input.Value, a + "=\"([^\"]*)\"").Groups[1].Value);
            string type = Attribute("type"), name = Attribute("name");
            // Only the checked="checked" spelling counts as ticked.
            bool ticked = input.Value.Contains("checked=\"checked\"");
            if (name != "" && type != "submit" && ((type != "checkbox" && type != "radio") || ticked))
                form[name] = Attribute("value");
        }
        // Only selects whose first attribute is name are found.
        foreach (Match select in Regex.Matches(Html, "<select name=\"([^\"]*)\".*?</select>", RegexOptions.Singleline))
        {
            // Needs selected before value in the option tag; a select with no selected option
            // posts "" rather than its first option.
            var selected = Regex.Match(select.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            form[WebUtility.HtmlDecode(select.Groups[1].Value)] = selected.Success ? selected.Groups[1].Value : "";
        }
        return form;
    }
}
