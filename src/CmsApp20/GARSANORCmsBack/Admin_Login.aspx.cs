/*
 * Admin login of the back office. The name and password are checked against table admin (pwd is the MD5
 * that FormsAuthentication makes, as Install and Admin_User store it); on success both are kept in the
 * session, where Commen1.JudgeLogin looks for them, and the back office opens.
 */
using System;
using System.Data.OleDb;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CmsApp20.GARSANORCmsBack
{
    public class Admin_Login : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected HtmlInputText UserName;
        protected HtmlInputPassword UserPwd;
        protected Button BtnLogin;

        private BLL1.BLL Bll1 = new BLL1.BLL();

        protected void BtnLogin_Click(object sender, EventArgs e)
        {
            string admin = UserName.Value.Trim();
            string pwd = FormsAuthentication.HashPasswordForStoringInConfigFile(UserPwd.Value, "MD5");
            if (Convert.ToInt32(Bll1.DAL1.ExecuteScalar("select count(*) from admin where admin=@admin and pwd=@pwd",
                new OleDbParameter("@admin", admin), new OleDbParameter("@pwd", pwd))) == 0)
            {
                ClientScript.RegisterStartupScript(GetType(), "LoginFail", "<script>alert('用户名或密码错误！');</script>");
                return;
            }
            Session["AdminName"] = admin;
            Session["AdminPwd"] = pwd;
            Response.Redirect("~/ZennoNo/MainFrameNew.aspx");
        }
    }
}
