/*
 * Validates and creates accounts through a CreateUserWizard. InvalidUser checks the name, the
 * password and the email in that order. It shows the first failure in
 * InvalidUserNameOrPasswordMessage and returns true; the validator, the Next button and the
 * creating event all call it. On creation, a user is built from the wizard's template fields and
 * saved with MDataContext.CreateUser. A successful creation then redirects to Default.aspx.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SOSSData;

namespace EllaBex
{
public partial class NewAccountRegisterPage : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
    protected void CreateUserWizard1_CreatedUser(object sender, EventArgs e)
    {
        Response.Redirect("Default.aspx");
    }
    protected void CreateUserWizard1_FinishButtonClick(object sender, WizardNavigationEventArgs e)
    {

    }
    protected void CreateUserWizard1_CreatingUser(object sender, LoginCancelEventArgs e)
    {
        // The checks run again here, so a failing entry cancels creation at this step too.
        var isinvalid = InvalidUser();
        if (isinvalid)
        {
            e.Cancel = isinvalid;
            return;
        }


        var newUser = new MUser();

        // Template fields are found by id inside the create step's container; Display joins the
        // first and last names with a space.
        newUser.Code = (CreateUserWizard1.CreateUserStep.ContentTemplateContainer.FindControl("UserCode") as TextBox).Text;
        newUser.Password = CreateUserWizard1.Password;
        newUser.UserName = CreateUserWizard1.UserName;
        newUser.Email = CreateUserWizard1.Email;
        newUser.Name = (CreateUserWizard1.CreateUserStep.ContentTemplateContainer.FindControl("txtName") as TextBox).Text;
        newUser.LastName = (CreateUserWizard1.CreateUserStep.ContentTemplateContainer.FindControl("txtLastName") as TextBox).Text;
        // The level must parse as an integer; level 0 later gets the Administrators role in
        // Global.CreateTicket.
        newUser.Level = int.Parse((CreateUserWizard1.CreateUserStep.ContentTemplateContainer.FindControl("drpLevel") as DropDownList).SelectedValue);
        newUser.Display = string.Format("{0} {1}", newUser.Name, newUser.LastName);
        if (MDataContext.Instance.CreateUser(newUser))
        {
            InvalidUserNameOrPasswordMessage.Visible = false;

        }
        else
        {
            InvalidUserNameOrPasswordMessage.Text = "Cannot Create User";
            InvalidUserNameOrPasswordMessage.Visible = true;
            // Cancelling keeps the wizard on the create step with the message shown.
            e.Cancel = true;
        }
    }

    private bool InvalidUser()
    {

        string userName = CreateUserWizard1.UserName.Trim();
        // Validate that the username contains no leading or trailing whitespace
        if (CreateUserWizard1.UserName.Length != userName.Length)
        {
            InvalidUserNameOrPasswordMessage.Text = "The username cannot contain leading or trailing spaces.";
            InvalidUserNameOrPasswordMessage.Visible = true;
            return true;
        }

        if (MDataContext.Instance.IsUserNameDuplicate(userName))
        {
            InvalidUserNameOrPasswordMessage.Text = "That account already exists. Please select an different account name.";
            InvalidUserNameOrPasswordMessage.Visible = true;
            return true;
        }

        // The match ignores case, so user "user1" with password "myUSER1x" is rejected.
        if (CreateUserWizard1.Password.IndexOf(userName, StringComparison.OrdinalIgnoreCase) >= 0)
        {
            InvalidUserNameOrPasswordMessage.Text = "The username may not appear anywhere in the password.";
            InvalidUserNameOrPasswordMessage.Visible = true;
            return true;
        }


        // The email check is last, so it only runs once the name and password checks pass.
        if (!MDataContext.Instance.IsValidEmailAddress(CreateUserWizard1.Email))
        {
            InvalidUserNameOrPasswordMessage.Text = "Invalid Email Address";
            InvalidUserNameOrPasswordMessage.Visible = true;
            return true;
         }

        return false;

    }
    protected void CreateUserWizard1_CancelButtonClick(object sender, EventArgs e)
    {

    }
    protected void UserValidator_ServerValidate(object source, ServerValidateEventArgs args)
    {
        args.IsValid = !InvalidUser();
    }
    protected void CreateUserWizard1_NextButtonClick(object sender, WizardNavigationEventArgs e)
    {
        e.Cancel = InvalidUser();
    }
}
}
