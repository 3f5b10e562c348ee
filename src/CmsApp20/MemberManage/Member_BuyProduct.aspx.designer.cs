namespace CmsApp20.MemberManage
{
    public partial class Member_BuyProduct
    {
        protected global::CmsApp20.MemberManage.Top Top1;
        protected global::CmsApp20.MemberManage.MemberLeft Left1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;
        protected global::System.Web.UI.WebControls.HiddenField HdnPtTop;
        protected global::System.Web.UI.WebControls.HiddenField HdnPtClmnID;
        protected global::System.Web.UI.WebControls.DropDownList DDL1;
        protected global::System.Web.UI.WebControls.DropDownList DDL2;
        protected global::System.Web.UI.WebControls.DropDownList DDL3;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trTop2;
        protected global::System.Web.UI.WebControls.DropDownList DDLTop21;
        protected global::System.Web.UI.WebControls.DropDownList DDLTop22;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trTop3;
        protected global::System.Web.UI.WebControls.DropDownList DDLTop3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SearchText;
        protected global::System.Web.UI.WebControls.Button BtnSearchText;
        protected global::System.Web.UI.WebControls.Button BtnSearchID;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ProductList;
        protected global::System.Web.UI.WebControls.Repeater RepeaterProduct;
        protected global::System.Web.UI.WebControls.Label lblRecordCount;
        protected global::System.Web.UI.WebControls.Label lblCurrentPage;
        protected global::System.Web.UI.WebControls.Label lblPageCount;
        protected global::System.Web.UI.WebControls.LinkButton lbnPrevPage;
        protected global::System.Web.UI.WebControls.LinkButton lbnNextPage;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListPage;
    }
}
