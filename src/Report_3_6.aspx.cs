/*
 * Lets a user filter parking log records and renders them through a Crystal Reports template. The
 * first, non-postback load writes today's date and JSON lists of agents, sites and car types into
 * hidden fields. The create button's postback reads those fields back, passes them to the
 * SP_GetParkingLog stored procedure, and fills the report's data and caption parameters. The
 * finished document is kept in session under CarRegister_Document, and a startup script opens the
 * viewer page naming that key.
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
    public partial class Report_3_6 : System.Web.UI.Page
    {
        /// <summary>
        /// Filter data is seeded only on the first request, so postbacks keep the values the
        /// browser sends back in the hidden fields.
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
            // Drops any report reference left in session by an earlier visit; that document is not
            // closed here.
            this.Session["CarRegister_Document"] = null;

            // CreateReport parses these fields with the same en-GB culture, day first, so changing
            // the culture on one side alone would swap day and month for days up to 12.
            CultureInfo culture = CultureInfo.GetCultureInfo("En-Gb");
            this.hdDateBegin.Value = DateTime.Today.ToString(culture);
            this.hdDateEnd.Value = DateTime.Today.ToString(culture);

            // Each list becomes a JSON array of value and text pairs; agents and car types use Id
            // as the value, while sites use Code.
            var agents = MDataContext.Instance.GetAgents().Select(rw => new { value = rw.Id, text = rw.Name }).ToList();
            string json = JsonConvert.SerializeObject(agents);
            this.hdTempAgentList.Value = json;

            var sites = MDataContext.Instance.GetSites().Select(rw => new { value = rw.Code, text = rw.Name }).ToList();
            json = JsonConvert.SerializeObject(sites);
            this.hfdTempBrnList.Value = json;

            var carTypes = MDataContext.Instance.GetCarTyps().Select(rw => new { value = rw.Id, text = rw.Name }).ToList();
            json = JsonConvert.SerializeObject(carTypes);
            this.hdTempCarTyp.Value = json;
        }

        /// <summary>
        /// Builds the report from the current filter fields, stores it in session and opens the
        /// viewer. Any exception, including a bad date or a data error, ends with the error shown,
        /// no report and no window.
        /// </summary>
        private void CreateReport()
        {
            ReportDocument cryRpt = new ReportDocument();
            try
            {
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
                // A use-all flag counts when it reads "true" in any letter case, and the procedure
                // then gets an empty string for that filter instead of the selected list.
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
                    // Duplicates are dropped and each id maps to a fixed label, so "1,1,0" gives
                    // the label for 1, a comma, then the label for 0. An id other than 0, 1 or 2
                    // adds no label, but any later label still starts with a comma, and an empty
                    // list leaves the caption empty.
                    IEnumerable<string> arrayStatus = status.Split(',').Distinct();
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
                    // Split does not trim, so " 2" never matches id 2; names follow GetCarTyps
                    // order, and if nothing matches the caption is empty.
                    IEnumerable<string> carTypeArray = CarTypes.Split(',').Distinct();
                    reportCarType = string.Join(",", MDataContext.Instance.GetCarTyps()
                        .Where(t => carTypeArray.Contains(t.Id.ToString()))
                        .Select(t => t.Name)
                        .ToArray());
                }

                // A value that cannot be parsed throws here and ends in the catch block with no
                // report.
                beginDate = DateTime.Parse(hdDateBegin.Value, culture);
                endDate = DateTime.Parse(hdDateEnd.Value, culture);

                // The use-all choices reach SP_GetParkingLog as empty strings, and so does an
                // empty licence box.
                dicParam.Add("@Start_Date", beginDate);
                dicParam.Add("@End_Date", endDate);
                dicParam.Add("@LicenseNumber", LicenseNumber);
                dicParam.Add("@CarTyps", CarTypes);
                dicParam.Add("@AgentCodes", AgentCodes);
                dicParam.Add("@BrachCodes", BranchCodes);
                dicParam.Add("@Status", status);

                ds = MDataContext.Instance.TakeData("SP_GetParkingLog", "SP_GetParkingLog", dicParam, CommandType.StoredProcedure);

                cryRpt.SetDataSource(ds);
                cryRpt.SetParameterValue("reportBeginDate", beginDate);
                cryRpt.SetParameterValue("reportEndDate", endDate);
                cryRpt.SetParameterValue("reportAgent", this.hdUseAllAgent.Value.ToLower().Equals("true") ? "ทั้งหมด" : AgentCodes);
                cryRpt.SetParameterValue("reportCarDigit", this.txtCarLicenseDigit.Text == "" ? "ทั้งหมด" : LicenseNumber);
                cryRpt.SetParameterValue("reportBranch", this.hdUseAllBranch.Value.ToLower().Equals("true") ? "ทั้งหมด" : BranchCodes);
                cryRpt.SetParameterValue("reportCarType", reportCarType);
                cryRpt.SetParameterValue("reportCarStatus", reportCarStatus);

                (this.Session["CarRegister_Document"] as ReportDocument)?.Close();
                // The old session document, closed just before, is replaced only once every step
                // has succeeded, so a failed build leaves it in place.
                this.Session["CarRegister_Document"] = cryRpt;
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "OpenWindow", "window.open('ReportViewer.aspx?Param=CarRegister_Document');", true);
            }
            catch (Exception ex)
            {
                // The new document never reaches the session, so it is closed here.
                cryRpt.Close();
                // Passing true makes JavaScriptStringEncode add the quotes, so the exception text
                // becomes one string literal inside the alert call.
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "ReportError", "alert(" + HttpUtility.JavaScriptStringEncode("The report could not be created: " + ex.Message, true) + ");", true);
            }
        }

        protected void btn_CreateReport_Click(object sender, EventArgs e)
        {
            CreateReport();
        }
    }
}
