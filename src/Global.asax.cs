/*
 * Application-wide event handlers and forms-authentication helpers. CreateTicket issues an
 * encrypted cookie whose user data is a comma-separated role list. On each request,
 * Application_AuthenticateRequest reads that list back and replaces the user with a principal
 * carrying those roles. ClearCache signs out and wipes the session; it runs at application start
 * and end and when a session ends.
 */
using System;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Security.Principal;
using SOSSData;

namespace EllaBex
{
    public class Global : System.Web.HttpApplication
    {

        protected void Application_Start(object sender, EventArgs e)
        {
            // Only the thread running startup gets this culture.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("th-TH");

            ClearCache();

        }

        protected void Application_End(object sender, EventArgs e)
        {
            ClearCache();
        }

        protected void Session_Start(object sender, EventArgs e)
        {

        }

        protected void Application_Error(object sender, EventArgs e)
        {
            Response.Write("Error encountered.");
        }

        protected void Session_End(object sender, EventArgs e)
        {
            ClearCache();
        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {

            //Extract the forms authentication cookie
            if (HttpContext.Current.User != null && HttpContext.Current.User.Identity.IsAuthenticated
                       && HttpContext.Current.User.Identity is FormsIdentity)
            {

                FormsIdentity id = (FormsIdentity)HttpContext.Current.User.Identity;
                FormsAuthenticationTicket ticket = id.Ticket;

                // Get the stored user-data, in this case our roles
                String userData = ticket.UserData;
                // For example, user data "Administrators,7,7" from CreateTicket yields the roles
                // Administrators, 7 and 7.
                String[] roles = userData.Split(',');
                HttpContext.Current.User = new GenericPrincipal(id, roles);
            }
        }

      
        /// <summary>
        /// Signs the user out and empties the session. The empty catch swallows failures, such as
        /// when the calling event has no current request or session.
        /// </summary>
        private void ClearCache()
        {
            try
            {
                HttpContext.Current.User = null;
                FormsAuthentication.SignOut();

                Session["user_authen"] = null;
                Session["user_typ"] = null;
                Session["user_display"] = null;
                Session["user_level"] = null;
                Session["userAuthentication"] = null;
                // After the named keys are nulled, Clear removes any others and Abandon ends the
                // session once the request completes.
                Session.Clear();
                Session.Abandon();

            }
            catch
            { }
        }

        /// <summary>
        /// Level 0 gets the Administrators role and any other level gets users; the user id is then
        /// appended twice, so level 0 with id 7 gives "Administrators,7,7". The ticket expires 30
        /// minutes after creation.
        /// </summary>
        public static void CreateTicket(MUser newUser, bool persistentCookie)
        {

        string _roles = "users";

            if (newUser.Level == 0)
            {
                _roles = "Administrators";
            }

            _roles += "," + newUser.Id;
            _roles += "," + newUser.Id;
               


        // Create the authentication ticket
        FormsAuthenticationTicket authTicket = new FormsAuthenticationTicket(
          1,      // version
          newUser.UserName,    // user_name
          DateTime.Now,  // created
          DateTime.Now.AddMinutes(30), // expires in 30 minutes
          persistentCookie,  // persistent & store in cookie
          _roles,
          FormsAuthentication.FormsCookiePath);
        // Encrypt the ticket before storing it in a cookie.
        string encryptedTicket = FormsAuthentication.Encrypt(authTicket);
        HttpCookie ticketCookie = new
          HttpCookie(FormsAuthentication.FormsCookieName, encryptedTicket);
        // Check if we need a persistent cookie
        if (authTicket.IsPersistent)
        {
            // A persistent cookie gets the ticket's 30-minute expiry; otherwise it is a session
            // cookie.
            ticketCookie.Expires = authTicket.Expiration;
        }
        // Add our cookie to the Cookies collection of the Response object
        HttpContext.Current.Response.Cookies.Add(ticketCookie);


        }

    }
}
