/*
 * News list of a column (ContentManageNav loads it into main-frame for news columns, Mdl=2): the news of
 * the column and, as its ListContent says, of its sub-columns, with the add and edit links and the delete of
 * ticked rows as ProductManage has them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CmsApp.CmsBack
{
    public class NewsManage : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// strRandom is regenerated on every request.
        /// </summary>
        protected string strClmnID, strBackUrl, strRandom;
        protected HtmlForm form1;
        protected Repeater RepeaterNews;
        protected Button Button1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;

            strRandom = new Random().Next().ToString();
            strClmnID = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
            // Carries the id1 to id3 and Mdl values of the query, HTML-encoded, for links that
            // return to the same place in the tree.
            strBackUrl = "&id1=" + Server.HtmlEncode(Request.QueryString["id1"]) + "&id2=" + Server.HtmlEncode(Request.QueryString["id2"])
                + "&id3=" + Server.HtmlEncode(Request.QueryString["id3"]) + "&Mdl=" + Server.HtmlEncode(Request.QueryString["Mdl"]);
            if (!IsPostBack)
            {
                // The id list is worked out once on the first load and kept in ViewState, so
                // postbacks such as the delete reuse it.
                ViewState["ClmnIDIn"] = GetColumnIDIn(strClmnID);
                ListBind();
            }
        }

        /// <summary>
        /// Returns quoted ids joined by commas for an SQL IN list. It returns "" when the id is not
        /// an integer, the table cannot be read or the column does not exist. For example, column 5
        /// with ListContent 1, child 8 and grandchild 12 gives "'5','8','12'".
        /// </summary>
        private string GetColumnIDIn(string strClmnID)
        {
            int iClmnID;
            // The integer check also makes sure only a number goes into the Select filters below.
            if (!int.TryParse(strClmnID, out iClmnID)) return "";
            DataTable dt = Bll1.GetDataTable("select id,ParentID,ListContent from QH_Column");
            if (dt == null) return "";
            DataRow[] drr = dt.Select("id=" + strClmnID);
            if (drr.Length == 0) return "";

            StringBuilder SBColumnID = new StringBuilder();
            // 栏目列表内容:1 汇总本栏目及二级栏目;2 无内容列表;0 列表本栏目内容;
            string strListContent = drr[0]["ListContent"].ToString().Trim();
            if (strListContent != "2") SBColumnID.Append(",'" + strClmnID + "'");
            // Children and grandchildren are added only here, so news at most two levels below the
            // column is listed.
            if (strListContent != "0")
            {
                foreach (DataRow dr in dt.Select("ParentID='" + strClmnID + "'"))
                {
                    SBColumnID.Append(",'" + dr["id"] + "'");
                    foreach (DataRow dr2 in dt.Select("ParentID='" + dr["id"] + "'")) SBColumnID.Append(",'" + dr2["id"] + "'");
                }
            }
            // Drops the leading comma. The result is empty when ListContent is 2 and there are no
            // sub-columns.
            return SBColumnID.Length > 0 ? SBColumnID.ToString().Substring(1) : "";
        }

        private void ListBind()
        {
            // With no ids nothing is queried or bound.
            if ((string)ViewState["ClmnIDIn"] == "") return;
            RepeaterNews.DataSource = Bll1.GetDataTable("select id,ColumnID,Title,hits,ModyDate from QH_News where ColumnID in(" + (string)ViewState["ClmnIDIn"] + ") order by Order1 desc,id desc");
            RepeaterNews.DataBind();
        }

        protected void ButtondeleteSV_Clicked(object sender, EventArgs e)
        {
            StringBuilder idListS = new StringBuilder();
            foreach (RepeaterItem ri in RepeaterNews.Items)
            {
                HtmlInputCheckBox hincb = (HtmlInputCheckBox)ri.FindControl("checkbox");
                int iSelectedID;
                // Only ticked rows whose hidden id parses as an integer are collected, building
                // for example ",4,9".
                if (hincb.Checked && int.TryParse(((HtmlInputHidden)ri.FindControl("SelectedID")).Value, out iSelectedID)) idListS.Append("," + iSelectedID);
            }
            if (idListS.Length == 0) return;

            // 删除图片文件
            List<List<string>> lstlst = Bll1.ReadDataReaderList("select ImageUrl from QH_News where id in(" + idListS.ToString().Substring(1) + ")", 1);
            // The image paths were read just before, while the rows still exist. The files below
            // are removed whatever count this delete returns.
            int ret = Bll1.Delete("delete from QH_News where id in(" + idListS.ToString().Substring(1) + ")");
            foreach (List<string> lst in lstlst)
            {
                // Rows without an image are skipped; other files are deleted only if they exist.
                if (lst[0] == "") continue;
                string strFileP = Server.MapPath(lst[0]);
                if (File.Exists(strFileP)) File.Delete(strFileP);
            }
            if (ret > 0) ClientScript.RegisterStartupScript(this.GetType(), "dSuccess", "<script>alert('删除成功！'); </script>");
            // Rebinding reuses the ViewState id list, so the list shows the rows left after the
            // delete.
            ListBind();
        }
    }
}
