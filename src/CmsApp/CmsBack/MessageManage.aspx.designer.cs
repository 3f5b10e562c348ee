namespace CmsApp.CmsBack
{
    public partial class MessageManage
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.DropDownList DDLFps;

        protected global::System.Web.UI.WebControls.Button BtnClr;

        protected global::System.Web.UI.WebControls.Repeater RepeaterNews;

        protected global::System.Web.UI.WebControls.CheckBox Checkbox1;

        protected global::System.Web.UI.WebControls.Button Button1;

        protected global::System.Web.UI.WebControls.DropDownList DDLPage;

        protected global::System.Web.UI.WebControls.Label lblRecordCount;

        protected global::System.Web.UI.WebControls.Label lblCurrentPage;

        protected global::System.Web.UI.WebControls.Label lblPageCount;

        protected global::System.Web.UI.WebControls.LinkButton lbnPrevPage;

        protected global::System.Web.UI.WebControls.LinkButton lbnNextPage;

        protected global::System.Web.UI.WebControls.DropDownList DropDownListPage;
    }
}
