/*
 * Serves a car park tracking report page. On load it fills hidden fields with JSON option lists of
 * {Value, Label} pairs: one for the selector picked by hdReportTyp and one for branches. On a
 * button click it turns the hidden-field filters into stored procedure parameters, binds the
 * result to a Crystal report, and keeps that report in session under "CarRegister_Document".
 * Page_Load then reattaches that session document to the viewer on every request, so the report is
 * shown again after each postback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Web;
using Newtonsoft.Json;
using System.Data.Linq;

namespace EllaBex
{
    public class CarTrackingPage : System.Web.UI.Page
    {
        /// <summary>
        /// Picks the list the shared selector works on: "0" cars, "1" car types, "2" agents. It
        /// decides which option list Page_Load loads and which stored procedure parameter receives
        /// checkedItemsLogs.
        /// </summary>
        protected HiddenField hdReportTyp;
        /// <summary>
        /// Holds the selector's chosen values, which CreateReport passes unchanged as the license,
        /// car type or agent filter, depending on hdReportTyp.
        /// </summary>
        protected HiddenField checkedItemsLogs;
        protected HiddenField checkedBranchItemsLogs;
        /// <summary>
        /// JSON option list for the main selector; an empty value makes Page_Load reload it for the
        /// current report type.
        /// </summary>
        protected HiddenField hfdTempList;
        protected HiddenField hfdTempBrnList;
        /// <summary>
        /// When a flag in this group holds exactly "true", CreateReport sends the matching filter
        /// as null instead of the selection.
        /// </summary>
        protected HiddenField hdUseAllCar;
        protected HiddenField hdUseAllCarTyp;
        protected HiddenField hdUseAllAgent;
        protected HiddenField hdUseAllBranch;
        protected HiddenField hdCarDigitList;
        protected HiddenField hdCarTypList;
        protected HiddenField hdAgentList;
        protected HiddenField hdBranchList;
        /// <summary>
        /// Exactly "true" makes CreateReport leave both date parameters out of the call.
        /// </summary>
        protected HiddenField hdDotUseDat;
        /// <summary>
        /// Dates are kept as text in en-GB format and parsed back with the same culture in
        /// CreateReport.
        /// </summary>
        protected HiddenField hdDateBegin;
        protected HiddenField hdDateEnd;
        protected UpdatePanel UpdatePanel5;
        protected Button btn_CreateReport;
        protected UpdatePanel UpdatePanel1;
        protected CrystalReportViewer CrystalReportViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Drops any report left from earlier in the session, so the check at the end of
                // Page_Load attaches nothing on a fresh load.
                Session["CarRegister_Document"] = null;
                CultureInfo culture = CultureInfo.GetCultureInfo("En-Gb");
                hdDateBegin.Value = DateTime.Today.ToString(culture);
                hdDateEnd.Value = DateTime.Today.ToString(culture);
                hdReportTyp.Value = "0";
                var datas = MDataContext.Instance.GetCars();
                var source = datas.Select(rw => new { Value = rw.LicenseNumber, Label = rw.FullLicense }).ToList();
                var json = JsonConvert.SerializeObject(source);
                hfdTempList.Value = json;
            }

            // Runs on every request but acts only when the list is empty; on a first load with
            // type "0" the block above has just filled it, so cars are not queried twice. Any type
            // other than "0", "1" or "2" loads nothing.
            if (hdReportTyp.Value == "0" && string.IsNullOrEmpty(hfdTempList.Value))
            {
                var datas = MDataContext.Instance.GetCars();
                var source = datas.Select(rw => new { Value = rw.LicenseNumber, Label = rw.FullLicense }).ToList();
                var json = JsonConvert.SerializeObject(source);
                hfdTempList.Value = json;
            }
            else if (hdReportTyp.Value == "1" && string.IsNullOrEmpty(hfdTempList.Value))
            {
                var datas = MDataContext.Instance.GetCarTyps();
                var source = datas.Select(rw => new { Value = rw.Id, Label = rw.Name }).ToList();
                var json = JsonConvert.SerializeObject(source);
                hfdTempList.Value = json;
            }
            else if (hdReportTyp.Value == "2" && string.IsNullOrEmpty(hfdTempList.Value))
            {
                var datas = MDataContext.Instance.GetAgents();
                var source = datas.Select(rw => new { Value = rw.Id, Label = rw.Name }).ToList();
                var json = JsonConvert.SerializeObject(source);
                hfdTempList.Value = json;
            }



            // The branch list does not depend on report type; when empty it is loaded from all
            // Sites rows as Code/Name pairs.
            if (string.IsNullOrEmpty(hfdTempBrnList.Value))
            {
                var source = (from rw in MDataContext.Instance.Sites select new { Value = rw.Code, Label = rw.Name }).ToList();
                var json = JsonConvert.SerializeObject(source);
                hfdTempBrnList.Value = json;
            }




            // Reattaches the stored report on each request so the viewer keeps showing it across
            // postbacks.
            if (Session["CarRegister_Document"] != null)
            {
                CrystalReportViewer1.ReportSource = (Session["CarRegister_Document"] as ReportDocument);
            }
        }



        /// <summary>
        /// Builds the tracking report from the hidden-field filters and shows it in the in-page
        /// viewer. On an exception the previous report stays shown and the error is shown to the user.
        /// </summary>
        private void CreateReport()
        {
            ReportDocument doc = new ReportDocument();
            try
            {
                // The report file is loaded before any filter is read, so a load failure goes to
                // the catch and the shown report stays.
                doc.Load(Server.MapPath("~/Report/CarParkTrackingReport.rpt"));
                DataSet tblData = new DataSet();

                Dictionary<string, object> Parameters = new Dictionary<string, object>();

                CultureInfo culture = CultureInfo.GetCultureInfo("En-Gb");

                DateTime? beginDate = null;
                DateTime? endDate = null;
                String CarLicense = null;
                String CarType = null;
                String AgentCode = null;
                String BranchCode = null;

                // Exact, case-sensitive match: only "true" skips dates, and then @Start_Date and
                // @End_Date are left out of Parameters rather than sent as null. Any other value
                // needs both fields to parse as en-GB dates, or the parse throws into the catch.
                if (!hdDotUseDat.Value.Equals("true"))
                {
                    beginDate = DateTime.Parse(hdDateBegin.Value, culture);
                    endDate = DateTime.Parse(hdDateEnd.Value, culture);
                    Parameters.Add("@Start_Date", beginDate);
                    Parameters.Add("@End_Date", endDate);
                }

                // checkedItemsLogs feeds at most one of the three filters, chosen by hdReportTyp;
                // for example, type "1" with hdUseAllCarTyp "false" sets CarType and leaves
                // CarLicense and AgentCode null.
                if (!(hdUseAllCar.Value.Equals("true")) && hdReportTyp.Value == "0")
                {
                    CarLicense = checkedItemsLogs.Value;
                }

                if (!(hdUseAllCarTyp.Value.Equals("true")) && hdReportTyp.Value == "1")
                {
                    CarType = checkedItemsLogs.Value;
                }
                if (!(hdUseAllAgent.Value.Equals("true")) && hdReportTyp.Value == "2")
                {
                    AgentCode = checkedItemsLogs.Value;
                }

                // The branch filter is applied whatever the report type.
                if (!(hdUseAllBranch.Value.Equals("true")))
                {
                    BranchCode = checkedBranchItemsLogs.Value;
                }




                // These four parameters are always added, with null for any filter left unset.
                Parameters.Add("@LicenseDigit", CarLicense);
                Parameters.Add("@CarTyps", CarType);
                Parameters.Add("@AgentCodes", AgentCode);
                Parameters.Add("@BrachCodes", BranchCode);

                // Runs the stored procedure with the collected parameters; the returned DataSet
                // becomes the report's data.
                tblData = MDataContext.Instance.TakeData("SP_GetCarParkTracking", "ViewCarParkTracking", Parameters, System.Data.CommandType.StoredProcedure);
                doc.SetDataSource(tblData);
                (Session["CarRegister_Document"] as ReportDocument)?.Close();
                Session["CarRegister_Document"] = doc;
                CrystalReportViewer1.ReportSource = doc;
                // Refreshes the panel holding the viewer within the partial postback started by
                // the button.
                UpdatePanel1.Update();
            }
            catch (Exception ex)
            {
                // Closes only the new document; the error text is encoded with quotes, so the
                // message forms a valid JavaScript string inside the alert.
                doc.Close();
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "ReportError", "alert(" + HttpUtility.JavaScriptStringEncode("The report could not be created: " + ex.Message, true) + ");", true);
            }
        }


        protected void btn_CreateReport_Click(object sender, EventArgs e)
        {
            CreateReport();
        }
    }
}
