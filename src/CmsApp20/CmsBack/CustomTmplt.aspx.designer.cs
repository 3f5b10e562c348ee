namespace CmsApp20.CmsBack
{
    public partial class CustomTmplt
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlTextArea Tmplt;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Btn;

        protected global::System.Web.UI.WebControls.Button BtnSave;
    }
}
