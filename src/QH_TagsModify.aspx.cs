/*
 * Renames one row in QH_Tags. The first GET reads the row's name and module by id and stores the
 * id, name and module code in ViewState, because later postbacks have only ViewState to go on. On
 * submit, the new name is checked against every row of the same module, skipping the row being
 * edited, and a clash stops the update with an alert. Success and failure both redirect to
 * QH_TagsType.aspx for that module. Reset puts the stored name back into the text box, and cancel
 * transfers to the list on the server.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


public partial class QH_TagsModify :System.Web.UI.Page
{

    private BLL1.BLL Bll1 = new BLL1.BLL();
    private DataSet dsBig;
    protected string strMdl;
    protected string strMdlName;
    protected string strTagName;
    private string strMdlName1;

    protected HtmlHead Head1;
    protected HtmlForm form1;
    protected TextBox TagsName;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected Button BtnSubmit;
    protected Button BtnReset;
    protected Button Button2;

    protected void Page_Load(object sender, System.EventArgs e)
    {
        if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
        if (!IsPostBack)
        {

            string strID = (Request.QueryString["id"] == null ? "" : Request.QueryString["id"]);
            // The id is stored even when it is empty, so that submit can see "" and report bad
            // parameters.
            ViewState["ID"] = strID;
            if (strID == "")
                return;

            string[] FieldValues = new string[2] { "", "" };
            string[] FieldNames = new string[2] { "TagsName", "Module" };
            string sql;

            string[] FieldName = new string[1] { "id" };
            string[] FieldValues1 = new string[1] { (string)ViewState["ID"] };
            sql = "select TagsName,[Module] from QH_Tags where id=@id";
            // FieldValues comes back through ref and is read by position, in the same order as
            // FieldNames: index 0 is TagsName and index 1 is Module.
            Bll1.ReadDataReaderPara(sql, ref FieldValues, FieldNames, FieldName, FieldValues1);
            ViewState["TagName"] = FieldValues[0].Trim();
            // The strMdl field must be set before SetBigData, because SetBigData switches on this
            // field.
            ViewState["Mdl"] = strMdl= FieldValues[1].Trim();
            SetBigData();

        }
    }



    protected void BtnSubmit_Click(object sender, System.EventArgs e)
    {
        strMdl = (string)ViewState["Mdl"];
        // Any other code leaves strMdlName1 null, so both label strings become just their fixed
        // text.
        switch (strMdl)
        {
            case "2":
                strMdlName1 = "新闻标签";
                break;
            case "3":
                strMdlName1 = "产品标签";
                break;
            case "4":
                strMdlName1 = "下载标签";
                break;
            case "5":
                strMdlName1 = "图片标签";
                break;
            case "20":
                strMdlName1 = "产品搜索词";
                break;
            case "21":
                strMdlName1 = "新闻搜索词";
                break;
            default:
                break;
        }
        strMdlName = string.Format("{0}", strMdlName1);
        strTagName = string.Format("{0}名称", strMdlName1);
        int iMdl;
        int.TryParse(strMdl, out iMdl);
        // Codes below 6 (2–5) use a generic category wording in the duplicate alert; for 20 and 21
        // the module label itself is used.
        string chinese = iMdl < 6 ? "标签分类名" : strMdlName1;
        try
        {
            string ID = (string)ViewState["ID"];
            if (ID == "")
            {
                Response.Write("<script>alert('参数不对！');</script>");
                return;
            }
            string name = TagsName.Text.Trim();

            // This fills dsBig with every id and name of the module held in ViewState, ordered by
            // id.
            ReadBigClass();
            for (int i = 0; i < dsBig.Tables[0].Rows.Count; i++)
            {
                // The comparison is exact and case-sensitive, against the trimmed input. A match
                // on the row's own id is allowed, so saving an unchanged name goes through.
                if (dsBig.Tables[0].Rows[i]["TagsName"].ToString() == name && ID != dsBig.Tables[0].Rows[i]["id"].ToString())
                {
                    Response.Write("<script>alert('添加的" + chinese + "已存在！');</script>");
                    return;
                }
            }
            // The names in this list pair by position with FieldInfo: name goes to @TagsName and
            // ID goes to @id.
            string FieldName = "TagsName,id";
            string[] FieldInfo = { name, ID };
            string strSql = "Update QH_Tags Set TagsName=@TagsName where id=@id";
            if (Bll1.UpdateTable(strSql, FieldName, FieldInfo) == 1)
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "saveOk", "<script>alert('修改成功！');window.location.href='QH_TagsType.aspx?Mdl=" + (string)ViewState["Mdl"] + "';</script>");
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "saveFail", "<script>alert('修改失败！');window.location.href='QH_TagsType.aspx?Mdl=" + (string)ViewState["Mdl"] + "';</script>");
            }

        }
        catch (Exception ex)
        {
            SystemError.CreateErrorLog("添加标签类别错误： " + ex.ToString());
            Page.ClientScript.RegisterStartupScript(Page.GetType(), "saveFail", "<script>alert('修改失败！');window.location.href='QH_TagsType.aspx?Mdl=" + (string)ViewState["Mdl"] + "';</script>");
        }


    }
    protected void Btncancel_Click(object sender, System.EventArgs e)
    {

        // Server.Transfer runs the list page within this same request, so the browser's address
        // does not change.
        Server.Transfer("QH_TagsType.aspx?Mdl=" + (string)ViewState["Mdl"]);
    }


    /// <summary>
    /// Discards any edits by restoring the name loaded on the first GET; strMdl is read again
    /// because page fields do not survive a postback.
    /// </summary>
    protected void Btnreset_Click(object sender, System.EventArgs e)
    {

        strMdl = (string)ViewState["Mdl"];
        SetBigData();
    }

    /// <summary>
    /// This reads the strMdl field, so callers must set it first.
    /// </summary>
    private void SetBigData()
    {
        switch (strMdl)
        {
            case "2":
                strMdlName1 = "新闻标签";
                break;
            case "3":
                strMdlName1 = "产品标签";
                break;
            case "4":
                strMdlName1 = "下载标签";
                break;
            case "5":
                strMdlName1 = "图片标签";
                break;
            case "20":
                strMdlName1 = "产品搜索词";
                break;
            case "21":
                strMdlName1 = "新闻搜索词";
                break;
            default:
                break;
        }
        strMdlName = string.Format("{0}", strMdlName1);
        strTagName = string.Format("{0}名称", strMdlName1);
        TagsName.Text = (string)ViewState["TagName"];
    }


    private void ReadBigClass()
    {
        string mdl = (string)ViewState["Mdl"];
        // Any single quotes in the module value are doubled before it is placed inside the SQL
        // literal, and a null value becomes an empty string.
        DataTable dt = Bll1.GetDataTable("select id,TagsName from QH_Tags where [Module]='" + (mdl == null ? "" : mdl.Replace("'", "''")) + "' Order by id asc");
        if (dt == null)
            return;
        dsBig = new DataSet();
        dsBig.Merge(dt);
    }
}
