/*
 * Tests the report pages end to end against the cars and logs in fleet.sql. A typical test signs
 * in fresh, opens a report page, posts filters through its hidden fields with CreateReport, then
 * opens the viewer and reads its rows and heading parameters. Report data reaches the viewer
 * through the signed-in session, so each request needs its own cookies. Some tests post the same
 * page again, and every value they leave unset is whatever the previous response rendered.
 */
namespace EllaBex.Tests;

/// <summary>The report pages, the viewer, the web service and the page method.</summary>
public class ReportTests
{
    /// <summary>
    /// Caption the viewer shows for a filter left on use-all.
    /// </summary>
    const string All = "ทั้งหมด";

    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one; LoadFleet loads
    /// the data only the first time.
    /// </summary>
    public ReportTests() => Database.LoadFleet();

    /// <summary>
    /// A null filter posts its use-all flag as "true" with an empty list. A value posts "false"
    /// with the list; carTypes "201,203" gives hdUseAllCarTyp "false" and hdCarTypList "201,203".
    /// </summary>
    static Dictionary<string, string> Filters(string from, string to, string carTypes = null, string agents = null, string branches = null, string statuses = null) => new()
    {
        ["hdDateBegin"] = from, ["hdDateEnd"] = to,
        ["hdUseAllCarTyp"] = carTypes == null ? "true" : "false", ["hdCarTypList"] = carTypes ?? "",
        ["hdUseAllAgent"] = agents == null ? "true" : "false", ["hdSelectAgents"] = agents ?? "",
        ["hdUseAllBranch"] = branches == null ? "true" : "false", ["hdBranchList"] = branches ?? "",
        ["hdUseAllStatus"] = statuses == null ? "true" : "false", ["hdReportStatus"] = statuses ?? ""
    };

    /// <summary>
    /// Cell 4 is the licence and cell 1 the time, cut to 16 characters so "dd/MM/yyyy HH:mm:ss"
    /// loses its seconds.
    /// </summary>
    static List<string> Times(Browser report) =>
        report.Rows.Select(r => r[4] + " " + r[1].Substring(0, 16)).ToList();

    /// <summary>
    /// Each entry and exit log page must honour the same filters and give the same rows.
    /// </summary>
    [Theory]
    [InlineData("Report_3_1.aspx")]
    [InlineData("Report_3_3.aspx")]
    [InlineData("Report_3_4.aspx")]
    [InlineData("Report_3_5.aspx")]
    [InlineData("Report_3_6.aspx")]
    [InlineData("Report_3_7.aspx")]
    [InlineData("Report3_8.aspx")]
    [InlineData("Report_3_9.aspx")]
    public void EntryExitLog_ShowsTheRowsOfThePicks(string page)
    {
        var report = Browser.SignedIn().Get(page)
            .CreateReport(Filters("01/03/2030", "02/03/2030", carTypes: "201,203", branches: "T1", statuses: "0")).Viewer();

        // Three logs pass all the picks, in the order the report lists them.
        Assert.Equal(new[] { "T111 01/03/2030 08:00", "T333 01/03/2030 12:00", "T333 02/03/2030 23:00" }, Times(report));
        // The caption lists the car type names, not the codes that were posted.
        Assert.Equal("Test Truck,Test Pickup", report.Parameter("reportCarType"));
        Assert.Equal("เข้า", report.Parameter("reportCarStatus"));
        Assert.Equal("T1", report.Parameter("reportBranch"));
        // The begin date is shown with a midnight time.
        Assert.Equal("01/03/2030 00:00:00", report.Parameter("reportBeginDate"));
    }

    [Fact]
    public void EntryExitLog_UseAllShowsEveryRowOfTheDays()
    {
        var report = Browser.SignedIn().Get("Report_3_6.aspx").CreateReport(Filters("01/03/2030", "02/03/2030")).Viewer();

        // Counts only licences starting with "T", the test fleet, so other rows in the database
        // don't change the count.
        Assert.Equal(7, report.Rows.Count(r => r[4].StartsWith("T")));
        // The end day runs only to its own midnight, so a log early the next day is left out.
        Assert.DoesNotContain("T333 03/03/2030 01:00", Times(report));
        foreach (var caption in new[] { "reportCarType", "reportCarStatus", "reportAgent", "reportBranch", "reportCarDigit" })
            Assert.Equal(All, report.Parameter(caption));
    }

