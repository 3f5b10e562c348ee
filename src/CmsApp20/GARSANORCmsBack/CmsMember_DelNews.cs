/*
 * Deletes the member news article whose id comes from the query string, then hands the request to
 * the news list page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.OleDb;
using BLL1;
using System.Text.RegularExpressions;

namespace CmsApp20.GARSANORCmsBack
{
    public class CmsMember_DelNews : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        private BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;

            string id = (Request.QueryString["id"] == null) ? "" : Request.QueryString["id"];
            if (id == "") return;
            // The id is joined into the SQL text, so only ids made entirely of digits reach the
            // delete. A missing, empty or non-numeric id ends the request with nothing deleted.
            if (!System.Text.RegularExpressions.Regex.IsMatch(id, @"^\d+$")) return;


            Bll1.Delete("delete from Member_News where id=" + id);
            // Server.Transfer renders the list on the server, so the browser's address stays on
            // this page.
            Server.Transfer("CmsMemberNews.aspx");
        }

    }
}
