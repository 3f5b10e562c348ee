namespace CmsApp.CmsBack
{
    public partial class QH_DelMessage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
