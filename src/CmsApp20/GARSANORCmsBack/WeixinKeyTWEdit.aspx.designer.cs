namespace CmsApp20.GARSANORCmsBack
{
    public partial class WeixinKeyTWEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox EffN;
        protected global::System.Web.UI.WebControls.Label Type;
        protected global::System.Web.UI.WebControls.TextBox order1;
        protected global::System.Web.UI.WebControls.TextBox title;
        protected global::System.Web.UI.WebControls.Image HeadPhoto;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PicUrl;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile myFile;
        protected global::System.Web.UI.WebControls.TextBox Url;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea Descrpt;
        protected global::System.Web.UI.WebControls.Button BtnSave;
        protected global::System.Web.UI.WebControls.Button BtnReset;
        protected global::System.Web.UI.WebControls.Button BtnGenCode;
    }
}
