/*
 * Lists the members-only news of Member_News, newest first, with links to add, modify and delete;
 * the add, modify and delete pages return here.
 */
using System;

namespace CmsApp20.GARSANORCmsBack
{
    public class CmsMemberNews : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Repeater RepeaterNews;

        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;

            RepeaterNews.DataSource = Bll1.GetDataTable("select id,Title,AddDate,Author,hits from Member_News order by id desc");
            RepeaterNews.DataBind();
        }
    }
}
