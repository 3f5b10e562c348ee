/*
 * Lets a logged-in admin add one name to a chosen section's tag or search-word list. The first
 * request reads the section code from the query string, accepts only six codes and stores the code
 * in ViewState. Each later postback handler rebuilds the display labels from that stored code. On
 * submit, ReadBigClass loads the section's existing names into dsBig, and the typed name is
 * compared against them. Only if none match is a row inserted, after which the browser returns to
 * the section's list page.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class QH_TagsAdd : System.Web.UI.Page
{
    BLL1.BLL Bll1 = new BLL1.BLL();
    DataSet dsBig = null;
    /// <summary>
    /// Page fields are recreated on every request, so values set in Page_Load are gone on postback.
    /// Each handler below therefore recomputes them from ViewState["Mdl"].
    /// </summary>
    protected string strMdl, strMdlName, strTagName;
    private string strMdlName1;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Processing of both the first request and postbacks stops here when JudgeLogin returns
        // false.
        if (Commen1.JudgeLogin(Page, Bll1.DAL1) == false)
            return;
        if (!IsPostBack)
        {
            strMdl = Request.QueryString["Mdl"];
            if (string.IsNullOrEmpty(strMdl))
                return;
            // Returning early for any other code skips both storing the code in ViewState and
            // setting the labels.
            if (strMdl != "2" && strMdl != "3" && strMdl != "4" && strMdl != "5" && strMdl != "20" && strMdl != "21")
                return;
            // The click handlers read the code validated here instead of the query string.
            ViewState["Mdl"] = strMdl;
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
            }
            // For example, code "2" selects the news tag label, and strTagName is that label plus
            // the suffix for "name".
            strMdlName = string.Format("{0}", strMdlName1);
            strTagName = string.Format("{0}名称", strMdlName1);
        }
    }

    protected void BtnSubmit_Click(object sender, EventArgs e)
    {
        strMdl = (string)ViewState["Mdl"];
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
        }
        strMdlName = string.Format("{0}", strMdlName1);
        strTagName = string.Format("{0}名称", strMdlName1);

        int nMdl;
        if (!int.TryParse(strMdl, out nMdl))
            return;
        // This picks the label for the duplicate message. Tag codes 2 to 5 (for example "3", which
        // is less than 6) use the generic tag-category label, while search-word codes such as "20"
        // use the section's own label.
        string ChaName = nMdl < 6 ? "标签分类名" : strMdlName1;
        try
        {
            string TagName = TagsName.Text.Trim();
            // If the query returns no table, dsBig stays null and the duplicate check below is
            // skipped.
            ReadBigClass();
            if (dsBig != null)
            {
                for (int i = 0; i < dsBig.Tables[0].Rows.Count; i++)
                {
                    // Only the input is trimmed. The match against stored names is exact and
                    // case-sensitive.
                    if (dsBig.Tables[0].Rows[i]["TagsName"].ToString() == TagName)
                    {
                        Response.Write("<script>alert('添加的" + ChaName + "已存在！');</script>");
                        return;
                    }
                }
            }
            // Column names and values are paired by position: TagsName first, then Module.
            string str1 = "TagsName,Module";
            string[] str2 = new string[] { TagName, (string)ViewState["Mdl"] };
            string sql = "insert into QH_Tags(TagsName,[Module]) values(@TagsName,@Module)";
            // A return of 1 counts as success. Both outcomes show an alert and then reload
            // QH_TagsType.aspx for the same section.
            if (Bll1.UpdateTable(sql, str1, str2) == 1)
            {
                Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveOk", "<script>alert('添加成功！');window.location.href='QH_TagsType.aspx?Mdl=" + (string)ViewState["Mdl"] + "';</script>");
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveFail", "<script>alert('添加失败！');window.location.href='QH_TagsType.aspx?Mdl=" + (string)ViewState["Mdl"] + "';</script>");
            }
        }
        catch (Exception ex)
        {
            SystemError.CreateErrorLog("添加标签类别错误： " + ex.ToString());
            Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveFail", "<script>alert('添加失败！');window.location.href='QH_TagsType.aspx?Mdl=" + (string)ViewState["Mdl"] + "';</script>");
        }
    }
    protected void Btncancel_Click(object sender, EventArgs e)
    {
        // Server.Transfer runs the list page on the server, so there is no browser round trip and
        // the address bar keeps this page's URL.
        Server.Transfer("QH_TagsType.aspx?Mdl=" + (string)ViewState["Mdl"]);
    }
    protected void Btnreset_Click(object sender, EventArgs e)
    {
        switch ((string)ViewState["Mdl"])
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
        }
        strMdlName = string.Format("{0}", strMdlName1);
        strTagName = string.Format("{0}名称", strMdlName1);
        // Reset only clears the text box. The labels are rebuilt so that the re-rendered page
        // still shows them.
        TagsName.Text = "";
    }
    private void ReadBigClass()
    {
        System.Data.DataTable dt;
        // A null code becomes an empty string, and single quotes are doubled before the code goes
        // inside the quoted SQL literal.
        string mdl = ((string)ViewState["Mdl"] ?? "").Replace("'", "''");
        dt = Bll1.GetDataTable("select id,TagsName from QH_Tags where [Module]='" + mdl + "' Order by id asc");
        if (dt == null)
        {
            return;
        }
        dsBig = new DataSet();
        // Merge copies the table into the new DataSet, which the caller reads as Tables[0].
        dsBig.Merge(dt);
    }
}
