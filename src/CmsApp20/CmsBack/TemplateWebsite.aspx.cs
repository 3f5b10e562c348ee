/*
 * Shows logged-in users the templates whose TemplateType is 2, four rows per request. On the first
 * load Page_Load counts the matching rows, works out the page count and reads a zero-based PageNo
 * from the query string. It then builds the pager HTML and binds the repeater, both of which read
 * CurrentPage, PageSize and PageCount. Postbacks skip this block, so nothing is rebound on them.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
namespace CmsApp20.CmsBack
{
    public class TemplateWebsite : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();

        public int PageSize;
        public int RecordCount;//记录数
        public int PageCount;//总页数
        public int CurrentPage;//当前页

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Repeater RB;
        protected HtmlGenericControl PagerNew;

        protected void Page_Load(object sender, EventArgs e)
        {
            // When the login check returns false, the method stops before any count, pager or
            // binding runs.
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
            {
                return;
            }
            PageSize = 4;
            if (IsPostBack == false)
            {
                CurrentPage = 0;
                ViewState["PageIndex"] = 0;
                RecordCount = CalculateRecord();
                // Rounds the page count up: 9 records give 9/4 = 2 remainder 1, so 3 pages; 8
                // records give 2 pages; 0 records give 0 pages.
                if (RecordCount % PageSize == 0)
                {
                    PageCount = RecordCount / PageSize;
                }
                else
                {
                    PageCount = RecordCount / PageSize + 1;
                }
                ViewState["PageCount"] = PageCount;
                string PageNo = Request.QueryString["PageNo"];
                if (PageNo != null && PageNo != "")
                {
                    // PageNo must be an integer string. For example, PageNo=2 makes CreateSource
                    // start at row 8.
                    CurrentPage = int.Parse(PageNo);
                    this.ViewState["PageIndex"] = CurrentPage;
                }
                dispalyPager();
                this.ListBind();
            }

        }

        public int CalculateRecord()
        {
            return Convert.ToInt32(Bll1.DAL1.ExecuteScalar("select count(*) as co from TemplateInfo where TemplateType in (2)"));
        }

        public void ListBind()
        {
            RB.DataSource = this.CreateSource();
            RB.DataBind();
        }


        private System.Collections.ICollection CreateSource()
        {
            // Row offset of the page, for example 2 * 4 = 8.
            int begin = CurrentPage * PageSize;

            // Maps the type code to a display label. Because the filter keeps only type 2, every
            // row gets the second label.
            string sqlWhere = "select *,switch(TemplateType=1,'免费',TemplateType=2,'收费') as TemplateType from TemplateInfo where TemplateType in (2)";

            DataSet ds = Bll1.DAL1.GetDataTablePage(begin, PageSize, sqlWhere);
            ds.Tables[0].Columns.Add(new System.Data.DataColumn("adddate1"));
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                // A database null prints as an empty string, so the DateTime cast runs only on
                // filled values. Those are written as year-month-day without leading zeros, and
                // empty dates get placeholder text.
                if (ds.Tables[0].Rows[i]["adddate"].ToString().Trim() != "")
                    ds.Tables[0].Rows[i]["adddate1"] = ((DateTime)ds.Tables[0].Rows[i]["adddate"]).ToString("yyyy-M-d");
                else
                    ds.Tables[0].Rows[i]["adddate1"] = "未输入日期";
            }
            return ds.Tables[0].DefaultView;
        }
        protected void RB_ItemDataBound(Object Sender, RepeaterItemEventArgs e)
        {
        }
        protected void RB_ItemCommand(Object Sender, RepeaterCommandEventArgs e)
        {

        }

        private void dispalyPager()
        {
            string pagerstr = "";
            // On the first page, "previous" is plain grey text rather than a link.
            if (CurrentPage == 0)
            {
                pagerstr = "<font color=\"#777777\">上一页</font>&nbsp;&nbsp;";
            }
            else
            {
                pagerstr = "<a href=\"TemplateWebsite.aspx?PageNo=" + (CurrentPage - 1).ToString() + "\">上一页</a>&nbsp;&nbsp; ";
            }
            // Links carry the zero-based index, while the label shows cu + 1.
            for (int cu = 0; cu < PageCount; cu++)
            {
                if (cu == CurrentPage)
                {
                    pagerstr = pagerstr + "[<font color=\"#cb1c22\"> " + (cu + 1).ToString() + "</font> ]&nbsp;";
                }
                else
                {
                    pagerstr = pagerstr + "[<a href=\"TemplateWebsite.aspx?PageNo=" + cu.ToString() + "\"> " + (cu + 1).ToString() + "</a> ]&nbsp;";
                }
            }
            // "Next" becomes plain text on the last page. It does the same when there are no
            // records, since 0 >= -1.
            if (CurrentPage >= (PageCount - 1))
            {
                pagerstr += "&nbsp;&nbsp;<font color=\"#777777\">下一页</font>";
            }
            else
            {
                pagerstr = pagerstr + "&nbsp;&nbsp;<a href=\"TemplateWebsite.aspx?PageNo=" + (CurrentPage + 1).ToString() + "\">下一页</a> ";
            }
            PagerNew.InnerHtml = pagerstr;
        }
    }
}
