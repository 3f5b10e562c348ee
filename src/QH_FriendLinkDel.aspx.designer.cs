public partial class Admin_QH_FriendLinkDel
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
