/*
 * Access gate run for every page using this master. Pages other than Default and AccountLogin need
 * Session["userAuthentication"]; the user-management pages also need user_level 1.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using  EllaBex.Properties;

namespace EllaBex
{
    public partial class MasterPage : System.Web.UI.MasterPage
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            
             {


                 // Default and AccountLogin skip the login check but still reach the level check
                 // below.
                 if (!(Page is Default) && !(Page is AccountLogin) && Session["userAuthentication"] == null)
                 {
                     Response.Redirect("~/AccountLogin.aspx");
                 }
                 else if (Session["user_level"] == null || (int)Session["user_level"] != 1)
                 {
                     // Reached when user_level is missing or isn't 1; the cast in the test needs
                     // user_level stored as an int.
                     if (Page is NewAccountRegisterPage ||
                         Page is ManageUserPage ||
                         Page is UserInfoPage || Page is UserLogInReportPage)
                     { 
                          Response.Redirect("~/Default.aspx");

                     }
                     

                 }

             }
         
       
        }


      

    }//close class

}
