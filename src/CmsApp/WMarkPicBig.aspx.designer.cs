namespace CmsApp
{
    public partial class WMarkPicBig
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Image ImgBigP;
    }
}
