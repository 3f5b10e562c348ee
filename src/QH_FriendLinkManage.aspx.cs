/*
 * Lists the friend links of QH_FriendLinks with the links to add, modify and delete one;
 * QH_AddFriendLink, Admin_QH_FriendLinkModify and QH_FriendLinkDel come back here.
 */
using System;
using System.Web.UI.WebControls;

public class QH_FriendLinkManage : System.Web.UI.Page
{
    protected Repeater RptLink;

    BLL1.BLL Bll1 = new BLL1.BLL();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
        RptLink.DataSource = Bll1.GetDataTable("select id,SiteName,SiteUrl,Order1 from QH_FriendLinks order by Order1 asc,id asc");
        RptLink.DataBind();
    }
}
