namespace EllaBex
{
    public partial class NewAccountRegisterPage
    {
        protected global::System.Web.UI.WebControls.HiddenField hdaccountLevelSelection;
        protected global::System.Web.UI.WebControls.HiddenField hfdTempList;
        protected global::System.Web.UI.WebControls.CreateUserWizard CreateUserWizard1;
        protected global::System.Web.UI.WebControls.CreateUserWizardStep CreateUserWizardStep1;
        protected global::System.Web.UI.WebControls.CompleteWizardStep CompleteWizardStep1;
        protected global::System.Web.UI.WebControls.Label InvalidUserNameOrPasswordMessage;
    }
}
