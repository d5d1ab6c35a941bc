/*
 * Builds a comparison chart of vehicle pickup times over a date range and shows it in an embedded
 * Crystal viewer on the same page. On first load, Page_Load seeds the dates and the report type.
 * On every request it fills the site list if empty and rebinds the viewer to the report kept in
 * Session["CarRegister_Document"]. CreateReport runs the comparison procedure, binds the chart,
 * closes the previous session report, stores the new one and refreshes UpdatePanel1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CrystalDecisions.CrystalReports.Engine;
using Newtonsoft.Json;
using System.Web;
using System.Web.UI;

namespace EllaBex
{
    public partial class CarUseTimeComparePage : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Session["CarRegister_Document"] = null;
                var culture = System.Globalization.CultureInfo.GetCultureInfo("En-Gb");
                hdDateBegin.Value = DateTime.Today.ToString(culture);
                hdDateEnd.Value = DateTime.Today.ToString(culture);
                // "0" selects the longest-time comparison and any other value the shortest, for
                // both MaxFlag and the title.
                hdReportTyp.Value = Request.QueryString["RptTyp"].ToString();

            }

            #region branch/site
            // This runs on every request but only fills the field when it is empty, so the JSON
            // site list is built once and then carried by the posted form.
            if (string.IsNullOrEmpty(hfdTempBrnList.Value))
            { 
            var sites = MDataContext.Instance.Sites;
            var branchList = sites.Select(rw => new { Value = rw.Code, Label = rw.Name }).ToList();
            var json = JsonConvert.SerializeObject(branchList);
            hfdTempBrnList.Value = json;
            }
            #endregion


            // Rebinding on each request keeps the viewer pointed at the last generated report
            // across postbacks.
            if (Session["CarRegister_Document"] != null)
            {
                this.CrystalReportViewer1.ReportSource = Session["CarRegister_Document"] as ReportDocument;
            }

        }
        private void CreateReport()
        {

            var document = new ReportDocument();
            try{

            document.Load(Server.MapPath("~/Report/ViewGraphCarUseTimeCompare.rpt"));

            var dataSet = new DataSet();


            var parameters = new Dictionary<string, object>();
            var culture = System.Globalization.CultureInfo.GetCultureInfo("En-Gb");
            // Both dates are parsed with the same culture they were written with in Page_Load.
            var startDate = DateTime.Parse(hdDateBegin.Value,culture);
            var endDate = DateTime.Parse(hdDateEnd.Value, culture);


            parameters.Add("@Start_Date", startDate);
            parameters.Add("@End_Date", endDate);
            // The comparison is exact, against lowercase "true"; a null branch list reaches the
            // procedure as DBNull, meaning all branches.
            if (hdUseAllBranch.Value.Equals("true"))
            {
                parameters.Add("@BrachCodes",  null);
            }
            else
            {
                // The branch selection is read from checkedBranchItemsLogs.
                parameters.Add("@BrachCodes", checkedBranchItemsLogs.Value);
            }

            parameters.Add("@MaxFlag", hdReportTyp.Value == "0" ? "Y" : "N");
            dataSet = MDataContext.Instance.TakeData("Sp_GetCarParkTimUseCompare", "ViewCarUsingTime", parameters,
                CommandType.StoredProcedure);

            #region SETTING REPORT
            document.SetDataSource(dataSet);

            if (hdReportTyp.Value == "0")
            {
                document.SetParameterValue("sossTitle", "รายงานเปรียบเทียบรถขนส่งสินค้าที่ใช้เวลาในการเข้ารับสินค้ามากที่สุด");
            }
            else
            {
                document.SetParameterValue("sossTitle", "รายงานเปรียบเทียบรถขนส่งสินค้าที่ใช้เวลาในการเข้ารับสินค้าน้อยที่สุด");
            }


            #endregion

            (Session["CarRegister_Document"] as ReportDocument)?.Close();
            Session["CarRegister_Document"] = document;
            // Setting the source directly shows the new report in this response; the Update call
            // refreshes the panel that holds it during an asynchronous postback.
            this.CrystalReportViewer1.ReportSource = document;

            UpdatePanel1.Update();
                 }
            catch (Exception ex)
            {
                // On any failure the new document is closed, and the previous session report stays
                // in place.
                document.Close();
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "ReportError", "alert(" + HttpUtility.JavaScriptStringEncode("The report could not be created: " + ex.Message, true) + ");", true);
            }
        }
        protected void btn_CreateReport_Click(object sender, EventArgs e)
        {
            CreateReport();
        }

    }
}
