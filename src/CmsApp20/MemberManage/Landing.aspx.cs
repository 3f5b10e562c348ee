/*
 * Member login (Landing.aspx): checks the name and the password as Member_Registration stores it (MD5), gives the
 * member a new MemberUser.RndPsw and sets the cookies CmsUserName and RandomCode that MemberCommen checks.
 * PID: the product the member wanted to buy before the login; he goes on to put it in the cart.
 */
using System;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CmsApp20.MemberManage
{
    public class Landing : System.Web.UI.Page
    {
        private BLL1.BLL Bll1 = new BLL1.BLL();
        protected HtmlForm form1;
        protected HtmlInputText UserName1;
        protected HtmlInputPassword Password1;
        protected Button BtnLogin;

        protected void BtnLogin_Click(object sender, EventArgs e)
        {
            string userName = UserName1.Value.Trim();
            string rndPsw = Guid.NewGuid().ToString("N");
            int i = Bll1.DAL1.ExecuteNonQuery("update MemberUser set RndPsw=@RndPsw,logins=logins+1 where UserName=@UserName and [Password]=@Password and LockUser=0",
                new OleDbParameter("@RndPsw", rndPsw),
                new OleDbParameter("@UserName", userName),
                new OleDbParameter("@Password", FormsAuthentication.HashPasswordForStoringInConfigFile(Password1.Value.Trim(), "MD5")));
            if (i != 1)
            {
                ClientScript.RegisterStartupScript(GetType(), "LoginErr", "<script>alert('会员名或密码错误！');</script>");
                return;
            }
            Response.Cookies.Add(new HttpCookie("CmsUserName", userName) { HttpOnly = true });
            Response.Cookies.Add(new HttpCookie("RandomCode", rndPsw) { HttpOnly = true });
            string pid = Request.QueryString["PID"];
            Response.Redirect(string.IsNullOrEmpty(pid) ? "Member_News.aspx" : "Shopping_Cart.aspx?id=" + HttpUtility.UrlEncode(pid));
        }
    }
}
