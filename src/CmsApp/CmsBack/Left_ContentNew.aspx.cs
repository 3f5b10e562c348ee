/*
 * Column tree in the content manager's menu-frame: each column opens ContentManageNav (id1, id2, id3 by
 * level, and its module) in Nav-frame, which loads the column's manage page into main-frame.
 */
using System;
using System.Data;
using System.Text;

namespace CmsApp.CmsBack
{
    public class Left_ContentNew : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        protected string strTree;
        /// <summary>
        /// Loaded once per request in Page_Load and read by every BindTree call, so BindTree must
        /// not run before it is set.
        /// </summary>
        private DataTable dt;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
            dt = Bll1.GetDataTable("select id,ColumnName,ParentID,Order1,[Module],depth,TemplateName,DetailTemplate from QH_Column");
            if (dt == null) return;
            // The computed integer column makes the "Order asc" sort numeric, so "10" sorts after
            // "9" instead of before "2".
            dt.Columns.Add("Order", typeof(int), "Convert(Order1, 'System.Int32')");
            StringBuilder sb = new StringBuilder();
            // Starts with the top-level columns (ParentID "0") at level 1, with an empty query
            // prefix.
            BindTree("0", 1, "", sb);
            strTree = sb.ToString();
        }

        private void BindTree(string strParentID, int nLevel, string strIDs, StringBuilder sb)
        {
            DataRow[] drs = dt.Select("ParentID='" + strParentID + "'", "Order asc");
            if (drs.Length == 0) return;
            sb.Append("<ul>\n");
            foreach (DataRow dr in drs)
            {
                // The prefix grows by one pair per level. For example, column 7 under column 3
                // gives "&id1=3&id2=7", which Substring(1) turns into "id1=3&id2=7".
                string strNav = strIDs + "&id" + nLevel + "=" + dr["id"];
                sb.Append("<li>" + ColumnLink(dr, strNav.Substring(1)));
                // Recursion stops at level 3, so deeper columns are not listed.
                if (nLevel < 3) BindTree(dr["id"].ToString(), nLevel + 1, strNav, sb);
                sb.Append("</li>\n");
            }
            sb.Append("</ul>\n");
        }

        /// <summary>
        /// Virtual so that column can render edit and template links for the same tree.
        /// </summary>
        protected virtual string ColumnLink(DataRow dr, string strNav)
        {
            return "<a href=\"ContentManageNav.aspx?" + strNav + "&Mdl=" + dr["Module"] + "\" target=\"Nav-frame\">" + dr["ColumnName"] + "</a>";
        }
    }
}
