/*
 * Builds a parking log report from filters the user picks in the browser. On the first request,
 * InitFilterData seeds today's date into both date fields and writes the agent, site and car type
 * lists as JSON into hidden fields for client script. When the button posts back, CreateReport
 * reads the hidden fields and the licence text box, runs SP_GetParkingLog through MDataContext and
 * fills a Crystal ReportDocument. It then stores that document in session under
 * CarRegister_Document and opens ReportViewer.aspx in a new window. Both methods depend on the
 * same en-GB date format and the same session key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using SOSSData;
using Newtonsoft.Json;
using System.Web.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using CrystalDecisions.CrystalReports.Engine;
using System.Data.SqlTypes;
using System.Security.Cryptography;

namespace EllaBex
{
    public class Report_3_3 : System.Web.UI.Page
    {
        protected HiddenField hdDateBegin;
        protected HiddenField hdSelectAgents;
        protected HiddenField hdDateEnd;
        protected HiddenField hdCarTypList;
        protected HiddenField hdBranchList;
        protected TextBox txtCarLicenseDigit;
        protected HiddenField hfdTempBrnList;
        protected HiddenField hdReportStatus;
        protected HiddenField hfdTempList;
        protected HiddenField hdTempCarTyp;
        protected HiddenField hdUseAllStatus;
        protected UpdatePanel UpdatePanel5;
        protected Button btn_CreateReport;
        protected HiddenField hdTempAgentList;
        /// <summary>
        /// The hdUseAll* fields hold text that is compared with "true", ignoring case. When a flag
        /// is set, its matching list field is ignored and an empty string is sent instead.
        /// </summary>
        protected HiddenField hdUseAllAgent;
        protected HiddenField hdUseAllCarTyp;
        protected HiddenField hdUseAllBranch;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Seeding runs only on the first request, so later postbacks keep the dates and
            // choices the client wrote back.
            if (!IsPostBack)
            {
                InitFilterData();
            }
        }

        private void InitFilterData()
        {
            // Drops whatever was stored under the key that the viewer URL in CreateReport names.
            Session["CarRegister_Document"] = null;

            // en-GB puts the day before the month, and CreateReport parses with the same culture,
            // so the two must stay matched.
            var targetDateFormat = CultureInfo.GetCultureInfo("En-Gb");
            hdDateBegin.Value = DateTime.Today.ToString(targetDateFormat);
            hdDateEnd.Value = DateTime.Today.ToString(targetDateFormat);

            List<Party> list = MDataContext.Instance.GetAgents();
            // Newtonsoft writes each pair as an object with Key and Value, so client script gets
            // agent Id and Name.
            List<KeyValuePair<int, string>> temp = list.Select(rw => new KeyValuePair<int, string>(rw.Id, rw.Name)).ToList();
            String json = JsonConvert.SerializeObject(temp);
            hdTempAgentList.Value = json;

            List<Site> result = MDataContext.Instance.GetSites();
            // Sites are keyed by their string Code rather than a numeric Id.
            List<KeyValuePair<string, string>> temps = result.Select(rw => new KeyValuePair<string, string>(rw.Code, rw.Name)).ToList();
            json = JsonConvert.SerializeObject(temps);
            hfdTempBrnList.Value = json;

            List<CarType> listCarTyp = MDataContext.Instance.GetCarTyps();
            List<KeyValuePair<int, string>> tempCarTyp = listCarTyp.Select(rw => new KeyValuePair<int, string>(rw.Id, rw.Name)).ToList();
            json = JsonConvert.SerializeObject(tempCarTyp);
            hdTempCarTyp.Value = json;
        }

        private void CreateReport()
        {
            // Created outside the try so that the catch can close it when any step fails.
            var document = new ReportDocument();
            try
            {
                document.Load(Server.MapPath("~/Report/3_1/ReportCarInOutV2.rpt"));
                DataSet reportDs = new DataSet();
                Dictionary<string, object> props = new Dictionary<string, object>();
                var targetDateFormat = CultureInfo.GetCultureInfo("En-Gb");

                DateTime? beginDate = null;
                DateTime? endDate = null;
                string carLicense = null;
                string selectCarTyp = null;
                string selectAgents = null;
                string selectBranchs = null;
                string status = null;

                carLicense = txtCarLicenseDigit.Text;
                // The filter strings passed to the procedure are either empty for all or the raw
                // comma-separated list from the client.
                selectCarTyp = hdUseAllCarTyp.Value.ToLower().Equals("true") ? "" : hdCarTypList.Value;
                selectAgents = hdUseAllAgent.Value.ToLower().Equals("true") ? "" : hdSelectAgents.Value;
                selectBranchs = hdUseAllBranch.Value.ToLower().Equals("true") ? "" : hdBranchList.Value;
                status = hdUseAllStatus.Value.ToLower().Equals("true") ? "" : hdReportStatus.Value;

                // Fixed label shown in the report header when a filter is not narrowed.
                string statusStr = "ทั้งหมด";
                string carTypStr = "ทั้งหมด";

                if (!hdUseAllStatus.Value.ToLower().Equals("true"))
                {
                    statusStr = "";
                    // Distinct removes repeats and keeps first-seen order. For example, "1,0,1"
                    // yields the label for 1, a comma, then the label for 0. An empty status gives
                    // one empty item, which matches no code, so the label stays empty.
                    var dStatus = status.Split(',').Distinct();
                    string dot = "";

                    foreach (var st in dStatus)
                    {
                        if (st == "0")
                        {
                            statusStr += dot + "เข้า";
                        }
                        else if (st == "1")
                        {
                            statusStr += dot + "ออก";
                        }
                        else if (st == "2")
                        {
                            statusStr += dot + "อื่นๆ";
                        }
                        // Set after the first item so that every later label is preceded by a
                        // comma.
                        dot = ",";
                    }
                }

                if (!hdUseAllCarTyp.Value.ToLower().Equals("true"))
                {
                    var carTyp = selectCarTyp.Split(',').Distinct();
                    // Names are looked up again and follow the order GetCarTyps returns, not the
                    // order of selection. Ids with no match are dropped. For example, "3,1,3"
                    // becomes {"3","1"}.
                    carTypStr = string.Join(",", MDataContext.Instance.GetCarTyps().Where(t => carTyp.Contains(t.Id.ToString())).Select(t => t.Name).ToArray());
                }



                // Parsing expects the en-GB form written by InitFilterData. Any exception here
                // ends in the catch, which shows the error, and no viewer window opens.
                beginDate = DateTime.Parse(hdDateBegin.Value, targetDateFormat);
                endDate = DateTime.Parse(hdDateEnd.Value, targetDateFormat);
                // Keys must match the procedure's parameter names exactly. Dictionary.Add throws
                // on a repeated key.
                props.Add("@Start_Date", beginDate);
                props.Add("@End_Date", endDate);
                props.Add("@LicenseNumber", carLicense);
                props.Add("@CarTyps", selectCarTyp);
                props.Add("@AgentCodes", selectAgents);
                props.Add("@BrachCodes", selectBranchs);
                props.Add("@Status", status);

                reportDs = MDataContext.Instance.TakeData("SP_GetParkingLog", "SP_GetParkingLog", props, CommandType.StoredProcedure);
                // The data source is set before the header parameters. The dates are passed on as
                // the nullable values parsed above.
                document.SetDataSource(reportDs);
                document.SetParameterValue("reportBeginDate", beginDate);
                document.SetParameterValue("reportEndDate", endDate);
                // The header shows the raw agent id list, not agent names.
                document.SetParameterValue("reportAgent", hdUseAllAgent.Value.ToLower().Equals("true") ? "ทั้งหมด" : selectAgents);
                // An empty text box shows the all label, while the procedure still receives the
                // empty string.
                document.SetParameterValue("reportCarDigit", txtCarLicenseDigit.Text == "" ? "ทั้งหมด" : carLicense);
                document.SetParameterValue("reportBranch", hdUseAllBranch.Value.ToLower().Equals("true") ? "ทั้งหมด" : selectBranchs);
                document.SetParameterValue("reportCarType", carTypStr);
                document.SetParameterValue("reportCarStatus", statusStr);

                (Session["CarRegister_Document"] as ReportDocument)?.Close();
                // Only the newest document stays under the key. The previous one is closed first.
                Session["CarRegister_Document"] = document;

                // The session key name goes in the query string, so it must match the key stored
                // above.
                ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "OpenWindow", "window.open('ReportViewer.aspx?Param=CarRegister_Document');", true);
            }
            catch (Exception ex)
            {
                document.Close();
                // Passing true to JavaScriptStringEncode adds the surrounding quotes and escapes
                // the message, so it forms a valid script string literal.
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "ReportError", "alert(" + HttpUtility.JavaScriptStringEncode("The report could not be created: " + ex.Message, true) + ");", true);
            }
        }

        protected void btn_CreateReport_Click(object sender, EventArgs e)
        {
            CreateReport();
        }
    }
}
