/*
 * Shows a user list report in an on-page Crystal Reports viewer. On the first request the page
 * loads the report file, fills it from a query over the user info view, and stores the finished
 * document in session under a key shared with the other report pages. Every later request attaches
 * that stored document to the viewer again, so postbacks from the viewer still find a report.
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
    public partial class UserInfoPage : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Drops any document left under the shared key by another report page before this
                // page builds its own.
                Session["CarRegister_Document"] = null;
                CreateReport();
            }

            // The viewer does not keep its report between requests, so it is set again from
            // session on each one. If building failed, the key stays null and the viewer stays
            // empty.
            if (Session["CarRegister_Document"] != null)
            {
                this.CrystalReportViewer1.ReportSource = Session["CarRegister_Document"] as ReportDocument;
            }
        }

        /// <summary>
        /// Builds the user list report. On a failure the viewer stays empty and the error is
        /// shown to the user.
        /// </summary>
        private void CreateReport()
        {
            ReportDocument reportDocument1 = new ReportDocument();
            try
            {

                reportDocument1.Load(Server.MapPath("~/Report/UserInfoReport.rpt"));

                DataSet reportDataset = new DataSet();

                Dictionary<string, object> reportParam = new Dictionary<string, object>();

                reportDataset = MDataContext.Instance.TakeData("SELECT [User_Code],[UserName],[User_Name],[LastName] ,[Level_Code],[Level_Name],[Branch_Code],[Branch_Desc],[District] ,[IpAddress] FROM View_UserInfo", "UserInfo", reportParam, System.Data.CommandType.Text);

                reportDocument1.SetDataSource(reportDataset);

                (Session["CarRegister_Document"] as ReportDocument)?.Close();
                // The document is stored only after its data is bound, so a failed build never
                // puts a half-built document in session.
                Session["CarRegister_Document"] = reportDocument1;
                this.CrystalReportViewer1.ReportSource = reportDocument1;

                this.UpdatePanel1.Update();
            }
            catch (Exception ex)
            {
                reportDocument1.Close();
                // JavaScriptStringEncode with quoting on produces a quoted script literal, so
                // quotes or line breaks in the message cannot end the alert call early.
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "ReportError", "alert(" + HttpUtility.JavaScriptStringEncode("The report could not be created: " + ex.Message, true) + ");", true);
            }
        }
    }

}
