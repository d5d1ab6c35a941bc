/*
 * Drives the admin pages through the Browser helper and checks each outcome twice: in the returned
 * HTML and with direct queries through Database. Each test creates its own users, and signing in
 * afterwards shows whether a stored, edited or deleted account works or is gone.
 */
using System.Text.RegularExpressions;

namespace EllaBex.Tests;

/// <summary>The admin pages: register a user, manage users, the user list and the sign-in report.</summary>
public class AdminTests
{
    /// <summary>
    /// Fills the registration wizard's fields and presses its Next button. The returned Browser
    /// shows where that led: Default.aspx on success, or the register page with its message.
    /// </summary>
    static Browser Register(string name, string password, string email, string level = "2")
    {
        var browser = Browser.SignedIn().Get("NewAccountRegisterPage.aspx");
        return browser.Post(new()
        {
            ["UserName"] = name, ["Password"] = password, ["ConfirmPassword"] = password, ["Email"] = email,
            ["UserCode"] = "R1", ["txtName"] = "Rita", ["txtLastName"] = "Reg", ["drpLevel"] = level
        }, "StepNextButtonButton");
    }

    /// <summary>
    /// The cast is to long because PostgreSQL's count(*) is a bigint.
    /// </summary>
    static long Stored(string name) => (long)Database.Scalar("SELECT count(*) FROM MUsers WHERE UserName = @p0", name);

    [Fact]
    public void Register_StoresTheUserWithTheChosenLevel_WhoCanSignIn()
    {
        // Eight hex digits of a new Guid make a name that is unlikely to exist already.
        string name = "reg" + Guid.NewGuid().ToString("N").Substring(0, 8);

        Assert.Equal("Default.aspx", Register(name, "Secret-77", name + "@example.com", "1").Page);

        // Display is txtName and txtLastName joined by a space, and Level and Code come from
        // drpLevel and UserCode.
        Assert.Equal("Rita Reg", Database.Scalar("SELECT Display FROM MUsers WHERE UserName = @p0 AND Level = 1 AND Code = 'R1'", name));
        Assert.Equal("ManageUserPage.aspx", Browser.SignedIn(name, "Secret-77").Get("ManageUserPage.aspx").Page);
    }

    [Fact]
    public void Register_RejectsATakenName_WithItsMessage()
    {
        string name = "dup" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Register(name, "Secret-77", name + "@example.com");

        var again = Register(name, "Other-88", name + "@example.com");

        Assert.Contains("That account already exists. Please select an different account name.", again.Html);
        Assert.Equal(1, Stored(name));
    }

    [Fact]
    public void Register_KeepsNamesWithSpacesOrInThePasswordAndBadEmailsOut()
    {
        string name = "chk" + Guid.NewGuid().ToString("N").Substring(0, 8);

        // Each case uses its own name, so a rejection cannot come from a duplicate instead. The
        // second case hides name + "a" inside the password "x" + name + "a1".
        var mistakes = new[]
        {
            (Register(" " + name, "Secret-77", name + "@example.com"), "The username cannot contain leading or trailing spaces."),
            (Register(name + "a", "x" + name + "a1", name + "@example.com"), "The username may not appear anywhere in the password."),
            (Register(name + "b", "Secret-77", "not-an-address"), "Invalid Email Address")
        };

        foreach (var (page, message) in mistakes)
        {
            Assert.Equal("NewAccountRegisterPage.aspx", page.Page);
            Assert.Contains(message, page.Html);
        }
        Assert.Equal(0, Stored(" " + name) + Stored(name) + Stored(name + "a") + Stored(name + "b"));
    }

