/*
 * Handles the login page: a first GET clears the user's session values, signs out of forms
 * authentication and abandons the session, so opening the page logs the user out. On submit,
 * Login1_Authenticate checks the credentials along with the session id and client address. On
 * success it fills the session keys and issues the forms authentication cookie before redirecting.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SOSSData;
using System.Data.Linq.SqlClient;
using System.Web.Security;

namespace EllaBex
{
    public class AccountLogin : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Login Login1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Session["user_authen"] = null;
                Session["user_typ"] = null;
                Session["user_display"] = null;
                Session["user_level"] = null;
                Session["userAuthentication"] = null;
                FormsAuthentication.SignOut();
                Session.Abandon();
            }
        }

        protected void Login1_Authenticate(object sender, System.Web.UI.WebControls.AuthenticateEventArgs e)
        {

            System.Web.UI.WebControls.Login loginBox = sender as System.Web.UI.WebControls.Login;
            // A null result means the credentials were rejected; the control then shows
            // FailureText and no session value is set.
            MUser authen = MDataContext.Instance.Authenticate(loginBox.UserName, loginBox.Password, Session.SessionID, HttpContext.Current.Request.UserHostAddress);
            if (authen == null)
            {
                loginBox.FailureText = "Login Failed.";
                e.Authenticated = false;
                return;
            }

            Session["user_authen"] = authen;
            // Looks up the level's name by the user's Level id.
            Session["user_typ"] = (from b in MDataContext.Instance.MLevels
                                   where b.Id == authen.Level
                                   select b).FirstOrDefault().Name;
            // A fixed display text, not taken from the user record.
            Session["user_display"] = "ผู้ใช้งาน ทดสอบ";
            Session["user_level"] = authen.Level;
            Session["userAuthentication"] = authen.Display;
            // Session lifetime in minutes once the user is signed in.
            Session.Timeout = 60;



            e.Authenticated = true;

            // The cookie set here is persistent; RedirectFromLoginPage then issues it again with
            // RememberMeSet deciding persistence and redirects to the requested or default page.
            FormsAuthentication.SetAuthCookie(authen.Display, true);
            FormsAuthentication.RedirectFromLoginPage(authen.Display, loginBox.RememberMeSet);
        }

        protected void Login1_LoggedIn(object sender, EventArgs e)
        {

        }

        protected void Login1_LoggingIn(object sender, System.Web.UI.WebControls.LoginCancelEventArgs e)
        {

        }
    }
}
