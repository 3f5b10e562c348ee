/*
 * Lists the member messages of QH_MessageMember, newest first, with links to read/reply and delete
 * each one; the look, delete and settings pages return here.
 */
using System;

namespace CmsApp20.GARSANORCmsBack
{
    public class CmsMemberMessage : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Repeater RepeaterNews;

        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;

            RepeaterNews.DataSource = Bll1.GetDataTable("select id,Name,title,AddDate,Reply from QH_MessageMember order by id desc");
            RepeaterNews.DataBind();
        }
    }
}
