namespace CmsApp20.GARSANORCmsBack
{
    public partial class WeixinFuwuSet
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl clmnDsp;
    }
}
