namespace CmsApp20.GARSANORCmsBack
{
    public partial class WeixinGuest
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl GuestList;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
