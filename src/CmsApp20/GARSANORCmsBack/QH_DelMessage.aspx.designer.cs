namespace CmsApp20.GARSANORCmsBack
{
    public partial class QH_DelMessageCustom
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
