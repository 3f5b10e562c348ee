/*
 * Lets a logged-in member post a message to the site. Page_Load checks the login and keeps the
 * name in ViewState. Button1_Click applies, in order, the on/off switch from QH_MsgSetMember, a
 * minimum interval between posts from the same IP, and the session captcha. It then strips the
 * configured characters from the title and content and inserts the message into QH_MessageMember.
 * When reminders are on and both site addresses are set, it also emails a notice; every outcome is
 * shown as a client alert.
 */
using System;
namespace CmsApp20.MemberManage
{
    /// <summary>
    /// Member_OnlineMessage 的摘要说明。
    /// </summary>
    public class Member_OnlineMessage : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        protected string strUserName;
        protected string strTitle;
        protected Top Top1;
        protected MemberLeft Left1;
        protected System.Web.UI.HtmlControls.HtmlForm form2;
        protected System.Web.UI.HtmlControls.HtmlInputText title;
        protected System.Web.UI.HtmlControls.HtmlTextArea Content;
        protected System.Web.UI.HtmlControls.HtmlInputText CheckCode;
        protected System.Web.UI.WebControls.Button Button1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                strUserName = MemberCommen.GetAndTestUserName();
                if (string.IsNullOrEmpty(strUserName))
                {
                    return;
                }
                if (!MemberCommen.TestUserNameRandomCode(Bll1.DAL1, strUserName))
                {
                    return;
                }
                ViewState["UserName"] = strUserName;
                DataToBind();
            }
        }
        private void DataToBind()
        {
            string[] dr = Bll1.DAL1.ReadDataReaderStringArray("select top 1 SiteTitle,SiteLogo,CompanyName,AuthorCode from QH_SiteInfo", 4);
            strTitle = dr[0];
            bool b = MemberCommen.IsAuthorized(dr[3]);
            if (!b)
            {
                strTitle += "-创都启航企业网站管理系统";
            }
            // The header control gets the logo and company name from the same QH_SiteInfo row.
            Top1.strLogoUrl = dr[1];
            Top1.strCompany = dr[2];
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            // Rebinds the title and header first, because these fields are not kept across
            // postbacks.
            DataToBind();
            // Columns by position: 0 MsgOpen, 1 RemindOpen, 2 rfTime in seconds, 3 RepChar; the
            // flags are compared as the strings "True" and "False".
            string[] dr = Bll1.DAL1.ReadDataReaderStringArray("select top 1 MsgOpen,RemindOpen,rfTime,RepChar from QH_MsgSetMember", 4);
            if (dr[0] == "False")
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "Close", "<script language=javascript> window.alert('留言功能已被关闭！');</script>");
                return;
            }

            string userIP = Bll1.GetClientIP();
            System.Data.OleDb.OleDbConnection ipConn = Bll1.DAL1.MyConn;
            ipConn.Open();
            System.Data.OleDb.OleDbCommand ipCommand = new System.Data.OleDb.OleDbCommand("select top 1 AddDate from QH_MessageMember where ip=@ip order by AddDate desc", ipConn);
            ipCommand.Parameters.Add("@ip", System.Data.OleDb.OleDbType.VarChar, 255).Value = userIP ?? "";
            // With no earlier message from this IP, ExecuteScalar returns null and
            // Convert.ToDateTime gives DateTime.MinValue, so the interval check passes.
            DateTime d = Convert.ToDateTime(ipCommand.ExecuteScalar());
            ipConn.Close();
            //d.AddSeconds（）就是返回此参数s秒后的时间
            DateTime dd = d.AddSeconds(double.Parse(dr[2]));
            // Example: last post at 10:00:00 with rfTime 60 gives 10:01:00; a post at 10:00:30 is
            // refused, while one at 10:01:00 or later goes through.
            if (dd.CompareTo(DateTime.Now) > 0)//大于就返回1 要留
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "TooBusy", "<script language=javascript> window.alert('留言间隔小于设定值，请间隔一定时间再留言！');</script>");
                return;
            }
            //检查验证码
            if (Session["code"] == null)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "checkcodeexpired", "<script language=javascript> window.alert('验证码已失效，请刷新验证码重新获得！');</script>");
                return;
            }
            // The captcha comparison ignores case and surrounding spaces on both sides.
            if (!Session["code"].ToString().ToLower().Trim().Equals(CheckCode.Value.ToLower().Trim()))
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "checkcode", "<script language=javascript> window.alert('验证码不正确！');</script>");
                return;
            }
            strUserName = (string)ViewState["UserName"];
            // AddDate goes into the SQL text as the formatted server time; the other four values
            // are parameters added below in placeholder order.
            string strInsert = "insert into QH_MessageMember(Name,title,Info,ip,AddDate) values(@Name ,@title,@Info,@ip,'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' )";
            // RepChar becomes a regex character class with "|" removed: "a|b|c" gives "[abc]", so
            // every a, b or c is deleted from the title and content. A null or empty setting gives
            // "[]" and no filter is applied.
            string filter = "[" + (dr[3] ?? "").Replace("|", "") + "]";
            string title1 = title.Value.Trim();
            string Info1 = Content.Value.Trim();
            if (filter != "[]")
            {
                title1 = System.Text.RegularExpressions.Regex.Replace(title1, filter, "");
                Info1 = System.Text.RegularExpressions.Regex.Replace(Info1, filter, "");
            }

            int IsInsertSuccess = Bll1.DAL1.ExecuteNonQuery(strInsert,
            new System.Data.OleDb.OleDbParameter("@Name", strUserName),
            new System.Data.OleDb.OleDbParameter("@title", title1),
            new System.Data.OleDb.OleDbParameter("@Info", Info1),
            new System.Data.OleDb.OleDbParameter("@ip", userIP ?? "")
            );
            // Success means exactly one inserted row.
            if (IsInsertSuccess == 1)
            {
                if (dr[1] == "True")
                {
                    string[] drSiteInfo = Bll1.DAL1.ReadDataReaderStringArray("select top 1 toEmail,fromEmail,fromSMTP,fromPsw from QH_SiteInfo", 4);
                    // Mail is sent only when both address columns are non-empty; the stored mail
                    // password goes through Bll1.DecodePassword before use.
                    if (drSiteInfo[0].Trim() != "" && drSiteInfo[1].Trim() != "")
                    {
                        // The body carries the member name and the filtered title, not the message
                        // text.
                        string strBody = "姓名：" + strUserName + "&nbsp;&nbsp;   <br> 留言标题：" + title1 + "&nbsp;&nbsp;  ";
                        BLL1.BLL.Send(drSiteInfo[0], drSiteInfo[1], "新的会员留言", strBody, drSiteInfo[1], Bll1.DecodePassword(drSiteInfo[3]), drSiteInfo[2]);
                    }
                }
                // Confirms success and then navigates to Member_Message.aspx.
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "OK", "<script language=javascript> window.alert('留言成功！');location='Member_Message.aspx';</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "Fail", "<script language=javascript> window.alert('留言失败！');</script>");
            }
        }
    }
}
