/*
 * Code-behind for the member sign-up page. On first load it reads the MemberOption row, stops with
 * an alert if sign-up is off, and keeps that row in ViewState for later postbacks. A registration
 * postback runs these checks in order: the session image code, the anti-bot code, the banned-name
 * list, and the per-IP time limit. It then checks that the name is free and lets AddMember
 * validate and insert the user. After a successful insert it writes a capped log entry, sets a
 * cookie and sends the browser to RegistrationAll.aspx. The shared UserName/Password fields are
 * filled by isName and GetValue before they are read.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using BLL1;
using System.Text;
using System.Data.OleDb;
using System.Text.RegularExpressions;

namespace CmsApp20.MemberManage
{
    public class Member_Registration : System.Web.UI.Page
    {
        /// <summary>
        /// Single business-layer instance; every query on this page goes through its DAL1 member.
        /// </summary>
        private BLL1.BLL Bll1 = new BLL1.BLL();
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText UserName1;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword Password1;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword PwdConfirm1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CheckCode;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PreventCodeIn;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PreventCode;
        protected global::System.Web.UI.WebControls.Button Regist;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HiddenCheckErr;

        /// <summary>
        /// Read by the markup; these are plain fields, so each request must fill them again through
        /// DataToBind.
        /// </summary>
        protected string strTitle;
        protected string strLogoUrl;
        protected string strCompany;
        /// <summary>
        /// Set by isName and again by GetValue; both trim the raw input, so later comparisons with
        /// "" see trimmed text.
        /// </summary>
        private string UserName = null;
        private string Password = null;
        private string PwdConfirm = null;

        /// <summary>
        /// Filled only in Regist_Click, just before the interval query; AddMember relies on that
        /// order when it stores LoginIP.
        /// </summary>
        private string strIP;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Columns by index: 0 RegistOpen, 1 BanRegist, 2 rfTime (minutes between sign-ups
                // from one IP), 3 PreventCode, 4 BuyOpen.
                string[] arrMemberOption = Bll1.DAL1.ReadDataReaderStringArray("select top 1 RegistOpen,BanRegist,rfTime,PreventCode,BuyOpen from MemberOption",5);
                // A null in the last column is treated as sign-up not being set up, so the user is
                // alerted and sent back.
                if (arrMemberOption[4] == null)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "Close", "<script language=javascript> window.alert('注册功能未开启！');history.back();</script>");
                    return;
                }
                if (arrMemberOption[0] == "False")
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "Close", "<script language=javascript> window.alert('注册功能已被关闭！');history.back();</script>");
                    return;
                }
                // Postback handlers cast this back to string[], so it must be stored here before
                // any Regist click can work.
                this.ViewState["MemberOption"] = arrMemberOption;
                DataToBind();
            }
        }

        /// <summary>
        /// Runs on first load and on every Regist exit path, because strTitle, strLogoUrl and
        /// strCompany are not kept between requests.
        /// </summary>
        private void DataToBind()
        {
            string[] arrSiteInfo = Bll1.DAL1.ReadDataReaderStringArray("select top 1 SiteTitle,SiteLogo,CompanyName,AuthorCode from QH_SiteInfo", 4);
            strTitle = arrSiteInfo[0];
            // When IsAuthorized rejects the stored AuthorCode, a fixed suffix is added to the page
            // title.
            if (!MemberManage.MemberCommen.IsAuthorized(arrSiteInfo[3]))
            {
                strTitle += "-云帆企业网站管理系统";
            }
            strLogoUrl = arrSiteInfo[1];
            strCompany = arrSiteInfo[2];
            // Shows the anti-bot code that the user must type back into PreventCodeIn.
            PreventCode.InnerText = ((string[])ViewState["MemberOption"])[3];
        }

        protected void CheckName_Click(object sender, EventArgs e)
        {
            // isName returns 1 for an empty name, so an empty box also lands in the count > 0
            // branch and is told apart below.
            int count = isName();

            if (count > 0)
            {
                if (UserName1.Value == "")
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "nameEm", "<script language=javascript> window.alert('会员名不能为空！');</script>");
                    return;
                }
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "yes", "<script>alert('会员名已经存在！')</script>");
            }
            else
            {
                // Allows word characters (letters, digits, underscore) plus the CJK range
                // 4E00–9FA5; one space or symbol fails the whole name.
                if (!Regex.IsMatch(UserName1.Value.Trim(), @"^[\w\u4e00-\u9fa5]+$"))
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "nameErr", "<script>alert('您的用户名必须为字母，数字或汉字。')</script>");
                    return;
                }

                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "no", "<script>alert('可以注册')</script>");
            }
        }

        protected void Regist_Click(object sender, EventArgs e)
        {
            // A missing session code is reported as an expired code before any comparison is made.
            if (Session["code"] == null)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "checkcodeexpired", "<script language=javascript> window.alert('验证码已失效，请刷新验证码重新获得！');</script>");
                DataToBind();
                return;
            }
            // Comparison ignores case and surrounding spaces, so "aB3x " matches a stored "AB3X".
            if (!Session["code"].ToString().ToLower().Trim().Equals(CheckCode.Value.ToLower().Trim()))
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "checkcode", "<script language=javascript> window.alert('验证码不正确！');</script>");
                DataToBind();
                return;
            }
            string[] MemberOption = (string[])ViewState["MemberOption"];
            if (!MemberOption[3].Trim().Equals(PreventCodeIn.Value.Trim()))
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "RndErr", "<script language=javascript> window.alert('防注册机随机码不正确！');</script>");
                DataToBind();
                return;
            }
            // Wrapping the list and the name in commas matches whole entries only. For example,
            // with the list "admin,root", the name "adm" gives ",adm,", which is not found, while
            // "root" gives ",root,", which is.
            if (("," + MemberOption[1] + ",").Contains("," + UserName1.Value.Trim() + ","))
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "NameBan", "<script language=javascript> window.alert('此用户名已被禁止注册！');</script>");
                DataToBind();
                return;
            }
            strIP = Bll1.GetClientIP();

            // Newest registration date from this client IP; no earlier row yields null and skips
            // the interval check.
            object TimeObj = Bll1.DAL1.ExecuteScalar("select top 1 RegDate from MemberUser where LoginIP='" + SqlText(strIP) + "' order by RegDate desc");
            if (TimeObj != null && !(TimeObj is DBNull))
            {
                DateTime dateNewRegist = Convert.ToDateTime(TimeObj);
                // Example: last sign-up at 10:00 with rfTime 30 gives 10:30, so a try at 10:20 is
                // refused and one at 10:31 passes. rfTime must parse as a number, or Double.Parse
                // throws.
                DateTime dateReRegist = dateNewRegist.AddMinutes(Double.Parse(MemberOption[2]));

                if (dateReRegist.CompareTo(DateTime.Now) > 0)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "TooBusy", "<script language=javascript> window.alert('注册时间间隔小于设定值，请间隔一定时间再注册！');</script>");
                    DataToBind();
                    return;
                }
            }

            // The name is checked again here because CheckName_Click is optional and the name may
            // have been taken since.
            int count = isName();

            if (count <= 0)
            {
                if (AddMember())
                {
                    // The log is held to 10000 rows; once full, the oldest entry is overwritten in
                    // place instead of a new row being added.
                    int intMebRegistLog = Convert.ToInt32(Bll1.DAL1.ExecuteScalar("select count(*) from MebRegistLog "));
                    OleDbParameter[] MebRegistLogParam =
                    {
                         new OleDbParameter("@Name", UserName),
                         new OleDbParameter("@RegistDate", DateTime.Now.ToString("yyyy-M-d HH:mm:ss"))
                      };

                    if (intMebRegistLog < 10000)
                    {
                        Bll1.DAL1.ExecuteNonQuery("insert into MebRegistLog (Name,RegistDate) values(@Name,@RegistDate)", MebRegistLogParam);
                    }
                    else
                    {
                        string Dates = Convert.ToString(Bll1.DAL1.ExecuteScalar("select top 1 RegistDate from MebRegistLog order by RegistDate asc"));
                        // The oldest date is read back as text and placed between # marks, the
                        // date literal syntax of the OLE DB provider in use. Every row whose
                        // RegistDate equals that value is overwritten.
                        Bll1.DAL1.ExecuteNonQuery("UPDATE MebRegistLog set Name=@Name,RegistDate=@RegistDate where RegistDate=#" + Dates + "#", MebRegistLogParam);
                    }

                    // PID is passed on to the next page URL-encoded, and then escaped again for
                    // the JavaScript string it sits in.
                    string type = Request.QueryString["PID"] == null ? "" : Request.QueryString["PID"];
                    if (type != "")
                    {
                        Response.Write("<script>alert('" + "注册成功！单击确定完善注册信息" + "');" + "location='" + "RegistrationAll.aspx?PID=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(type)) + "';</script>");
                    }
                    else
                    {
                        Response.Write("<script>alert('" + "注册成功！单击确定完善注册信息" + "');" + "location='" + "RegistrationAll.aspx';</script>");
                    }

                    HttpCookie CmsUserName = new HttpCookie("CmsUserNameRegist");
                    // The cookie holds the URL-encoded name and is HttpOnly, so page scripts
                    // cannot read it.
                    CmsUserName.Value = HttpUtility.UrlEncode(UserName);
                    CmsUserName.HttpOnly = true;
                    Response.Cookies.Add(CmsUserName);
                }
                else
                    if (HiddenCheckErr.Value != "Error")
                    {
                        HiddenCheckErr.Value = "";
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "add", "<script language=javascript> window.alert('注册失败！请检查是否有非法字符。');</script>");
                    }
            }
            else
            {
                // isName gives 1 both for a taken name and for an empty one, so the two messages
                // are chosen by looking at UserName.
                if (UserName != "")
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "nameEx", "<script language=javascript> window.alert('会员名已经存在！');</script>");
                }
                if (UserName == "")
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "nameEm", "<script language=javascript> window.alert('会员名不能为空！');</script>");
                }
            }
            DataToBind();
        }

        private void GetValue()
        {
            UserName = (UserName1.Value).Trim();
            Password = (Password1.Value).Trim();
            PwdConfirm = (PwdConfirm1.Value).Trim();
        }

        /// <summary>
        /// Returns true when at least one rule fails, so callers go ahead only on false. All
        /// failures are gathered into one alert, one line each, joined by an escaped \n inside the
        /// JavaScript string.
        /// </summary>
        private bool CheckData()
        {
            StringBuilder ErrMsg = new System.Text.StringBuilder("");
            bool ErrorCode = false;
            // Counted with BLL.GetStringLength, not string.Length, and the result must fall within
            // 4..30.
            int LenNameUsername = BLL1.BLL.GetStringLength(UserName);

            //验证用户名
            if (this.UserName == "")
            {
                ErrorCode = true;
                ErrMsg.Append("      " + "请输入用户名(至少4个字母或2个汉字)。" + "                               \\n");
            }
            else if (LenNameUsername < 4 || LenNameUsername > 30)
            {
                ErrorCode = true;
                ErrMsg.Append("      " + "您的用户名必须至少4个字母或2个汉字。                               \\n");
            }
            else if (!Regex.IsMatch(UserName, @"^[\w\u4e00-\u9fa5]+$"))
            {
                ErrorCode = true;
                ErrMsg.Append("      " + "您的用户名必须为字母，数字或汉字。                               \\n");
            }

            //验证密码
            if (Password == "")
            {
                ErrorCode = true;
                ErrMsg.Append("      " + "请输入密码(不能大于30小于6)。                               \\n");
            }
            else if (!Regex.IsMatch(this.Password, @"^[\w]{6,30}$"))
            {
                ErrorCode = true;
                ErrMsg.Append("      " + "密码不合格式，必须由字母、数字或者下划线构成，长度6至30位。                             \\n");
            }
            //验证确认密码
            if (Password != PwdConfirm)
            {
                ErrorCode = true;
                ErrMsg.Append("      " + "确认密码和密码不一致。                               \\n");
            }
            if (ErrorCode)
            {
                HiddenCheckErr.Value = "Error";
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "Windows", "<script language=javascript> window.alert('由于以下的原因不能注册用户！\\n\\n" + ErrMsg.ToString() + "');</script>");
            }
            return ErrorCode;
        }

        /// <summary>
        /// Returns the number of MemberUser rows with this exact name, or 1 when the trimmed name
        /// is empty.
        /// </summary>
        protected int isName()
        {
            UserName = UserName1.Value.Trim();
            int count;
            if (UserName != "")
            {
                count = Convert.ToInt32(Bll1.DAL1.ExecuteScalar("select count(*) from MemberUser where UserName='" + SqlText(UserName) + "'"));
            }
            else
            {
                count = 1;
            }

            return count;
        }

        private bool AddMember()
        {
            // GetValue must run before CheckData, because CheckData reads the UserName, Password
            // and PwdConfirm fields.
            GetValue();
            if (!CheckData())
            {
                OleDbParameter[] Param ={ 
                                            new OleDbParameter("@UserName",UserName),
                                            new OleDbParameter("@Password",System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(Password, "MD5"))
                                       };
                // UserName and Password go in as OleDb parameters. The date and IP are built into
                // the SQL text, with the IP passed through SqlText.
                int i = Bll1.DAL1.ExecuteNonQuery("insert into MemberUser([UserName], [Password],RegDate,LoginIP) values(@UserName,@Password,'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','" + SqlText(strIP) + "')", Param);
                if (i > 0)
                {
                    return true;
                }
                else
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "add1", "<script language=javascript> window.alert('注册失败！请检查是否含有非法字符。');</script>");
                    return false;
                }
            }
            // Reached when CheckData found errors; that alert is already registered.
            return false;
        }

        private static string SqlText(string value)
        {
            // Doubles each single quote for SQL string literals, e.g. O'Neil becomes O''Neil; null
            // is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
