namespace CmsApp20.CmsBack
{
    public partial class ModuleTmplt_Mobile
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea Tmplt;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Btn;
        protected global::System.Web.UI.WebControls.Button BtnSave;
        protected global::System.Web.UI.WebControls.HiddenField HMdl;
    }
}
