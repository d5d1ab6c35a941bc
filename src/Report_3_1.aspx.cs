/*
 * Builds the vehicle entry and exit log report, filtered by date range, license digits, car types,
 * agents, branches and status, and opens it in the viewer page in a new window. The first load
 * puts today into both date fields. The create button reads the hidden-field selections and turns
 * the status and car type choices into readable captions. It then calls the parking log procedure,
 * binds the data and captions, and keeps the document in session under the shared key. A static
 * page method also lets page script write strings into session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using CrystalDecisions.CrystalReports.Engine;
using System.Data;
using System.Web.Services;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using System.Web.SessionState;

namespace EllaBex
{
    public partial class Report_3_1 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitFilterData();
            }
        }

        private void InitFilterData()
        {
            // Drops any document left under the shared key by another report page.
            Session["CarRegister_Document"] = null;
            System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.GetCultureInfo("En-Gb");

            hdDateBegin.Value = DateTime.Today.ToString(cultureInfo);
            hdDateEnd.Value = DateTime.Today.ToString(cultureInfo);
        }

        /// <summary>
        /// Builds the entry/exit log report and opens it through ReportViewer.aspx in a new window.
        /// Any error is shown to the user instead.
        /// </summary>
        private void CreateReport()
        {
            ReportDocument reportDocument1 = new ReportDocument();
            try
            {

                reportDocument1.Load(Server.MapPath("~/Report/3_1/ReportCarInOutV2.rpt"));

                DataSet reportDataset = new DataSet();

                Dictionary<string, object> reportParam = new Dictionary<string, object>();

                System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.GetCultureInfo("En-Gb");

                DateTime? BeginDate = null;
                DateTime? EndDate = null;

                string CarLicenseDigit = null;
                string CarTyps = null;
                string SelectAgents = null;
                string SelectBranch = null;
                string ReportCarStatus = null;

                

                CarLicenseDigit = txtCarLicenseDigit.Text;
                // A use-all flag equal to "true" in any case sends an empty filter; otherwise the
                // hidden field's comma list goes to the procedure unchanged. License digits are
                // always sent as typed, even when empty.
                CarTyps = hdUseAllCarTyp.Value.ToLower().Equals("true") ? "" : hdCarTypList.Value;
                SelectAgents = hdUseAllAgent.Value.ToLower().Equals("true") ? "" : hdSelectAgents.Value;
                SelectBranch = hdUseAllBranch.Value.ToLower().Equals("true") ? "" : hdBranchList.Value;
                ReportCarStatus = hdUseAllStatus.Value.ToLower().Equals("true") ? "" : hdReportStatus.Value;

                string txtstatus = "ทั้งหมด";
                string ctname = "ทั้งหมด";

                // Each distinct status code becomes its fixed caption, joined by commas: "0,1"
                // gives the captions for 0 and 1, and "1,1" gives only one. An unknown code adds
                // no text but still sets the separator, so "9,0" gives a comma followed by the
                // caption for 0. An empty list gives an empty caption.
                if (!hdUseAllStatus.Value.ToLower().Equals("true"))
                {
                    txtstatus = "";

                    var statuses = ReportCarStatus.Split(',').Distinct();
                    string separator = "";
                    foreach(var st in statuses)
                    {
                        if (st == "0")
                        {
                            txtstatus += separator + "เข้า";
                        }
                        else if (st == "1")
                        {
                            txtstatus += separator + "ออก"; 
                        }
                        else if (st == "2")
                        {
                            txtstatus += separator + "อื่นๆ";
                        }
                        separator = ",";
                    }
                }

                if (!hdUseAllCarTyp.Value.ToLower().Equals("true"))
                {
                    var ctids = CarTyps.Split(',').Distinct();
                    // Car type ids are matched against each type's Id as text, so names come out
                    // once each, in GetCarTyps order, whatever order or repeats the ids had.
                    // Unmatched ids are dropped.
                    ctname = string.Join(",", MDataContext.Instance.GetCarTyps().Where(t=> ctids.Contains(t.Id.ToString())).Select( t => t.Name).ToArray());

                }

                // A missing or unparsable date falls back to today instead of aborting, so the
                // report still runs, covering today, when a date field is bad.
                try
                {
                    BeginDate = DateTime.Parse(hdDateBegin.Value, cultureInfo);
                }
                catch
                {
                    BeginDate = DateTime.Today;
                }

                try
                {
                    EndDate = DateTime.Parse(hdDateEnd.Value, cultureInfo);
                }
                catch
                {
                    EndDate = DateTime.Today;
                }

                reportParam.Add("@Start_Date", BeginDate);
                reportParam.Add("@End_Date", EndDate);

                reportParam.Add("@LicenseNumber", CarLicenseDigit);
                reportParam.Add("@CarTyps", CarTyps);
                reportParam.Add("@AgentCodes", SelectAgents);
                reportParam.Add("@BrachCodes", SelectBranch);
                reportParam.Add("@Status", ReportCarStatus);

                reportDataset = MDataContext.Instance.TakeData("SP_GetParkingLog", "SP_GetParkingLog", reportParam, System.Data.CommandType.StoredProcedure);

                reportDocument1.SetDataSource(reportDataset);

                reportDocument1.SetParameterValue("reportBeginDate", BeginDate);
                reportDocument1.SetParameterValue("reportEndDate", EndDate);
                reportDocument1.SetParameterValue("reportAgent", hdUseAllAgent.Value.ToLower().Equals("true") ? "ทั้งหมด" : SelectAgents);
                // Empty license text shows the same caption used for the other unfiltered cases;
                // anything else, even spaces, is shown as typed.
                reportDocument1.SetParameterValue("reportCarDigit", txtCarLicenseDigit.Text == ""?"ทั้งหมด":CarLicenseDigit);
                reportDocument1.SetParameterValue("reportBranch", hdUseAllBranch.Value.ToLower().Equals("true") ? "ทั้งหมด" : SelectBranch);
                reportDocument1.SetParameterValue("reportCarType", ctname);
                reportDocument1.SetParameterValue("reportCarStatus", txtstatus);

                (Session["CarRegister_Document"] as ReportDocument)?.Close();
                Session["CarRegister_Document"] = reportDocument1;
                // The query string names the session key under which the document was just stored.
                ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "OpenWindow", "window.open('ReportViewer.aspx?Param=CarRegister_Document');", true);
            }
            catch (Exception ex)
            {
                reportDocument1.Close();
                // JavaScriptStringEncode with quoting on turns the message into a quoted script
                // literal, so quotes or line breaks in it cannot end the alert call early.
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "ReportError", "alert(" + HttpUtility.JavaScriptStringEncode("The report could not be created: " + ex.Message, true) + ");", true);
            }

        }

        protected void btn_CreateReport_Click(object sender, EventArgs e)
        {
            CreateReport();
        }


        /// <summary>
        /// Page method that stores the value in session under the key and returns the key.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string SetSessionValue( string key, string value)
        {
            // Page script can call this as a page method. It replaces whatever the session held
            // under the key and returns the key, so a callback can tell which key was written.
            System.Web.HttpContext.Current.Session[key] = value;
            return key; 
        }
    }
}
