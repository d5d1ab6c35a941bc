/*
 * Serves a car in/out report page. The first load puts today's dates and JSON option lists for
 * agents, branches and car types into hidden fields, which then travel with each postback. On the
 * button click, CreateReport turns the filters into stored procedure parameters and readable
 * report labels. It stores the finished Crystal document in session under "CarRegister_Document",
 * the key the tracking page also uses, so building a report on one page replaces and closes the
 * other's. It then opens ReportViewer.aspx in a new window.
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

namespace EllaBex
{
    public class Report_3_8 : System.Web.UI.Page
    {
        protected HiddenField hdDateBegin;
        protected HiddenField hdSelectAgents;
        protected HiddenField hdDateEnd;
        protected HiddenField hdCarTypList;
        protected HiddenField hdBranchList;
        protected TextBox txtCarLicenseDigit;
        protected HiddenField hfdTempBrnList;
        /// <summary>
        /// Selected status codes, comma-separated; only "0", "1" and "2" are given labels.
        /// </summary>
        protected HiddenField hdReportStatus;
        protected HiddenField hfdTempList;
        protected HiddenField hdTempCarTyp;
        protected HiddenField hdUseAllStatus;
        protected UpdatePanel UpdatePanel5;
        protected Button btn_CreateReport;
        protected HiddenField hdTempAgentList;
        protected HiddenField hdUseAllAgent;
        protected HiddenField hdUseAllCarTyp;
        protected HiddenField hdUseAllBranch;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Runs only on the first request; hidden field values are posted back, so the
                // lists persist without querying again.
                InitFilterData();
            }
        }

        private void InitFilterData()
        {
            // Clears any report this session holds under the shared key, including one built by
            // the tracking page.
            Session["CarRegister_Document"] = null;
            CultureInfo culture = CultureInfo.GetCultureInfo("En-Gb");
            hdDateBegin.Value = DateTime.Today.ToString(culture);
            hdDateEnd.Value = DateTime.Today.ToString(culture);

            var datas = MDataContext.Instance.GetAgents();
            var source = datas.Select(rw => new { Value = rw.Id, Label = rw.Name }).ToList();
            var json = JsonConvert.SerializeObject(source);
            hdTempAgentList.Value = json;

            var sites = MDataContext.Instance.GetSites();
            var source2 = sites.Select(rw => new { Value = rw.Code, Label = rw.Name }).ToList();
            var json2 = JsonConvert.SerializeObject(source2);
            hfdTempBrnList.Value = json2;

            var carTyps = MDataContext.Instance.GetCarTyps();
            var source3 = carTyps.Select(rw => new { Value = rw.Id, Label = rw.Name }).ToList();
            var json3 = JsonConvert.SerializeObject(source3);
            hdTempCarTyp.Value = json3;
        }

        /// <summary>
        /// Builds the in/out report and opens it in a new window through ReportViewer.aspx, which
        /// reads the document from session. Any exception is shown and nothing opens.
        /// </summary>
        private void CreateReport()
        {
            ReportDocument doc = new ReportDocument();
            try
            {
                doc.Load(Server.MapPath("~/Report/3_1/ReportCarInOutV2.rpt"));
                DataSet tblData = new DataSet();

                Dictionary<string, object> Parameters = new Dictionary<string, object>();

                CultureInfo culture = CultureInfo.GetCultureInfo("En-Gb");
                DateTime? beginDate = null;
                DateTime? endDate = null;

                String CarLicense = null;
                String CarType = null;
                String AgentCode = null;
                String BranchCode = null;
                String Status = null;

                // The typed license text is sent as it stands, so an empty box sends an empty
                // string.
                CarLicense = txtCarLicenseDigit.Text;
                // "Use all" flags are compared case-insensitively, and a filter set to all is sent
                // as an empty string rather than null.
                CarType = hdUseAllCarTyp.Value.ToLower().Equals("true") ? "" : hdCarTypList.Value;
                AgentCode = hdUseAllAgent.Value.ToLower().Equals("true") ? "" : hdSelectAgents.Value;
                BranchCode = hdUseAllBranch.Value.ToLower().Equals("true") ? "" : hdBranchList.Value;

                //status เข้า ออก อื่นๆ Default ต้องเป็น ทั้งหมด
                Status = hdUseAllStatus.Value.ToLower().Equals("true") ? "" : hdReportStatus.Value;
                string StatusName = "ทั้งหมด";
                string CarTypeName = "ทั้งหมด";

                // Builds the status label from distinct codes in selection order; for example,
                // "1,0,1" gives the label for "1", a comma, then the label for "0". An empty
                // selection splits to one empty code and yields an empty label.
                if (!hdUseAllStatus.Value.ToLower().Equals("true"))
                {
                    StatusName = "";
                    var StatusArr = Status.Split(',').Distinct();
                    var StatusSep = "";
                    foreach (var StatusCode in StatusArr)
                    {
                        if (StatusCode == "0")
                        {
                            StatusName = StatusName + StatusSep + "เข้า";
                        }
                        else if (StatusCode == "1")
                        {
                            StatusName = StatusName + StatusSep + "ออก";
                        }
                        else if (StatusCode == "2")
                        {
                            StatusName = StatusName + StatusSep + "อื่นๆ";
                        }
                        StatusSep = ",";
                    }
                }


                if (!hdUseAllCarTyp.Value.ToLower().Equals("true"))
                {
                    // Loads every car type and keeps those whose Id, as text, is among the
                    // selected ids. Names are joined in the order GetCarTyps returns them, not in
                    // selection order, and ids with no match add nothing.
                    var ArrCarTypesInId = CarType.Split(',').Distinct();
                    CarTypeName = string.Join(",", MDataContext.Instance.GetCarTyps().Where(t => ArrCarTypesInId.Contains(t.Id.ToString())).Select(t => t.Name).ToArray());
                }

                // Unlike the tracking page, both dates are always required here; a value that
                // cannot be parsed throws and is shown below.
                beginDate = DateTime.Parse(hdDateBegin.Value, culture);
                endDate = DateTime.Parse(hdDateEnd.Value, culture);


                // All seven parameters are always added, so every call carries them.
                Parameters.Add("@Start_Date", beginDate);
                Parameters.Add("@End_Date", endDate);
                Parameters.Add("@LicenseNumber", CarLicense);
                Parameters.Add("@CarTyps", CarType);
                Parameters.Add("@AgentCodes", AgentCode);
                Parameters.Add("@BrachCodes", BranchCode);
                Parameters.Add("@Status", Status);

                // The same name is passed as procedure and table name; the returned DataSet
                // becomes the report data.
                tblData = MDataContext.Instance.TakeData("SP_GetParkingLog", "SP_GetParkingLog", Parameters, System.Data.CommandType.StoredProcedure);
                doc.SetDataSource(tblData);

                // These report parameters only label the output. Agent and branch show the raw
                // selected codes, while car type and status show the names built above. The fixed
                // all-label is used whenever the matching filter is unused.
                doc.SetParameterValue("reportBeginDate", beginDate);
                doc.SetParameterValue("reportEndDate", endDate);
                doc.SetParameterValue("reportAgent", hdUseAllAgent.Value.ToLower().Equals("true") ? "ทั้งหมด" : AgentCode);
                doc.SetParameterValue("reportCarDigit", (txtCarLicenseDigit.Text == "") ? "ทั้งหมด" : CarLicense);
                doc.SetParameterValue("reportBranch", hdUseAllBranch.Value.ToLower().Equals("true") ? "ทั้งหมด" : BranchCode);
                doc.SetParameterValue("reportCarType", CarTypeName); //ประเภทรถยนต์
                doc.SetParameterValue("reportCarStatus", StatusName);

                (Session["CarRegister_Document"] as ReportDocument)?.Close();
                Session["CarRegister_Document"] = doc;

                // The window opens in the browser after this response and reads the document just
                // stored, under the key named in Param.
                ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "OpenWindow", "window.open('ReportViewer.aspx?Param=CarRegister_Document');", true);
            }
            catch (Exception ex)
            {
                // Only the new document is closed and no window opens; the message is encoded with
                // quotes, so it forms a valid JavaScript string.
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