    [Fact]
    public void EntryExitLog_RequestsAtTheSameTimeEachGetTheirRows()
    {
        // Four tasks each make five sequential requests, every one with its own Browser and
        // session, to check that reports made at the same time don't swap rows.
        var runs = Enumerable.Range(0, 4).Select(_ => Task.Run(() => Enumerable.Range(0, 5)
            .Select(_ => Browser.SignedIn().Get("Report_3_6.aspx").CreateReport(Filters("01/03/2030", "02/03/2030", branches: "T1", statuses: "0")).Viewer().Rows.Count)
            .ToList())).ToArray();

        // Result waits for each task; all twenty reports must show the same three rows.
        Assert.All(runs.SelectMany(run => run.Result), count => Assert.Equal(3, count));
    }

    [Fact]
    public void EntryExitLog_LicenceDigitsAgentsAndStatusCaptions()
    {
        var browser = Browser.SignedIn().Get("Report3_8.aspx");
        // The status list repeats "1". The expected caption names two statuses, so the repeat must
        // not show twice.
        var filters = Filters("01/03/2030", "03/03/2030", agents: "101", statuses: "1,2,1");
        // The licence digits box isn't part of Filters, so it is added by its own name.
        filters["txtCarLicenseDigit"] = "33";

        var report = browser.CreateReport(filters).Viewer();

        Assert.Equal(new[] { "T333 01/03/2030 12:45", "T333 03/03/2030 01:00" }, Times(report));
        Assert.Equal("ออก,อื่นๆ", report.Parameter("reportCarStatus"));
        Assert.Equal("33", report.Parameter("reportCarDigit"));
        Assert.Equal("101", report.Parameter("reportAgent"));
    }

    [Fact]
    public void UnreadableDate_FallsBackToTodayOnReport31_AndStopsTheOtherPages()
    {
        // Puts a T2 log one minute after today's midnight, so the fallback range on Report 3.1 has
        // a row to show. Each run inserts another one.
        Database.Scalar("INSERT INTO ParkingLogs (LicenseNumber, SiteCode, Status, LogTime) VALUES ('T111', 'T2', 0, current_date + interval '1 minute')");

        // Neither date parses, and the branch pick limits the rows to T2.
        var report = Browser.SignedIn().Get("Report_3_1.aspx").CreateReport(Filters("not a date", "nor this", branches: "T2")).Viewer();
        var others = new[] { "Report_3_4.aspx", "Report_3_6.aspx", "Report_3_7.aspx", "Report_3_9.aspx" }
            .Select(page => Browser.SignedIn().Get(page).CreateReport(Filters("not a date", "02/03/2030")).Html).ToList();

        // The unreadable end date falls back to today at midnight.
        Assert.Equal(DateTime.Today.ToString("dd/MM/yyyy 00:00:00"), report.Parameter("reportEndDate"));
        Assert.Contains("T111 " + DateTime.Today.ToString("dd/MM/yyyy") + " 00:01", Times(report));
        // The other pages refuse unreadable dates: no viewer script, only an error message.
        Assert.All(others, html => Assert.DoesNotContain("window.open", html));
        Assert.All(others, html => Assert.Contains("The report could not be created", html));
    }

    [Fact]
    public void Tracking_ByCar_ListsItsLogsWithoutDates()
    {
        var browser = Browser.SignedIn().Get("01-CarTrackingPage.aspx");
        // hfdTempList holds the list the page offers; by default it lists cars.
        Assert.Contains("T111 Test", browser.Field("hfdTempList"));

        // hdDotUseDat "true" asks for the report without a date range, so every T111 log at T1 is
        // listed.
        browser.CreateReport(new() { ["hdDotUseDat"] = "true", ["checkedItemsLogs"] = "T111", ["hdUseAllCar"] = "false", ["hdUseAllBranch"] = "false", ["checkedBranchItemsLogs"] = "T1" });

        Assert.Equal(new[] { "T111", "T111" }, browser.Column("licensenumber"));
    }

