namespace CmsApp20.CmsBack
{
    public partial class QH_AddFriendLink
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText no_order;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SiteName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SiteUrl;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea SiteIntro;
        protected global::System.Web.UI.HtmlControls.HtmlInputText LogoUrl;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile upload1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton LinkType1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton LinkType2;
        protected global::System.Web.UI.WebControls.Button BtnSave;
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
