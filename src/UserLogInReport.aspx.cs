/*
 * Produces a user login report for a chosen date range in an on-page Crystal Reports viewer. The
 * first load clears the shared session key and fills both date fields with today. The create
 * button parses the dates, calls the login procedure, stores the bound document in session and
 * refreshes the viewer's update panel. Every request attaches the stored document to the viewer
 * again, so viewer postbacks keep the report.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CrystalDecisions.CrystalReports.Engine;
using System.Data;

namespace EllaBex
{
    public partial class UserLogInReportPage : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Session["CarRegister_Document"] = null;
                System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.GetCultureInfo("En-Gb");

                hdDateBegin.Value = DateTime.Today.ToString(cultureInfo);
                hdDateEnd.Value = DateTime.Today.ToString(cultureInfo);
            }

            // This runs on every request, including the button's postback before CreateReport, so
            // the earlier report stays attached until a new one replaces it.
            if (Session["CarRegister_Document"] != null)
            {
                this.CrystalReportViewer1.ReportSource = Session["CarRegister_Document"] as ReportDocument;
            }
        }

        /// <summary>
        /// Builds the login report for the chosen date range. A bad date string throws, and the
        /// error is shown instead of a report.
        /// </summary>
        private void CreateReport()
        {
            ReportDocument reportDocument1 = new ReportDocument();
            try
            {

                reportDocument1.Load(Server.MapPath("~/Report/UserLogInReport.rpt"));

                DataSet reportDataset = new DataSet();

                Dictionary<string, object> reportParam = new Dictionary<string, object>();

                System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.GetCultureInfo("En-Gb");

                DateTime? BeginDate = null;
                DateTime? EndDate = null;

                BeginDate = DateTime.Parse(hdDateBegin.Value, cultureInfo);
                // en-GB reads day before month, matching the text Page_Load wrote with the same
                // culture.
                EndDate = DateTime.Parse(hdDateEnd.Value, cultureInfo);

                reportParam.Add("@Start_Date", BeginDate);
                reportParam.Add("@End_Date", EndDate);

                reportDataset = MDataContext.Instance.TakeData("Sp_GetUserLogin", "MUserLogIn", reportParam, System.Data.CommandType.StoredProcedure);

                reportDocument1.SetDataSource(reportDataset);

                (Session["CarRegister_Document"] as ReportDocument)?.Close();
                // The stored report is closed and replaced only once the new one is bound, so a
                // failed build keeps showing the previous report.
                Session["CarRegister_Document"] = reportDocument1;
                this.CrystalReportViewer1.ReportSource = reportDocument1;

                // This refreshes the panel in a partial postback, so the new report shows without
                // a full page reload.
                this.UpdatePanel1.Update();
            }
            catch (Exception ex)
            {
                reportDocument1.Close();
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "ReportError", "alert(" + HttpUtility.JavaScriptStringEncode("The report could not be created: " + ex.Message, true) + ");", true);
            }
        }

        protected void btn_CreateReport_Click(object sender, EventArgs e)
        {
            CreateReport();
        }
    }

}
