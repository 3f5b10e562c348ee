/*
 * Deletes the visitor message whose id comes from the query string, then writes a script that
 * reloads the parent's navigation frame with the list's paging and selection values.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.OleDb;//数据库连接
using System.Xml.XPath;
using System.IO;//文件
using System.Web.UI.HtmlControls;

namespace CmsApp.CmsBack
{
    public partial class QH_DelMessage : System.Web.UI.Page
    {

        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {

            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))//验证登录
            {
                return;
            }

            string id = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
            if (id == "") return;

            int idValue;
            // Only an int reaches the SQL text, so the concatenation yields digits only. For
            // example "12" gives "where id=12", while "12a" stops here with no output.
            if (!int.TryParse(id, out idValue)) return;

            Bll1.Delete("delete from QH_Message where id=" + idValue);

            string id1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
            string id2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
            string id3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
            string Mdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            string Page = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            string Sel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];

            // URL-encoding keeps an & or = inside a value from splitting it into extra parameters.
            string navUrl = "ContentManageNav.aspx?id1=" + Server.UrlEncode(id1) + "&id2=" + Server.UrlEncode(id2) + "&id3=" + Server.UrlEncode(id3) + "&Mdl=" + Server.UrlEncode(Mdl) + "&Page=" + Server.UrlEncode(Page) + "&Sel=" + Server.UrlEncode(Sel);
            // Reached only after the delete, so a failed login or a bad id leaves the frame
            // unchanged.
            Response.Write("<script> window .parent .frames['Nav-frame'].location ='" + HttpUtility.JavaScriptStringEncode(navUrl) + "';</script>");
        }
    }
}
