namespace EllaBex
{
    public partial class CarParkFreqencyPage
    {
        protected global::System.Web.UI.WebControls.RadioButtonList RadioButtonList1;

        protected global::System.Web.UI.WebControls.HiddenField hdDateBegin;

        protected global::System.Web.UI.WebControls.HiddenField hdSelectAgents;

        protected global::System.Web.UI.WebControls.HiddenField hdDateEnd;

        protected global::System.Web.UI.WebControls.HiddenField hdCarTypList;

        protected global::System.Web.UI.WebControls.HiddenField hdBranchList;

        protected global::System.Web.UI.WebControls.HiddenField hdTempCarTyp;

        protected global::System.Web.UI.WebControls.HiddenField hfdTempBrnList;

        protected global::System.Web.UI.UpdatePanel UpdatePanel5;

        protected global::System.Web.UI.WebControls.Button btn_CreateReport;

        protected global::System.Web.UI.WebControls.HiddenField hdTempAgentList;

        protected global::System.Web.UI.WebControls.HiddenField hdUseAllAgent;

        protected global::System.Web.UI.WebControls.HiddenField hdUseAllCarTyp;

        protected global::System.Web.UI.WebControls.HiddenField hdUseAllBranch;
    }
}
