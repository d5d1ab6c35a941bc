namespace EllaBex
{
    public partial class CarUseTimeComparePage
    {
        protected global::System.Web.UI.WebControls.HiddenField hdReportTyp;
        protected global::System.Web.UI.WebControls.HiddenField checkedBranchItemsLogs;
        protected global::System.Web.UI.WebControls.HiddenField hfdTempBrnList;
        protected global::System.Web.UI.WebControls.HiddenField hdUseAllBranch;
        protected global::System.Web.UI.WebControls.HiddenField hdBranchList;
        protected global::System.Web.UI.WebControls.HiddenField hdDateBegin;
        protected global::System.Web.UI.WebControls.HiddenField hdDateEnd;
        protected global::System.Web.UI.UpdatePanel UpdatePanel5;
        protected global::System.Web.UI.WebControls.Button btn_CreateReport;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::CrystalDecisions.Web.CrystalReportViewer CrystalReportViewer1;
    }
}
