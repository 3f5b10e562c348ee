/*
 * Left menu of the member centre (MemberLeft.ascx), beside the Top control; it holds only links.
 */
namespace CmsApp20.MemberManage
{
    public class MemberLeft : System.Web.UI.UserControl
    {
    }
}
