namespace CmsApp20.CmsBack
{
    public partial class QH_AddBanner
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlSelect BnrMode;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow title;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow Img1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ImgUrl;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile Img;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow LinkUrl;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow Flsh;
        protected global::System.Web.UI.HtmlControls.HtmlInputText flashUrl;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile Flash;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell clmnDsp;
        protected global::System.Web.UI.WebControls.Button BtnSave;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.HiddenField HdnNum;
    }
}
