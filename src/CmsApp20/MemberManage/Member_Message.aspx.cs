/*
 * Lists the current member's messages twelve per page, newest first, with a column telling whether
 * each has a reply. The first GET checks the member, stores the name in ViewState and reads an
 * optional zero-based ?Page= index. SetPageDisplay then counts the rows, clamps the page and fills
 * the page drop-down before ListBind binds one page. Postbacks from the prev/next links or the
 * drop-down restore PageIndex and PageCount from ViewState and rebind. PageSize is set on every
 * request because the field is not kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Collections;
using System.Data;

namespace CmsApp20.MemberManage
{
    public partial class Member_Message : System.Web.UI.Page
    {
        private BLL1.BLL Bll1 = new BLL1.BLL();

        protected string strUserName;
        protected string strTitle;

        private int PageSize;
        private int RecordCount;
        private int PageCount;
        private int CurrentPage;

        protected void Page_Load(object sender, EventArgs e)
        {
            //分页共用变量
            PageSize = 12;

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
                // This title is replaced when ListBind reloads the site info.
                strTitle = Convert.ToString(Bll1.DAL1.ExecuteScalar("select top 1 SiteTitle from QH_SiteInfo"));

                //隐藏的输入框保存页索引
                ViewState["PageIndex"] = 0;
                CurrentPage = 0;
                string strPage = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
                int nParsedPage;
                // A negative or non-numeric Page value is ignored and the page stays 0. A value
                // beyond the last page is clamped by SetPageDisplay.
                if (strPage != "" && int.TryParse(strPage, out nParsedPage) && nParsedPage >= 0)
                {
                    ViewState["PageIndex"] = CurrentPage = nParsedPage;
                }

                SetPageDisplay(CurrentPage);
                ListBind();
            }
        }

        private int CalculateRecordNumber()
        {
            // Counts only messages whose Name matches the stored user name, with quotes doubled. A
            // missing name counts rows with an empty Name.
            return Bll1.DAL1.ExecuteReader("select count(*) as co from QH_MessageMember where Name='" + ((string)ViewState["UserName"] ?? "").Replace("'", "''") + "'");
        }

        private System.Collections.ICollection CreateSource()
        {
            // Reply1 holds one of two fixed labels, chosen by whether Reply is null.
            string strSQL = "select * ,iif(IsNull(Reply)=True,'否','是') as Reply1 from QH_MessageMember where Name='" + ((string)ViewState["UserName"] ?? "").Replace("'", "''") + "' order by id desc";
            DataTable dtSource = Bll1.GetDataTablePage(CurrentPage * PageSize, PageSize, strSQL);
            if (dtSource == null)
            {
                return null;
            }
            if (dtSource.Rows.Count == 0)
            {
                return null;
            }
            // AddDate1 is a text column holding AddDate formatted as yyyy-MM-dd HH:mm:ss. Rows
            // with an empty AddDate leave it null.
            dtSource.Columns.Add("AddDate1");
            foreach (DataRow dRow in dtSource.Rows)
            {
                if (dRow["AddDate"].ToString() != string.Empty)
                {
                    dRow["AddDate1"] = ((DateTime)dRow["AddDate"]).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            return dtSource.DefaultView;
        }

        public void ListBind()
        {
            RepeaterNews.DataSource = CreateSource();
            RepeaterNews.DataBind();

            lbnNextPage.Enabled = true;
            lbnPrevPage.Enabled = true;

            // On the last page "next" is disabled and on page 0 "prev" is disabled. A single page
            // disables both.
            if (CurrentPage == PageCount - 1)
            {
                lbnNextPage.Enabled = false;
            }
            if (CurrentPage == 0)
            {
                lbnPrevPage.Enabled = false;
            }
            lblCurrentPage.Text = (CurrentPage + 1).ToString();

            // The site info is reloaded on each bind because the strTitle field starts empty on
            // every postback.
            string[] Ary1 = Bll1.DAL1.ReadDataReaderStringArray("select top 1 SiteTitle,SiteLogo,CompanyName,AuthorCode from QH_SiteInfo", 4);
            strTitle = Ary1[0];
            if (!MemberCommen.IsAuthorized(Ary1[3]))
            {
                strTitle += "-创都启航企业网站管理系统";
            }
            Top1.strLogoUrl = Ary1[1];
            Top1.strCompany = Ary1[2];
        }

        public void Page_OnClick(Object sender, CommandEventArgs e)
        {
            // Both values come from ViewState, written by SetPageDisplay on the first GET.
            CurrentPage = (int)ViewState["PageIndex"];
            PageCount = (int)ViewState["PageCount"];

            string cmdName = e.CommandName;
            switch (cmdName)
            {
                case "next":
                    if (CurrentPage < PageCount - 1)
                        CurrentPage++;
                    break;

                case "prev":
                    if (CurrentPage > 0)
                        CurrentPage--;
                    break;
            }
            DropDownListPage.SelectedIndex = CurrentPage;
            ViewState["PageIndex"] = CurrentPage;
            ListBind();
        }

        protected void DropDownListPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            CurrentPage = DropDownListPage.SelectedIndex;
            ViewState["PageIndex"] = CurrentPage;
            PageCount = (int)ViewState["PageCount"];
            ListBind();
        }

        private void SetPageDisplay(int nPage)
        {
            RecordCount = CalculateRecordNumber();
            ViewState["RecordCount"] = RecordCount;
            lblRecordCount.Text = RecordCount.ToString();

            if (RecordCount % PageSize == 0)
            {
                PageCount = (RecordCount / PageSize);
            }
            else
            {
                PageCount = (RecordCount / PageSize) + 1;
            }

            if (RecordCount == 0)
            {
                PageCount = 1;
            }
            lblPageCount.Text = PageCount.ToString();
            ViewState["PageCount"] = PageCount;

            // The requested page is clamped to the last page. Page=5 with 3 pages gives index 2.
            CurrentPage = nPage < PageCount ? nPage : PageCount - 1;

            ViewState["PageIndex"] = CurrentPage;

            string[] StrPageList = new string[PageCount];

            for (int i = 1; i <= PageCount; i++)
            {
                int nPage1 = i - 1;
                StrPageList[nPage1] = "第" + i.ToString() + "页";
            }

            DropDownListPage.DataSource = StrPageList;
            DropDownListPage.DataBind();
            // The selected index is set only when there are records. With no records the single
            // entry is already index 0.
            if (RecordCount > 0)
            {
                DropDownListPage.SelectedIndex = CurrentPage;
            }
        }
    }
}
