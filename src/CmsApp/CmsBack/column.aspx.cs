/*
 * Column list (ColumnEdit returns here after saving): the column tree, each column linking to ColumnEdit, its
 * page layout (PageSet) and the custom list and detail templates that ColumnEdit made for it (CustomTmplt).
 */
using System.Data;
using System.Web;

namespace CmsApp.CmsBack
{
    public class column : Left_ContentNew
    {
        protected override string ColumnLink(DataRow dr, string strNav)
        {
            string strLink = dr["ColumnName"] + " <a href=\"ColumnEdit.aspx?id=" + dr["id"] + "\">修改</a>"
                + " <a href=\"PageSet.aspx?id=" + dr["id"] + "&idP=" + dr["ParentID"] + "&Mdl=" + dr["Module"] + "\">页面设置</a>";
            string strTmplt = " <a href=\"CustomTmplt.aspx?Mdl=" + dr["Module"] + "&LM=" + HttpUtility.UrlEncode(dr["ColumnName"].ToString())
                + "&Depth=" + dr["depth"] + "&PID=" + dr["ParentID"] + "&File=";
            if (dr["TemplateName"].ToString() != "")
                strLink += strTmplt + HttpUtility.UrlEncode(dr["TemplateName"].ToString()) + "\">列表模板</a>";
            if (dr["DetailTemplate"].ToString() != "")
                strLink += strTmplt + HttpUtility.UrlEncode(dr["DetailTemplate"].ToString()) + "&Dtl=1\">详细页模板</a>";
            return strLink;
        }
    }
}
