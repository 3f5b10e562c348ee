/*
 * Lets a logged-in member change their password. Page_Load checks the name and its random code
 * through MemberCommen, keeps the name in ViewState and shows it on the page. Modify_Click calls
 * ModifyMember, which reads the three password boxes (GetValue), checks the old password against
 * the stored MD5 hash and the new one against the format rules (CheckData), and then writes the
 * new hash to MemberUser. A failure alert comes either from CheckData's list or from a generic
 * message, and HiddenCheckErr tells the two apart.
 */
using System;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace CmsApp20.MemberManage
{
    /// <summary>
    /// Member_ModifyPsw 的摘要说明。
    /// </summary>
    public class Member_ModifyPsw : System.Web.UI.Page
    {
        OleDbHelper.DAL dal1 = new OleDbHelper.DAL();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                strUserName = MemberCommen.GetAndTestUserName();
                if (string.IsNullOrEmpty(strUserName))
                {
                    return;
                }
                // The name and the random code must both pass; if either fails, loading stops
                // without binding.
                if (!MemberCommen.TestUserNameRandomCode(dal1, strUserName))
                {
                    return;
                }
                ViewState["UserName"] = strUserName;
                DataToBind();
            }
        }
        private void DataToBind()
        {
            string[] dr = dal1.ReadDataReaderStringArray("select top 1 SiteTitle,SiteLogo,CompanyName,AuthorCode from QH_SiteInfo", 4);
            strTitle = dr[0];
            bool b = MemberCommen.IsAuthorized(dr[3]);
            if (!b)
            {
                strTitle += "-创都启航企业网站管理系统";
            }
            LUserName2.Text = strUserName;
        }
        protected void Modify_Click(object sender, EventArgs e)
        {
            // On success, a script alerts the user and reloads the page with the name in the query
            // string.
            bool flag = ModifyMember();
            if (flag == true)
            {
                try
                {
                    Response.Write("<script>alert('修改密码成功！');" + "location='Member_ModifyPsw.aspx?UserName=" + strUserName + "';</script>");
                }
                catch (Exception exce)
                {
                    SystemError.CreateErrorLog("修改密码错误： " + exce.ToString());
                }
                finally
                {
                    if (MyConn != null)
                    {
                        MyConn.Close();
                    }
                }
            }
            else
            {
                // Skips the generic alert when CheckData has already shown its list of reasons.
                if (this.HiddenCheckErr.Value != "Error")
                {
                    this.HiddenCheckErr.Value = "";
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "add", "<script language=javascript> window.alert('修改密码失败！请检查是否有非法字符。');</script>");
                }
            }
        }
        private void GetValue()
        {
            // On postback the name comes back from ViewState, not from MemberCommen.
            strUserName = (string)ViewState["UserName"];
            strOldPassWordIn = OldPasswordIn.Value;
            strNewPassword = NewPassword.Value;
            strNewPwdConfirm = NewPwdConfirm.Value;
        }
        private bool CheckData()
        {
            System.Text.StringBuilder Err = new System.Text.StringBuilder("");
            bool i = false;
            MyConn = dal1.MyConn;
            MyConn.Open();
            OleDbCommand pswCommand = new OleDbCommand("select [Password]  from MemberUser where UserName=@UserName", MyConn);
            pswCommand.Parameters.Add("@UserName", OleDbType.VarChar, 100).Value = strUserName ?? "";
            // Convert.ToString turns a missing row into an empty string rather than null, so the
            // Trim call below does not throw.
            strOldPassWord = Convert.ToString(pswCommand.ExecuteScalar());
            MyConn.Close();
            // The stored value is the MD5 hex digest of the trimmed password from
            // HashPasswordForStoringInConfigFile; ModifyMember hashes the new password the same
            // way, so later checks compare like with like.
            if (strOldPassWord.Trim() != FormsAuthentication.HashPasswordForStoringInConfigFile(strOldPassWordIn.Trim(), "MD5"))
            {
                i = true;
                Err.Append("      输入的原密码不对。                               \\n");
            }
            // An empty new password gets its own message. Otherwise it must be 6 to 30 word
            // characters: "abc_123" passes, "abc-12" fails on the hyphen, and "abc" is too short.
            if (strNewPassword == "")
            {
                i = true;
                Err.Append("      请输入新密码(不能大于30小于6)。                               \\n");
            }
            else if (!System.Text.RegularExpressions.Regex.IsMatch(strNewPassword, @"^[\w]{6,30}$"))
            {
                i = true;
                Err.Append("      新密码不合格式，必须由字母、数字或者下划线构成，长度6至30位。                             \\n");
            }
            // Checked separately, so a mismatch is listed together with any other problems in a
            // single alert.
            if (strNewPassword != strNewPwdConfirm)
            {
                i = true;
                Err.Append("      确认密码和密码不一致。                               \\n");
            }
            if (i)
            {
                //根据页面验证，如果出现错误，则继续返回修改信息
                HiddenCheckErr.Value = "Error";
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Windows", "<script language=javascript> window.alert('由于以下的原因不能修改密码！\\n\\n" + Err.ToString() + "');</script>");
                // Refreshes the title and the name label only; no password box is refilled from
                // the database.
                DataToBind();
            }
            return i;
        }
        /// <summary>
        /// Returns true only when every check passes and the UPDATE changes at least one row;
        /// otherwise it returns false, and a caught exception is logged.
        /// </summary>
        private bool ModifyMember()
        {
            GetValue();
            if (!CheckData())
            {
                try
                {
                    MyConn = dal1.MyConn;
                    MyConn.Open();
                    System.Text.StringBuilder myCommandStr = new System.Text.StringBuilder("Update MemberUser Set [Password]=@Password  where  UserName=@UserName");
                    OleDbCommand myCommand = new OleDbCommand(myCommandStr.ToString(), MyConn);
                    // A new password that passed the \w pattern contains no spaces, so the Trim
                    // here leaves it unchanged before hashing.
                    myCommand.Parameters.Add("@Password", OleDbType.VarChar, 100).Value = FormsAuthentication.HashPasswordForStoringInConfigFile(strNewPassword.Trim(), "MD5");
                    myCommand.Parameters.Add("@UserName", OleDbType.VarChar, 100).Value = strUserName ?? "";
                    int i = Convert.ToInt32(myCommand.ExecuteNonQuery());
                    MyConn.Close();
                    if (i > 0)
                    {
                        return true;
                    }
                    else
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "add1", "<script language=javascript> window.alert('修改密码信息失败！请检查是否含有非法字符。');</script>");
                        return false;
                    }
                }
                catch (Exception exce)
                {
                    SystemError.CreateErrorLog("修改会员密码错误： " + exce.ToString());
                }
                finally
                {
                    if (MyConn != null)
                    {
                        MyConn.Close();

                    }

                }
            }
            else
            {
                return false;
            }
            // Reached only after an exception was caught and logged.
            return false;
        }

        /// <summary>
        /// Shared connection, opened and closed by CheckData and again by ModifyMember.
        /// </summary>
        OleDbConnection MyConn;
        protected string strUserName;
        protected string strTitle;
        private string strOldPassWord;
        private string strOldPassWordIn;
        private string strNewPassword;
        private string strNewPwdConfirm;

        protected Top Top1;
        protected MemberLeft Left1;
        protected HtmlForm form1;
        protected Literal LUserName2;
        protected HtmlInputPassword OldPasswordIn;
        protected Label Label1;
        protected HtmlInputPassword NewPassword;
        protected Label LabelPassword;
        protected HtmlInputPassword NewPwdConfirm;
        protected Label LabelPwdConfirm;
        protected Button Regist;
        protected HtmlInputHidden HiddenCheckErr;
    }
}
