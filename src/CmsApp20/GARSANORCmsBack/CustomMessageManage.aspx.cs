/*
 * Lists visitor messages from the QH_MessageCustom table one page at a time, with an optional
 * reply/read filter, and deletes either the checked rows or every row matching the filter. Page
 * size, page index, record count, page count and the filter's WHERE text live in ViewState between
 * postbacks, while the matching fields are reloaded per request. SetPageDisplay recounts rows,
 * derives the page count, clamps the current page and rebuilds the page drop-down, and ListBind
 * then fetches and binds that page, so every handler calls them in that order.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using BLL1;

namespace CmsApp20.GARSANORCmsBack
{
    public partial class CustomMessageManage : System.Web.UI.Page
    {
        BLL Bll1 = new BLL();
        /// <summary>
        /// These four fields reset with each request, so each handler reloads the ones it needs
        /// from ViewState before use.
        /// </summary>
        private int PageSize;
        private int RecordCount;
        private int PageCount;
        private int CurrentPage;
        /// <summary>
        /// Starts empty on each request and stays empty unless DDLFps_SelectedIndexChanged picks a
        /// filter.
        /// </summary>
        private string strWhere = "";
        protected string strClmnID; protected string strBackUrl; protected string strPage; protected string strSel;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Stops all further loading when the login check returns false.
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1)) return;

            if (!IsPostBack)
            {
                // PageSize must be in ViewState before SetPageDisplay or CreateSource cast it back
                // to int.
                ViewState["PageSize"] = PageSize = 20;
                ViewState["PageIndex"] = 0;
                CurrentPage = 0;

                string strPages = (Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"]);
                // A Page query value sets the starting page; SetPageDisplay later clamps it to the
                // last existing page.
                if (strPages != "") ViewState["PageIndex"] = CurrentPage = int.Parse(strPages);

                DDLPageBind();  //下拉框控件初始化(每页记录数)
                string strSelect = (Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"]);
                bool flag = false;
                // A nonzero Sel query value preselects the filter, and its handler counts, pages
                // and binds, so the fallback below is skipped.
                if (strSelect != "" && strSelect != "0")
                {
                    DDLFps.SelectedIndex = int.Parse(strSelect);
                    DDLFps_SelectedIndexChanged(new object(), new EventArgs());
                    flag = true;
                }
                if (!flag) {
                    SetPageDisplay(CurrentPage);
                    ListBind();
                }
            }
        }
        /// <summary>
        /// Item order must match the index cases in DDLPage_SelectedIndexChanged, which map 0, 1
        /// and 2 to 20, 50 and 100 rows.
        /// </summary>
        private void DDLPageBind()
        {
            string[] array = new string[] {
				"20条",
				"50条",
				"100条"            };
            DDLPage.DataSource = array;
            DDLPage.DataBind();
        }
        /// <summary>
        /// Copies the select-all box state onto every row checkbox on the current page.
        /// </summary>
        public void CheckboxslctallSV_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox checkboxslctall = (CheckBox)sender;
            if (checkboxslctall.Checked)
            {
                foreach (RepeaterItem riItem in RepeaterNews.Items)
                {
                    HtmlInputCheckBox checkbox = (HtmlInputCheckBox)riItem.FindControl("checkbox");
                    checkbox.Checked = true;
                }
            }
            else {
                foreach (RepeaterItem riItem in RepeaterNews.Items)
                {
                    HtmlInputCheckBox checkbox = (HtmlInputCheckBox)riItem.FindControl("checkbox");
                    checkbox.Checked = false;
                }
            }
        }
        protected void ButtondeleteSV_Clicked(object sender, System.EventArgs e)
        {
            int N = 0, M = 0;
            System.Text.StringBuilder IDstr = new System.Text.StringBuilder();
            System.Text.StringBuilder IDstr2 = new System.Text.StringBuilder();
            // Rows whose hidden ID does not parse as an integer are skipped and not counted in M.
            foreach (RepeaterItem riItem in RepeaterNews.Items)
            {
                HtmlInputCheckBox checkbox = (HtmlInputCheckBox)riItem.FindControl("checkbox");
                if (checkbox.Checked)
                {
                    string ID = ((HtmlInputHidden)riItem.FindControl("SelectedID")).Value;
                    int nID;
                    if (!int.TryParse(ID, out nID)) continue;
                    IDstr.Append(",'" + nID + "'");
                    IDstr2.Append("," + nID);
                    M++;
                }
            }
            // Substring(1) drops the leading comma, so ",5,9" becomes "id in(5,9)"; nothing runs
            // when no row qualified, leaving N at 0.
            if (IDstr2.Length > 0) N = Bll1.Delete("delete from QH_MessageCustom where id in(" + IDstr2.ToString().Substring(1) + ")");

            // When nothing was deleted, no alert is shown and the list is not rebound.
            if (N > 0)
            {
                ChangePageCount(N);
                // Success is reported only when the deleted count N equals the selected count M.
                if (M == N)
                {
                    this.ClientScript.RegisterStartupScript(this.GetType(), "dSuccess", "<script>alert('删除成功！\\n'); </script>");
                }
                else this.ClientScript.RegisterStartupScript(this.GetType(), "dfailure", "<script>alert('删除失败！'); </script>");
            }
        }

        /// <summary>
        /// 计算留言记录数
        /// </summary>
        /// <returns></returns>
        private int CalculateRecordNumber()
        {
            // A missing QWhere entry casts to null, which concatenates as an empty string, so the
            // count covers every row.
            return Bll1.DAL1.ExecuteReader("select count(*) as co from QH_MessageCustom " + (string)ViewState["QWhere"]);
        }
        private ICollection CreateSource()
        {
            // The switch expressions replace readok and Access with display labels; a null or '0'
            // Access becomes the same label.
            string strSQL = "select * ,switch(readok=True,'是',readok=False,'否') as readok,switch(IsNull(Access)=True,'不限',Access='0','不限',Access='1','普通会员',Access='2','高级会员',Access='3','管理员') as Access from QH_MessageCustom " + (string)ViewState["QWhere"] + " order by id desc";

            PageSize = (int)ViewState["PageSize"];

            // Offset is page index times page size, so page index 2 at 20 rows starts at row 40.
            DataTable dt = Bll1.GetDataTablePage(CurrentPage * PageSize, PageSize, strSQL);

            // A null or empty result binds nothing to the repeater.
            if (dt == null) return null;
            if (dt.Rows.Count == 0) return null;
            dt.Columns.Add("AddDate1");
            foreach (DataRow dtrow in dt.Rows)
            {
                // Rows with an empty AddDate keep an empty AddDate1; the rest get a sortable
                // date-time text.
                if (dtrow["AddDate"].ToString() != String.Empty)
                    dtrow["AddDate1"] = ((DateTime)dtrow["AddDate"]).ToString("yyyy-MM-dd HH:mm:ss");
            }
            DataView dv = dt.DefaultView;
            return dv;
        }
        public void ListBind()
        {
            RepeaterNews.DataSource = CreateSource();
            RepeaterNews.DataBind();
            lbnNextPage.Enabled = true;
            lbnPrevPage.Enabled = true;
            // With a single page both checks hold, so both links are disabled.
            if (CurrentPage == this.PageCount - 1)
            {
                lbnNextPage.Enabled = false;
            }
            if (CurrentPage == 0)
            {
                lbnPrevPage.Enabled = false;
            }
            // The label is one-based while CurrentPage is zero-based.
            lblCurrentPage.Text = (CurrentPage + 1).ToString();

            string id1 = (Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"]);
            string id2 = (Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"]);
            string id3 = (Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"]);
            string Mdl = (Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"]);
            strClmnID = (string)ViewState["ClmnID"];
            strBackUrl = "&id1=" + id1 + "&id2=" + id2 + "&id3=" + id3 + "&Mdl=" + Mdl;//使左菜单正常运转
            strPage = CurrentPage.ToString();
            strSel = (ViewState["Select"] == null ? "" : (string)ViewState["Select"]);
        }
        public void Page_OnClick(object sender, CommandEventArgs e)
        {
            // Fields are empty on postback, so both values come back from ViewState before
            // stepping.
            CurrentPage = (int)ViewState["PageIndex"];
            PageCount = (int)ViewState["PageCount"];


            string cmd = e.CommandName;
            // Steps stay inside 0 to PageCount-1; any other command rebinds the same page.
            switch (cmd)
            {
                case "next":
                    if (CurrentPage < PageCount - 1)
                        CurrentPage++;
                    break;
                case "prev":
                    if (CurrentPage > 0)
                        CurrentPage--;
                    break;
                default:
                    break;
            }
            // Keeps the page drop-down in step with the page reached through the links.
            DropDownListPage.SelectedIndex = CurrentPage;
            ViewState["PageIndex"] = CurrentPage;
            ListBind();
        }
        protected void DropDownListPage_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            CurrentPage = DropDownListPage.SelectedIndex;
            ViewState["PageIndex"] = CurrentPage;
            PageCount = (int)ViewState["PageCount"];
            ListBind();
        }
        /// <summary>
        /// Steps back one page only when on the last page, not on the first, and the remaining
        /// count equals (pageCount - 1) times the PageSize field; SetPageDisplay then recounts and
        /// clamps the index in any case, and the select-all box is cleared since the rows change.
        /// </summary>
        private void ChangePageCount(int deletecount)//修改分页
        {
            int page = (int)ViewState["PageIndex"];
            int record = (int)ViewState["RecordCount"];
            int pageCount = (int)ViewState["PageCount"];

            if (page + 1 == pageCount && (record - deletecount == (pageCount - 1) * PageSize) && page > 0)
                ViewState["PageIndex"] = page - 1;

            SetPageDisplay((int)ViewState["PageIndex"]);
            Checkbox1.Checked = false;
            ListBind();
            strClmnID = (string)ViewState["ClmnID"];
        }
        private void SetPageDisplay(int nPage)
        {//RecordCount计算记录；PageCount记录总页数；CurrentPage当前页数PageIndex
            PageSize = (int)ViewState["PageSize"];
            RecordCount = CalculateRecordNumber();
            ViewState["RecordCount"] = RecordCount;
            lblRecordCount.Text = RecordCount.ToString();
            // Rounds up, so 41 records at 20 per page give 2 + 1 = 3 pages.
            if ((RecordCount % PageSize) == 0) PageCount = RecordCount / PageSize;
            else PageCount = (RecordCount / PageSize) + 1;
            // An empty result still shows one page, keeping CurrentPage at 0 rather than -1.
            if (RecordCount == 0) PageCount = 1;
            lblPageCount.Text = PageCount.ToString();
            ViewState["PageCount"] = PageCount;
            // A requested index past the end lands on the last page, so index 5 with 3 pages
            // becomes 2.
            CurrentPage = (nPage < PageCount ? nPage : PageCount - 1);
            ViewState["PageIndex"] = CurrentPage;
            string[] strPageIndex = new string[PageCount];
            for (int i = 1; i <= PageCount; ++i)
            {
                int j = i - 1;
                strPageIndex[j] = "第" + i.ToString() + "页";
            }
            DropDownListPage.DataSource = strPageIndex;
            DropDownListPage.DataBind();
            // The drop-down selection is set only when records exist.
            if (RecordCount > 0)
                DropDownListPage.SelectedIndex = CurrentPage;
        }
        protected void DDLPage_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int select = DDLPage.SelectedIndex;
            switch (select)
            {
                case 0:
                    PageSize = 20;
                    ViewState["PageSize"] = PageSize;
                    break;
                case 1:
                    ViewState["PageSize"] = PageSize = 50;
                    break;
                case 2:
                    ViewState["PageSize"] = PageSize = 100;
                    break;
            }
            // Returns to the first page because page boundaries move with the size.
            SetPageDisplay(0);
            ListBind();

        }
        protected void DDLFps_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int select = DDLFps.SelectedIndex;
            switch (select)
            {
                case 1:
                    // Index 0 or any unmatched index leaves strWhere empty, so no WHERE clause is
                    // stored and all rows show.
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
            strWhere = strWhere == "" ? "" : " where " + strWhere;
            ViewState["QWhere"] = strWhere;
            ViewState["Select"] = DDLFps.SelectedIndex.ToString();
            // Keeps the current page index, which SetPageDisplay clamps if the filtered list has
            // fewer pages.
            SetPageDisplay((int)ViewState["PageIndex"]);
            ListBind();
        }

        protected void BtnClr_Click(object sender, EventArgs e)
        {
            string strbase1 = @"delete from QH_MessageCustom ";
            string Where = "";
            // Uses the same conditions as the list filter, so index 0 deletes every message.
            switch (DDLFps.SelectedIndex)
            {
                case 0: Where = ""; //所有
                    break;
                case 1: Where = "where ISNULL(Reply) or Reply='' "; //未回复
                    break;
                case 2: Where = "where Reply<>'' "; //已回复
                    break;
                case 3: Where = "where readok=False "; //未查看
                    break;
                case 4: Where = "where readok=true "; //已查看
                    break;
                default:
                    break;
            }
            // The count of deleted rows drives the page step-back in ChangePageCount, which also
            // rebinds the list.
            int deletecount = Bll1.Delete(strbase1 + Where);
            ChangePageCount(deletecount);
        }
    }
}
