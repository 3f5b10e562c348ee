/*
 * Builds the column navigation for a three-level content tree and points the parent window's main
 * frame at the matching management page. After the login check, DataToBind reads id1, id2, id3 and
 * Mdl from the query string and loads the needed columns in one query. The two bind methods then
 * build link lists for the second and third levels, extend the breadcrumb in strColumn, and set
 * strlevel and strTransQuery. DataToBind uses those shared fields to choose the highlighted
 * breadcrumb segment. Its final startup script sends the frame to an external-link page, a jump
 * page or the module page.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Text.RegularExpressions;

namespace CmsApp20.CmsBack
{
    public class ContentManageNav : System.Web.UI.Page
    {
        /// <summary>
        /// Used both for queries and for the data-access object handed to the login check.
        /// </summary>
        BLL1.BLL Bll1 = new BLL1.BLL();
        protected string strMainFrame;
        /// <summary>
        /// strColumn is a composite format template during the request: {0}{1} wrap the top name,
        /// {2}{3} the second-level name, and it is only formatted once the level is known.
        /// </summary>
        protected string strColumn = "", strScndColumn = "", strThrdColumn = "";
        /// <summary>
        /// Stays "" when only the top column is selected; bindClmumnScnd sets "2", bindClmumnThrd
        /// sets "3".
        /// </summary>
        private string strlevel = "";
        private string strTransQuery = "";
        private string strOutLink = "";
        private string strID1, strID2, strID3, strMdl;
        private string strID;
        private DataTable dtColumn;
        /// <summary>
        /// Shared scratch result, reassigned by every lookup, so each method must select again
        /// before reading it.
        /// </summary>
        private DataRow[] foundRows;
        protected HtmlForm form1;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Stops the whole load when JudgeLogin reports no valid login.
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
            if (!IsPostBack)
            {
                DataToBind();
            }
        }
        private void DataToBind()
        {
            strID1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
            strID2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
            strID3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
            strMdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            // These ViewState copies are the values spliced into the DataTable.Select filters
            // after the digit checks.
            ViewState["v1"] = strID1;
            ViewState["v2"] = strID2;
            string strPage = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            string strSel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];
            // Without a top id and a module code the page emits nothing and registers no frame
            // script.
            if (strID1 == "" || strMdl == "")
            {
                return;
            }
            string strSql;
            // One table holds row id1, its children and, when id2 is given, id2's children; for
            // id1=5, id2=12 that is row 5, children of 5 and children of 12.
            strSql = ("select id,ColumnName,ParentID,depth,order1,[Module],outLink,ListContent,IsShow from QH_Column where id=@id or ParentID=@id ");
            if (strID2.Trim() == "")
            {
                dtColumn = Bll1.GetDataTable(strSql, new System.Data.OleDb.OleDbParameter("@id", strID1.Trim()));
            }
            else
            {
                strSql += (" or ParentID=@id2");
                dtColumn = Bll1.GetDataTable(strSql, new System.Data.OleDb.OleDbParameter("@id", strID1.Trim()), new System.Data.OleDb.OleDbParameter("@id2", strID2.Trim()));
            }
            if (dtColumn == null)
            {
                Response.Write("读数据库错误！");
                return;
            }
            // Must run before the bind methods, whose Select sorts by this computed integer
            // column.
            AddClmnOderInt(dtColumn);

            // The digit check keeps the concatenated filter a plain number; a non-numeric id1 is
            // treated as not found.
            foundRows = Regex.IsMatch(strID1, @"^\d+$") ? dtColumn.Select("id=" + ViewState["v1"]) : new DataRow[0];
            if (foundRows.Length == 0)
            {
                Response.Write("读数据库错误！");
                return;
            }
            
            // Braces in the column name are doubled so the later string.Format prints them
            // literally instead of treating them as placeholders.
            strColumn = ("<a href=\"ContentManageNav.aspx?id1=" + Server.UrlEncode(strID1) + "&Mdl=" + Server.UrlEncode(foundRows[0]["Module"].ToString().Trim()) + " \"> {0} " + foundRows[0]["ColumnName"].ToString().Replace("{", "{{").Replace("}", "}}") + "{1}</a>");

            // The deepest supplied id is the selected column: id3 if present, else id2, else id1.
            strID = strID3 == "" ? (strID2 == "" ? strID1 : strID2) : strID3;

            ViewState["v0"] = strID;
            // Default query string; a bind method overwrites it when it finds the selected child.
            strTransQuery = ("id1=" + Server.UrlEncode(strID1) + "&id2=" + Server.UrlEncode(strID2) + "&id3=" + Server.UrlEncode(strID3) + "&Mdl=" + Server.UrlEncode(strMdl));
            bindClmumnScnd();
            strScndColumn = strScndColumn == "" ? "没有设置" : strScndColumn;
            if (strID2 != "")
            {
                bindClmumnThrd();
                strThrdColumn = strThrdColumn == "" ? "三级栏目：没有设置" : strThrdColumn;
            }
            // Level "" reddens the top segment, "2" fills {2}{3} with red font, and "3" blanks all
            // four because the third-level segment carries no placeholders.
            if (strlevel == "")
            {
                strColumn = string.Format(strColumn, "<font color=red>", "</font>");
            }
            else if (strlevel == "2")
            {
                strColumn = string.Format(strColumn, "", "", "<font color=red>", "</font>");
            }
            else
            {
                strColumn = string.Format(strColumn, "", "", "", "");
            }
            // Looks up the selected row, which may sit at any of the three levels.
            foundRows = Regex.IsMatch(strID, @"^\d+$") ? dtColumn.Select("id=" + ViewState["v0"]) : new DataRow[0];
            if (foundRows.Length == 0)
            {
                Response.Write("读数据库错误！");
                return;
            }
            strOutLink = foundRows[0]["outLink"].ToString().Trim();
            string strTitle = foundRows[0]["ColumnName"].ToString().Trim();
            // A column with an outLink sends the frame to the external-link page with its title
            // and link, and nothing further is set up.
            if (strOutLink != string.Empty)
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Main", "var Frameset3=window.parent.document.getElementsByTagName(\"frameset\")[2];Frameset3.setAttribute(\"rows\",\"100,*\");var mainFrame=parent.document.getElementById(\"main-frame\");mainFrame.src=\"OutOrNextLink.aspx?Type=Out&Name=" + Server.UrlEncode(strTitle) + "&Link=" + Server.UrlEncode(strOutLink) + "&\"+Math.random()", true);
                return;
            }
            // For example, IsShow "0", depth 1 and Mdl "1" lead to the jump page; int.Parse throws
            // if depth is not numeric.
            if (foundRows[0]["IsShow"].ToString().Trim() == "0" && int.Parse(foundRows[0]["depth"].ToString().Trim()) < 2 && strMdl.IndexOfAny(new char[] { '2', '3', '4', '5' }) == -1)
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Main", "var Frameset3=window.parent.document.getElementsByTagName(\"frameset\")[2];Frameset3.setAttribute(\"rows\",\"100,*\");var mainFrame=parent.document.getElementById(\"main-frame\");mainFrame.src=\"OutOrNextLink.aspx?Type=Jump&\"+Math.random()", true);
                return;
            }
            // For Mdl "2" and selected id 12 this gives NewsManage.aspx?id=12&, then the transfer
            // query, then the Page and Sel values passed through.
            strMainFrame = getFileName(strMdl) + ".aspx?id=" + Server.UrlEncode(strID) + "&" + strTransQuery + ("&Page=" + Server.UrlEncode(strPage) + "&Sel=" + Server.UrlEncode(strSel));
            // The random number appended to the URL makes it differ on every load; the script also
            // sets the third frameset's rows to "100,*".
            Page.ClientScript.RegisterStartupScript(this.GetType(), "Main", "var Frameset3=window.parent.document.getElementsByTagName(\"frameset\")[2];Frameset3.setAttribute(\"rows\",\"100,*\");var mainFrame=parent.document.getElementById(\"main-frame\");mainFrame.src=\"" + strMainFrame + "&\"+Math.random()", true);
        }
        /// <summary>
        /// Maps the module code to a page name; any other code returns the fallback text, which
        /// then becomes the page name in the URL.
        /// </summary>
        private string getFileName(string strModule)
        {
            switch (strModule)
            {
                case "1":
                    return "SingleManage";
                case "2":
                    return "NewsManage";
                case "3":
                    return "ProductManage";
                case "4":
                    return "DownloadManage";
                case "5":
                    return "PictureManage";
                case "6":
                    return "MessageManage";
                case "7":
                    return "OutsideManage";
                case "8":
                    return "ZhaoPinManage";
                default:
                    return "此模块暂时没定义";
            }
        }
        /// <summary>
        /// Lists id1's children in Order order; the child matching id2 is shown in red and appended
        /// to the breadcrumb with the {2}{3} placeholders.
        /// </summary>
        private void bindClmumnScnd()
        {
            if (!Regex.IsMatch(strID1, @"^\d+$")) return;
            // ParentID is compared as quoted text with the digit-checked id1.
            foundRows = dtColumn.Select("ParentID='" + ViewState["v1"] + "'", "order asc");
            if (foundRows.Length == 0) return;

            System.Text.StringBuilder strbCol = new System.Text.StringBuilder();
            string strTrans;
            foreach (DataRow curRow in foundRows)
            {
                strTrans = "id1=" + Server.UrlEncode(strID1) + "&id2=" + Server.UrlEncode(curRow["id"].ToString()) + "&Mdl=" + Server.UrlEncode(curRow["Module"].ToString());
                if (strID2 == curRow["id"].ToString())
                {
                    strbCol.Append("-  <a href=\"ContentManageNav.aspx?" + strTrans + "\"><font color=red>" + curRow["ColumnName"] + "</font></a>\n");
                    strColumn += (" >> <a href=\"ContentManageNav.aspx?" + strTrans + "\"> {2}" + curRow["ColumnName"].ToString().Replace("{", "{{").Replace("}", "}}") + "{3}</a>");
                    strTransQuery = strTrans;
                    strlevel = "2";
                }
                else
                {
                    strbCol.Append("-  <a href=\"ContentManageNav.aspx?" + strTrans + "\">" + curRow["ColumnName"] + "</a>\n");
                }
            }
            // Substring(1) drops the leading '-' of the first entry; the empty-result return above
            // guarantees there is one.
            strScndColumn = strbCol.ToString().Substring(1);
        }
        /// <summary>
        /// Same pattern for id2's children: links keep id1 and id2 and add id3, and the selected
        /// child ends the breadcrumb.
        /// </summary>
        private void bindClmumnThrd()
        {
            if (!Regex.IsMatch(strID2, @"^\d+$")) return;
            foundRows = dtColumn.Select("ParentID='" + ViewState["v2"] + "'", "order asc");
            if (foundRows.Length == 0) return;

            System.Text.StringBuilder strbCol = new System.Text.StringBuilder();
            string strTrans;
            foreach (DataRow curRow in foundRows)
            {
                strTrans = "id1=" + Server.UrlEncode(strID1) + "&id2=" + Server.UrlEncode(strID2) + "&id3=" + Server.UrlEncode(curRow["id"].ToString()) + "&Mdl=" + Server.UrlEncode(curRow["Module"].ToString());
                if (strID3 == curRow["id"].ToString())
                {
                    strbCol.Append("-  <a href=\"ContentManageNav.aspx?" + strTrans + "\"><font color=red>" + curRow["ColumnName"] + "</font></a>\n");
                    // Appended as plain text with no placeholders, which is why level "3" formats
                    // with four empty strings.
                    strColumn += " >> " + curRow["ColumnName"].ToString().Replace("{", "{{").Replace("}", "}}");
                    strTransQuery = strTrans;
                    strlevel = "3";
                }
                else
                {
                    strbCol.Append("-  <a href=\"ContentManageNav.aspx?" + strTrans + "\">" + curRow["ColumnName"] + "</a>\n");
                }
            }
            strThrdColumn = "三级栏目：" + strbCol.ToString().Substring(1);
        }
        private void AddClmnOderInt(DataTable dTableClmn)
        {
            // Computed from order1 so that, for example, 9 sorts before 10, which a text sort
            // would reverse.
            DataColumn dColumn = new DataColumn("Order");
            dColumn.DataType = Type.GetType("System.Int32");
            dColumn.Expression = "Convert(Order1, 'System.Int32')";//增加一个计算列（字符型改为数值型）
            dTableClmn.Columns.Add(dColumn);
        }
    }
}
