namespace CmsApp.CmsBack
{
    public partial class ListEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button BSave1;

        protected global::System.Web.UI.WebControls.HiddenField HdSave;

        protected global::System.Web.UI.WebControls.Button BSaveN;

        protected global::System.Web.UI.WebControls.HiddenField HdSaveN;

        protected global::System.Web.UI.WebControls.Button BDel;

        protected global::System.Web.UI.WebControls.HiddenField HdDel;
    }
}
