/*
 * Lists the tags or search words of one section (QH_Tags.Module, the Mdl query value) with the links
 * to add, modify and delete one; QH_TagsAdd, QH_TagsModify and QH_TagsDel come back here with Mdl.
 */
using System;
using System.Data.OleDb;
using System.Web.UI.WebControls;

public class QH_TagsType : System.Web.UI.Page
{
    protected Repeater RptTags;
    protected string strMdl;

    BLL1.BLL Bll1 = new BLL1.BLL();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
        strMdl = Server.UrlEncode(Request.QueryString["Mdl"] ?? "");
        RptTags.DataSource = Bll1.GetDataTable("select id,TagsName from QH_Tags where [Module]=@Module order by id asc", new OleDbParameter("@Module", Request.QueryString["Mdl"] ?? ""));
        RptTags.DataBind();
    }
}
