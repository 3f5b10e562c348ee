/*
 * Returns the columns of the module whose numeric id is given in the Mdl query string, as one
 * comma-separated list of id and name pairs in display order; missing or non-numeric input gets an
 * empty response.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
namespace CmsApp
{
    public partial class AjaxColumn : System.Web.UI.Page
    {
        private BLL1.BLL Bll1 = new BLL1.BLL();
        protected void Page_Load(object sender, System.EventArgs e)
        {
            string Mdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            if (Mdl == "") return;
            if (!Regex.IsMatch(Mdl, @"^\d+$")) return;
            System.Data.DataTable dt = Bll1.GetDataTable("select id, ColumnName from QH_Column where [Module]='" + Mdl + "' order by order1 asc,id asc");
            if (dt == null)
                return;
            StringBuilder sb = new StringBuilder("");
            foreach (System.Data.DataRow dr in dt.Rows)
                sb.Append("," + dr["id"] + "," + dr["ColumnName"]);
            // Each pair is written with a leading comma, so the first character is dropped; rows
            // (5,News) and (7,Jobs) give "5,News,7,Jobs".
            if (sb.Length > 0)
                Response.Write(sb.ToString().Substring(1));
            else 
                Response.Write("");
        }
    }
}
