namespace CmsApp20.GARSANORCmsBack
{
    public partial class WeixinBackAuto
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Literal Welcome;
        protected global::System.Web.UI.WebControls.Literal Defaulte;
        protected global::System.Web.UI.WebControls.Button BtnSaveDfltOn;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PicUrl;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile myFile;
        protected global::System.Web.UI.WebControls.Button BtnSavePic;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HdnKey;
    }
}
