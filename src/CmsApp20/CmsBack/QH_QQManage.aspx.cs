/*
 * Lists the floating contacts of QH_FloatQQ with the link to modify one; QH_QQModify comes back
 * here.
 */
using System;
using System.Web.UI.WebControls;

namespace CmsApp20.CmsBack
{
    public class QH_QQManage : System.Web.UI.Page
    {
        protected Repeater RptQQ;

        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
            RptQQ.DataSource = Bll1.GetDataTable("select id,Title,QQNum,no_order from QH_FloatQQ order by CLNG(no_order) asc,id asc");
            RptQQ.DataBind();
        }
    }
}
