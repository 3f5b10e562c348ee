/*
 * Keeps a paged list of QH_Download rows for one column, optionally with its child and grandchild
 * columns, and lets the user filter, sort, page, delete or move the rows shown. Every request
 * loads the whole QH_Column table into dt, because the first-load setup and the postback handlers
 * all look up columns with DataTable.Select on it. Between postbacks the query state lives in
 * ViewState: ClmnID, its expanded quoted id list ClmnIDIn, the extra WHERE text QWhere, the
 * encoded filter Select and the paging values. Each handler that changes the list first calls
 * SetPageDisplay, which recounts rows and fixes PageCount and the current page. It then calls
 * ListBind, which fetches and binds that page. Three cascading dropdowns, DDL1 to DDL3, pick the
 * target column for a move.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using BLL1;
using System.Text;
using System.IO;

namespace CmsApp.CmsBack
{
    public class DownloadManage : System.Web.UI.Page
    {
        /// <summary>
        /// Set from the id query value only on first load, so ListBind and ChangePageCount copy it
        /// back from ViewState["ClmnID"] on postbacks.
        /// </summary>
        protected string strClmnID;           //栏目ID，字符型
        /// <summary>
        /// strID1 and strID2 receive the previous and next ids that GetInfluenceID finds, by way of
        /// BeforeDeleteNews.
        /// </summary>
        private string strID1;
        private string strID2;
        /// <summary>
        /// These paging fields last for one request only; their values carry over postbacks through
        /// the ViewState keys PageSize, RecordCount, PageCount and PageIndex.
        /// </summary>
        private int PageSize;        //页面记录数
        private int RecordCount;     //总记录数 
        private int PageCount;       //总页数
        /// <summary>
        /// Zero-based; ListBind shows it as CurrentPage + 1.
        /// </summary>
        private int CurrentPage;     //当前页

        protected string strBackUrl;

        protected string strPage;   //返回给父层的页数，以方便返回父层的当前页
        /// <summary>
        /// Same underscore-joined, URL-encoded form that Page_Load splits from the Sel query value,
        /// e.g. 1_2_0_abc.
        /// </summary>
        protected string strSel;    //返回给父层的数据过滤条件

        /// <summary>
        /// A new random number is drawn on every request that gets past the login and column-table
        /// checks.
        /// </summary>
        protected string strRandom;

        BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// Starts empty on every request, so DDLFps_SelectedIndexChanged builds the filter anew
        /// instead of appending to an earlier one.
        /// </summary>
        string strWhere = "";

        /// <summary>
        /// The whole QH_Column table, reloaded in every Page_Load; all column lookups on this page
        /// select from it.
        /// </summary>
        DataTable dt;

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlGenericControl add1;
        protected DropDownList DDLOrder;
        protected DropDownList DDLDsp;
        protected DropDownList DDLFps;
        protected DropDownList DDLTop;
        protected HtmlInputText TSrch;
        protected Button BSrch;
        protected Repeater RepeaterNews;
        protected CheckBox Checkbox1;
        protected Button Button1;
        protected DropDownList DDLPage;
        protected DropDownList DDL1;
        protected DropDownList DDL2;
        protected DropDownList DDL3;
        protected Button Bttn2;
        protected Label lblRecordCount;
        protected Label lblCurrentPage;
        protected Label lblPageCount;
        protected LinkButton lbnPrevPage;
        protected LinkButton lbnNextPage;
        protected DropDownList DropDownListPage;
        protected HiddenField HdnShow;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            #region 判断是否登录
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
            {
                return;
            }
            #endregion
            // This load comes before the IsPostBack test because Bttn2_Click,
            // DDL1_SelectedIndexChanged and DDL2_SelectedIndexChanged also read dt on postbacks.
            dt = Bll1.GetDataTable("select id,ColumnName,ParentID,depth,[Module],ListOrder,ListContent,IsShow from QH_Column");
            if (dt == null)
            {
                return;
            }

            strRandom = new Random().Next().ToString();

            // On first load the page sets its paging defaults, then restores the page and filters
            // passed back in the query string.
            if (!IsPostBack)//第一次装载
            {
                // 20 matches the first DDLPage entry, so the default page size and the dropdown
                // agree.
                PageSize = 20;
                #region 初始化ViewState
                ViewState["PageSize"] = PageSize;
                // A missing id becomes "" and setup stops, leaving the list unbound.
                ViewState["ClmnID"] = strClmnID = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
                if (strClmnID == "")
                {
                    return;
                }
                // Expands to a quoted id list such as '5','12','13' that every later query uses in
                // its IN clause.
                ViewState["ClmnIDIn"] = GetColumnIDIn(strClmnID);

                // GetColumnIDIn returns "" for a non-numeric id or one not in QH_Column, so no
                // list is bound for it.
                if ((string)ViewState["ClmnIDIn"] == "")
                {
                    return;
                }
                ViewState["PageIndex"] = 0;    //当前页数
                CurrentPage = 0;
                #endregion
                //获取页数及过滤条件
                string strPageStr = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
                // Parsed with int.Parse, so a non-numeric Page value throws FormatException; a
                // number past the last page is clamped later by SetPageDisplay.
                if (strPageStr != "")
                {
                    ViewState["PageIndex"] = CurrentPage = int.Parse(strPageStr);
                }
                // Must run before the Sel values are applied, because setting SelectedIndex needs
                // the filter dropdowns already filled.
                DDLPageBind();
                string strSelect = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];
                bool IfReturnList1 = false;
                // 0_0_0_ is the all-default filter with no keyword, so replaying it would change
                // nothing.
                if (strSelect != "" && strSelect != "0_0_0_")
                {
                    // Example: "1_2_0_abc" sets DDLDsp to 1, DDLFps to 2 and DDLTop to 0, and puts
                    // abc in the search box.
                    string[] strSlct = strSelect.Split(new char[] { '_' }, 4);
                    DDLDsp.SelectedIndex = int.Parse(strSlct[0]);
                    DDLFps.SelectedIndex = int.Parse(strSlct[1]);
                    DDLTop.SelectedIndex = int.Parse(strSlct[2]);
                    // An empty keyword puts back the prompt text, which the filter handler treats
                    // as no search.
                    TSrch.Value = strSlct[3] == "" ? "请输入信息标题关键字" : strSlct[3];

                    // The handler rebuilds ClmnIDIn, QWhere and Select, then runs SetPageDisplay
                    // with the PageIndex saved above and binds, so the plain bind below is
                    // skipped.
                    DDLFps_SelectedIndexChanged(new object(), new EventArgs());
                    IfReturnList1 = true;
                }
                if (!IfReturnList1)
                {
                    // SetPageDisplay must come before ListBind: it sets PageCount and clamps
                    // CurrentPage, which ListBind uses for the list and the prev/next buttons.
                    SetPageDisplay(CurrentPage);
                    ListBind();
                }
                // The move-target lists are bound on first load; later postbacks keep their items
                // through the controls' view state unless DDL1_SelectedIndexChanged rebinds them.
                DDLDataBind();

            }
        }
        /// <summary>
        /// 获取显示下载列表的栏目ID，依赖于Column的主要数据。
        /// </summary>
        /// <param name="strClmnID"></param>
        /// <returns></returns>
        private string GetColumnIDIn(string strClmnID)
        {
            int clmnIdValue;
            // The numeric check makes the id a plain number before it is put into the dt.Select
            // expression.
            if (!int.TryParse(strClmnID, out clmnIdValue))
            {
                return "";
            }
            DataRow[] Cr = dt.Select("id=" + strClmnID);
            if (Cr.Length == 0)
            {
                return "";
            }
            // Depth 0, 1 or 2 decides how many levels of child columns are added to the list
            // below.
            int depth = int.Parse(Cr[0]["depth"].ToString().Trim());
            //Div新闻发布禁止按钮是否要去
            HdnShow.Value = Cr[0]["ListOrder"].ToString().Trim();
            // ListOrder indexes intOrd to pick the column's default sort. Example: ListOrder 0
            // selects DDLOrder index 2 (ModyDate desc in CreateSource), and 5 selects index 0
            // (order1 desc). A value outside 0 to 5 throws IndexOutOfRangeException.
            int strOrd = int.Parse(HdnShow.Value);
            int[] intOrd = { 2, 1, 3, 4, 5, 0 };
            DDLOrder.SelectedIndex = intOrd[strOrd];
            // Each id is wrapped in single quotes for the SQL IN list, starting with the column
            // itself.
            System.Text.StringBuilder ClmnID = new System.Text.StringBuilder("'" + strClmnID + "'");
            if (depth < 2)
            {

                // For top and second-level columns, add1 is hidden when IsShow is "0" or
                // ListContent is "2". This runs on every call, including the one from the filter
                // handler.
                if (Cr[0]["IsShow"].ToString().Trim() == "0" || Cr[0]["ListContent"].ToString().Trim() == "2")
                {
                    add1.Style.Add("display", "none");
                }
            }
            // Depth 1 adds direct children. Example: column 5 with children 12 and 13 gives
            // '5','12','13'.
            if (depth == 1)
            {
                Cr = dt.Select("ParentID='" + strClmnID + "'");
                for (int i = 0; i < Cr.Length; i++)
                {
                    ClmnID.Append(",'" + Cr[i]["id"] + "'");
                }
            }
            // Depth 0 adds children and grandchildren, two levels deep. A depth-2 column keeps
            // only its own id.
            if (depth == 0)
            {
                Cr = dt.Select("ParentID='" + strClmnID + "'");
                for (int i = 0; i < Cr.Length; i++)
                {
                    ClmnID.Append(",'" + Cr[i]["id"] + "'");
                    DataRow[] newRows = dt.Select("ParentID='" + Cr[i]["id"] + "'");
                    for (int ii = 0; ii < newRows.Length; ii++)
                    {
                        ClmnID.Append(",'" + newRows[ii]["id"] + "'");
                    }
                }
            }
            return ClmnID.ToString();
        }
        /// <summary>
        /// 绑定移动到哪个栏目的下拉框数据
        /// </summary>
        private void DDLDataBind()
        {
            // These take the columns whose Module is '4', the value Bttn2_Click requires of a move
            // target, one array per depth, each sorted by id.
            DataRow[] Cr1 = dt.Select(" depth='0' and [Module]='4'", "id asc");
            DataRow[] Cr2 = dt.Select(" depth='1' and [Module]='4'", "id asc");
            DataRow[] Cr3 = dt.Select(" depth='2' and [Module]='4'", "id asc");
            DataRow[] Cr;
            DataSet ds = new DataSet();
            DataTable dt1 = new DataTable();
            // Clone copies only the schema, so merging it gives ds an empty table with QH_Column's
            // columns before the level-one rows are merged in.
            dt1 = dt.Clone();
            ds.Merge(dt1);
            ds.Merge(Cr1);
            // The placeholder row sets only ColumnName (column index 1) and leaves id null, so its
            // item value binds as "". The move and cascade handlers read "" as no selection.
            DataRow ndr = ds.Tables[0].NewRow();
            ndr[1] = "一级栏目";
            ds.Tables[0].Rows.InsertAt(ndr, 0);
            // A second-level download column whose parent is not a download column gets that
            // parent added, so the user can reach it through DDL1.
            foreach (DataRow dr in Cr2)
            {
                Cr = dt.Select(" id=" + dr["ParentID"] + " and [Module]<>'4'", "id asc");
                foreach (DataRow dr1 in Cr)
                {
                    if (ds.Tables[0].Select(" id=" + dr1["id"]).Length == 0) ds.Tables[0].ImportRow(dr1);
                }
            }
            // For a third-level download column, its grandparent is added when the grandparent is
            // not a download column.
            foreach (DataRow dr in Cr3)
            {
                Cr = dt.Select(" id=" + dr["ParentID"], "id asc");
                foreach (DataRow dr1 in Cr)
                {
                    DataRow[] Cr4 = dt.Select(" id=" + dr1["ParentID"] + " and [Module]<>'4'", "id asc");
                    foreach (DataRow dr2 in Cr4)
                    {
                        if (ds.Tables[0].Select(" id=" + dr2["id"]).Length == 0) ds.Tables[0].ImportRow(dr2);
                    }
                }
            }

            DDL1.DataSource = ds;
            DDL1.DataTextField = "ColumnName";
            DDL1.DataValueField = "id";
            DDL1.DataBind();
            // DDL2 and DDL3 start with a single placeholder item whose value is "" until DDL1 or
            // DDL2 changes.
            ListItem LI = new ListItem("二级栏目");
            LI.Value = "";
            DDL2.Items.Add(LI);
            LI = new ListItem("三级栏目");
            LI.Value = "";
            DDL3.Items.Add(LI);
        }
        /// <summary>
        /// 绑定显示信息列表的页数选择下拉框，及其它下拉框数据
        /// </summary>
        private void DDLPageBind()
        {
            // The item order matters: DDLPage_SelectedIndexChanged maps index 0, 1 and 2 to page
            // sizes 20, 50 and 100.
            string[] StrPg = { "20条", "50条", "100条" };
            DDLPage.DataSource = StrPg;
            DDLPage.DataBind();

            // Index 0 means no filter, 1 filters on true and 2 on false, in
            // DDLFps_SelectedIndexChanged for both DDLFps and DDLTop.
            string[] str1 = { "选择", "是", "否" };

            DDLFps.DataSource = str1;
            DDLFps.DataBind();

            DDLTop.DataSource = str1;
            DDLTop.DataBind();

            // Index 0 lists the column with its descendants through GetColumnIDIn; index 1 lists
            // the column alone.
            string[] str2 = { "所有", "本栏目" };
            DDLDsp.DataSource = str2;
            DDLDsp.DataBind();
        }
        /// <summary>
        /// Sets every row's checkbox to the state of the select-all box. Each repeater item needs
        /// an HtmlInputCheckBox with id checkbox, or the cast result is null and setting Checked
        /// throws.
        /// </summary>
        public void CheckboxslctallSV_CheckedChanged(Object sender, EventArgs e)
        {
            CheckBox val = (CheckBox)sender;
            if (val.Checked)
            {
                foreach (RepeaterItem Item in RepeaterNews.Items)
                {
                    HtmlInputCheckBox checkbox = (HtmlInputCheckBox)Item.FindControl("checkbox");
                    checkbox.Checked = true;
                }
            }
            else
            {
                foreach (RepeaterItem Item in RepeaterNews.Items)
                {
                    HtmlInputCheckBox checkbox = (HtmlInputCheckBox)Item.FindControl("checkbox");
                    checkbox.Checked = false;
                }
            }
        }
        /// <summary>
        /// 删除按钮
        /// </summary>
        protected void ButtondeleteSV_Clicked(object sender, EventArgs e)
        {
            bool deleteError = true;

            int deletecount = 0;              //共删除的个数 
            // ID collects quoted ids for QH_pList and strID plain ids for QH_Download. Both carry
            // a leading comma that Substring(1) removes, e.g. ,'7','9' becomes '7','9'.
            StringBuilder ID = new StringBuilder();  //要删除的报道ID
            StringBuilder strID = new StringBuilder();  //要删除的报道ID
            foreach (RepeaterItem Item in RepeaterNews.Items)
            {
                HtmlInputCheckBox checkbox = (HtmlInputCheckBox)Item.FindControl("checkbox");
                if (checkbox.Checked)
                {
                    string strID1 = ((HtmlInputHidden)Item.FindControl("SelectedID")).Value;
                    int idValue;
                    // Rows whose hidden id is not an integer are skipped, so only numbers enter
                    // the IN lists.
                    if (!int.TryParse(strID1, out idValue))
                    {
                        continue;
                    }
                    ID.Append(",'" + strID1 + "'");
                    strID.Append("," + strID1);
                }
            }
            #region 删除下载文件
            ArrayList StrPath = null;
            if (strID.Length > 0)
            {
                // The file paths are read before the rows are deleted, because afterwards they can
                // no longer be looked up.
                StrPath = Bll1.ReadDataReaderAL("select DownloadUrl from QH_Download where id in(" + strID.ToString().Substring(1) + ")");
                deletecount = Bll1.Delete("delete from QH_Download where id in(" + strID.ToString().Substring(1) + ")");
                // QH_pList rows with module 4 and the same ids are removed along with the
                // downloads.
                Bll1.Delete("delete from QH_pList where listid in(" + ID.ToString().Substring(1) + ") and [module]='4'");
            }
            if (StrPath != null)
            {
                foreach (string st in StrPath)
                {
                    // Empty paths are skipped; others are mapped from virtual to physical paths,
                    // and missing files are ignored.
                    if (st != "")
                    {
                        string DelPath = Server.MapPath(st);
                        if (File.Exists(DelPath))
                        {
                            File.Delete(DelPath);
                        }
                    }
                }
            }
            #endregion

            // When no row was deleted, the list is not refreshed and no message is shown.
            if (deletecount > 0)
            {
                ChangePageCount(deletecount);
                if (deleteError)
                {
                    ClientScript.RegisterStartupScript(GetType(), "dSuccess", "<script>alert('删除成功！\\n 并已修改静态页！'); </script>");
                }
                else
                {
                    ClientScript.RegisterStartupScript(GetType(), "dfailure", "<script>alert('重新修改内容静态页失败！'); </script>");
                }
            }
        }
        /// <summary>
        /// Deletes the static page NewsDetails_{ID}.html under /NewsCenter if it exists, then
        /// stores the entry's neighbour ids in strID1 and strID2. It always returns true.
        /// </summary>
        private bool BeforeDeleteNews(string ID)
        {
            bool deleteError = true;

            string FileName_1 = "NewsDetails";
            string NewsFileName = FileName_1 + "_" + ID + ".html";
            string delsPath = Server.MapPath("/NewsCenter") + "\\" + NewsFileName;         //要删除的文章静态页的物理位置
            if (System.IO.File.Exists(delsPath))
            {
                System.IO.File.Delete(delsPath);
            }
            GetInfluenceID(ID, out strID1, out strID2);
            return deleteError;
        }
        /// <summary>
        /// Returns true and does nothing else.
        /// </summary>
        private bool AfterDeleteNews()
        {
            bool deleteError = true;
            return deleteError;
        }
        //获取该记录的上一条记录ID和下一条记录ID
        private void GetInfluenceID(string ID, out string id1, out string id2)
        {
            id1 = id2 = "No";
            DataTable dtable = Bll1.GetDataTable("select id from QH_Download where ColumnID='" + (string)ViewState["ClmnID"] + "' order by id asc");    //order by id asc

            if (dtable == null)
            {
                return;
            }
            int rowscount = dtable.Rows.Count;   //总记录数
            if (rowscount <= 1)
            {
                return;
            }
            // With exactly two rows, any ID other than the first row's yields the first row as
            // id1.
            if (rowscount == 2)           //如果只有二个文章，则返回被删除文章的另一个ID
            {
                if ((dtable.Rows[0]["id"]).ToString() == ID)
                {
                    id2 = dtable.Rows[1]["id"].ToString();
                }
                else
                {
                    id1 = dtable.Rows[0]["id"].ToString();
                }
                return;
            }
            //共有三个或三个以上的文章记录
            for (int i = 0; i < rowscount; i++)
            {
                if (dtable.Rows[i]["id"].ToString() == ID)                //找到要删除的文章
                {
                    if (i == 0)                  //是第一个文章 即i-1小于0，id1返回 "No" 不被修改。
                    {
                        id2 = dtable.Rows[1]["id"].ToString();
                    }
                    else if (i == rowscount - 1)     //是最后一个文章 即i+1大于总记录数，id2返回 "No" 不被修改。
                    {
                        id1 = dtable.Rows[i - 1]["id"].ToString();
                    }
                    else                     //在中间 
                    {
                        id1 = dtable.Rows[i - 1]["id"].ToString();
                        id2 = dtable.Rows[i + 1]["id"].ToString();
                    }
                    return;
                }
            }
        }
        /// <summary>
        /// //计算总记录数，在DropDownList页面改变或删除记录时调用。
        /// </summary>
        /// <returns></returns>
        private int CalculateRecordNumber()
        {
            // Uses the same ClmnIDIn and QWhere as CreateSource, so the page count matches the
            // listing. QWhere is null until a filter runs, and concatenating null adds nothing.
            return (int)Bll1.DAL1.ExecuteReader("select count(*) as co from QH_Download where ColumnID in(" + (string)ViewState["ClmnIDIn"] + ")" + (string)ViewState["QWhere"]);
        }
        private ICollection CreateSource()
        {

            // DDLOrder index 0 keeps this default; the switch covers indexes 1 to 5, and CINT
            // sorts hits as a number.
            string Order = " order1 desc";          //按推荐
            switch (DDLOrder.SelectedIndex)
            {
                case 1: Order = " AddDate desc"; break;  //按发布
                case 2: Order = " ModyDate desc"; break; //按修改
                case 3: Order = " CINT(hits) desc"; break;  //按点击
                case 4: Order = " id desc"; break;         //按时间
                case 5: Order = " id asc"; break;    //按顺序
            }
            // The Access switch and IsNull functions turn the boolean columns into 是/否 and the
            // Access codes 0 to 3 into level names. IsNull is tested first, so a null Access shows
            // 不限.
            string strSQL = "select * ,switch(firstPageShow=True,'是',firstPageShow=False,'否') as firstPageShow,"
                + "switch(TopShow=True,'是',TopShow=False,'否') as TopShow," +
                "switch(IsNull(Access)=True,'不限',Access='0','不限',Access='1','普通会员',Access='2','高级会员',Access='3','管理员') as Access " +
                "from QH_Download where ColumnID in(" + (string)ViewState["ClmnIDIn"] + ") " + (string)ViewState["QWhere"] + " order by " + Order;
            PageSize = (int)ViewState["PageSize"];
            // Gets CurrentPage * PageSize and PageSize, e.g. 40 and 20 for the third page of 20.
            // The local dt hides the column-table field inside this method.
            DataTable dt = Bll1.GetDataTablePage(CurrentPage * PageSize, PageSize, strSQL);
            if (dt == null)
            {
                return null;
            }
            // An empty page returns null, so the repeater binds no items.
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            // ModyDate1 holds ModyDate as yyyy-MM-dd and stays empty where ModyDate is empty.
            dt.Columns.Add("ModyDate1");
            foreach (DataRow Dr in dt.Rows)
            {
                if (Dr["ModyDate"].ToString() != string.Empty)
                    Dr["ModyDate1"] = ((DateTime)Dr["ModyDate"]).ToString("yyyy-MM-dd");
            }
            return dt.DefaultView;
        }
        //上下页的绑定。
        public void ListBind()
        {
            // The caller must set CurrentPage and PageCount first, through SetPageDisplay or from
            // ViewState.
            RepeaterNews.DataSource = CreateSource();
            RepeaterNews.DataBind();

            #region 
            lbnNextPage.Enabled = true;
            lbnPrevPage.Enabled = true;
            // Next is disabled on the last page and Prev on the first; with one page both are
            // disabled.
            if (CurrentPage == PageCount - 1)
            {
                lbnNextPage.Enabled = false;
            }
            if (CurrentPage == 0)
            {
                lbnPrevPage.Enabled = false;
            }
            lblCurrentPage.Text = (CurrentPage + 1).ToString();
            #endregion

            //方便返回列表页时使之带回前台的页数和过滤条件。
            //此部分在其相应的前台页须加上placeholder2的pageclass占位控件
            //页尾部分
            string id1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
            string id2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
            string id3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
            string Mdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            strClmnID = (string)ViewState["ClmnID"];
            // Query values are URL-encoded and passed through unchanged in strBackUrl.
            this.strBackUrl = "&id1=" + Server.UrlEncode(id1) + "&id2=" + Server.UrlEncode(id2) + "&id3=" + Server.UrlEncode(id3) + "&Mdl=" + Server.UrlEncode(Mdl);

            // strPage is the zero-based index, the same form Page_Load reads back from the Page
            // query value.
            strPage = CurrentPage.ToString();
            strSel = ViewState["Select"] == null ? "" : (string)ViewState["Select"];

        }
        /// <summary>
        /// 对象翻页处理
        /// </summary>
        public void Page_OnClick(Object sender, CommandEventArgs e)
        {
            // Paging buttons reuse the PageCount stored at the last recount rather than counting
            // again.
            CurrentPage = (int)ViewState["PageIndex"];
            PageCount = (int)ViewState["PageCount"];

            string direction = e.CommandName;
            // "next" and "prev" stop at the last and first pages; any other command name rebinds
            // the same page.
            switch (direction)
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
            // Keeps the page dropdown in step with the buttons.
            DropDownListPage.SelectedIndex = CurrentPage;
            ViewState["PageIndex"] = CurrentPage;
            ListBind();
        }
        /// <summary>
        /// DropDownListPage切换索引事件处理
        /// </summary>
        protected void DropDownListPage_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // The dropdown index is the zero-based page, because SetPageDisplay binds one item per
            // page in order.
            CurrentPage = DropDownListPage.SelectedIndex;
            ViewState["PageIndex"] = CurrentPage;
            PageCount = (int)ViewState["PageCount"];
            ListBind();
        }
        /// <summary>
        /// 用于按钮事件后调用计算页数总数的方法。
        /// </summary>
        /// <param name="deletecount"></param>
        private void ChangePageCount(int deletecount)
        {
            int pageindex = (int)ViewState["PageIndex"];
            int recordcount = (int)ViewState["RecordCount"];
            int pagecount = (int)ViewState["PageCount"];
            // The index steps back one page when the user was on the last page, it was not the
            // first, and the remaining rows exactly fill the earlier pages. SetPageDisplay then
            // also clamps the index to the new last page.
            if (pageindex + 1 == pagecount && (recordcount - deletecount) == (pagecount - 1) * PageSize && pageindex > 0)
            {
                ViewState["PageIndex"] = pageindex - 1;
            }
            SetPageDisplay((int)ViewState["PageIndex"]);
            // Clears the select-all box, since the rebound rows come back unchecked.
            Checkbox1.Checked = false;
            ListBind();
            // Restores strClmnID, which is set from the query string only on first load.
            strClmnID = (string)ViewState["ClmnID"];
        }
        /// <summary>
        /// DropDownListPage索引改变后调用计算总页数的方法
        /// </summary>
        /// <param name="nPage"></param>
        private void SetPageDisplay(int nPage)
        {
            PageSize = (int)ViewState["PageSize"];
            RecordCount = CalculateRecordNumber();
            ViewState["RecordCount"] = RecordCount;
            lblRecordCount.Text = RecordCount.ToString();
            // PageCount is the record count divided by the page size, rounded up. Example with 20
            // per page: 45 records give 3 pages, 40 give 2.
            if (RecordCount % PageSize == 0)
            {
                PageCount = RecordCount / PageSize;
            }
            else
            {
                PageCount = RecordCount / PageSize + 1;
            }
            // Zero records still give one page, so CurrentPage becomes 0 and the dropdown shows
            // one entry.
            if (RecordCount == 0)
            {
                PageCount = 1;
            }
            lblPageCount.Text = PageCount.ToString();
            ViewState["PageCount"] = PageCount;
            // The clamp keeps an index from an old URL or a shrunken list in range. Example: nPage
            // 5 with 3 pages gives 2.
            CurrentPage = nPage < PageCount ? nPage : PageCount - 1;
            ViewState["PageIndex"] = CurrentPage;

            // One entry per page, labelled 第1页, 第2页 and so on, whose index equals the zero-based
            // page.
            string[] pagenumber = new string[PageCount];
            for (int i = 1; i <= PageCount; i++)
            {
                int j = i - 1;
                pagenumber[j] = "第" + i.ToString() + "页";
            }
            DropDownListPage.DataSource = pagenumber;
            DropDownListPage.DataBind();
            // With no records SelectedIndex is not set, and the single entry stays selected by
            // default.
            if (RecordCount > 0)
            {
                DropDownListPage.SelectedIndex = CurrentPage;
            }
        }
        /// <summary>
        /// 移动文章。
        /// </summary>
        protected void Bttn2_Click(object sender, EventArgs e)
        {
            // The target is the deepest chosen level: DDL3, else DDL2, else DDL1. Placeholders
            // have the value "".
            string strClmnIDNew = DDL3.SelectedValue == "" ? DDL2.SelectedValue : DDL3.SelectedValue;
            strClmnIDNew = strClmnIDNew == "" ? DDL1.SelectedValue : strClmnIDNew;
            if (strClmnIDNew == "")
            {
                ClientScript.RegisterStartupScript(GetType(), "NoLm", "<script>alert('请选择要移动到的栏目。');</script>");
                return;
            }
            // The target must be a Module '4' column; the parent columns added to DDL1 and DDL2
            // for navigation fail here.
            if (dt.Select(" id=" + strClmnIDNew + " and [Module]='4'").Length == 0)
            {
                ClientScript.RegisterStartupScript(GetType(), "NotLm", "<script>alert('此栏目非下载模块，请选择其下级下载模块的栏目。');</script>");
                return;
            }
            // Only the page's own column is rejected; moving into one of its descendants is
            // allowed.
            if (strClmnIDNew == (string)ViewState["ClmnID"])
            {
                ClientScript.RegisterStartupScript(GetType(), "Self", "<script>alert('已在此栏目下。');</script>");
                return;
            }
            // Each entry in ls pairs a download id with the target column id, for UpdateMove.
            List<List<string>> ls = new List<List<string>>();

            StringBuilder ID = new StringBuilder();
            StringBuilder strID = new StringBuilder();
            foreach (RepeaterItem Item in RepeaterNews.Items)
            {
                HtmlInputCheckBox checkbox = (HtmlInputCheckBox)Item.FindControl("checkbox");
                if (checkbox.Checked)
                {
                    string ss = ((HtmlInputHidden)Item.FindControl("SelectedID")).Value;
                    int idValue;
                    if (!int.TryParse(ss, out idValue))
                    {
                        continue;
                    }
                    // Here ID holds plain ids for QH_Download and strID holds quoted ids for
                    // QH_pList.
                    ID.Append("," + ss);
                    strID.Append(",'" + ss + "'");
                    List<string> ll = new List<string>(new string[] { ss, strClmnIDNew });
                    ls.Add(ll);
                }
            }
            if (ID.Length == 0)
            {
                ClientScript.RegisterStartupScript(GetType(), "NoSel", "<script>alert('请选择要移动的下载。');</script>");
                return;
            }
            //将要变更的原栏目ID和要变更的新栏目ID装入集合ls中
            //list2中的第一个元素是文章的ID，第二个元素是要变更的新栏目ID
            string sql0 = "select id,ColumnID from QH_Download where id in (" + ID.ToString().Substring(1) + ")";
            string sql = "UPDATE QH_Download SET ColumnID=@ColumnID WHERE ID=@ID";
            string[] str0 = { "ColumnID" };
            // Movecount is compared with the number of selected rows, so a partial result shows
            // the failure message.
            int Movecount = Bll1.UpdateMove(sql0, sql, str0, ls);
            // The matching QH_pList rows are removed whatever the move result.
            Bll1.Delete("delete from QH_pList where listid in(" + strID.ToString().Substring(1) + ") and [module]='4'");

            if (Movecount == ls.Count)
            {
                // Moved rows are recounted the same way as deleted ones; the recount uses the
                // current ClmnIDIn, so rows moved into a listed descendant column stay counted.
                ChangePageCount(Movecount);

                this.Page.ClientScript.RegisterStartupScript(GetType(), "MoveOk", "<script>alert('移动成功！');</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(GetType(), "MoveFail", "<script>alert('移动失败！');</script>");
            }
        }
        /// <summary>
        /// 改变每页显示记录数。
        /// </summary>
        protected void DDLPage_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // Indexes follow the DDLPageBind order, and the list returns to the first page because
            // page numbers change with the size.
            int sltIndex = DDLPage.SelectedIndex;
            switch (sltIndex)
            {
                case 0:
                    ViewState["PageSize"] = PageSize = 20;
                    break;
                case 1:
                    ViewState["PageSize"] = PageSize = 50;
                    break;
                case 2:
                    ViewState["PageSize"] = PageSize = 100;
                    break;

            }
            SetPageDisplay(0);
            ListBind();
        }
        protected void DDLFps_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // Builds ClmnIDIn and QWhere from all three filter dropdowns and the search box
            // together. The same handler serves changes to any of them, and the search button.
            string strKeywords = "";
            switch (DDLDsp.SelectedIndex)
            {
                case 0:
                    // GetColumnIDIn also resets DDLOrder to the column's default sort and
                    // reapplies the add1 rule.
                    ViewState["ClmnIDIn"] = GetColumnIDIn((string)ViewState["ClmnID"]);
                    break;
                case 1:
                    ViewState["ClmnIDIn"] = "'" + (string)ViewState["ClmnID"] + "'";
                    break;
            }
            switch (DDLFps.SelectedIndex)
            {
                case 1: strWhere = " firstPageShow=true "; break;
                case 2: strWhere = " firstPageShow=false "; break;
            }
            switch (DDLTop.SelectedIndex)
            {
                case 1:
                    strWhere = strWhere == "" ? " TopShow=true " : strWhere + " and TopShow=true ";
                    break;
                case 2:
                    strWhere = strWhere == "" ? " TopShow=false " : strWhere + " and TopShow=false ";
                    break;
            }
            if (TSrch.Value.Trim() != "" && TSrch.Value.Trim() != "请输入信息标题关键字")
            {
                TSrch.Value = TSrch.Value;
                TSrch.Style.Add("color", "Black");

                // Doubling single quotes keeps the keyword inside the SQL string literal.
                string strTitle = TSrch.Value.Trim().Replace("'", "''");
                strWhere = strWhere == "" ? " Title like '%" + strTitle + "%' " : strWhere + " and Title like '%" + strTitle + "%' ";
                strKeywords = TSrch.Value.Trim();
            }
            else
            {
                TSrch.Style.Add("color", "Gray");
            }
            // A leading " and " is added because QWhere is appended after the ColumnID IN clause.
            strWhere = strWhere == "" ? "" : " and " + strWhere;
            ViewState["QWhere"] = strWhere;
            // Example: DDLDsp 1, DDLFps 2, DDLTop 0 and keyword abc give 1_2_0_abc, URL-encoded
            // and passed back through strSel.
            ViewState["Select"] = Server.UrlEncode(DDLDsp.SelectedIndex.ToString() + "_" + DDLFps.SelectedIndex.ToString() + "_" + DDLTop.SelectedIndex.ToString() + "_" + strKeywords);
            // Keeps the current page where possible; SetPageDisplay clamps it if the filtered list
            // is shorter.
            SetPageDisplay((int)ViewState["PageIndex"]);
            ListBind();
        }
        protected void DDLOrder_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // CreateSource reads DDLOrder directly, so a new sort only needs a rebind from the
            // first page.
            SetPageDisplay(0);
            ListBind();
        }
        protected void DDL1_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // Choosing the placeholder clears both lower lists and rebinds all three through
            // DDLDataBind, which adds their placeholders back.
            if (DDL1.SelectedValue == "")
            {
                DDL2.Items.Clear();
                DDL3.Items.Clear();
                DDLDataBind();
                return;
            }
            DataRow[] Cr;
            DataSet ds = new DataSet();
            DataTable dt1 = new DataTable();
            dt1 = dt.Clone();
            ds.Merge(dt1);
            DataRow ndr = ds.Tables[0].NewRow();
            ndr[1] = "二级栏目";
            ds.Tables[0].Rows.InsertAt(ndr, 0);
            // Download children of the chosen column are listed first.
            Cr = dt.Select(" ParentID='" + DDL1.SelectedValue + "' and [Module]='4'", "id asc");
            foreach (DataRow dr in Cr)
            {
                ds.Tables[0].ImportRow(dr);
            }
            // Non-download children are added only when they have a download child, so every DDL2
            // entry leads to a valid target.
            Cr = dt.Select(" ParentID='" + DDL1.SelectedValue + "' and [Module]<>'4'", "id asc");
            foreach (DataRow dr in Cr)
            {
                if (dt.Select(" ParentID='" + dr["id"] + "' and [Module]='4'").Length > 0)
                {
                    ds.Tables[0].ImportRow(dr);
                }
            }
            DDL2.DataSource = ds;
            DDL2.DataTextField = "ColumnName";
            DDL2.DataValueField = "id";
            DDL2.DataBind();

            // DDL3 is reset to its placeholder, since its old items belonged to the previous DDL2
            // choice.
            DDL3.Items.Clear();
            ListItem LI = new ListItem("三级栏目");
            LI.Value = "";
            DDL3.Items.Add(LI);
        }
        protected void DDL2_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // Choosing the DDL2 placeholder leaves DDL3 with only its placeholder.
            if (DDL2.SelectedValue == "")
            {
                DDL3.Items.Clear();
                ListItem LI3 = new ListItem("三级栏目");
                LI3.Value = "";
                DDL3.Items.Add(LI3);
                return;
            }
            DataRow[] Cr;
            DataSet ds = new DataSet();
            DataTable dt1 = new DataTable();
            dt1 = dt.Clone();
            ds.Merge(dt1);
            DataRow ndr = ds.Tables[0].NewRow();
            ndr[1] = "三级栏目";
            ds.Tables[0].Rows.InsertAt(ndr, 0);
            // At the third level only download columns are listed.
            Cr = dt.Select(" ParentID='" + DDL2.SelectedValue + "' and [Module]='4'", "id asc");
            foreach (DataRow dr in Cr)
            {
                ds.Tables[0].ImportRow(dr);
            }
            DDL3.DataSource = ds;
            DDL3.DataTextField = "ColumnName";
            DDL3.DataValueField = "id";
            DDL3.DataBind();
        }
    }
}
