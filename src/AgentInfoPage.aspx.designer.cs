namespace EllaBex
{
    public partial class UserInfoPage
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::CrystalDecisions.Web.CrystalReportViewer CrystalReportViewer1;
    }
}
