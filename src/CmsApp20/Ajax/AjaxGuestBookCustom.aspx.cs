/*
 * Accepts a message from the custom guest-book form, posted by a client-side script, and answers
 * with a plain status text. The flow matches AjaxGuestBook but uses the QH_MsgSetCustom settings
 * and the QH_MessageCustom table, and it also stores Bak1, Bak2 and source. It checks the open
 * switch and refuses posts from an IP still inside the configured interval. It then inserts the
 * row and, when reminders are enabled and both mail addresses are set, mails a notice through the
 * SMTP settings in QH_SiteInfo.
 */
using System;
using System.Text;
using System.Data.OleDb;
/// <summary>
/// 功能描述：AJAX方式（客户端回调）提交客户留言。
/// 调 用 者：自定义留言页
/// </summary>

namespace CmsApp20.Ajax
{
    public partial class AjaxGuestBookCustom : System.Web.UI.Page
    {
        private BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Values come back as strings by position: MsgOpen, then RemindOpen, then rfTime in
            // seconds.
            string[] sys1 = Bll1.DAL1.ReadDataReaderStringArray("select top 1 MsgOpen,RemindOpen,rfTime from QH_MsgSetCustom", 3);
            if (sys1[0] == "False")
            {
                Response.Write("留言功能已被关闭！");
                return;
            }

            string strIP = Bll1.GetClientIP();
            // If ExecuteScalar yields null for an IP with no earlier message, Convert.ToDateTime
            // returns DateTime.MinValue, so the release time is long past and the post is allowed.
            DateTime tmPrevTime = Convert.ToDateTime(Bll1.DAL1.ExecuteScalar("select top 1 AddDate from QH_MessageCustom where ip=@ip order by AddDate desc", new OleDbParameter[] { new OleDbParameter("@ip", strIP) }));
            // For example, a last post at 09:00:00 with rfTime "30" gives a release time of
            // 09:00:30, and any post before then is refused.
            DateTime tmReleaseTime = tmPrevTime.AddSeconds(double.Parse(sys1[2]));
            if (tmReleaseTime.CompareTo(DateTime.Now) > 0)
            {
                Response.Write("留言间隔小于设定值，请间隔一定时间再留言！");
                return;
            }
            int num = 0;
            string UserName = Request.Form["UserName"] == null ? "" : Request.Form["UserName"];
            string tel = Request.Form["tel"] == null ? "" : Request.Form["tel"];
            string Mbl = Request.Form["Mbl"] == null ? "" : Request.Form["Mbl"];
            string email = Request.Form["email"] == null ? "" : Request.Form["email"];
            string addr = Request.Form["addr"] == null ? "" : Request.Form["addr"];
            string title = Request.Form["title"] == null ? "" : Request.Form["title"];
            string Bak1 = Request.Form["Bak1"] == null ? "" : Request.Form["Bak1"];
            string Bak2 = Request.Form["Bak2"] == null ? "" : Request.Form["Bak2"];
            string content = Request.Form["content"] == null ? "" : Request.Form["content"];
            string source = Request.Form["source"] == null ? "" : Request.Form["source"];
            try
            {
                // Parameters bind by position, so @source must stay last in the array, because its
                // placeholder comes after the inline AddDate literal.
                num = Bll1.DAL1.ExecuteNonQuery(
                    "insert into QH_MessageCustom(Name,Tel1,mobile,Email,Contact,title,Bak1,Bak2,Info,ip,AddDate,source) values(@Name ,@Tel1 ,@mobile ,@Email ,@Contact ,@title,@Bak1,@Bak2,@Info,@ip,'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',@source )",

                    new OleDbParameter[] { 
                            new OleDbParameter("@Name", UserName),
                            new OleDbParameter("@Tel1", tel),
                            new OleDbParameter("@mobile", Mbl),
                            new OleDbParameter("@Email", email),
                            new OleDbParameter("@Contact", addr),
                            new OleDbParameter("@title", title),
                            new OleDbParameter("@Bak1", Bak1),
                            new OleDbParameter("@Bak2", Bak2),
                            new OleDbParameter("@Info", content),
                            new OleDbParameter("@ip", strIP),
                            new OleDbParameter("@source", source) });
            }
            catch (Exception ex)
            {
                SystemError.CreateErrorLog("添加客户留言错误： " + ex.ToString());
            }
            if (num > 0)
            {
                if (sys1[1] == "True")
                {
                    string[] sys2 = Bll1.DAL1.ReadDataReaderStringArray("select top 1 toEmail,fromEmail,fromSMTP,fromPsw from QH_SiteInfo", 4);
                    // Mail goes out only when both the recipient and the sender address are
                    // non-blank; sys2[3] holds the stored password, which is decoded before use,
                    // and sys2[2] holds the SMTP host.
                    if (sys2[0].Trim() != "" && sys2[1].Trim() != "")
                    {
                        StringBuilder sbStr = new StringBuilder("");
                        sbStr.Append("姓名：" + UserName);
                        sbStr.Append("&nbsp;&nbsp;   <br> 留言标题：" + title);
                        sbStr.Append("&nbsp;&nbsp;   <br> 手机：" + Mbl);
                        sbStr.Append("<br>域名：" + this.Request.Url.Host);
                        BLL1.BLL.Send(sys2[0], sys2[1], "新的留言", sbStr.ToString(), sys2[1], Bll1.DecodePassword(sys2[3]), sys2[2]);
                    }
                }
                Response.Write("留言成功，我们会及时与您联系。");
            }
            else
                Response.Write("留言失败！" + Server.HtmlEncode(Request.QueryString["s"]));
        }
    }
}
