/*
 * Builds a parking log report from filters chosen on the page, using a Crystal Reports template
 * and the SP_GetParkingLog stored procedure. A first visit stores today's date in the two date
 * fields and JSON option lists of agents, sites and car types in hidden fields. Pressing the
 * create button posts those fields back. CreateReport then turns them into procedure parameters
 * and report captions, parks the document in session under CarRegister_Document and opens
 * ReportViewer.aspx with that key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using CrystalDecisions.CrystalReports.Engine;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json;
using System.Globalization;

namespace EllaBex
{
    public partial class Report_3_7 : System.Web.UI.Page
    {
        /// <summary>
        /// Runs on every request, but the filters are rebuilt only when the page is not a postback,
        /// so choices made in the browser survive.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitFilterData();
            }
        }

        private void InitFilterData()
        {
            // Clears the session slot that CreateReport fills; an earlier document there is
            // dropped without being closed.
            this.Session["CarRegister_Document"] = null;

            CultureInfo culture = CultureInfo.GetCultureInfo("En-Gb");
            // Formatted with en-GB, day first, to match the parse in CreateReport, so both sides
            // must use the same culture.
            this.hdDateBegin.Value = DateTime.Today.ToString(culture);
            this.hdDateEnd.Value = DateTime.Today.ToString(culture);

            var agents = MDataContext.Instance.GetAgents().Select(rw => new { value = rw.Id, text = rw.Name }).ToList();
            string json = JsonConvert.SerializeObject(agents);
            this.hdTempAgentList.Value = json;

            // Sites are keyed by Code, whereas agents and car types are keyed by Id.
            var sites = MDataContext.Instance.GetSites().Select(rw => new { value = rw.Code, text = rw.Name }).ToList();
            json = JsonConvert.SerializeObject(sites);
            this.hfdTempBrnList.Value = json;

            var carTypes = MDataContext.Instance.GetCarTyps().Select(rw => new { value = rw.Id, text = rw.Name }).ToList();
            json = JsonConvert.SerializeObject(carTypes);
            this.hdTempCarTyp.Value = json;
        }

        /// <summary>
        /// Builds the report, stores it in session and opens the viewer. Any exception, such as an
        /// unparsable date or a data error, shows the error, leaves no report and opens no window.
        /// </summary>
        private void CreateReport()
        {
            ReportDocument cryRpt = new ReportDocument();
            try
            {
                // Loading the template first means a missing or unreadable file goes straight to
                // the catch block.
                cryRpt.Load(Server.MapPath("~/Report/3_1/ReportCarInOutV2.rpt"));

                DataSet ds = new DataSet();
                Dictionary<string, object> dicParam = new Dictionary<string, object>();
                CultureInfo culture = CultureInfo.GetCultureInfo("En-Gb");

                DateTime? beginDate = null;
                DateTime? endDate = null;
                string LicenseNumber = null;
                string CarTypes = null;
                string AgentCodes = null;
                string BranchCodes = null;
                string status = null;

                LicenseNumber = this.txtCarLicenseDigit.Text;
                // When a use-all flag is "true", compared case-insensitively, the filter sent to
                // the procedure is an empty string and the caption shows the use-all label set
                // below.
                CarTypes = this.hdUseAllCarTyp.Value.ToLower().Equals("true") ? "" : this.hdCarTypList.Value;
                AgentCodes = this.hdUseAllAgent.Value.ToLower().Equals("true") ? "" : this.hdSelectAgents.Value;
                BranchCodes = this.hdUseAllBranch.Value.ToLower().Equals("true") ? "" : this.hdBranchList.Value;
                status = this.hdUseAllStatus.Value.ToLower().Equals("true") ? "" : this.hdReportStatus.Value;

                string reportCarStatus = "ทั้งหมด";
                string reportCarType = "ทั้งหมด";

                //' Show car's status
                if (!this.hdUseAllStatus.Value.ToLower().Equals("true"))
                {
                    reportCarStatus = "";
                    // Each distinct id from the posted list adds its label, and an empty list
                    // gives an empty caption. An id outside 0 to 2 adds nothing, but the next
                    // label still gets a comma, so "3,0" yields a comma then the label for 0.
                    IEnumerable<string> arrayStatus = this.hdReportStatus.Value.Split(',').Distinct();
                    string concat = "";
                    foreach (string statusId in arrayStatus)
                    {
                        switch (statusId)
                        {
                            case "0":
                                reportCarStatus += (concat + "เข้า");
                                break;
                            case "1":
                                reportCarStatus += (concat + "ออก");
                                break;
                            case "2":
                                reportCarStatus += (concat + "อื่นๆ");
                                break;
                        }
                        concat = ",";
                    }
                }

                // ' Show car's type
                if (!this.hdUseAllCarTyp.Value.ToLower().Equals("true"))
                {
                    // Ids are compared as untrimmed strings with t.Id.ToString(), and names are
                    // joined in GetCarTyps order, not selection order.
                    string[] carTypeArray = this.hdCarTypList.Value.Split(',').Distinct().ToArray();
                    reportCarType = string.Join(",", MDataContext.Instance.GetCarTyps()
                        .Where(t => carTypeArray.Contains(t.Id.ToString()))
                        .Select(t => t.Name)
                        .ToArray());
                }

                // Day-first parsing reads 03/04 as 3 April; unparsable text throws and no report
                // is made.
                beginDate = DateTime.Parse(hdDateBegin.Value, culture);
                endDate = DateTime.Parse(hdDateEnd.Value, culture);

                dicParam.Add("@Start_Date", beginDate);
                dicParam.Add("@End_Date", endDate);
                dicParam.Add("@LicenseNumber", LicenseNumber);
                dicParam.Add("@CarTyps", CarTypes);
                dicParam.Add("@AgentCodes", AgentCodes);
                dicParam.Add("@BrachCodes", BranchCodes);
                dicParam.Add("@Status", status);

                // The use-all filters arrive at SP_GetParkingLog as empty strings, and the
                // returned DataSet becomes the report's data source.
                ds = MDataContext.Instance.TakeData("SP_GetParkingLog", "SP_GetParkingLog", dicParam, CommandType.StoredProcedure);

                cryRpt.SetDataSource(ds);
                cryRpt.SetParameterValue("reportBeginDate", beginDate);
                cryRpt.SetParameterValue("reportEndDate", endDate);
                cryRpt.SetParameterValue("reportAgent", this.hdUseAllAgent.Value.ToLower().Equals("true") ? "ทั้งหมด" : this.hdSelectAgents.Value);
                // An empty licence box shows the use-all label; otherwise the typed text appears
                // as entered.
                cryRpt.SetParameterValue("reportCarDigit", this.txtCarLicenseDigit.Text == "" ? "ทั้งหมด" : LicenseNumber);
                cryRpt.SetParameterValue("reportBranch", this.hdUseAllBranch.Value.ToLower().Equals("true") ? "ทั้งหมด" : this.hdBranchList.Value);
                cryRpt.SetParameterValue("reportCarType", reportCarType);
                cryRpt.SetParameterValue("reportCarStatus", reportCarStatus);

                (this.Session["CarRegister_Document"] as ReportDocument)?.Close();
                // The previous session document is closed just before this, and only on this
                // success path, so a failed run leaves it untouched.
                this.Session["CarRegister_Document"] = cryRpt;
                // The Param value is the session key under which the new document was just stored.
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "OpenWindow", "window.open('ReportViewer.aspx?Param=CarRegister_Document');", true);
            }
            catch (Exception ex)
            {
                cryRpt.Close();
                // The encoded message already carries its own quotes, so it drops straight into
                // the alert call.
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "ReportError", "alert(" + HttpUtility.JavaScriptStringEncode("The report could not be created: " + ex.Message, true) + ");", true);
            }
        }

        protected void btn_CreateReport_Click(object sender, EventArgs e)    
        {
            CreateReport();
        }
    }
}
