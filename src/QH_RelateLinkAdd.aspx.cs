/*
 * Adds a related-link entry after checking that its text is not already used. BtnSubmit_Click has
 * ReadBigClass load every QH_RelatedLink row into dsBig and compares each trimmed Tags value with
 * the trimmed input. Only then does it insert the text and link as parameters, and afterwards it
 * transfers to the management page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.OleDb;

public partial class QH_RelateLinkAdd : System.Web.UI.Page
{
    /// <summary>
    /// Filled only by ReadBigClass, and left unset when that query returns null.
    /// </summary>
    DataSet dsBig;
    BLL1.BLL Bll1 = new BLL1.BLL();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
    }

    protected void BtnSubmit_Click(object sender, EventArgs e)
    {
        try
        {
            string Tagname = TagsName.Text.Trim();


            ReadBigClass();

            for (int i = 0; i < dsBig.Tables[0].Rows.Count; i++)
            {
                // The match is exact and case-sensitive after trimming both sides, so a stored "
                // Home " matches the input "Home" but "home" does not.
                if (dsBig.Tables[0].Rows[i]["Tags"].ToString().Trim() == Tagname)
                {
                    // Returning here skips the transfer, so the alert is shown on this page.
                    Response.Write("<script>alert('添加的相关链接文字已存在！');//window.location.href=Document.URL;</script>");
                    return;
                }
            }

            string str_Fileds = "Tags,Link";
            string[] str_Value = { Tagname,
                                   TbLink.Text.Trim()
                               };

            string str_Cmd = @"insert into QH_RelatedLink(Tags,[Link]) values(@Tags,@Link)";


            if (Bll1.UpdateTable(str_Cmd, str_Fileds, str_Value) == 1)
            {

                Response.Write("<script>alert('添加成功！');window.location.href='QH_RelateLinkManage.aspx';</script>");
            }
            else
            {
                Response.Write("<script>alert('添加失败！');window.location.href='QH_RelateLinkManage.aspx';</script>");
            }
        }
        catch (Exception ef)
        {
            SystemError.CreateErrorLog("添加相关链接错误： " + ef.ToString());
            Response.Write("<script>alert('添加失败！');window.location.href='QH_RelateLinkManage.aspx';</script>");
        }

        // Reached after success, failure and a logged exception alike.
        Server.Transfer("QH_RelateLinkManage.aspx");
    }

    protected void Btncancel_Click(object sender, EventArgs e)
    {
        Server.Transfer("QH_RelateLinkManage.aspx");

    }

    protected void Btnreset_Click(object sender, EventArgs e)
    {

        // Only clears the boxes; nothing is written.
        TagsName.Text = "";
        TbLink.Text = "";
    }

    private void ReadBigClass()
    {
        System.Data.DataTable dt = Bll1.GetDataTable(@"select * from QH_RelatedLink Order by id asc");

        if (dt == null)
            return;

        dsBig = new DataSet();
        dsBig.Merge(dt);
    }
}
