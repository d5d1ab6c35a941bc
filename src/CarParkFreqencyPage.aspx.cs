/*
 * Builds a parking count report over a date range, filtered by car types, agents and branches, in
 * either a table or a chart layout. The first load writes today's date and JSON lists of agents,
 * sites and car types into hidden fields for the page's script. The create button reads the
 * selections back from other hidden fields and calls the count stored procedure. It then stores
 * the finished document in session under the shared key and opens the viewer page in a new window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using CrystalDecisions.CrystalReports.Engine;
using System.Data;
using Newtonsoft.Json;

namespace EllaBex
{
    public partial class CarParkFreqencyPage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitFilterData();
            }
        }

        /// <summary>
        /// Builds the parking frequency report as a table (selected value "0") or a chart (any
        /// other value), then opens it in ReportViewer.aspx. Errors are shown to the user.
        /// </summary>
        private void CreateReport()
        {
            ReportDocument reportDocument1 = new ReportDocument();
            try
            {

                // Only the exact value "0" picks the table layout; any other value, including an
                // empty one when nothing is selected, picks the chart.
                if (RadioButtonList1.SelectedValue == "0")
                {
                    reportDocument1.Load(Server.MapPath("~/Report/3_2/ViewTable.rpt"));
                }
                else
                {
                    reportDocument1.Load(Server.MapPath("~/Report/3_2/ViewChart.rpt"));
                }


                Dictionary<string, object> reportParam = new Dictionary<string, object>();

                // en-GB reads dates day before month, matching the text InitFilterData writes with
                // the same culture, so a date parses back to the same day.
                System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.GetCultureInfo("En-Gb");
                
                
                DateTime? BeginDate = null;
                DateTime? EndDate = null;

                string CarTyps = null;
                string SelectAgents = null;
                string SelectBranch = null;

                // A use-all flag of "true" in any letter case sends an empty string for that
                // filter. Any other flag value, including empty, sends the hidden field's comma
                // list unchanged.
                CarTyps = hdUseAllCarTyp.Value.ToLower().Equals("true") ? "" : hdCarTypList.Value;
                SelectAgents = hdUseAllAgent.Value.ToLower().Equals("true") ? "" : hdSelectAgents.Value;
                SelectBranch =  hdUseAllBranch.Value.ToLower().Equals("true") ? "" : hdBranchList.Value;

                // This is the car type caption when every type is included; the same literal
                // stands for the unfiltered agent and branch cases below.
                string ctname = "ทั้งหมด";

                if (!hdUseAllCarTyp.Value.ToLower().Equals("true"))
                {
                    // Ids are compared as text against each type's Id, so "3,7,3" yields the names
                    // of types 3 and 7 once each, in the order GetCarTyps returns them. Ids with
                    // no matching type are dropped.
                    var ctids = CarTyps.Split(',').Distinct();
                    ctname = string.Join(",", MDataContext.Instance.GetCarTyps().Where(t => ctids.Contains(t.Id.ToString())).Select(t => t.Name).ToArray());

                }

                // Unlike Report_3_1, there is no fallback here, so a bad date aborts the report
                // with an error message.
                BeginDate = DateTime.Parse(hdDateBegin.Value, cultureInfo);
                EndDate = DateTime.Parse(hdDateEnd.Value, cultureInfo);

                reportParam.Add("@Start_Date", BeginDate);
                reportParam.Add("@End_Date", EndDate);

                reportParam.Add("@CarTyps", CarTyps);
                reportParam.Add("@AgentCodes", SelectAgents);
                reportParam.Add("@BrachCodes", SelectBranch);

                DataSet reportDataset = MDataContext.Instance.TakeData("sp_GetCarParkCount", "VeiwBranchLogCount", reportParam, System.Data.CommandType.StoredProcedure);

                reportDocument1.SetDataSource(reportDataset);

                // In these captions, agents and branches appear as their raw code lists, while car
                // types appear as the resolved names.
                reportDocument1.SetParameterValue("reportBeginDate", BeginDate);
                reportDocument1.SetParameterValue("reportEndDate", EndDate);
                reportDocument1.SetParameterValue("reportAgent", hdUseAllAgent.Value.ToLower().Equals("true")?"ทั้งหมด": SelectAgents);
                reportDocument1.SetParameterValue("reportBranch", hdUseAllBranch.Value.ToLower().Equals("true") ? "ทั้งหมด" : SelectBranch);
                reportDocument1.SetParameterValue("reportCarType", ctname);

                (Session["CarRegister_Document"] as ReportDocument)?.Close();
                Session["CarRegister_Document"] = reportDocument1;
                // The query string names the session key under which the document was just stored,
                // so the store above must come first.
                ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "OpenWindow", "window.open('ReportViewer.aspx?Param=CarRegister_Document');", true);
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


        private void InitFilterData()
        {
            Session["CarRegister_Document"] = null;
            RadioButtonList1.SelectedIndex = 0;
            System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.GetCultureInfo("En-Gb");

            // Both bounds start as today in en-GB text, the format CreateReport parses.
            hdDateBegin.Value = DateTime.Today.ToString(cultureInfo);
            hdDateEnd.Value = DateTime.Today.ToString(cultureInfo);

            var Agents = MDataContext.Instance.GetAgents();

            // Agents and car types are keyed by Id, and sites by Code. Each list is a JSON array
            // of Key/Value objects, unlike the Value/Label shape the data web service returns.
            var agentList = Agents.Select(rw => new { Key = rw.Id, Value = rw.Name }).ToList();

            var json = Newtonsoft.Json.JsonConvert.SerializeObject(agentList);

            hdTempAgentList.Value = json;

            var Sites = MDataContext.Instance.GetSites();

            var branchList = Sites.Select(rw => new { Key = rw.Code, Value = rw.Name }).ToList();

            json = Newtonsoft.Json.JsonConvert.SerializeObject(branchList);

            hfdTempBrnList.Value = json;

            var CarTyp = MDataContext.Instance.GetCarTyps();

            var carTypList = CarTyp.Select(rw => new { Key = rw.Id, Value = rw.Name }).ToList();

            json = Newtonsoft.Json.JsonConvert.SerializeObject(carTypList);

            hdTempCarTyp.Value = json;
        }
    }
}
