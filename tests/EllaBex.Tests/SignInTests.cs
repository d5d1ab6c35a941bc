/*
 * Checks sign-in and sign-out, the access rules that send visitors to the login page or home, and
 * the contact page, all by following redirects and comparing the page the browser lands on. Test
 * users come from Database.NewUser, each with a fresh name.
 */
namespace EllaBex.Tests;

/// <summary>Sign-in and out, the master page's access rules, home and contact.</summary>
public class SignInTests
{
    /// <summary>
    /// Pages the admin is served and a level 2 user is sent home from.
    /// </summary>
    static readonly string[] AdminPages = { "NewAccountRegisterPage.aspx", "ManageUserPage.aspx", "AgentInfoPage.aspx", "UserLogInReport.aspx" };

    [Fact]
    public void SignIn_StartsTheSessionAndRecordsIt_AndSignOutEndsIt()
    {
        var browser = Browser.SignedIn();

        Assert.Equal("Default.aspx", browser.Page);
        Assert.Contains("Signed in as", browser.Html);
        // The login row must match this browser's session cookie and be recent.
        var recorded = Database.Scalar("SELECT IpAddress FROM UserLogins g JOIN MUsers u ON u.Id = g.UserId WHERE u.UserName = 'admin' AND g.SessionId = @p0 AND g.LoginTime > now() - interval '5 minutes'",
            browser.SessionId);
        Assert.Equal("127.0.0.1", recorded);

        // Takes the postback target of the Sign out link from its HTML-encoded __doPostBack call.
        var signOut = System.Text.RegularExpressions.Regex.Match(browser.Html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">Sign out").Groups[1].Value;
        browser.Event(signOut, "");
        // After signing out, a page that needs sign-in sends the browser to the login page.
        Assert.Equal("AccountLogin.aspx", browser.Get("ContractUsPage.aspx").Page);
    }

    [Fact]
    public void WrongPassword_ShowsLoginFailed_AndStartsNoSession()
    {
        var browser = Browser.SignedIn(Browser.Admin, "not-the-password");

        Assert.Contains("Login Failed.", browser.Html);
        Assert.Equal("AccountLogin.aspx", browser.Get("ContractUsPage.aspx").Page);
    }

    [Fact]
    public void VisitorNotSignedIn_IsSentToTheLoginPage_ExceptFromHome()
    {
        var browser = new Browser();

        Assert.Equal("Default.aspx", browser.Get("Default.aspx").Page);
        Assert.Contains("EllaBex car park reports", browser.Html);
        // Every page except home must redirect a visitor who is not signed in.
        foreach (var page in AdminPages.Concat(new[] { "ContractUsPage.aspx", "Report_3_1.aspx", "ReportViewer.aspx" }))
            Assert.Equal("AccountLogin.aspx", browser.Get(page).Page);
    }

    [Fact]
    public void AdminPages_SendOtherLevelsHome_AndServeLevelOne()
    {
        // A new user at level 2, unique to this test.
        var user = Browser.SignedIn(Database.NewUser(2), Database.UserPassword);
        var admin = Browser.SignedIn();

        foreach (var page in AdminPages)
        {
            Assert.Equal("Default.aspx", user.Get(page).Page);
            Assert.Equal(page, admin.Get(page).Page);
        }
    }

    [Fact]
    public void ContactPage_ShowsToASignedInUser()
    {
        var browser = Browser.SignedIn(Database.NewUser(2), Database.UserPassword);

        Assert.Contains("<h1>Contact us</h1>", browser.Get("ContractUsPage.aspx").Html);
    }
}