    [Fact]
    public void Tracking_ByCarTypeAndBranch_AndByAgentWithAndWithoutDates()
    {
        // Posting hdReportTyp "1" with hfdTempList cleared makes the page refill the list with car
        // types.
        var browser = Browser.SignedIn().Get("01-CarTrackingPage.aspx").Post(new() { ["hdReportTyp"] = "1", ["hfdTempList"] = "" });
        Assert.Contains("\"Label\":\"Test Pickup\"", browser.Field("hfdTempList"));
        var dates = new Dictionary<string, string> { ["hdDateBegin"] = "01/03/2030", ["hdDateEnd"] = "02/03/2030" };

        // new(dates) copies the two dates into each pick set.
        browser.CreateReport(new(dates) { ["checkedItemsLogs"] = "201,203", ["hdUseAllCarTyp"] = "false", ["hdUseAllBranch"] = "false", ["checkedBranchItemsLogs"] = "T1" });
        Assert.Equal(new[] { "T111", "T111", "T333", "T333", "T333" }, browser.Column("licensenumber"));

        // Type "2" switches the list to agents.
        browser.Post(new() { ["hdReportTyp"] = "2", ["hfdTempList"] = "" });
        Assert.Contains("\"Label\":\"Test Agent B\"", browser.Field("hfdTempList"));
        browser.CreateReport(new(dates) { ["checkedItemsLogs"] = "102", ["hdUseAllAgent"] = "false", ["hdUseAllBranch"] = "true" });
        Assert.Equal(new[] { "T2", "T2" }, browser.Column("branch_code"));

        // Only hdDotUseDat is set; every other value comes from what the previous post rendered.
        // The rows are sorted because their order isn't asserted.
        browser.CreateReport(new() { ["hdDotUseDat"] = "true" });
        Assert.Equal(new[] { "T1", "T2", "T2" }, browser.Column("branch_code").OrderBy(c => c));
    }

    [Fact]
    public void Frequency_CountsEntriesPerBranch_AsTableOrChart()
    {
        var browser = Browser.SignedIn().Get("CarParkFreqencyPage.aspx");
        var filters = Filters("01/03/2030", "02/03/2030", branches: "T1,T2");

        var table = browser.CreateReport(filters).Viewer();
        // The report-name element shows which report file the viewer chose: a table here, a chart
        // below.
        Assert.Equal("ViewTable.rpt", System.Text.RegularExpressions.Regex.Match(table.Html, "report-name\">(.*?)<").Groups[1].Value);
        // Each row joins a branch code, its name and its entry count.
        Assert.Equal(new[] { "T1 Test North 3", "T2 Test South 1" }, table.Rows.Select(r => string.Join(" ", r)));

        // A fresh page, so none of the table request's state is posted again.
        browser = Browser.SignedIn().Get("CarParkFreqencyPage.aspx");
        filters["RadioButtonList1"] = "1";
        Assert.Contains("ViewChart.rpt", browser.CreateReport(filters).Viewer().Html);
    }

    [Fact]
    public void TimeUsed_LongestOrShortestVisitsOfTheDay_RowCount()
    {
        var filters = Filters("01/03/2030", "01/03/2030", branches: "T1,T2");
        // TextBox1 sets how many rows the report shows.
        filters["TextBox1"] = "2";

        var longest = Browser.SignedIn().Get("CarParkUseTimePage.aspx?RptTyp=0").CreateReport(filters).Viewer();
        filters["TextBox1"] = "1";
        var shortest = Browser.SignedIn().Get("CarParkUseTimePage.aspx?RptTyp=1").CreateReport(filters).Viewer();

        // The two longest visits, longest first.
        Assert.Equal(new[] { "120", "45" }, longest.Column("minutes"));
        Assert.Contains("มากที่สุด 2", longest.Parameter("sossTitle"));
        Assert.Equal(new[] { "T222" }, shortest.Column("licensenumber"));
        Assert.Contains("น้อยที่สุด 1", shortest.Parameter("sossTitle"));

        // A non-numeric or negative row count must stop the report instead of opening the viewer.
        foreach (var rowCount in new[] { "many", "-1" })
        {
            filters["TextBox1"] = rowCount;
            var failed = Browser.SignedIn().Get("CarParkUseTimePage.aspx?RptTyp=0").CreateReport(filters);
            Assert.Contains("The report could not be created", failed.Html);
            Assert.DoesNotContain("window.open", failed.Html);
        }
    }

