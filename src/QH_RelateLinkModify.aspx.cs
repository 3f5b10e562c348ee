/*
 * Edits one related-link entry chosen by the id in the query string. On first load, SetBigData
 * fills the text boxes from that row. On submit, ReadBigClass loads all rows into dsBig and the
 * new text is checked against every other row. The text and link are then written back by id as
 * parameters, and control transfers to the management page.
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

public partial class QH_RelateLinkModify : System.Web.UI.Page
{
    DataSet dsBig;
    BLL1.BLL Bll1 = new BLL1.BLL();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
        if (!IsPostBack)
        {
            this.SetBigData();

        }
    }

    protected void BtnSubmit_Click(object sender, EventArgs e)
    {

        try
        {
            // Query string lookup ignores case, so "ID" finds the same value that SetBigData reads
            // as "id"; a missing id throws and ends in the catch below.
            string id = Request.QueryString["ID"].ToString();
            string Tagname = TagsName.Text.Trim();

            ReadBigClass();

            for (int i = 0; i < dsBig.Tables[0].Rows.Count; i++)
            {
                // The row's own id is skipped, so saving unchanged text passes; the stored text is
                // compared untrimmed and case-sensitive.
                if (dsBig.Tables[0].Rows[i]["Tags"].ToString() == Tagname && id != dsBig.Tables[0].Rows[i]["id"].ToString())
                {
                    Response.Write("<script>alert('添加的相关链接文字已存在！');//window.location.href=Document.URL;</script>");
                    return;
                }

            }
            string str_Fileds = "Tags,Link,id";
            string[] str_Value = { Tagname,
                                     TbLink.Text.Trim(),
                                     id
                               };

            string str_Cmd = @"Update QH_RelatedLink Set Tags=@Tags, Link=@Link where id=@id";


            // Exactly one affected row counts as success.
            if (Bll1.UpdateTable(str_Cmd, str_Fileds, str_Value) == 1)
            {

                Response.Write("<script>alert('修改成功！');window.location.href='QH_RelateLinkManage.aspx';</script>");
            }
            else
            {
                Response.Write("<script>alert('修改失败！');window.location.href='QH_RelateLinkManage.aspx';</script>");
            }

        }
        catch (Exception ef)
        {
            SystemError.CreateErrorLog("添加标签类别错误： " + ef.ToString());
            Response.Write("<script>alert('修改失败！');window.location.href='QH_RelateLinkManage.aspx';</script>");
        }

        Server.Transfer("QH_RelateLinkManage.aspx");

    }

    protected void Btncancel_Click(object sender, EventArgs e)
    {
        Server.Transfer("QH_RelateLinkManage.aspx");

    }

    protected void Btnreset_Click(object sender, EventArgs e)
    {
        // Reloads the stored values, dropping unsaved edits.
        SetBigData();
    }
    private void SetBigData()
    {
        int id;
        // Parsing to int means only a number is concatenated into the SQL; a non-numeric id
        // becomes 0.
        int.TryParse(Request.QueryString["id"].ToString(), out id);
        string[] StrArr = Bll1.DAL1.ReadDataReaderStringArray("select Tags,Link from QH_RelatedLink where id=" + id, 2);

        // The array holds the two columns in select order: link text, then link.
        TagsName.Text = StrArr[0];
        TbLink.Text = StrArr[1];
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
