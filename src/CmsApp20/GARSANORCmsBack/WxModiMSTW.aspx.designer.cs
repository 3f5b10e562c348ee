namespace CmsApp20.GARSANORCmsBack
{
    public partial class WxModiMSTW
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HdnOldKey;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Key;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox EffN;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox EffNOld;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Btn;
        protected global::System.Web.UI.WebControls.Button BtnSave;
        protected global::System.Web.UI.WebControls.Button BtnMS;
        protected global::System.Web.UI.WebControls.HiddenField HdnHas;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HdnJson;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HdnEmpty;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HdnOldJson;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HdnOldDelId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HdnDelPic;
    }
}
