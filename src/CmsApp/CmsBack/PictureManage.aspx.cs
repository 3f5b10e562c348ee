/*
 * Lists, filters, pages, deletes and moves the rows of QH_Img that belong to one column of
 * QH_Column (given by the query-string id) and, by default, to its subcolumns. Each request
 * reloads the whole column table into dt, and the column tree lookups and target-column dropdowns
 * are built from it. State that must outlive a postback is kept in ViewState: page size, page
 * index, page count, record count, the quoted column ID list, the extra WHERE text and the filter
 * selection. Every filter, page or sort change refreshes the list in the same order:
 * SetPageDisplay recounts the records and fixes the page index, then ListBind fetches and binds
 * that page.
 */
using System;
using System.Data;
using System.Text;
using System.Data.OleDb;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace CmsApp.CmsBack
{
    public partial class PictureManage : System.Web.UI.Page
    {
        /// <summary>
        /// Business-layer object through which every query, delete and move on this page is run.
        /// </summary>
        private BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// Filled only by BeforeDeleteNews through GetInfluenceID with the neighbouring image IDs,
        /// or "No" when there is none.
        /// </summary>
        private string strID1, strID2;
        /// <summary>
        /// Built from empty on each request by DDLFps_SelectedIndexChanged, which then stores it in
        /// ViewState["QWhere"].
        /// </summary>
        private string strWhere = "";
        /// <summary>
        /// Fields are recreated per request, so postback handlers first reload these values from
        /// the ViewState keys of the same names.
        /// </summary>
        private int PageSize, RecordCount, PageCount, CurrentPage;
        /// <summary>
        /// Set in ListBind and exposed to the markup.
        /// </summary>
        protected string strClmnID, strBackUrl, strPage, strSel;
        protected string strRandom;//传给显示Html
        /// <summary>
        /// Column table holding id, ColumnName, ParentID, depth, Module, ListOrder, ListContent and
        /// IsShow; postback handlers such as Bttn2_Click and DDL1_SelectedIndexChanged rely on
        /// Page_Load having filled it first.
        /// </summary>
        private DataTable dt;

        #region 页面 Load 事件

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // If Commen1.JudgeLogin returns false, the page does nothing further.
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;

            //缓存所有栏目数据
            dt = Bll1.GetDataTable("select id,ColumnName,ParentID,depth,[Module],ListOrder,ListContent,IsShow from QH_Column");
            if (dt == null) return;
            strRandom = (new Random()).Next().ToString();

            if (!IsPostBack)
            {
                //设每页记录数
                ViewState["PageSize"] = PageSize = 20;
                //要维护栏目的编号
                ViewState["ClmnID"] = strClmnID = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
                // Without a column id nothing is bound, including the move dropdowns.
                if (strClmnID == "") return;
                //取包含的栏目ID字符串
                ViewState["ClmnIDIn"] = GetColumnIDIn(strClmnID);
                // An empty string means the id was not an integer or matched no row in dt.
                if ((string)ViewState["ClmnIDIn"] == "") return;
                //确定当前页
                ViewState["PageIndex"] = 0; CurrentPage = 0;
                string sPage = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
                // The optional Page parameter lets a returning link reopen the same page index.
                if (sPage != "") ViewState["PageIndex"] = CurrentPage = int.Parse(sPage);
                //绑定下拉列表
                DDLPageBind();
                bool bNonBind = false;
                string Sel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];
                // Sel has the form Dsp_Fps_Top_Title, the same form DDLFps_SelectedIndexChanged
                // stores in ViewState["Select"]; "0_0_0_" means every filter at its default with
                // no title, so it is treated like no Sel.
                if (Sel != "" && Sel != "0_0_0_")
                {
                    // The limit of 4 keeps underscores inside the title, e.g. "1_2_0_abc_d" gives
                    // s[3] = "abc_d".
                    string[] s = Sel.Split(new char[] { '_' }, 4);
                    DDLDsp.SelectedIndex = int.Parse(s[0]);
                    DDLFps.SelectedIndex = int.Parse(s[1]);
                    DDLTop.SelectedIndex = int.Parse(s[2]);
                    TSrch.Value = s[3] == "" ? "请输入信息标题关键字" : s[3];
                    // The handler builds the filter, calls SetPageDisplay with the page index set
                    // above and binds the list, so bNonBind skips a second bind below.
                    DDLFps_SelectedIndexChanged(new object(), new System.EventArgs());
                    bNonBind = true;
                }
                if (!bNonBind)
                {
                    SetPageDisplay(CurrentPage);
                    ListBind();
                }
                //绑定移动到栏目列表
                DDLDataBind();
            }
        }

        /// <summary>
        /// Returns the quoted, comma-separated IDs of the column and, depending on its depth, its
        /// descendants. Depth 0 adds children and grandchildren, depth 1 adds children, and any
        /// other depth gives only the column itself. Example: column 7 at depth 0 with children 8
        /// and 9, where 8 has child 12, gives "'7','8','12','9'". It also presets HdnShow, DDLOrder
        /// and add1 from the column row.
        /// </summary>
        private string GetColumnIDIn(string strClmnID)
        {
            int nClmnID;
            // A non-integer id returns "", so only numbers reach the dt.Select filter below.
            if (!int.TryParse(strClmnID, out nClmnID)) return "";
            DataRow[] dr = dt.Select("id=" + strClmnID);
            if (dr.Length == 0) return "";
            int Depth = int.Parse(dr[0]["depth"].ToString().Trim());
            HdnShow.Value = dr[0]["ListOrder"].ToString().Trim();
            // ListOrder must be 0 to 5 to index ia. For example, ListOrder 0 selects DDLOrder
            // index 2, so CreateSource sorts by ModyDate desc, and ListOrder 5 selects index 0
            // (order1 desc).
            int a = int.Parse(HdnShow.Value);
            int[] ia = { 2, 1, 3, 4, 5, 0 };
            DDLOrder.SelectedIndex = ia[a];
            StringBuilder Dr_in = new StringBuilder("'" + strClmnID + "'");
            // add1 can only be hidden for depth 0 or 1, when IsShow is "0" or ListContent is "2".
            if (Depth < 2)
            {
                if (dr[0]["IsShow"].ToString().Trim() == "0" || dr[0]["ListContent"].ToString().Trim() == "2")
                {
                    add1.Style.Add("display", "none");
                }
            }
            if (Depth == 1)
            {
                dr = dt.Select("ParentID='" + strClmnID + "'");
                for (int i = 0; i < dr.Length; i++) Dr_in.Append(",'" + dr[i]["id"] + "'");
            }
            if (Depth == 0)
            {
                dr = dt.Select("ParentID='" + strClmnID + "'");
                for (int i = 0; i < dr.Length; i++)
                {
                    Dr_in.Append(",'" + dr[i]["id"] + "'");
                    DataRow[] dr2 = dt.Select("ParentID='" + dr[i]["id"] + "'");
                    for (int j = 0; j < dr2.Length; j++) Dr_in.Append(",'" + dr2[j]["id"] + "'");
                }
            }
            return Dr_in.ToString();
        }

        /// <summary>
        /// 绑定移动到栏目下拉列表
        /// </summary>
        private void DDLDataBind()
        {
            // DDL1 receives Module '5' columns at depth 0, plus every non-'5' depth-0 column that
            // is the parent of a depth-1 '5' column or the grandparent of a depth-2 '5' column.
            DataRow[] dr = dt.Select(" depth='0' and [Module]='5'", "id asc");
            DataRow[] dr1 = dt.Select(" depth='1' and [Module]='5'", "id asc");
            DataRow[] dr2 = dt.Select(" depth='2' and [Module]='5'", "id asc");
            DataRow[] dr3_Parent, dr4_ParentParent;
            DataSet ODS = new DataSet();
            DataTable ODT = new DataTable();
            // Merging the empty clone first guarantees Tables[0] exists with dt's schema even when
            // dr is empty.
            ODT = dt.Clone();
            ODS.Merge(ODT);
            ODS.Merge(dr);
            DataRow rOne = ODS.Tables[0].NewRow();
            // Index 1 is ColumnName in the cloned schema; id stays DBNull, so this placeholder
            // binds with an empty value, which the handlers treat as no choice.
            rOne[1] = "一级栏目";
            ODS.Tables[0].Rows.InsertAt(rOne, 0);
            foreach (DataRow dr_cr in dr1)
            {
                // Only non-'5' parents are imported here, because '5' parents are already in the
                // list from dr.
                dr3_Parent = dt.Select(" id=" + dr_cr["ParentID"] + " and [Module]<>'5'", "id asc");
                foreach (DataRow dr3_pcr in dr3_Parent)
                {
                    // The lookup in the output table stops a parent shared by several children
                    // from being added twice.
                    if (ODS.Tables[0].Select(" id=" + dr3_pcr["id"]).Length == 0) ODS.Tables[0].ImportRow(dr3_pcr);
                }
            }
            foreach (DataRow dr_cr in dr2)
            {
                // The depth-1 parent is taken whatever its Module, and only its depth-0
                // grandparent is checked against '5'.
                dr3_Parent = dt.Select(" id=" + dr_cr["ParentID"], "id asc");
                foreach (DataRow dr3_cr in dr3_Parent)
                {
                    dr4_ParentParent = dt.Select(" id=" + dr3_cr["ParentID"] + " and [Module]<>'5'", "id asc");
                    foreach (DataRow dr4_cr in dr4_ParentParent)
                    {
                        if (ODS.Tables[0].Select(" id=" + dr4_cr["id"]).Length == 0) ODS.Tables[0].ImportRow(dr4_cr);
                    }
                }
            }
            DDL1.DataSource = ODS;
            DDL1.DataTextField = "ColumnName"; DDL1.DataValueField = "id";
            DDL1.DataBind();
            // DDL2 and DDL3 start with only an empty-valued placeholder until DDL1 and DDL2
            // selections fill them.
            ListItem l; l = new ListItem("二级栏目"); l.Value = ""; DDL2.Items.Add(l); l = new ListItem("三级栏目"); l.Value = ""; DDL3.Items.Add(l);
        }

        /// <summary>
        /// 绑定 页数/记录数 下拉列表
        /// </summary>
        private void DDLPageBind()
        {
            // Item positions matter: DDLPage_SelectedIndexChanged maps indices 0, 1 and 2 to page
            // sizes 20, 50 and 100.
            string[] Page = new string[] { "20条", "50条", "100条" };
            DDLPage.DataSource = Page; DDLPage.DataBind(); Page = null;

            // In DDLFps and DDLTop, index 0 adds no condition, index 1 filters on true and index 2
            // on false.
            string[] FpsTop = new string[] { "选择", "是", "否" };
            DDLFps.DataSource = FpsTop; DDLFps.DataBind();
            DDLTop.DataSource = FpsTop; DDLTop.DataBind();

            // DDLDsp index 0 lists the column with its subcolumns, and index 1 lists only the
            // column itself.
            string[] dsp = new string[] { "所有", "本栏目" };
            DDLDsp.DataSource = dsp; DDLDsp.DataBind();
        }

        #endregion

        #region 全选或全不选

        /// <summary>
        /// 全选或全不选
        /// </summary>
        public void CheckboxslctallSV_CheckedChanged(Object sender, EventArgs e)
        {
            // Sets the "checkbox" control in every Repeater row to the sender's state.
            CheckBox ckbSelectAllChooseSV = (CheckBox)sender;
            if (ckbSelectAllChooseSV.Checked)
            {
                foreach (RepeaterItem ri in RepeaterNews.Items)
                {
                    System.Web.UI.HtmlControls.HtmlInputCheckBox ckbChooseSV = (System.Web.UI.HtmlControls.HtmlInputCheckBox)ri.FindControl("checkbox");
                    ckbChooseSV.Checked = true;
                }
            }
            else
                foreach (RepeaterItem ri in RepeaterNews.Items)
                {
                    System.Web.UI.HtmlControls.HtmlInputCheckBox ckbChooseSV = (System.Web.UI.HtmlControls.HtmlInputCheckBox)ri.FindControl("checkbox");
                    ckbChooseSV.Checked = false;
                }
        }

        #endregion

        #region 删 除 事 件

        /// <summary>
        /// Deletes the checked images, their QH_pList rows with module '5', and the image files on
        /// disk, then refreshes the paging.
        /// </summary>
        protected void ButtondeleteSV_Clicked(object sender, System.EventArgs e)
        {
            bool bFlag = true;
            int i = 0;

            StringBuilder strIDList = new StringBuilder();
            StringBuilder strIDLst2 = new StringBuilder();

            foreach (RepeaterItem ri in RepeaterNews.Items)
            {
                System.Web.UI.HtmlControls.HtmlInputCheckBox ckb = (System.Web.UI.HtmlControls.HtmlInputCheckBox)ri.FindControl("checkbox");
                if (ckb.Checked)
                {
                    string id = ((System.Web.UI.HtmlControls.HtmlInputHidden)ri.FindControl("SelectedID")).Value;
                    int nID;
                    // Non-integer hidden values are skipped, so both ID lists hold only numbers.
                    if (!int.TryParse(id, out nID)) continue;
                    // Quoted IDs are used for QH_pList.listid, and the unquoted list below is used
                    // for QH_Img.id.
                    strIDList.Append(",'" + id + "'");
                    strIDLst2.Append("," + id);
                }
            }
            List<List<string>> lst = new List<List<string>>();
            if (strIDLst2.Length > 0)
            {
                // The file paths must be read before the rows are deleted. Each entry is read as
                // ImageUrl, ThumbUrl and displayImg, in that order.
                lst = Bll1.ReadDataReaderList("select ImageUrl,ThumbUrl,displayImg from QH_Img where id in(" + strIDLst2.ToString().Substring(1) + ")", 3);
                // i is the value Bll1.Delete returns; only a positive value triggers the refresh
                // and alert below.
                i = Bll1.Delete("delete from QH_Img where id in(" + strIDLst2.ToString().Substring(1) + ")");
                Bll1.Delete("delete from QH_pList where listid in(" + strIDList.ToString().Substring(1) + ") and [module]='5'");
            }
            for (int j = 0; j < lst.Count; j++)
            {
                // ImageUrl and ThumbUrl are site-relative paths mapped to disk; empty values and
                // missing files are skipped.
                for (int k = 0; k < 2; k++)
                    if (lst[j][k] != "")
                    {
                        string FileName = Server.MapPath(lst[j][k]);
                        if (System.IO.File.Exists(FileName)) System.IO.File.Delete(FileName);
                    }
                if (lst[j][2].Trim() != "")
                {
                    string[] urlarr = lst[j][2].Split(',');
                    foreach (string url in urlarr)
                    {
                        // displayImg holds comma-separated "prefix-path" entries. Splitting on the
                        // first '-' only keeps hyphens in the path, e.g. "1-/up/a-b.jpg" gives
                        // "/up/a-b.jpg"; each entry must contain a '-'.
                        string[] uarr = url.Split(new char[] { '-' }, 2);
                        string FileName = Server.MapPath(uarr[1].ToString());
                        if (System.IO.File.Exists(FileName)) System.IO.File.Delete(FileName);
                    }
                }
            }

            if (i > 0)
            {
                // Recounts and rebinds so the list no longer shows the deleted rows.
                ChangePageCount(i);
                if (bFlag)
                    ClientScript.RegisterStartupScript(this.GetType(), "dSuccess", "<script>alert('删除成功！\\n 并已修改静态页！'); </script>");
                else
                    ClientScript.RegisterStartupScript(this.GetType(), "dfailure", "<script>alert('重新修改内容静态页失败！'); </script>");
            }
        }

        /// <summary>
        /// 删除信息前获取相关信息
        /// </summary>
        /// <returns></returns>
        private bool BeforeDeleteNews(string ID)
        {
            // Deletes /NewsCenter/NewsDetails_{ID}.html if it exists, then records the IDs of the
            // neighbouring images in strID1 and strID2.
            bool bFlag = true;

            string strFileName = "NewsDetails";
            string strFilename = strFileName + "_" + ID + ".html";
            string strhtmlpath = Server.MapPath("/NewsCenter") + "\\" + strFilename;
            if (System.IO.File.Exists(strhtmlpath)) System.IO.File.Delete(strhtmlpath);

            GetInfluenceID(ID, out strID1, out strID2);

            return bFlag;
        }

        /// <summary>
        /// 删除新闻信息后
        /// </summary>
        /// <returns></returns>
        private bool AfterDeleteNews()
        {
            bool bFlag = true;

            return bFlag;
        }

        /// <summary>
        /// 获取相关影响信息的ID
        /// </summary>
        private void GetInfluenceID(string ID, out string id1, out string id2)
        {
            // Finds the IDs just before and after ID among the current column's images ordered by
            // id ascending, comparing them as strings; "No" marks a missing neighbour.
            id1 = id2 = "No";
            DataTable odt = Bll1.GetDataTable("select id from QH_Img where ColumnID='" + (string)ViewState["ClmnID"] + "' order by id asc");
            if (odt == null) return;
            int rowcount = odt.Rows.Count;
            // With zero or one image there are no neighbours.
            if (rowcount <= 1) return;
            if (rowcount == 2)
            {
                // With two images, if ID is not the first, the first is taken as the previous one
                // even when ID is absent.
                if (odt.Rows[0]["id"].ToString() == ID) id2 = odt.Rows[1]["id"].ToString();
                else id1 = odt.Rows[0]["id"].ToString();
                return;
            }
            int i;
            // Example with ids 3, 5 and 9: ID "5" gives id1 "3" and id2 "9"; ID "3" gives id1 "No"
            // and id2 "5". An ID that is not found leaves both as "No".
            for (i = 0; i < rowcount; i++)
            {
                if (odt.Rows[i]["id"].ToString() == ID)
                {
                    if (i == 0) id2 = odt.Rows[1]["id"].ToString();
                    else if (i == rowcount - 1) id1 = odt.Rows[i - 1]["id"].ToString();
                    else
                    {
                        id1 = odt.Rows[i - 1]["id"].ToString();
                        id2 = odt.Rows[i + 1]["id"].ToString();
                    }
                    break;
                }
            }
        }

        #endregion

        #region  分 页 相 关

        /// <summary>
        /// 计算总记录数
        /// </summary>
        /// <returns></returns>
        private int CalculateRecordNumber()
        {
            // Uses the same ClmnIDIn and QWhere as CreateSource, so the count and the pages agree.
            // QWhere is null until a filter is applied, and string concatenation turns null into
            // "", which means no extra condition.
            return Bll1.DAL1.ExecuteReader("select count(*) as co from QH_Img where ColumnID in("
                + (string)ViewState["ClmnIDIn"] + ")" + (string)ViewState["QWhere"]);
        }

        /// <summary>
        /// 用数据源创建列表
        /// </summary>
        /// <returns></returns>
        private ICollection CreateSource()
        {
            // DDLOrder index 0, or any index not listed, sorts by order1 desc.
            string strOrder = " order1 desc";
            switch (DDLOrder.SelectedIndex)
            {
                case 1: strOrder = " AddDate desc"; break;
                case 2: strOrder = " ModyDate desc"; break;
                // CINT converts hits so it sorts as a number.
                case 3: strOrder = " CINT(hits) desc"; break;
                case 4: strOrder = " id desc"; break;
                case 5: strOrder = " id asc"; break;
            }

            // switch and IsNull are Access SQL functions that turn the flags and Access codes into
            // display labels.
            string selectString = "select * ,switch(firstPageShow=True,'是',firstPageShow=False,'否') as firstPageShow,switch(TopShow=True,'是',TopShow=False,'否') as TopShow,switch(IsNull(Access)=True,'不限',Access='0','不限',Access='1','普通会员',Access='2','高级会员',Access='3','管理员') as Access from QH_Img where ColumnID in("
                + (string)ViewState["ClmnIDIn"] + ") " + (string)ViewState["QWhere"] + " order by " + strOrder;

            PageSize = (int)ViewState["PageSize"];
            // This local dt hides the column-table field, so the cached columns are left
            // untouched.
            DataTable dt;
            // The first argument is the row offset, e.g. page index 2 with 20 rows per page starts
            // at row 40.
            dt = Bll1.GetDataTablePage(CurrentPage * PageSize, PageSize, selectString);
            if (dt == null) return null;
            // Returning null binds an empty Repeater.
            if (dt.Rows.Count == 0) return null;
            // ModyDate1 holds the date as yyyy-MM-dd text; rows with an empty ModyDate leave it
            // empty.
            dt.Columns.Add("ModyDate1");
            foreach (DataRow dr in dt.Rows)
                if (dr["ModyDate"].ToString() != string.Empty) dr["ModyDate1"] = ((DateTime)dr["ModyDate"]).ToString("yyyy-MM-dd");

            return dt.DefaultView;
        }

        /// <summary>
        /// 绑定列表
        /// </summary>
        public void ListBind()
        {
            // CurrentPage and PageCount must already be set by SetPageDisplay or a paging handler
            // before this runs.
            RepeaterNews.DataSource = CreateSource();
            RepeaterNews.DataBind();

            lbnNextPage.Enabled = true; lbnPrevPage.Enabled = true;
            // On a single page both links are disabled.
            if (CurrentPage == PageCount - 1) lbnNextPage.Enabled = false;
            if (CurrentPage == 0) lbnPrevPage.Enabled = false;

            //计算当前页
            lblCurrentPage.Text = (CurrentPage + 1).ToString();

            //从浏览器地址栏获取值(用于返回列表re_Request)
            string strID1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
            string strID2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
            string strID3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
            string strModuleID = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];

            strClmnID = (string)ViewState["ClmnID"];
            // Passes the id1, id2, id3 and Mdl query values on, URL-encoded, for links built in
            // the markup.
            strBackUrl = "&id1=" + Server.UrlEncode(strID1) + "&id2=" + Server.UrlEncode(strID2) + "&id3=" + Server.UrlEncode(strID3) + "&Mdl=" + Server.UrlEncode(strModuleID);
            strPage = CurrentPage.ToString();
            strSel = ViewState["Select"] == null ? "" : (string)ViewState["Select"];
        }

        /// <summary>
        /// 下 一 页　／　上　一　页
        /// </summary>
        public void Page_OnClick(object sender, CommandEventArgs e)
        {
            // Fields reset per request, so the page state comes from ViewState.
            CurrentPage = (int)ViewState["PageIndex"];
            PageCount = (int)ViewState["PageCount"];
            string cmdName = e.CommandName;
            switch (cmdName)
            {
                case "next":
                    // The bounds keep the index within 0 to PageCount-1, e.g. with 3 pages "next"
                    // on index 2 stays on 2.
                    if (CurrentPage < PageCount - 1) CurrentPage++;
                    break;
                case "prev":
                    if (CurrentPage > 0) CurrentPage--;
                    break;
            }
            // Keeps the jump dropdown in step; records are not recounted here.
            DropDownListPage.SelectedIndex = CurrentPage;
            ViewState["PageIndex"] = CurrentPage;
            ListBind();
        }

        /// <summary>
        /// 下 拉 选 择　／　跳　转　到　页
        /// </summary>
        protected void DropDownListPage_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The dropdown index equals the page index because SetPageDisplay adds one item per
            // page in order.
            CurrentPage = DropDownListPage.SelectedIndex;
            ViewState["PageIndex"] = CurrentPage;
            PageCount = (int)ViewState["PageCount"];
            ListBind();
        }

        /// <summary>
        /// 删除或移动改变栏目内记录总数或改变页总数/当前页变化,影响到栏目内容页间的跳转
        /// </summary>
        private void ChangePageCount(int deletecount)
        {
            // Called after a delete or move with the number of rows affected.
            int CurIndex = (int)ViewState["PageIndex"];
            int decount = (int)ViewState["RecordCount"];
            int pagecount = (int)ViewState["PageCount"];
            // Steps back one page when the current page is the last, is not the first, and the
            // remaining count equals (pagecount - 1) * PageSize. SetPageDisplay then recounts and
            // clamps the index to the new page count anyway.
            if (CurIndex + 1 == pagecount && decount - deletecount == (pagecount - 1) * PageSize && CurIndex > 0)
                ViewState["PageIndex"] = CurIndex - 1;
            SetPageDisplay((int)ViewState["PageIndex"]);
            // Clears the select-all box because the rows are rebound.
            Checkbox1.Checked = false;
            ListBind();
            strClmnID = (string)ViewState["ClmnID"];
        }

        /// <summary>
        /// 根据记录数、页总数及下面定义的每页记录数设置显示
        /// 此时记录数、页总数、每页记录数用ViewState缓存
        /// </summary>
        private void SetPageDisplay(int nPage)
        {
            PageSize = (int)ViewState["PageSize"];
            RecordCount = CalculateRecordNumber();
            ViewState["RecordCount"] = RecordCount;
            lblRecordCount.Text = RecordCount.ToString();

            // Ceiling division, e.g. 41 records at 20 per page gives 3 pages and 40 records gives
            // 2.
            if (RecordCount % PageSize == 0) PageCount = RecordCount / PageSize;
            else PageCount = (RecordCount / PageSize) + 1;
            // Zero records still gives one page, so CurrentPage becomes 0 and not -1.
            if (RecordCount == 0) PageCount = 1;

            lblPageCount.Text = PageCount.ToString();
            ViewState["PageCount"] = PageCount;

            // A requested page past the end moves to the last page, e.g. page 5 of 3 becomes index
            // 2.
            CurrentPage = nPage < PageCount ? nPage : PageCount - 1;
            ViewState["PageIndex"] = CurrentPage;

            //绑定页下拉列表
            string[] paging = new string[PageCount];
            // Items read 第1页 to 第N页, one per page, starting at index 0.
            for (int i = 1; i <= PageCount; i++)
            {
                int j = i - 1;
                paging[j] = "第" + i.ToString() + "页";
            }
            DropDownListPage.DataSource = paging;
            DropDownListPage.DataBind();
            if (RecordCount > 0) DropDownListPage.SelectedIndex = CurrentPage;
        }

        #endregion  //#region 分 页 相 关 结 束

        #region 移动到选定的其它栏目

        /// <summary>
        /// 移动按钮执行
        /// </summary>
        protected void Bttn2_Click(object sender, System.EventArgs e)
        {
            // The target is the deepest non-empty choice: DDL3, then DDL2, then DDL1.
            string dr_id = DDL3.SelectedValue == "" ? DDL2.SelectedValue : DDL3.SelectedValue;
            dr_id = dr_id == "" ? DDL1.SelectedValue : dr_id;
            if (dr_id == "") { ClientScript.RegisterStartupScript(this.GetType(), "NoLm", "<script>alert('请选择要移动到的栏目。');</script>"); return; }
            // The target must be a Module '5' column in dt; the alert asks the user to pick a
            // lower-level column.
            if (dt.Select(" id=" + dr_id + " and [Module]='5'").Length == 0) { ClientScript.RegisterStartupScript(this.GetType(), "NotLm", "<script>alert('此栏目非图片模块，请选择其下级图片模块的栏目。');</script>"); return; }
            // Moving into the column currently being managed is refused.
            if (dr_id == (string)ViewState["ClmnID"]) { ClientScript.RegisterStartupScript(this.GetType(), "Self", "<script>alert('已在此栏目下。');</script>"); return; }

            List<List<string>> Paras = new List<List<string>>();
            StringBuilder strIDList = new StringBuilder();
            StringBuilder strIDLst = new StringBuilder();

            foreach (RepeaterItem ri in RepeaterNews.Items)
            {
                System.Web.UI.HtmlControls.HtmlInputCheckBox ckb = (System.Web.UI.HtmlControls.HtmlInputCheckBox)ri.FindControl("checkbox");
                if (ckb.Checked)
                {
                    string strID = ((System.Web.UI.HtmlControls.HtmlInputHidden)ri.FindControl("SelectedID")).Value;
                    int nID;
                    // Non-integer IDs are skipped, so the IN lists hold only numbers.
                    if (!int.TryParse(strID, out nID)) continue;
                    strIDList.Append("," + strID);
                    strIDLst.Append(",'" + strID + "'");
                    // Each entry pairs an image id with the target column id for Bll1.UpdateMove.
                    List<string> lst = new List<string>(new string[] { strID, dr_id });
                    Paras.Add(lst);
                }
            }
            if (strIDList.Length == 0) { ClientScript.RegisterStartupScript(this.GetType(), "NoSel", "<script>alert('请选择要移动的图片。');</script>"); return; }

            string strSelect = "select id,ColumnID from QH_Img where id in (" + strIDList.ToString().Substring(1) + ")";
            string strUpdate = "UPDATE QH_Img SET ColumnID=@ColumnID WHERE ID=@ID";
            string[] paramnames = { "ColumnID" };
            int backval = 0;
            backval = Bll1.UpdateMove(strSelect, strUpdate, paramnames, Paras);
            // QH_pList rows for the selected ids are removed whatever UpdateMove returns.
            Bll1.Delete("delete from QH_pList where listid in(" + strIDLst.ToString().Substring(1) + ") and [module]='5'");
            // The move counts as successful only when the returned count equals the number of
            // selected rows.
            if (backval == Paras.Count)
            {
                ChangePageCount(backval);
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "MoveOk", "<script>alert('移动成功！');</script>");
            }
            else this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "MoveFail", "<script>alert('移动失败！');</script>");

        }
        #endregion  //#region 移动到选定的其它栏目 结 束

        #region 下拉列表框的选择变化
        /// <summary>
        /// 记录数/页变化
        /// </summary>
        protected void DDLPage_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The indices match the 20, 50 and 100 items added in DDLPageBind.
            int a = DDLPage.SelectedIndex;
            switch (a)
            {
                case 0: ViewState["PageSize"] = PageSize = 20; break;
                case 1: ViewState["PageSize"] = PageSize = 50; break;
                case 2: ViewState["PageSize"] = PageSize = 100; break;
            }
            // Page boundaries change with the size, so the list returns to the first page.
            SetPageDisplay(0);
            ListBind();
        }

        /// <summary>
        /// 按栏目(栏目管理时)和可用于查询的状态筛选
        /// </summary>
        protected void DDLFps_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string strTitle = "";
            // Index 0 recomputes the list with subcolumns through GetColumnIDIn, which also resets
            // DDLOrder to the column's default sort.
            switch (DDLDsp.SelectedIndex)
            {
                case 0: ViewState["ClmnIDIn"] = GetColumnIDIn((string)ViewState["ClmnID"]); break;
                case 1: ViewState["ClmnIDIn"] = "'" + (string)ViewState["ClmnID"] + "'"; break;
            }
            // strWhere starts empty on each request, so the filter is rebuilt from the current
            // dropdowns alone.
            switch (DDLFps.SelectedIndex)
            {
                case 1: strWhere = " firstPageShow=true "; break;
                case 2: strWhere = " firstPageShow=false "; break;
            }
            switch (DDLTop.SelectedIndex)
            {
                case 1: strWhere = strWhere == "" ? " TopShow=true " : strWhere + " and TopShow=true "; break;
                case 2: strWhere = strWhere == "" ? " TopShow=false " : strWhere + " and TopShow=false "; break;
            }
            // The placeholder text in TSrch is never used as a search key.
            if (TSrch.Value.Trim() != "" && TSrch.Value.Trim() != "请输入信息标题关键字")
            {
                TSrch.Value = TSrch.Value;
                TSrch.Style.Add("color", "Black");
                // Doubling single quotes keeps the key inside the LIKE literal.
                string strKey = TSrch.Value.Trim().Replace("'", "''");
                strWhere = strWhere == "" ? " Title like '%" + strKey + "%' " : strWhere + " and Title like '%" + strKey + "%' ";
                strTitle = TSrch.Value.Trim();
            }
            else
            {
                TSrch.Style.Add("color", "Gray");
            }
            // Example: DDLFps 1, DDLTop 2 and key "sun" give " and  firstPageShow=true  and
            // TopShow=false  and Title like '%sun%' ", which follows the ColumnID IN (...) clause.
            strWhere = strWhere == "" ? "" : " and " + strWhere;
            ViewState["QWhere"] = strWhere;
            // Stored in the Dsp_Fps_Top_Title form that Page_Load parses, e.g. "0_1_2_sun", and
            // exposed to the markup through strSel.
            ViewState["Select"] = Server.UrlEncode(DDLDsp.SelectedIndex.ToString() + "_" + DDLFps.SelectedIndex.ToString() + "_" + DDLTop.SelectedIndex.ToString() + "_" + strTitle);
            // Keeps the current page index, clamped to the new page count, instead of returning to
            // the first page.
            SetPageDisplay((int)ViewState["PageIndex"]);
            ListBind();
        }

        /// <summary>
        /// 排序方式改变
        /// </summary>
        protected void DDLOrder_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // CreateSource reads DDLOrder itself, so only a return to the first page is needed.
            SetPageDisplay(0);
            ListBind();
        }

        protected void DDL1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Choosing the placeholder clears DDL2 and DDL3, and DDLDataBind rebuilds all three
            // lists.
            if (DDL1.SelectedValue == "")
            {
                DDL2.Items.Clear(); DDL3.Items.Clear();
                DDLDataBind();
                return;
            }
            DataRow[] dr; DataSet ODS = new DataSet(); DataTable ODT = new DataTable();
            ODT = dt.Clone(); ODS.Merge(ODT);
            // The empty-valued placeholder comes first, as in DDLDataBind.
            DataRow rOne = ODS.Tables[0].NewRow(); rOne[1] = "二级栏目"; ODS.Tables[0].Rows.InsertAt(rOne, 0);
            dr = dt.Select(" ParentID='" + DDL1.SelectedValue + "' and [Module]='5'", "id asc");
            foreach (DataRow cr in dr) ODS.Tables[0].ImportRow(cr);
            // Non-'5' children are offered only if they have at least one Module '5' child that
            // DDL3 can then list.
            dr = dt.Select(" ParentID='" + DDL1.SelectedValue + "' and [Module]<>'5'", "id asc");
            foreach (DataRow cr in dr)
            {
                if (dt.Select(" ParentID='" + cr["id"] + "' and [Module]='5'").Length > 0) ODS.Tables[0].ImportRow(cr);
            }

            DDL2.DataSource = ODS;
            DDL2.DataTextField = "ColumnName"; DDL2.DataValueField = "id";
            // DDL3 goes back to its placeholder because its parent choice has changed.
            DDL2.DataBind(); DDL3.Items.Clear();
            ListItem l = new ListItem("三级栏目"); l.Value = ""; DDL3.Items.Add(l);
        }

        protected void DDL2_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // With no DDL2 choice, DDL3 keeps only its placeholder.
            if (DDL2.SelectedValue == "")
            {
                DDL3.Items.Clear(); ListItem l = new ListItem("三级栏目"); l.Value = ""; DDL3.Items.Add(l);
                return;
            }
            DataRow[] dr; DataSet ODS = new DataSet(); DataTable ODT = new DataTable();
            ODT = dt.Clone(); ODS.Merge(ODT);
            DataRow rOne = ODS.Tables[0].NewRow(); rOne[1] = "三级栏目"; ODS.Tables[0].Rows.InsertAt(rOne, 0);
            // DDL3 lists only Module '5' children, since they are the deepest level the move
            // accepts.
            dr = dt.Select(" ParentID='" + DDL2.SelectedValue + "' and [Module]='5'", "id asc");
            foreach (DataRow cr in dr) ODS.Tables[0].ImportRow(cr);
            DDL3.DataSource = ODS;
            DDL3.DataTextField = "ColumnName"; DDL3.DataValueField = "id";
            DDL3.DataBind();
        }
        #endregion

    }
}
