namespace EllaBex
{
    public partial class UserLogInReportPage
    {
        protected global::System.Web.UI.WebControls.HiddenField hdDateBegin;

        protected global::System.Web.UI.WebControls.HiddenField hdDateEnd;

        protected global::System.Web.UI.UpdatePanel UpdatePanel5;

        protected global::System.Web.UI.WebControls.Button btn_CreateReport;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::CrystalDecisions.Web.CrystalReportViewer CrystalReportViewer1;
    }
}
