/*
 * Back-office listing for the QH_WeixinMenu table. It renders the two-level menu as editable HTML
 * rows, saves single or checked rows, adds top-level or child items, deletes an item, and forwards
 * to WeixinCreateMenu.aspx to publish. DataToBind builds the HTML into strMenu and puts the ids,
 * in the same row order, into HdSaveID. The posted field names Ck{n}, TOr{n} and TNm{n} use that
 * row index, which is how the save handlers map inputs back to ids. Hidden fields HdSave, HdSaveN
 * and HdDel carry pipe-separated values for single actions.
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
using System.Text;
using System.Data.OleDb;
using Newtonsoft.Json;
using System.Collections.Generic;

using CmsApp20.MemberManage;

namespace CmsApp20.GARSANORCmsBack
{
    public class WeixinFuwuMenu : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Button BSave1;
        protected HiddenField HdSave;
        protected Button BSaveN;
        protected HiddenField HdSaveN;
        protected Button BDel;
        protected HiddenField HdDel;
        protected Button BSaveA;
        protected HiddenField HdSaveID;
        protected Button BtnWeixinMenuCreate;
        protected Button BtnWeixinMenuD;

        protected string strAlertJS = "";
        BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// Rendered table rows, or an error text when the read fails.
        /// </summary>
        protected string strMenu;
        /// <summary>
        /// Number of top-level items, as a string.
        /// </summary>
        protected string strChildNum1;
        /// <summary>
        /// Order value offered for a new top-level item: one more than the current maximum, or "1"
        /// when there are none.
        /// </summary>
        protected string strMenu1MaxOrder;
        /// <summary>
        /// Row template with {placeholders}. It is filled once per request because DataToBind runs
        /// at most once per request in the paths shown.
        /// </summary>
        StringBuilder sbTRows = new StringBuilder();
        StringBuilder sbMenu = new StringBuilder();
        /// <summary>
        /// Row index used in posted field names; it starts at 0 for each request and rises by one
        /// per rendered row.
        /// </summary>
        private int nRNum;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
                return;

            // The first GET binds here; postbacks bind inside the handlers after they change data.
            if (!IsPostBack)
            {
                DataToBind();
            }
        }

        void DataToBind()
        {
            DataTable dt = Bll1.GetDataTable("select * from QH_WeixinMenu order by class asc,[order] asc,id asc");

            if (dt == null) { strMenu = "读数据库错误。"; return; }

            // Helper columns are computed in memory for rendering and never written back.
            dt.Columns.Add("ChildNum", Type.GetType("System.Int32"));
            dt.Columns.Add("SubOrderMax", Type.GetType("System.Int32"));
            DataTable newdt = dt.Clone();
            DataRow[] drs = dt.Select("class='1'", "[order] asc, id asc");
            DataRow[] drs1 = null;
            string strId = "";
            // Example: top-level orders 1, 2 and 5 give "6".
            strMenu1MaxOrder = "1";
            if (drs.Length > 0)
            {
                strMenu1MaxOrder = (int.Parse(dt.Compute("Max([order])", "ParentID='0'").ToString()) + 1).ToString();
            }
            strChildNum1 = drs.Length.ToString();
            for (int j = 0; j < drs.Length; j++)
            {
                drs1 = dt.Select("ParentID='" + drs[j]["id"] + "'", "[order] asc, id asc");
                // SubOrderMax is the next child order. Children with orders 1 and 3 give 4, and a
                // parent without children gets 1.
                drs[j]["ChildNum"] = drs1.Length;
                drs[j]["SubOrderMax"] = drs1.Length == 0 ? 1 : int.Parse(dt.Compute("Max([order])", "ParentID='" + drs[j]["id"] + "'").ToString()) + 1;
                // newdt holds rows in display order: each top-level row directly followed by its
                // children, so only those two levels are rendered.
                newdt.ImportRow(drs[j]);
                for (int k = 0; k < drs1.Length; k++)
                {
                    newdt.ImportRow(drs1[k]);
                }
            }

            // HdSaveID gains "|id" per row, e.g. "|5|9" for two rows, so after Split the id of row
            // n sits at index n+1.
            HdSaveID.Value = "";

            sbTRows.Append("<tr  onmouseover=\"this.style.backgroundColor='#9ec0fe'\" onmouseout=\"this.style.backgroundColor='{strColor}'\"  style =\"background-color:{strColor} ;\" >\n");
            sbTRows.Append("<td><input name=\"Ck{nRNum}\" id=\"Ck{nRNum}\" type=\"checkbox\" /></td>\n");
            sbTRows.Append("<td><input  name =\"TOr{nRNum}\" id=\"TOr{nRNum}\" type=\"text\" class=or  maxlength=3 value='{order}' /></td>\n");
            sbTRows.Append("<td align=left >{strEmpty}<input name=\"TNm{nRNum}\"  id=\"TNm{nRNum}\" type=\"text\"  class=or1 value='{title}' /></td>\n");
            sbTRows.Append("<td align=left ><a href =javascript:Save({nRNum},{strID})  >保存</a>&nbsp;&nbsp;{strEdit}&nbsp;&nbsp;\n");
            sbTRows.Append("{strADD}&nbsp;&nbsp;&nbsp;&nbsp;<a href =javascript:Del({strID},{ParentID},{ChildNum}) >删除</a>\n");
            sbTRows.Append("</td>\n</tr>\n");

            // Edit link; the title is URL-encoded into the query string, while titles and orders
            // placed in HTML are HTML-encoded.
            string strEdit = "<a href =WeixinMenuEdit.aspx?id={strID}&Name={strNameEc} >编辑</a>";
            string strTRow = sbTRows.ToString();
            string strChildNum;
            string strParentID;
            string strEdit2;
            string strName;
            for (int i = 0; i < newdt.Rows.Count; i++)
            {
                strId = newdt.Rows[i]["id"].ToString();
                strChildNum = newdt.Rows[i]["ChildNum"].ToString();
                strParentID = newdt.Rows[i]["ParentID"].ToString();
                strName = newdt.Rows[i]["title"].ToString();
                HdSaveID.Value = HdSaveID.Value + "|" + strId;
                if (newdt.Rows[i]["class"].ToString() == "1")
                {
                    // Only a childless top-level item gets an edit link, since a parent with
                    // children has no action of its own.
                    strEdit2 = strChildNum == "0" ? strEdit.Replace("{strNameEc}", Server.UrlEncode(strName)) : "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;";
                    // The add-child link passes the row index, child count, id, parent id and next
                    // child order to the client script.
                    sbMenu.Append(strTRow.Replace("{strColor}", "#e6e6e6").Replace("{nRNum}", nRNum.ToString())
                .Replace("{order}", HttpUtility.HtmlEncode(newdt.Rows[i]["order"].ToString())).Replace("{strEdit}", strEdit2).Replace("{strEmpty}", "").Replace("{title}", HttpUtility.HtmlEncode(strName))
                .Replace("{strID}", strId).Replace("{strADD}", "<a href =javascript:AddMenu(" + nRNum + "," + strChildNum + "," + strId + "," + strParentID + "," + newdt.Rows[i]["SubOrderMax"].ToString() + ")  >添加子菜单</a>")
                .Replace("{ParentID}", strParentID).Replace("{ChildNum}", strChildNum));
                }
                else
                {
                    // Child rows are indented and lighter, get no add link, and report a child
                    // count of 0 to Del.
                    sbMenu.Append(strTRow.Replace("{strColor}", "#f9f9f9").Replace("{nRNum}", nRNum.ToString())
                        .Replace("{order}", HttpUtility.HtmlEncode(newdt.Rows[i]["order"].ToString())).Replace("{strEdit}", strEdit.Replace("{strNameEc}", Server.UrlEncode(strName)))
                        .Replace("{strEmpty}", "&nbsp;&nbsp;&nbsp;&nbsp;").Replace("{title}", HttpUtility.HtmlEncode(strName))
                        .Replace("{strID}", strId)
                        .Replace("{strADD}", "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;")
                        .Replace("{ParentID}", strParentID).Replace("{ChildNum}", "0"));

                }
                nRNum++;
            }

            strMenu = sbMenu.ToString();


        }

        /// <summary>
        /// HdSave is expected as "rowIndex|id"; the row index selects the posted TOr and TNm inputs
        /// and the id selects the record.
        /// </summary>
        protected void BSave1_Click(object sender, EventArgs e)
        {
            string strOrderID = HdSave.Value.Trim();
            string[] aaa = strOrderID.Split('|');
            if (aaa.Length != 2)
                return;
            string str1 = Request.Form["TOr" + aaa[0]];
            string str2 = Request.Form["TNm" + aaa[0]];

            // OleDb binds parameters by position, so their order must match the placeholders even
            // though the names differ in case.
            int nR = Bll1.DAL1.ExecuteNonQuery("update QH_WeixinMenu set [Order]=@Order,Title=@Title where id=@id", new OleDbParameter("@Order", str1), new OleDbParameter("@Title", str2), new OleDbParameter("@id", aaa[1]));
            if (nR > 0)
            {
                strAlertJS = "<script>alert('修改成功！');</script>";
            }
            else
            {
                strAlertJS = "<script>alert('修改失败！');</script>";
            }
            DataToBind();
        }

        protected void BSaveN_Click(object sender, EventArgs e)
        {
            string strOrderID = HdSaveN.Value.Trim();
            string[] aaa = strOrderID.Split('|');
            // HdSaveN must hold three parts: the parent id first and a marker second, where "-1"
            // means a new top-level item.
            if (aaa.Length != 3)
                return;

            // The new row's order and title come from the fixed inputs TOrN and TNmN.
            int nR = AddMenu(Bll1, Request.Form["TOrN"], Request.Form["TNmN"], aaa[0], aaa[1] != "-1");
            if (nR == 1)
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "AddOk", "<script>alert('添加成功！');</script>");
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "AddFail", "<script>alert('添加失败！');</script>");
            }
            DataToBind();
        }


        /// <summary>
        /// 添加一个点击菜单；添加子菜单时，上级菜单不再有动作
        /// </summary>
        internal static int AddMenu(BLL1.BLL Bll1, string order, string title, string parentID, bool sub)
        {
            // Inserts a click item (type and clickType "1") with class "2" for a child and "1"
            // otherwise. Its clickKey gets a six-digit number from 100000 to 999998.
            int nR = Bll1.DAL1.ExecuteNonQuery("insert into QH_WeixinMenu([order],class,title,ParentID,type,clickType,clickKey) values(@order,@class,@title,@ParentID,@type,@clickType,@clickKey)",
                new OleDbParameter("@Order", order), new OleDbParameter("@class", sub ? "2" : "1"),
                new OleDbParameter("@title", title), new OleDbParameter("@ParentID", parentID),
                new OleDbParameter("@type", "1"),
                 new OleDbParameter("@clickType", "1"),
                new OleDbParameter("@clickKey", "VK_GARSANOR_" + new Random().Next(100000, 999999)));
            // After a child is added, the parent is turned into a pure container (type '0', view
            // and click fields cleared), matching how WeixinCreateMenu emits a parent as
            // sub_button only.
            if (nR == 1 && sub)
                Bll1.DAL1.ExecuteNonQuery("update QH_WeixinMenu set type='0',viewUrl='',clickText='',clickTuwen='' where id=@id", new OleDbParameter("@id", parentID));
            return nR;
        }

        protected void BDel_Click(object sender, EventArgs e)
        {
            string strOrderID = HdDel.Value.Trim();
            string[] aaa = strOrderID.Split('|');
            // HdDel must hold three parts; only the first, the id, is used for the delete.
            if (aaa.Length != 3)
                return;
            int nR = Bll1.DAL1.ExecuteNonQuery("delete from QH_WeixinMenu where id=@id", new OleDbParameter("@id", aaa[0]));
            if (nR > 0)
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "DelOk", "<script>alert('删除成功！');</script>");
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "DelFail", "<script>alert('删除失败！');</script>");
            }
            DataToBind();
        }

        /// <summary>
        /// Batch save: it optionally inserts the new row when CkN is checked, then updates order
        /// and title for every checked existing row.
        /// </summary>
        protected void BSave_Click(object sender, EventArgs e)
        {
            string CkN = Request.Form["CkN"] == null ? "" : Request.Form["CkN"].ToString();
            int nR = 0;
            if (CkN == "on")
            {
                string strOrderID = HdSaveN.Value.Trim();
                string[] aaa = strOrderID.Split('|');
                if (aaa.Length != 3)
                    return;

                // Same insert and parent reset as AddMenu, with "-1" in the second HdSaveN part
                // selecting a top-level item.
                nR = Bll1.DAL1.ExecuteNonQuery("insert into QH_WeixinMenu([order],class,title,ParentID,type,clickType,clickKey) values(@order,@class,@title,@ParentID,@type,@clickType,@clickKey)",
                new OleDbParameter("@Order", Request.Form["TOrN"]), new OleDbParameter("@class", aaa[1] == "-1" ? "1" : "2"),
                new OleDbParameter("@title", Request.Form["TNmN"]), new OleDbParameter("@ParentID", aaa[0]),
                new OleDbParameter("@type", "1"),
                 new OleDbParameter("@clickType", "1"),
                new OleDbParameter("@clickKey", "VK_GARSANOR_" + new Random().Next(100000, 999999)));
                if (aaa[1] != "-1")
                    Bll1.DAL1.ExecuteNonQuery("update QH_WeixinMenu set type='0',viewUrl='',clickText='',clickTuwen='' where id=@id", new OleDbParameter("@id", aaa[0]));
            }
            string strOrderIDs = HdSaveID.Value.Trim();
            string[] bbb = strOrderIDs.Split('|');
            List<List<string>> qqq = new List<List<string>>();
            StringBuilder sbID = new StringBuilder();
            // Length - 1 skips the empty element produced by the leading "|", so index i pairs
            // with bbb[i + 1].
            for (int i = 0; i < bbb.Length - 1; i++)
            {
                string Ck = Request.Form["Ck" + i] == null ? "" : Request.Form["Ck" + i].ToString();
                if (Ck == "on")
                {
                    int nId;
                    // Ids are parsed as integers before being joined, so the IN list below holds
                    // only numbers.
                    if (!int.TryParse(bbb[i + 1], out nId))
                        continue;
                    sbID.Append("," + nId);
                    string str1 = Request.Form["TOr" + i];
                    string str2 = Request.Form["TNm" + i];
                    // A checked row whose inputs did not arrive ends the handler without updating
                    // or rebinding.
                    if (str1 == null || str2 == null)
                        return;
                    // Each entry holds id, order and title, in that order, for UpdateSelAll.
                    List<string> ccc = new List<string>(new string[] { bbb[i + 1], str1, str2 });
                    qqq.Add(ccc);
                }

            }

            // No checked rows: rebind and report success only if the optional insert added a row.
            if (sbID.Length == 0)
            {
                DataToBind();
                if (nR == 1)
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "saveOK", "<script>alert('修改成功！');</script>");
                return;
            }

            string SQLGETDT = "select id,[order],title from QH_WeixinMenu where id in (" + sbID.ToString().Substring(1) + ")";
            string strSql = "UPDATE QH_WeixinMenu SET [order]=@order,title=@title  WHERE ID=@ID";
            string[] Argument = new string[] { "order", "title" };
            // Success requires the returned count to equal the number of collected rows.
            int a = Bll1.UpdateSelAll(SQLGETDT, strSql, Argument, qqq);

            if (a == qqq.Count)
            {
                strAlertJS = "<script>alert('修改成功！');</script>";
            }
            else
            {
                strAlertJS = "<script>alert('修改失败！');</script>";
            }
            DataToBind();
        }

        protected void BtnWeixinMenuCreate_Click(object sender, EventArgs e)
        {
            if (!MemberCommen.IsAuthorized( Convert.ToString(Bll1.DAL1.ExecuteScalar("select top 1 AuthorCode from QH_SiteInfo "))))//授权检测
            {

                strAlertJS = "<script>alert('网站未授权，需授权后才能创建或删除菜单。');</script>";
                
                // This is a postback, so Page_Load did not bind; the list is rebuilt here before
                // returning.
                DataToBind();
                return;
            }
            // The request continues on WeixinCreateMenu.aspx on the server; Server.Transfer keeps
            // the current form values, which that page reads for AppId and AppSecret.
            Server.Transfer("WeixinCreateMenu.aspx");
        }
    }
}
