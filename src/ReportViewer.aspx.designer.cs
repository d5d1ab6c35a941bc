namespace EllaBex
{
    public partial class ReportViewer
    {
        protected global::CrystalDecisions.Web.CrystalReportViewer CrystalReportViewer1;
    }
}
