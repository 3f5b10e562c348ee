/*
 * Lists QH_WxMassSend rows in a paged, filterable repeater and lets a logged-in user add a row or
 * delete the checked rows. Paging state (PageSize, PageIndex, PageCount, RecordCount) lives in
 * ViewState, as do the filter clause QWhere and the encoded filter selection Select; the instance
 * fields are only working copies for the current request. SetPageDisplay must run before ListBind
 * whenever the row count or filter may have changed, because it recounts rows, recomputes
 * PageCount, clamps the page index and rebuilds the page dropdown. The query string values Page
 * and Sel restore the page and filter when the list is reopened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Text;

namespace CmsApp20.GARSANORCmsBack
{
    public partial class WxMassSend : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// Working copies of the ViewState paging values; CurrentPage is zero-based.
        /// </summary>
        int PageSize;
        int RecordCount;
        int PageCount;
        int CurrentPage;
        /// <summary>
        /// Built only by the filter handler, which stores it as ViewState["QWhere"] for the count
        /// and list queries.
        /// </summary>
        string strWhere = "";
        /// <summary>
        /// Protected so the page markup can read them; ListBind sets strPage and strSel.
        /// </summary>
        protected string strClmnID, strPage, strSel;

        protected void Page_Load(object sender, EventArgs e)
        {
            // When the login check fails, nothing else runs for this request.
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1)) { return; }

            if (!IsPostBack)
            {
                // 20 matches entry 0 of DDLPage, so the size dropdown and the stored size agree on
                // first load.
                ViewState["PageSize"] = PageSize = 20;
                ViewState["PageIndex"] = 0;
                CurrentPage = 0;
                // Page is a zero-based index; int.Parse throws on a non-numeric value.
                string strPageRQ = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
                if (strPageRQ != "")
                {
                    ViewState["PageIndex"] = CurrentPage = int.Parse(strPageRQ);
                }

                DDLPageBind();

                string strSelRQ = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];
                bool blnSel = false;
                string[] strS;
                // Sel has the form "a_b": a is the DDLFps index and b the DDLdir index; "0_0"
                // means no filter and takes the plain path below.
                if (strSelRQ != "" && strSelRQ != "0_0")
                {
                    strS = strSelRQ.Split('_');
                    DDLFps.SelectedIndex = int.Parse(strS[0]);
                    DDLdir.SelectedIndex = int.Parse(strS[1]);
                    // Calling the filter handler directly builds QWhere and then runs
                    // SetPageDisplay and ListBind with the PageIndex set above.
                    DDLFps_SelectedIndexChanged(new object(), new EventArgs());
                    blnSel = true;
                }

                // With no filter, ViewState["QWhere"] is null, and concatenating null adds
                // nothing, so every row is counted and listed.
                if (!blnSel)
                {
                    SetPageDisplay(CurrentPage);
                    ListBind();
                }
            }
        }

        private void DDLPageBind()
        {
            // Order must match the switch in DDLPage_SelectedIndexChanged (20, 50, 100).
            string[] strS = { "20条", "50条", "100条" };
            DDLPage.DataSource = strS;
            DDLPage.DataBind();
        }

        /// <summary>
        /// Sets every repeater row's checkbox to the sender's checked state.
        /// </summary>
        public void CheckboxslctallSV_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox resall = (CheckBox)sender;

            if (resall.Checked == true)
            {
                foreach (RepeaterItem item in this.RepeaterNews.Items)
                {
                    HtmlInputCheckBox checkbox = (HtmlInputCheckBox)item.FindControl("checkbox");
                    checkbox.Checked = true;
                }
            }
            else
            {
                foreach (RepeaterItem item in this.RepeaterNews.Items)
                {
                    HtmlInputCheckBox checkbox = (HtmlInputCheckBox)item.FindControl("checkbox");
                    checkbox.Checked = false;
                }
            }
        }

        protected void ButtondeleteSV_Clicked(object sender, EventArgs e)
        {
            // iYes counts checked rows, iCount sums the rows the deletes actually affected.
            int iCount = 0, iYes = 0;
            foreach (RepeaterItem item in this.RepeaterNews.Items)
            {
                HtmlInputCheckBox checkbox = (HtmlInputCheckBox)item.FindControl("checkbox");
                if (checkbox.Checked)
                {
                    string strID = ((HtmlInputHidden)item.FindControl("SelectedID")).Value;
                    iYes++;
                    iCount += Bll1.DAL1.ExecuteNonQuery("delete from QH_WxMassSend where id=@id", new System.Data.OleDb.OleDbParameter("@id", strID));
                }
            }
            // When no delete affects a row, there is no alert and no rebind; a success alert needs
            // every checked row to delete exactly one row.
            if (iCount > 0)
            {
                ChangePageCount(iCount);
                if (iYes == iCount) { ClientScript.RegisterStartupScript(this.GetType(), "dSuccess", "<script>alert('删除成功！'); </script>"); }
                else { ClientScript.RegisterStartupScript(this.GetType(), "dfailure", "<script>alert('失败！'); </script>"); }
            }
        }

        private int CalculateRecordNumber()
        {
            // The int result is used as the row count under the current filter.
            return Bll1.DAL1.ExecuteReader("select count(id) as co from QH_WxMassSend " + (string)ViewState["QWhere"]);
        }

        private System.Collections.ICollection CreateSource()
        {
            // Access SQL switch() maps type '0'/'1' to text/news labels (type1) and state
            // '0'/'1'/'2' to not sent/sent/modified (state1).
            string strCmdTxt = "select *,switch(type='0','文本',type='1','图文') as type1 ,switch(state='0','未群发',state='1','已群发',state='2','已修改') as state1 from QH_WxMassSend " + (string)ViewState["QWhere"] + " order by id asc";
            PageSize = (int)ViewState["PageSize"];
            // The start row is CurrentPage * PageSize; page index 2 at size 20 starts at row 40.
            DataTable aa = Bll1.GetDataTablePage(CurrentPage * PageSize, PageSize, strCmdTxt);
            // A null source makes the repeater render no rows.
            if (aa == null) { return null; }
            if (aa.Rows.Count == 0) { return null; }

            return aa.DefaultView;
        }

        public void ListBind()
        {
            RepeaterNews.DataSource = CreateSource();
            RepeaterNews.DataBind();
            lbnNextPage.Enabled = true;
            lbnPrevPage.Enabled = true;
            // PageCount must already be set; with a single page both links end up disabled.
            if (CurrentPage == (PageCount - 1))
                lbnNextPage.Enabled = false;
            if (CurrentPage == 0)
                lbnPrevPage.Enabled = false;
            lblCurrentPage.Text = (CurrentPage + 1).ToString();
            strPage = CurrentPage.ToString();
            strSel = ViewState["Select"] == null ? "" : (string)ViewState["Select"];
        }

        public void Page_OnClick(object sender, CommandEventArgs e)
        {
            CurrentPage = (int)ViewState["PageIndex"];
            PageCount = (int)ViewState["PageCount"];
            string cmdName = e.CommandName;
            // Any other command name leaves the page unchanged but still rebinds.
            switch (cmdName)
            {
                case "next":
                    // The bounds keep the index within 0 to PageCount - 1.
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
            // The dropdown has one entry per page in order, so its index is the zero-based page
            // index.
            CurrentPage = DropDownListPage.SelectedIndex;
            ViewState["PageIndex"] = CurrentPage;
            PageCount = (int)ViewState["PageCount"];
            ListBind();
        }

        private void ChangePageCount(int deletecount)
        {
            int pageIndex = (int)ViewState["PageIndex"];
            int iRecordCount = (int)ViewState["RecordCount"];
            int iPageCount = (int)ViewState["PageCount"];

            // Steps back one page when the deletion appears to have emptied the last page;
            // SetPageDisplay then clamps the index to the new page count anyway.
            if (pageIndex + 1 == iPageCount && iRecordCount - deletecount == (iPageCount - 1) * PageSize)
            {
                if (pageIndex > 0)
                    ViewState["PageIndex"] = pageIndex - 1;
            }
            SetPageDisplay((int)ViewState["PageIndex"]);
            ListBind();
            strClmnID = (string)ViewState["ClmnID"];
        }

        /// <summary>
        /// Recounts rows and rebuilds paging from them; nPage is clamped to the last page.
        /// </summary>
        private void SetPageDisplay(int nPage)
        {
            PageSize = (int)ViewState["PageSize"];
            RecordCount = CalculateRecordNumber();
            ViewState["RecordCount"] = RecordCount;
            lblRecordCount.Text = RecordCount.ToString();
            // Ceiling division: 41 rows at 20 per page gives 3 pages, 40 gives 2.
            if (RecordCount % PageSize == 0)
                PageCount = RecordCount / PageSize;
            else
                PageCount = RecordCount / PageSize + 1;
            // An empty result still shows one page, so the index stays 0 and the dropdown is not
            // empty.
            if (RecordCount == 0)
                PageCount = 1;
            lblPageCount.Text = PageCount.ToString();
            ViewState["PageCount"] = PageCount;
            CurrentPage = nPage < PageCount ? nPage : PageCount - 1;
            ViewState["PageIndex"] = CurrentPage;

            string[] pageArray = new string[PageCount];
            for (int i = 1; i <= PageCount; i++)
            {
                int nPageIndex = i - 1;
                pageArray[nPageIndex] = "第" + i.ToString() + "页";
            }
            DropDownListPage.DataSource = pageArray;
            DropDownListPage.DataBind();
            // With no rows the single entry stays selected by default.
            if (RecordCount > 0)
                DropDownListPage.SelectedIndex = CurrentPage;
        }

        protected void DDLPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            int iSelected = DDLPage.SelectedIndex;
            switch (iSelected)
            {
                case 0: ViewState["PageSize"] = PageSize = 20; break;
                case 1: ViewState["PageSize"] = PageSize = 50; break;
                case 2: ViewState["PageSize"] = PageSize = 100; break;
            }
            // Returns to the first page, since the old index may not exist at the new size.
            SetPageDisplay(0);
            ListBind();
        }

        protected void DDLFps_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 of each dropdown means "any"; other indexes map to code index - 1. DDLFps 2
            // and DDLdir 1 give " where type='1'  and state='0' ".
            strWhere = DDLFps.SelectedIndex == 0 ? "" : " where type='" + (DDLFps.SelectedIndex - 1) + "' ";
            strWhere = DDLdir.SelectedIndex != 0 ? (strWhere != "" ? (strWhere + " and state='" + (DDLdir.SelectedIndex - 1) + "' ") : " where state='" + (DDLdir.SelectedIndex - 1) + "' ") : strWhere;

            ViewState["QWhere"] = strWhere;
            // URL-encoded so ListBind can expose it as strSel in the same "a_b" form that
            // Page_Load parses.
            ViewState["Select"] = Server.UrlEncode(DDLFps.SelectedIndex.ToString() + "_" + DDLdir.SelectedIndex.ToString());

            // Keeps the current page; SetPageDisplay clamps it if the filter leaves fewer pages.
            SetPageDisplay((int)ViewState["PageIndex"]);
            ListBind();
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // Single quotes in the title are doubled; type is (SelType index + 1) % 2, so index 0
            // stores '1' and index 1 stores '0'; state starts at '0' and the date is local time.
            int iAffected = Bll1.DAL1.ExecuteNonQuery("insert into QH_WxMassSend(title,type,state,[date]) values('" + keyN.Value.Trim().Replace("'", "''") + "','" + ((SelType.SelectedIndex + 1) % 2) + "','0','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')");

            if (iAffected == 1)
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateOk", "<script>alert('添加成功！');</script>");
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateFail", "<script>alert('添加失败！');</script>");
            }
            // Recounting makes the new row count toward the pages and lets it appear in the list.
            SetPageDisplay((int)ViewState["PageIndex"]);
            ListBind();
        }
    }
}
