/*
 * Shows a single member news item chosen by the id query parameter. Page_Load checks the login,
 * adds one to that item's hits count, and then DataToBind reads the title, content, author and
 * modify date into protected fields for the markup.
 */
using System;
namespace CmsApp20.MemberManage
{
    /// <summary>
    /// Member_NewsDetails 的摘要说明。
    /// </summary>
    public class Member_NewsDetails : System.Web.UI.Page
    {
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
                string strId;
                if (Request.QueryString["id"] == null)
                    strId = "";
                else
                    strId = Request.QueryString["id"];
                // A missing or empty id stops the page before any counting or binding.
                if (strId == "")
                {
                    return;
                }
                // The count goes up on every first (non-postback) load before the item is read, so
                // each reload is counted.
                Bll1.DAL1.ExecuteNonQuery("update Member_News set hits=hits+1 where id=@id", new System.Data.OleDb.OleDbParameter("@id", strId));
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
            string strId;
            if (Request.QueryString["id"] == null)
                strId = "";
            else
                strId = Request.QueryString["id"];
            // The id is read again from the query string because the page keeps no copy between
            // the two methods.
            if (strId == "")
            {
                return;
            }

            // Indexes follow the select list: 0 is the title, 1 the content, 2 the author and 3
            // ModyDate formatted as yyyy-MM-dd HH:mm.
            string[] drNews = Bll1.DAL1.ReadDataReaderStringArray("select title,content,Author,Format(ModyDate,'yyyy-MM-dd HH:mm') as ModyDate from Member_News where id=@id", 4, new System.Data.OleDb.OleDbParameter("@id", strId));
            strNewsTitle = drNews[0];
            strAuthor = drNews[2];
            strDate = drNews[3];
            strContent = drNews[1];
        }
        BLL1.BLL Bll1 = new BLL1.BLL();
        protected string strTitle;
        protected string strNewsTitle;
        protected string strUserName;
        protected string strAuthor;
        protected string strDate;
        protected string strContent;
        protected Top Top1;
        protected MemberLeft Left1;
    }
}
