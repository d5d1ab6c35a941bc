namespace EllaBex
{
    public partial class Default
    {
        protected global::System.Web.UI.WebControls.Image Image1;
    }
}
