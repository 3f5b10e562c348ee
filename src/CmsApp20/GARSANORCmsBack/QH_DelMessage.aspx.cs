/*
 * Deletes one custom message row by the integer id from the query string, then redirects to the
 * custom message list. A failed login, or a missing or non-numeric id, ends the request with no
 * redirect.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.OleDb;//数据库连接
using System.Xml.XPath;
using System.IO;//文件
using System.Web.UI.HtmlControls;

namespace CmsApp20.GARSANORCmsBack
{
    public partial class QH_DelMessageCustom : System.Web.UI.Page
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
            // TryParse keeps non-numeric text out of the concatenated SQL.
            if (!int.TryParse(id, out idValue)) return;

            Bll1.Delete("delete from QH_MessageCustom where id=" + idValue);
            Response.Redirect("CustomMessageManage.aspx");
            
        
        }
    }

}
