/*
 * Lists the language versions of QH_MultiLLang with the links to add, modify and delete one;
 * MultiLLangAdd, MultiLLangModify and MultiLLangDel come back here.
 */
using System;
using System.Web.UI.WebControls;

namespace CmsApp20.GARSANORCmsBack
{
    public class MultiLLangManage : System.Web.UI.Page
    {
        protected Repeater RptLang;

        private BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
            RptLang.DataSource = Bll1.GetDataTable("select id,Lang,Dir,IDMark from QH_MultiLLang order by id asc");
            RptLang.DataBind();
        }
    }
}