    [Fact]
    public void ManageUsers_ListsEditsAndDeletes_AndSignInFollows()
    {
        string name = Database.NewUser(2, "pw-manage1");
        int id = (int)Database.Scalar("SELECT Id FROM MUsers WHERE UserName = @p0", name);
        var browser = Browser.SignedIn().Get("ManageUserPage.aspx");
        Assert.Contains("<td>" + name + "</td>", browser.Html);

        string grid = "ctl00$ContentPlaceHolder1$GridView1";
        int index = RowIndex(browser.Html, id);
        browser.Event(grid, "Edit$" + index);
        // The inputs ctl03 to ctl07 of the row in edit mode are, in page order, Code, Name,
        // LastName, Email and Level, matching the order of values below.
        var editors = Regex.Matches(browser.Html, "name=\"(ctl00\\$ContentPlaceHolder1\\$GridView1\\$ctl\\d+\\$ctl0[3-7])\"").Select(m => m.Groups[1].Value).ToList();
        var update = Regex.Match(browser.Html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">Update").Groups[1].Value;
        var values = new[] { "E9", "Edna", "Edit", "edna@example.com", "1" };
        browser.Event(update, "", editors.Select((e, i) => (e, i)).ToDictionary(x => x.e, x => values[x.i]));

        Assert.Contains("<td>" + name + "</td><td>E9</td><td>Edna</td><td>Edit</td><td>edna@example.com</td><td>1</td>", browser.Html);
        // The old password still works, since UpdateUser does not change Password.
        Assert.Equal("ManageUserPage.aspx", Browser.SignedIn(name, "pw-manage1").Get("ManageUserPage.aspx").Page);

        browser.Event(grid, "Delete$" + RowIndex(browser.Html, id));
        Assert.DoesNotContain("<td>" + name + "</td>", browser.Html);
        // Sign-in fails once DeleteUser has removed the user's UserLogins rows and then the user
        // row.
        Assert.Contains("Login Failed.", Browser.SignedIn(name, "pw-manage1").Html);
    }

    /// <summary>
    /// Finds the grid row index next to the Id cell: for
    /// "Delete$3&amp;#39;)"&gt;Delete&lt;/a&gt;&lt;/td&gt;&lt;td&gt;42&lt;/td&gt;" and id 42 it
    /// gives 3. With no row for the id, First throws.
    /// </summary>
    static int RowIndex(string html, int id)
    {
        var ids = Regex.Matches(html, "Delete\\$(\\d+)&#39;\\)\">Delete</a></td><td>(\\d+)</td>");
        return int.Parse(ids.First(m => m.Groups[2].Value == id.ToString()).Groups[1].Value);
    }

    [Fact]
    public void UserList_ShowsEachUserWithTheirLevel()
    {
        string name = Database.NewUser(2);

        var browser = Browser.SignedIn().Get("AgentInfoPage.aspx");

        // Single fails unless exactly one row has the name in column 1.
        var row = browser.Rows.Single(r => r[1] == name);
        Assert.Equal(new[] { "Test", "User", "2", "User" }, row.Skip(2).Take(4));
    }

    [Fact]
    public void SignInReport_ShowsTheSignInsOfTheChosenDays_EndDayWhole()
    {
        string name = Database.NewUser(2);
        // Four sign-ins around 10 to 11 May: one minute before the start, the start's midnight,
        // late on the end day, and the next midnight. Only the middle two are expected, because
        // the end day counts up to the following midnight.
        foreach (var time in new[] { "2031-05-09 23:59", "2031-05-10 00:00", "2031-05-11 23:30", "2031-05-12 00:00" })
            Database.Scalar("INSERT INTO UserLogins (UserId, SessionId, IpAddress, LoginTime) SELECT Id, 'S' || @p1, '10.0.0.1', @p1::timestamp FROM MUsers WHERE UserName = @p0", name, time);

        // The dates are day first, so 10/05/2031 is 10 May.
        var browser = Browser.SignedIn().Get("UserLogInReport.aspx")
            .CreateReport(new() { ["hdDateBegin"] = "10/05/2031", ["hdDateEnd"] = "11/05/2031" });

        var sessions = browser.Rows.Where(r => r[1] == name).Select(r => r[3]);
        Assert.Equal(new[] { "S2031-05-10 00:00", "S2031-05-11 23:30" }, sessions);

        // A begin date that cannot be parsed gives a message instead of a report.
        browser.CreateReport(new() { ["hdDateBegin"] = "not a date", ["hdDateEnd"] = "11/05/2031" });
        Assert.Contains("The report could not be created", browser.Html);
    }
}
