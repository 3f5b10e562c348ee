namespace CmsApp20.GARSANORCmsBack
{
    public partial class CmsDelMessageMember
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
