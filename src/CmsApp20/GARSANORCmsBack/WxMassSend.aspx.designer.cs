namespace CmsApp20.GARSANORCmsBack
{
    public partial class WxMassSend
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList DDLFps;
        protected global::System.Web.UI.WebControls.DropDownList DDLdir;
        protected global::System.Web.UI.WebControls.Repeater RepeaterNews;
        protected global::System.Web.UI.HtmlControls.HtmlInputText keyN;
        protected global::System.Web.UI.HtmlControls.HtmlSelect SelType;
        protected global::System.Web.UI.WebControls.DropDownList DDLPage;
        protected global::System.Web.UI.WebControls.Label lblRecordCount;
        protected global::System.Web.UI.WebControls.Label lblCurrentPage;
        protected global::System.Web.UI.WebControls.Label lblPageCount;
        protected global::System.Web.UI.WebControls.LinkButton lbnPrevPage;
        protected global::System.Web.UI.WebControls.LinkButton lbnNextPage;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListPage;
        protected global::System.Web.UI.WebControls.Button BtnSave;
    }
}
