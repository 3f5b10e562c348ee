/*
 * Lists visitor messages from QH_Message a page at a time, with a page-size choice, a reply/read
 * filter, checkbox bulk delete and a clear-by-filter button. Paging state lives in ViewState:
 * PageSize, PageIndex, RecordCount and PageCount, plus QWhere (the WHERE clause) and Select (the
 * filter index). Each handler reloads the int fields from ViewState because they reset on every
 * request. SetPageDisplay recounts the records and rebuilds the page list before ListBind fetches
 * the current page, so handlers call them in that order. Both delete paths go through
 * ChangePageCount, which adjusts the page index after rows disappear.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BLL1;
using CmsApp;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CmsApp.CmsBack
{
    public partial class MessageManage : System.Web.UI.Page
    {
        BLL Bll1 = new BLL();
        /// <summary>
        /// Valid only within the current request; values that must survive postbacks are mirrored
        /// in ViewState.
        /// </summary>
        private int PageSize;
        private int RecordCount;
        private int PageCount;
        private int CurrentPage;
        string strWhere = "";
        protected string strClmnID;
        protected string strBackUrl;
        protected string strPage;
        protected string strSel;


        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
            {
                return;
            }
            if (!this.IsPostBack)
            {
                this.ViewState["PageSize"] = PageSize = 20;
                this.ViewState["ClmnID"] = strClmnID = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
                this.ViewState["PageIndex"] = 0;
                // Without a column id nothing is counted or bound and the list stays empty.
                if (strClmnID == "")
                {
                    this.ViewState["PageCount"] = 1;
                    return;
                }

                CurrentPage = 0;
                string strPageIndex = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
                if (strPageIndex != "")
                {
                    // The Page query value lets a user who returns from another page land on the
                    // same page index.
                    this.ViewState["PageIndex"] = CurrentPage = int.Parse(strPageIndex);
                }

                DDLPageBind();

                string strWSelected = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];
                bool boFirst = false;
                // A Sel value other than 0 restores the filter by calling its handler directly,
                // and that handler counts and binds. Otherwise QWhere is unset and the null
                // ViewState value adds nothing to the SQL, so all messages are listed.
                if (strWSelected != "" && strWSelected != "0")
                {
                    this.DDLFps.SelectedIndex = int.Parse(strWSelected);
                    DDLFps_SelectedIndexChanged(new object(), new EventArgs());
                    boFirst = true;
                }

                if (boFirst == false)
                {
                    SetPageDisplay(CurrentPage);
                    ListBind();
                }

            }
        }

        private void DDLPageBind()
        {
            // The index order must match DDLPage_SelectedIndexChanged, which maps 0, 1 and 2 to
            // 20, 50 and 100.
            string[] strV = { "20条", "50条", "100条" };
            this.DDLPage.DataSource = strV;
            this.DDLPage.DataBind();
        }

        public void CheckboxslctallSV_CheckedChanged(Object sender, EventArgs e)
        {
            // Copies the select-all state onto the checkbox named "checkbox" in every repeater
            // row.
            CheckBox slctall = (CheckBox)sender;
            if (slctall.Checked == true)
            {
                foreach (RepeaterItem item in RepeaterNews.Items)
                {
                    HtmlInputCheckBox box1 = (HtmlInputCheckBox)item.FindControl("checkbox");
                    box1.Checked = true;
                }
            }
            else
            {
                foreach (RepeaterItem item in RepeaterNews.Items)
                {
                    HtmlInputCheckBox box1 = (HtmlInputCheckBox)item.FindControl("checkbox");
                    box1.Checked = false;
                }
            }
        }

        protected void ButtondeleteSV_Clicked(Object sender, EventArgs e)
        {
            int nDel = 0;
            int nCheckedCnt = 0;
            StringBuilder sbText = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();

            foreach (RepeaterItem item in RepeaterNews.Items)
            {
                HtmlInputCheckBox box1 = (HtmlInputCheckBox)item.FindControl("checkbox");
                if (box1.Checked)
                {
                    // Each row's hidden SelectedID holds its message id. Non-numeric values are
                    // skipped, so only integers reach the IN list.
                    string strFid = ((HtmlInputHidden)item.FindControl("SelectedID")).Value;
                    int nFid;
                    if (!int.TryParse(strFid, out nFid))
                    {
                        continue;
                    }
                    sbText.Append(",'" + strFid + "'");
                    sbValue.Append("," + nFid);
                    nCheckedCnt++;
                }
            }
            if (sbValue.Length > 0)
            {
                // Substring(1) drops the leading comma: ",12,15" becomes "12,15".
                nDel = this.Bll1.Delete("delete from QH_Message where id in(" + sbValue.ToString().Substring(1) + ")");
            }

            // The handler compares the deleted count with the number of ticked rows and shows the
            // first alert when they match and the second when they differ.
            if (nDel > 0)
            {
                // Recounts, adjusts the page index and rebinds after the delete.
                ChangePageCount(nDel);
                if (nCheckedCnt == nDel)
                {
                    this.ClientScript.RegisterStartupScript(this.GetType(), "dSuccess", "<script>alert('删除成功！\\n 并已修改静态页！'); </script>");
                }
                else
                {
                    this.ClientScript.RegisterStartupScript(this.GetType(), "dfailure", "<script>alert('重新修改内容静态页失败！'); </script>");
                }
            }
        }

        //计算记录数
        private int CalculateRecordNumber()
        {
            // The saved QWhere clause keeps the count in step with the filtered list.
            return Bll1.DAL1.ExecuteReader("select count(*) as co from QH_Message " + (string)this.ViewState["QWhere"]);

        }
        private ICollection CreateSource()
        {
            // The switch expressions map readok to display text and the Access code to a label,
            // with a null Access and '0' giving the same label. Rows are newest first by id.
            string strsQL = "select * ,switch(readok=True,'是',readok=False,'否') as readok,switch(IsNull(Access)=True,'不限',Access='0','不限',Access='1','普通会员',Access='2','高级会员',Access='3','管理员') as Access from QH_Message "
                + (string)this.ViewState["QWhere"] + " order by id desc";
            PageSize = (int)this.ViewState["PageSize"];

            // The start offset is CurrentPage times PageSize; for example, page index 2 with size
            // 20 starts at row 40.
            DataTable dt = Bll1.GetDataTablePage(CurrentPage * PageSize, PageSize, strsQL);
            if (dt == null)
            {
                return null;
            }
            // An empty page returns null, so the repeater renders no items.
            if (dt.Rows.Count == 0)
            {
                return null;
            }

            // AddDate1 holds the formatted date for display; rows with an empty AddDate leave it
            // empty.
            dt.Columns.Add("AddDate1");
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["AddDate"].ToString() != String.Empty)
                {
                    dr["AddDate1"] = ((DateTime)dr["AddDate"]).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            return dt.DefaultView;
        }

        public void ListBind()
        {
            this.RepeaterNews.DataSource = CreateSource();
            this.RepeaterNews.DataBind();
            //设置分页按钮
            this.lbnNextPage.Enabled = true;
            this.lbnPrevPage.Enabled = true;
            // Next is disabled on the last page and Prev on the first, so with a single page both
            // are disabled.
            if (CurrentPage == (PageCount - 1))
            {
                this.lbnNextPage.Enabled = false;
            }
            if (CurrentPage == 0)
            {
                this.lbnPrevPage.Enabled = false;
            }
            this.lblCurrentPage.Text = (CurrentPage + 1).ToString();

            string strid1, strid2, strid3, strMdl;
            strid1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
            strid2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
            strid3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
            strMdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            strClmnID = (string)this.ViewState["ClmnID"];
            // Carries the upper-level ids and Mdl into the markup's links, URL-encoded so the
            // values cannot break the query string.
            this.strBackUrl = "&id1=" + HttpUtility.UrlEncode(strid1) + "&id2=" + HttpUtility.UrlEncode(strid2) + "&id3=" + HttpUtility.UrlEncode(strid3) + "&Mdl=" + HttpUtility.UrlEncode(strMdl);
            this.strPage = this.CurrentPage.ToString();

            // Exposes the saved filter index to the markup so links can carry it back as Sel.
            this.strSel = this.ViewState["Select"] == null ? "" : (string)this.ViewState["Select"];
        }

        public void Page_OnClick(Object sender, CommandEventArgs e)
        {
            // Both values come back from ViewState because the fields start at 0 on each postback.
            this.CurrentPage = (int)this.ViewState["PageIndex"];
            this.PageCount = (int)this.ViewState["PageCount"];
            string cmdName = e.CommandName;
            switch (cmdName)
            {
                case "next":
                    // The bounds keep the index within 0 to PageCount-1, so clicking past either
                    // end does nothing.
                    if (CurrentPage < (PageCount - 1))
                    {
                        this.CurrentPage++;
                    }
                    break;
                case "prev":
                    if (CurrentPage > 0)
                    {
                        this.CurrentPage--;
                    }
                    break;
                default:
                    break;
            }
            // Keeps the page dropdown showing the page reached with Prev or Next.
            this.DropDownListPage.SelectedIndex = this.CurrentPage;
            this.ViewState["PageIndex"] = this.CurrentPage;
            this.ListBind();
        }

        protected void DropDownListPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The dropdown index equals the zero-based page because SetPageDisplay builds the list
            // in page order.
            this.CurrentPage = this.DropDownListPage.SelectedIndex;
            this.ViewState["PageIndex"] = this.CurrentPage;
            this.PageCount = (int)this.ViewState["PageCount"];
            this.ListBind();
        }

        private void ChangePageCount(int deletecount)
        {
            int nPage = (int)this.ViewState["PageIndex"];
            int nRecordCnt = (int)this.ViewState["RecordCount"];
            int nPageCnt = (int)this.ViewState["PageCount"];
            // Steps back one page only when the current page is the last one and not the first,
            // and the remaining records equal (PageCount-1) times the PageSize field.
            // SetPageDisplay also clamps the index to the new last page.
            if ((nPage + 1 == nPageCnt) && (nRecordCnt - deletecount == (nPageCnt - 1) * PageSize) && nPage > 0)//计算删除数发生翻页情况
            {
                this.ViewState["PageIndex"] = nPage - 1;
            }
            SetPageDisplay((int)this.ViewState["PageIndex"]);
            // Clears the select-all box because the rows it covered have changed.
            this.Checkbox1.Checked = false;
            ListBind();
            strClmnID = (string)this.ViewState["ClmnID"];
        }

        //设置DropDownList
        private void SetPageDisplay(int nPage)
        {
            this.PageSize = (int)this.ViewState["PageSize"];
            this.RecordCount = CalculateRecordNumber();//记录总数
            this.ViewState["RecordCount"] = this.RecordCount;
            this.lblRecordCount.Text = this.RecordCount.ToString();

            //计算页数
            if (this.RecordCount % this.PageSize == 0)
            {
                this.PageCount = this.RecordCount / this.PageSize;
            }
            else
            {
                this.PageCount = this.RecordCount / this.PageSize + 1;
            }
            // With zero records there is still one page, so index 0 stays valid and the label
            // shows 1.
            if (this.RecordCount == 0)//记录数为0
            {
                this.PageCount = 1;
            }
            this.lblPageCount.Text = this.PageCount.ToString();
            this.ViewState["PageCount"] = this.PageCount;

            //设置当前页
            this.CurrentPage = nPage < this.PageCount ? nPage : this.PageCount - 1;
            this.ViewState["PageIndex"] = this.CurrentPage;

            //设置DropDownList
            String[] arrayPage = new String[this.PageCount];
            // Fills indexes 0 to N-1 with labels for pages 1 to N.
            for (int i = 1; i <= this.PageCount; i++)
            {
                int j = i - 1;
                arrayPage[j] = "第" + i.ToString() + "页";
            }

            DropDownListPage.DataSource = arrayPage;
            DropDownListPage.DataBind();
            // With no records the selection is left at its default.
            if (RecordCount > 0)
            {
                this.DropDownListPage.SelectedIndex = CurrentPage;//默认选中当前页
            }

        }

        protected void DDLPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            int n = this.DDLPage.SelectedIndex;
            switch (n)
            {
                // An index outside 0 to 2 leaves the size unchanged. The handler always returns to
                // page 0 because a new size moves all page boundaries.
                case 0:
                    this.ViewState["PageSize"] = PageSize = 20;
                    break;
                case 1:
                    this.ViewState["PageSize"] = PageSize = 50;
                    break;
                case 2:
                    this.ViewState["PageSize"] = PageSize = 100;
                    break;
                default:
                    break;
            }
            SetPageDisplay(0);
            ListBind();
        }

        protected void DDLFps_SelectedIndexChanged(object sender, EventArgs e)
        {
            int n = this.DDLFps.SelectedIndex;
            switch (n)
            {
                // Index 0 matches no case, so strWhere stays empty and no filter is applied; the
                // field starts empty on each request.
                case 1:
                    strWhere = " ISNULL(Reply) or Reply='' ";
                    break;
                case 2:
                    strWhere = " Reply<>'' ";
                    break;
                case 3:
                    strWhere = " readok=False ";
                    break;
                case 4:
                    strWhere = " readok=true ";
                    break;
                default:
                    break;
            }

            // The saved clause is reused by the count query and the page query on later postbacks.
            strWhere = (strWhere == "") ? "" : " where " + strWhere;
            this.ViewState["QWhere"] = strWhere;//保存查询条件
            this.ViewState["Select"] = this.DDLFps.SelectedIndex.ToString();// 保存当前选择项

            // Keeps the current page index, but SetPageDisplay clamps it to the page count of the
            // filtered list.
            SetPageDisplay((int)this.ViewState["PageIndex"]);//重置当前页位置
            ListBind();
        }

        protected void BtnClr_Click(object sender, EventArgs e)
        {
            string strDel = "delete from QH_Message ";
            string strCondition = "";
            // Clears the messages that match the current filter, with the same conditions as
            // DDLFps_SelectedIndexChanged; index 0 deletes every message.
            switch (this.DDLFps.SelectedIndex)
            {
                case 0:
                    strCondition = "";
                    break;
                case 1:
                    strCondition = "where ISNULL(Reply) or Reply='' ";
                    break;
                case 2:
                    strCondition = "where Reply<>'' ";
                    break;
                case 3:
                    strCondition = "where readok=False ";
                    break;
                case 4:
                    strCondition = "where readok=true ";
                    break;
                default:
                    break;
            }
            // The deleted row count goes to ChangePageCount, which recounts and rebinds the list.
            ChangePageCount(Bll1.Delete(strDel + strCondition));
        }
    }
}
