/*
 * Lists the related links of QH_RelatedLink with the links to add, modify and delete one;
 * QH_RelateLinkAdd, QH_RelateLinkModify and QH_RelateLinkDel come back here.
 */
using System;
using System.Web.UI.WebControls;

public class QH_RelateLinkManage : System.Web.UI.Page
{
    protected Repeater RptLink;

    BLL1.BLL Bll1 = new BLL1.BLL();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
        RptLink.DataSource = Bll1.GetDataTable("select id,Tags,Link from QH_RelatedLink order by id asc");
        RptLink.DataBind();
    }
}
