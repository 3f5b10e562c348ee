namespace CmsApp20.GARSANORCmsBack
{
    public partial class ProductContentFL
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell Add1;

        protected global::System.Web.UI.WebControls.Button BSave1;

        protected global::System.Web.UI.WebControls.HiddenField HdSave;

        protected global::System.Web.UI.WebControls.Button BSaveN;

        protected global::System.Web.UI.WebControls.HiddenField HdSaveN;

        protected global::System.Web.UI.WebControls.Button BDel;

        protected global::System.Web.UI.WebControls.HiddenField HdDel;
    }
}
