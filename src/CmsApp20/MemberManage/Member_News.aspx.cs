/*
 * Shows the member news list. After MemberCommen accepts the name and its random code, it builds
 * the page title from QH_SiteInfo, appending a fixed suffix when IsAuthorized rejects the stored
 * code. It then binds the 16 Member_News rows with the highest id to the rp_news repeater, with
 * AddDate formatted as yyyy-MM-dd by the query.
 */
using System;
namespace CmsApp20.MemberManage
{
    /// <summary>
    /// Member_News 的摘要说明。
    /// </summary>
    public class Member_News : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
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
                string[] dr = Bll1.DAL1.ReadDataReaderStringArray("select top 1 SiteTitle,SiteLogo,CompanyName,AuthorCode from QH_SiteInfo", 4);
                strTitle = dr[0];
                bool b = MemberCommen.IsAuthorized(dr[3]);
                if (!b)
                {
                    strTitle += "-创都启航企业网站管理系统";
                }
                // Format runs inside the SQL, so the repeater receives AddDate as text rather than
                // as a date.
                Bll1.DAL1.ReadDataReader("select top 16 id ,title,Format(AddDate,'yyyy-MM-dd') as AddDate from Member_News order by id desc", rp_news, "");
            }
        }

        BLL1.BLL Bll1 = new BLL1.BLL();
        protected string strUserName;
        protected string strTitle;
        protected Top Top1;
        protected MemberLeft Left1;
        protected System.Web.UI.WebControls.Repeater rp_news;
    }
}
