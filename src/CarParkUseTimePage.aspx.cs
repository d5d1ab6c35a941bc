/*
 * Builds a top-N report of goods vehicles ranked by their pickup time on one day. On first load,
 * InitFilterData seeds the hidden fields that the client-side pickers use: the report type from
 * the RptTyp query value, a default count of 10, today's date, and JSON lists of agents, sites and
 * car types. The button calls CreateReport, which reads the selections back from those fields and
 * runs the stored procedure through MDataContext.TakeData. It then binds the Crystal report, keeps
 * it in Session["CarRegister_Document"] and opens ReportViewer.aspx in a new window, passing that
 * key as Param.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CrystalDecisions.CrystalReports.Engine;
using Newtonsoft.Json;
using System.Web;
using System.Web.UI;
using SOSSData;

namespace EllaBex
{
    public partial class CarParkUseTimePage : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Filters are seeded only on the first GET; on postback the hidden fields keep what
            // the client posted.
            if (!IsPostBack)
            {
                InitFilterData();
            }
        }

        #region Methods

        private void InitFilterData()
        {
            // "0" selects the longest-time ranking and any other value selects the shortest;
            // CreateReport reads it for both the procedure flag and the title.
            hdReportTyp.Value = Request.QueryString["RptTyp"].ToString();

            TextBox1.Text = "10";
            
            // Empties the session slot so that it only ever holds a report built by CreateReport.
            Session["CarRegister_Document"] = null;
            var culture = System.Globalization.CultureInfo.GetCultureInfo("En-Gb");

            // The date is written here and parsed later with the same fixed culture, so the string
            // round-trips whatever the thread culture is.
            hdDateBegin.Value = DateTime.Today.ToString(culture);

            #region agents

            var agents = MDataContext.Instance.GetAgents();
            // Each list is serialized as an array of {Value, Label} objects; sites and car types
            // below use the same shape.
            var agentList = agents.Select(rw => new { Value = rw.Id, Label = rw.Name }).ToList();
            var json = JsonConvert.SerializeObject(agentList);
            hdTempAgentList.Value = json;

            #endregion

            #region branch/site
            var sites = MDataContext.Instance.GetSites();
            var branchList = sites.Select(rw => new { Value = rw.Code, Label = rw.Name }).ToList();
            json = JsonConvert.SerializeObject(branchList);
            hfdTempBrnList.Value = json;
            #endregion

            #region car types
            var carTyps = MDataContext.Instance.GetCarTyps();
            var cartypList = carTyps.Select(rw => new { Value = rw.Id, Label = rw.Name }).ToList();
            json = JsonConvert.SerializeObject(cartypList);
            hdTempCarTyp.Value = json;

            #endregion
        }

        private void CreateReport()
        {

            var document = new ReportDocument();
            try{

            document.Load(Server.MapPath("~/Report/3_3/ViewCarParkTimeUse.rpt"));

            var dataSet = new DataSet();


            var parameters = new Dictionary<string, object>();
            var culture = System.Globalization.CultureInfo.GetCultureInfo("En-Gb");
            var startDate = DateTime.Parse(hdDateBegin.Value,culture);



            string carTyp = null;
            string agentTyp = null;
            string brnTyp = null;
            string carTyp_Text = "ทั้งหมด";

            // An empty string reaches the procedure as DBNull (see TakeData), meaning no filter;
            // otherwise the comma-separated ids chosen on the client are passed unchanged.
            carTyp = hdUseAllCarTyp.Value.ToLower().Equals("true") ? "" :  hdCarTypList.Value;
            agentTyp = hdUseAllAgent.Value.ToLower().Equals("true") ? "" : hdSelectAgents.Value;
            brnTyp = hdUseAllBranch.Value.ToLower().Equals("true") ? "" : hdBranchList.Value;


            if (!hdUseAllCarTyp.Value.ToLower().Equals("true"))
            {
                // Turns the posted id list into car type names for the report header. For example,
                // "2,5,2" gives ids 2 and 5 and a header of their two names joined by a comma; ids
                // are matched by their string form.
                var items = hdCarTypList.Value.Split(',').Distinct();


                carTyp_Text = string.Join(",", MDataContext.Instance.GetCarTyps()
                    .Where(t => items.Contains(t.Id.ToString()))
                    .Select(t => t.Name)
                    .ToArray());
            }

            

            parameters.Add("@Start_Date", startDate);
            // Both bounds get the same day, so the report covers only the start date.
            parameters.Add("@end_Date", startDate);

            parameters.Add("@BrachCodes", brnTyp);
            parameters.Add("@MaxFlag", hdReportTyp.Value == "0" ? "Y" : "N");
            // int.Parse throws on a non-numeric count; the catch below then shows the message in
            // an alert.
            parameters.Add("@RowConut", int.Parse(TextBox1.Text));
            parameters.Add("@AgentCodes", agentTyp);
            parameters.Add("@CarTyps", carTyp);

            // The procedure's rows land in a table named ViewCarUsingTime within the returned set,
            // which is bound to the report next.
            dataSet = MDataContext.Instance.TakeData("Sp_GetCarParkTimUse", "ViewCarUsingTime", parameters,
                CommandType.StoredProcedure);

            #region SETTING REPORT
            document.SetDataSource(dataSet);

            if (hdReportTyp.Value == "0")
            {
                 // The title embeds the typed count, so 10 gives a top-10 title.
                 document.SetParameterValue("sossTitle", string.Format("รายงานรถขนส่งสินค้าที่ใช้เวลาในการรับสินค้ามากที่สุด {0} ลำดับ", TextBox1.Text));

            }
            else
            {
                document.SetParameterValue("sossTitle", string.Format("รายงานรถขนส่งสินค้าที่ใช้เวลาในการรับสินค้าน้อยที่สุด {0} ลำดับ", TextBox1.Text));
            }

            document.SetParameterValue("reportBeginDate", startDate);
            // When all agents or branches are used, the header shows the fixed all-label;
            // otherwise it shows the raw id list. Car types show names instead.
            document.SetParameterValue("reportAgent", hdUseAllAgent.Value.ToLower().Equals("true") ? "ทั้งหมด" : agentTyp);
            document.SetParameterValue("reportBranch", hdUseAllBranch.Value.ToLower().Equals("true") ? "ทั้งหมด" : brnTyp);
            document.SetParameterValue("reportCarType", carTyp_Text);
            #endregion

            (Session["CarRegister_Document"] as ReportDocument)?.Close();
            // The previous session report is closed just above before this one replaces it; the
            // script below passes this same key as Param.
            Session["CarRegister_Document"] = document;
            ScriptManager.RegisterStartupScript(Page, typeof(Page), "OpenWindow", "window.open('ReportViewer.aspx?Param=CarRegister_Document');", true);


            }
            catch (Exception ex)
            {
                // On any failure the new document is closed, and the previous session report stays
                // in place.
                document.Close();
                // Encoding the message as a quoted JavaScript string keeps exception text with
                // quotes or line breaks from breaking the alert script.
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "ReportError", "alert(" + HttpUtility.JavaScriptStringEncode("The report could not be created: " + ex.Message, true) + ");", true);
            }

        }




        #endregion
        /// <summary>
        /// All inputs for the report come from the posted hidden fields and the count text box.
        /// </summary>
        protected void btn_CreateReport_Click(object sender, EventArgs e)
        {
            CreateReport();
        }


    }
}