    [Fact]
    public void TimeUseComparison_LongestOrShortestVisitPerBranch()
    {
        var picks = new Dictionary<string, string> { ["hdDateBegin"] = "01/03/2030", ["hdDateEnd"] = "02/03/2030", ["hdUseAllBranch"] = "false", ["checkedBranchItemsLogs"] = "T1,T2" };

        // RptTyp 0 asks for the longest visits and 1 for the shortest.
        var longest = Browser.SignedIn().Get("CarUseTimeComparePage.aspx?RptTyp=0").CreateReport(picks);
        var shortest = Browser.SignedIn().Get("CarUseTimeComparePage.aspx?RptTyp=1").CreateReport(picks);

        // No viewer here: the page shows its own table, with the branch in cell 6 and the minutes
        // in cell 10.
        Assert.Equal(new[] { "T1 120", "T2 30" }, longest.Rows.Select(r => r[6] + " " + r[10]));
        Assert.Equal(new[] { "T1 45", "T2 30" }, shortest.Rows.Select(r => r[6] + " " + r[10]));
    }

    [Fact]
    public void Viewer_WithNothingInSession_ShowsAnEmptyViewer()
    {
        // Opens the viewer directly, with no report created in the session.
        var browser = Browser.SignedIn().Get("ReportViewer.aspx?Param=CarRegister_Document");

        Assert.Equal("ReportViewer.aspx", browser.Page);
        Assert.Contains("CrystalReportViewer1", browser.Html);
        Assert.DoesNotContain("report-table", browser.Html);
    }

    [Fact]
    public void WebService_AnswersValueLabelPairs()
    {
        var browser = Browser.SignedIn();

        // Each answer wraps a JSON string holding the list, so the inner quotes arrive escaped as
        // \".
        Assert.Contains("{\\\"Value\\\":\\\"101\\\",\\\"Label\\\":\\\"Test Agent A\\\"}", browser.GetJson("SydavanDataWebService.asmx/RetrieveAgents"));
        Assert.Contains("{\\\"Value\\\":\\\"203\\\",\\\"Label\\\":\\\"Test Pickup\\\"}", browser.GetJson("SydavanDataWebService.asmx/RetrieveCarTyp"));
        Assert.Contains("{\\\"Value\\\":\\\"T2\\\",\\\"Label\\\":\\\"Test South\\\"}", browser.GetJson("SydavanDataWebService.asmx/RetrieveSites"));
        Assert.Contains("{\\\"Value\\\":\\\"TS1\\\",\\\"Label\\\":\\\"Test State\\\"}", browser.GetJson("SydavanDataWebService.asmx/RetrieveStates"));
    }

    [Fact]
    public void SetSessionValue_StoresTheValueUnderTheKey()
    {
        // A visitor who is not signed in; the home page gives them a session cookie.
        var visitor = new Browser().Get("Default.aspx");

        // The page method answers with the key wrapped in "d".
        Assert.Equal("{\"d\":\"userAuthentication\"}", visitor.PostJson("Report_3_1.aspx/SetSessionValue", "{\"key\":\"userAuthentication\",\"value\":\"someone\"}"));
        // The master page lets a session holding that key past its sign-in rule.
        Assert.Equal("ContractUsPage.aspx", visitor.Get("ContractUsPage.aspx").Page);
    }
}
