/*
 * Code-behind for a page whose load handler is empty, so it adds no server-side behavior.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CrystalDecisions.CrystalReports.Engine;

namespace EllaBex
{
    public partial class ContractUsPage : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
