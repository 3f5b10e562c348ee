namespace CmsApp20.ZennoNo
{
    public partial class MainFrameNew
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl topFrame;
    }
}
