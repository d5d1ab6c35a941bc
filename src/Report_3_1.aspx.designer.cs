namespace EllaBex
{
    public partial class Report_3_1
    {
        protected global::System.Web.UI.WebControls.HiddenField hdDateBegin;

        protected global::System.Web.UI.WebControls.HiddenField hdUseAllAgent;

        protected global::System.Web.UI.WebControls.HiddenField hdSelectAgents;

        protected global::System.Web.UI.WebControls.HiddenField hdDateEnd;

        protected global::System.Web.UI.WebControls.HiddenField hdUseAllCarTyp;

        protected global::System.Web.UI.WebControls.HiddenField hdCarTypList;

        protected global::System.Web.UI.WebControls.HiddenField hdUseAllBranch;

        protected global::System.Web.UI.WebControls.HiddenField hdBranchList;

        protected global::System.Web.UI.WebControls.TextBox txtCarLicenseDigit;

        protected global::System.Web.UI.WebControls.HiddenField hdUseAllStatus;

        protected global::System.Web.UI.WebControls.HiddenField hdReportStatus;

        protected global::System.Web.UI.UpdatePanel UpdatePanel5;

        protected global::System.Web.UI.WebControls.Button btn_CreateReport;
    }
}
