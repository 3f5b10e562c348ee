/*
 * Column list (ColumnEdit returns here after saving): the column tree, each column linking to ColumnEdit.
 */
using System.Data;

namespace CmsApp.CmsBack
{
    public class column : Left_ContentNew
    {
        protected override string ColumnLink(DataRow dr, string strNav)
        {
            return dr["ColumnName"] + " <a href=\"ColumnEdit.aspx?id=" + dr["id"] + "\">修改</a>";
        }
    }
}
