namespace CmsApp20.MemberManage
{
    public partial class Shopping_Cart
    {
        protected global::CmsApp20.MemberManage.Top Top1;
        protected global::CmsApp20.MemberManage.MemberLeft Left1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;
        protected global::System.Web.UI.WebControls.DataGrid GgGrid;
        protected global::System.Web.UI.WebControls.Literal ProductNum;
        protected global::System.Web.UI.WebControls.Literal TotalPrice;
        protected global::System.Web.UI.WebControls.Literal LUserName;
        protected global::System.Web.UI.WebControls.Button continueShop;
        protected global::System.Web.UI.WebControls.Button settlement;
    }
}
