/*
 * Shows one message from the logged-in member. After the login checks it takes a numeric id from
 * the query string and loads the site title. It then reads Name, title, Info and Reply from
 * QH_MessageMember into protected fields for the page to render.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Text.RegularExpressions;

namespace CmsApp20.MemberManage
{
    public partial class Member_LookMessage : System.Web.UI.Page
    {
        private BLL1.BLL Bll1 = new BLL1.BLL();

        protected string strUserName;
        protected string strTitle;
        protected string strName;
        protected string strTitle1;
        protected string strInfo;
        protected string strReply;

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

                string strID = Request.QueryString["id"];
                if (string.IsNullOrEmpty(strID))
                {
                    return;
                }
                // Only digits pass this check, and the id is then joined straight into the query.
                if (!Regex.IsMatch(strID, @"^\d+$"))
                {
                    return;
                }
                string[] str = Bll1.DAL1.ReadDataReaderStringArray("select top 1 SiteTitle,SiteLogo,CompanyName,AuthorCode from QH_SiteInfo", 4);
                strTitle = str[0];
                if (!MemberCommen.IsAuthorized(str[3]))
                {
                    strTitle += "-创都启航企业网站管理系统";
                }
                // The Name filter limits the lookup to messages stored under the current member's
                // name, with quotes doubled.
                string[] strSQLResult = Bll1.DAL1.ReadDataReaderStringArray("select Name,title,Info,Reply from QH_MessageMember where id=" + strID + " and Name='" + strUserName.Replace("'", "''") + "'", 4);
                strName = strSQLResult[0];
                strTitle1 = strSQLResult[1];
                strInfo = strSQLResult[2];
                strReply = strSQLResult[3];
            }
        }
    }
}
