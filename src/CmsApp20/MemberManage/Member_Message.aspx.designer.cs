namespace CmsApp20.MemberManage
{
    public partial class Member_Message
    {
        protected global::CmsApp20.MemberManage.Top Top1;
        protected global::CmsApp20.MemberManage.MemberLeft Left1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;
        protected global::System.Web.UI.WebControls.Repeater RepeaterNews;
        protected global::System.Web.UI.WebControls.Label lblRecordCount;
        protected global::System.Web.UI.WebControls.Label lblCurrentPage;
        protected global::System.Web.UI.WebControls.Label lblPageCount;
        protected global::System.Web.UI.WebControls.LinkButton lbnPrevPage;
        protected global::System.Web.UI.WebControls.LinkButton lbnNextPage;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListPage;
    }
}
