namespace CmsApp20.GARSANORCmsBack
{
    public partial class CmsLookMessageMember
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea TAReply;
        protected global::System.Web.UI.WebControls.Button BtnSave;
        protected global::System.Web.UI.WebControls.Button BtnReset;
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
