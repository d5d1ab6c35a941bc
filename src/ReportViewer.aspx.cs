using System;
using System.Web.UI;
using CrystalDecisions.CrystalReports.Engine;

namespace EllaBex
{
    public partial class ReportViewer : Page
    {
        /// <summary>
        /// Shows the report that a report page left in session under the key that the Param query
        /// value names; with none there, the viewer stays empty.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string key = Request.QueryString["Param"];
            if (key != null && Session[key] != null)
            {
                this.CrystalReportViewer1.ReportSource = Session[key] as ReportDocument;
            }
        }
    }
}
