/*
 * Lists the members of MemberUser, newest first, each linked by its UserID to CmsMemDetail (view, edit,
 * lock, new password).
 */
using System;

namespace CmsApp20.GARSANORCmsBack
{
    public class CmsMemberManage : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Repeater RepeaterNews;

        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;

            RepeaterNews.DataSource = Bll1.GetDataTable("select UserID,UserName,RegDate from MemberUser order by UserID desc");
            RepeaterNews.DataBind();
        }
    }
}
