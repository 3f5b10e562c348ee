/*
 * Completes a member's registration by saving profile details for a user name that is picked up
 * and checked when the page is first loaded. On first load the name comes from MemberCommen and is
 * verified with TestUserNameRandomCode before it is kept in ViewState for later postbacks. On
 * submit, Regist_Click checks the session verification code, then AddMember runs GetValue,
 * CheckData and a parameterized update of MemberUser in that order, because each step reads the
 * instance fields filled by the one before. DataToBind fills the page header fields again after
 * every outcome.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace CmsApp20.MemberManage
{
    public partial class RegistrationAll : System.Web.UI.Page
    {
        /// <summary>
        /// DAL1 on this object is the data-access layer used for every query on the page.
        /// </summary>
        private BLL1.BLL Bll1 = new BLL1.BLL();

       
        /// <summary>
        /// Protected so the markup can render them; they are not kept across postbacks, which is
        /// why every path through Regist_Click calls DataToBind again.
        /// </summary>
        protected string strTitle;
        protected string strLogoUrl;
        protected string strCompany;
        protected string strPID;

        /// <summary>
        /// Filled by GetValue and read by CheckData and AddMember within the same request.
        /// </summary>
        string UserName;
        string Question;
        string Answer;
        string Sex;
        string Email;
        string HomePage;
        string CompanyName;
        string Add;
        string Receiver;
        string Postcode;
        string Phone;
        string Mobile;
        string Fax;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // This local shadows the UserName field; an empty result ends Page_Load before
                // DataToBind, so the header fields stay unset.
                string UserName = MemberCommen.GetAndTestUserNameRegist();//测试用户名是否存在
                if (string.IsNullOrEmpty(UserName))
                {
                    return;
                }
                else
                {
                    // If the check fails the name is never written to ViewState, so a later
                    // postback has no user name to update.
                    if (!MemberCommen.TestUserNameRandomCode(Bll1.DAL1,UserName))
                    {
                        return;
                    }
                    else
                    {
                        // GetValue reads the name back from ViewState on the postback that submits
                        // the form.
                        ViewState["UserName"] = UserName;   
                    }
                }
                DataToBind();
            }
        }
        private void DataToBind()
        {
            // The PID query value is passed on to links as "" or "?PID=" plus its URL-encoded
            // form, e.g. PID "a b" gives "?PID=a+b".
            string PID = Request.QueryString["PID"] == null ? "" : Request.QueryString["PID"];
            strPID = PID == "" ? "" : "?PID=" + HttpUtility.UrlEncode(PID);
          
            // Four columns are requested; index 3 (AuthorCode) decides whether the title gets a
            // suffix.
            string[] str = Bll1.DAL1.ReadDataReaderStringArray("select top 1 SiteTitle,SiteLogo,CompanyName,AuthorCode from QH_SiteInfo", 4);
            strTitle = str[0];
            if (!MemberCommen.IsAuthorized(str[3]))
            {
                strTitle = strTitle + "-示例科技企业网站管理系统";
            }
                
            strLogoUrl = str[1];
            strCompany = str[2];

        }

        protected void Regist_Click(object sender, EventArgs e)
        {
            // With no code in session there is nothing to compare against, so the user is alerted
            // and nothing is saved.
            if (Session["code"] == null)
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "checkcodeexpired", "<script language=javascript> window.alert('验证码已失效，请刷新验证码重新获得！');</script>");
                DataToBind();
                return;
            }
            // Both sides are lowercased and trimmed, so a stored "Ab3" matches an entered " ab3 ".
            if (!Session["code"].ToString().ToLower().Trim().Equals(CheckCode.Value.ToLower().Trim()))
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "checkcode", "<script language=javascript> window.alert('验证码不正确！');</script>");
                DataToBind();
                return;
            }

            int flag = 0;
            if (flag <= 0)
            {
                // AddMember returns true only when the update changed at least one row.
                if (AddMember())
                {
                    string PID = Request.QueryString["PID"] == null ? "" : Request.QueryString["PID"];
                    if (PID != "")
                    {
                        // PID is URL-encoded for the query string and then JavaScript-encoded so
                        // it fits inside the single-quoted location string.
                        Response.Write("<script>alert('完善注册成功！单击确定返回登陆页面');location='Landing.aspx?PID=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(PID)) + "';</script>");
                    }
                    else
                    {
                        Response.Write("<script>alert('完善注册成功！单击确定返回登陆页面');location='Landing.aspx';</script>");
                    }
                    // Setting a past expiry tells the browser to drop the registration cookie.
                    Response.Cookies["CmsUserNameRegist"].Expires = DateTime.Now.AddYears(-1);
                }
                else
                {
                    // "Error" means CheckData already alerted its own list of reasons, so the
                    // generic alert is skipped; the key "add" is the same one AddMember registers,
                    // and the client script manager keeps only the first script registered under a
                    // type and key.
                    if (HiddenCheckErr.Value != "Error")
                    {
                        this.HiddenCheckErr.Value = "";
                        Page.ClientScript.RegisterStartupScript(Page.GetType(), "add", "<script language=javascript> window.alert('完善注册失败！请检查是否有非法字符。');</script>");
                    }
                }
            }
            DataToBind();
        }
        /// <summary>
        /// Copies the posted inputs, trimmed, into the fields; UserName is null when ViewState
        /// never received it.
        /// </summary>
        private void GetValue()
        {
            UserName = (string)ViewState["UserName"];
            Question = this.Question1.Value.Trim();
            Answer = this.Answer1.Value.Trim();
            // Sex is read from the raw form field and defaults to "0" when the field is not
            // posted.
            Sex = Request.Form["Sex"] == null ? "0" : Request.Form["Sex"].Trim();
            Email = this.Email1.Value.Trim();
            HomePage = this.HomePage1.Value.Trim();
            CompanyName = this.CompanyName1.Value.Trim();
            Add = this.Add1.Value.Trim();
            Receiver = this.Receiver1.Value.Trim();
            Postcode = this.Postcode1.Value.Trim();
            Phone = this.Phone1.Value.Trim();
            Mobile = this.Mobile1.Value.Trim();
            Fax = this.Fax1.Value.Trim();
        }
        private bool CheckData()
        {
            // Messages are gathered so that one alert lists every failed rule.
            System.Text.StringBuilder sbCheck = new System.Text.StringBuilder("");
            bool flag = false;//是否有错

            if (Question.IndexOf('&') != -1)
            {
                flag = true;
                sbCheck.Append("      密码提示问题不能为包含字符 & 。                               \\n");
            }
            if (!System.Text.RegularExpressions.Regex.IsMatch(Email, @"^$|^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$"))
            {
                flag = true;
                sbCheck.Append("      您的Email格式不对。                               \\n");
            }
            // Six digits with a non-zero first digit: "100080" passes, "012345" fails.
            if (!System.Text.RegularExpressions.Regex.IsMatch(Postcode, @"^$|^[1-9]\d{5}$"))
            {
                flag = true;
                sbCheck.Append("      邮政编码格式不对。                               \\n");
            }
            // An optional "+", a digit, then at least six digits or hyphens: "010-1234567" passes,
            // "12345" fails.
            if (!System.Text.RegularExpressions.Regex.IsMatch(Phone, @"^$|^\+?\d[-\d]{6,}$"))
            {
                flag = true;
                sbCheck.Append("      电话格式不对。                               \\n");
            }
            // Eleven digits starting with 1, e.g. "13800000000".
            if (!System.Text.RegularExpressions.Regex.IsMatch(Mobile, @"^$|^1[0-9]{10}$"))
            {
                flag = true;
                sbCheck.Append("      手机号格式不对。                               \\n");
            }
            if (!System.Text.RegularExpressions.Regex.IsMatch(Fax, @"^$|^\+?\d[-\d]{6,}$"))
            {
                flag = true;
                sbCheck.Append("      传真格式不对。                               \\n");
            }
            
            if (flag)
            {
                // The hidden field carries the error marker to the check in Regist_Click.
                HiddenCheckErr.Value = "Error";
                // Each "\\n" in the C# source becomes a backslash-n in the script, which the
                // browser turns into a line break in the alert.
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "Windows", "<script language=javascript> window.alert('由于以下的原因不能完善注册用户！\\n\\n" + sbCheck.ToString() + "');</script>");

            }

            // True means at least one rule failed, so callers test !CheckData().
            return flag;

        }
        private bool AddMember()
        {

            // GetValue must run first; CheckData and the parameters below read the fields it
            // fills.
            GetValue();
            if (!CheckData())
            {

                OleDbHelper.DAL OleClassDb = Bll1.DAL1;
                // OleDb binds parameters by position, so this array must follow the order of the @
                // names in the SQL, with UserName last for the WHERE clause.
                System.Data.OleDb.OleDbParameter[] InfoParaPeizhiDB = 
		{
			new System.Data.OleDb.OleDbParameter("@Question", Question),
			new System.Data.OleDb.OleDbParameter("@Answer",Answer),
			new System.Data.OleDb.OleDbParameter("@Sex",Sex),
			new System.Data.OleDb.OleDbParameter("@Email",Email),
			new System.Data.OleDb.OleDbParameter("@HomePage",HomePage),
			new System.Data.OleDb.OleDbParameter("@CompanyName",CompanyName),
			new System.Data.OleDb.OleDbParameter("@Add",Add),
			new System.Data.OleDb.OleDbParameter("@Receiver",Receiver),
			new System.Data.OleDb.OleDbParameter("@Postcode",Postcode),
			new System.Data.OleDb.OleDbParameter("@Phone",Phone),
			new System.Data.OleDb.OleDbParameter("@Mobile",Mobile),
            new System.Data.OleDb.OleDbParameter("@Fax",Fax),
            new System.Data.OleDb.OleDbParameter("@UserName",UserName)
	};
                // Add is bracketed because ADD is a reserved word in the SQL dialect.
                int AffectRow = OleClassDb.ExecuteNonQuery("update MemberUser set Question=@Question,Answer=@Answer,Sex=@Sex,Email=@Email,HomePage=@HomePage,CompanyName=@CompanyName,[Add]=@Add,Receiver=@Receiver,Postcode=@Postcode,Phone=@Phone,Mobile=@Mobile,Fax=@Fax where UserName=@UserName", InfoParaPeizhiDB);
                // Zero affected rows, for example when no row has this UserName, counts as a
                // failure.
                if (AffectRow > 0)
                {
                    return true;
                }
                else
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "add", "<script language=javascript> window.alert('完善注册失败！请检查是否含有非法字符。');</script>");
                    return false;
                }
            }
            else
            {
                return false;
            }

        }
    }
}
