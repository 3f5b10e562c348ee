/*
 * Serves an admin page that lists, filters, pages, deletes and moves product records (QH_Product)
 * belonging to a column and, depending on that column's settings, to its descendant columns. Every
 * request checks the login and reloads the whole QH_Column table into dt, which the handlers use
 * as an in-memory column tree. The first request reads the id, Page and Sel query strings, works
 * out the column-id IN list and restores the saved filters. Paging, filter and column state
 * survives postbacks in ViewState keys (PageSize, ClmnID, ClmnIDIn, PageIndex, PageCount,
 * RecordCount, QWhere, Select). SetPageDisplay must run before ListBind, because it sets the
 * CurrentPage and PageCount fields that ListBind reads.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;

namespace CmsApp.CmsBack
{
    /// <summary>
    /// Code-behind for the product list page; its fields reset on every request, so anything that
    /// must survive a postback is copied into ViewState.
    /// </summary>
    public class ProductManage : System.Web.UI.Page
    {
        /// <summary>
        /// Data access facade used for every query; its DAL1 member is passed to the login check
        /// and used for the record count.
        /// </summary>
        BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// Filled by GetInfluenceID, through BeforeDeleteNews, with the previous and next product
        /// ids around a given id.
        /// </summary>
        string strID1, strID2;
        /// <summary>
        /// PageSize, RecordCount, PageCount and CurrentPage are reloaded from ViewState by
        /// whichever handler needs them; after a postback they start at zero.
        /// </summary>
        private int PageSize;
        private int RecordCount;
        private int PageCount;
        private int CurrentPage;
        /// <summary>
        /// Protected so the markup can read them; strBackUrl, strPage and strSel are set in
        /// ListBind to build edit links, and strRandom is new on every request.
        /// </summary>
        protected string strClmnID, strBackUrl, strPage, strSel, strRandom;
        /// <summary>
        /// Rebuilt from empty on each request by DDLFps_SelectedIndexChanged, which appends each
        /// active condition in turn.
        /// </summary>
        string strWhere = "";
        /// <summary>
        /// Snapshot of every QH_Column row, queried with DataTable.Select by the column-tree
        /// helpers and the move handler.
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
            // Stops the whole request, binding nothing, when JudgeLogin returns false.
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;

            // Loaded before the IsPostBack check because postback handlers such as Bttn2_Click and
            // the DDL cascade also query dt.
            dt = Bll1.GetDataTable("select id,ColumnName,ParentID,depth,[Module],ListOrder,ListContent,IsShow from QH_Column ");
            if (dt == null) return;

            strRandom = new Random().Next().ToString();

            if (!IsPostBack)
            {
                // Matches index 0 ("20条") of DDLPage, so the size and the dropdown agree on first
                // load.
                ViewState["PageSize"] = PageSize = 20;
                // Without an id query string nothing is bound and the page stays empty.
                ViewState["ClmnID"] = strClmnID = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
                if (strClmnID == "") return;

                // Besides returning the IN list, GetColumnIDIn sets HdnShow, the DDLOrder
                // selection and the visibility of add1.
                ViewState["ClmnIDIn"] = GetColumnIDIn(strClmnID);
                if ((string)ViewState["ClmnIDIn"] == "") return;

                ViewState["PageIndex"] = 0;
                CurrentPage = 0;
                string strTmp = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
                // Restores the page index passed back from an edit link; int.Parse throws on a
                // non-numeric value.
                if (strTmp != "") ViewState["PageIndex"] = CurrentPage = int.Parse(strTmp);
                // Must run before the Sel block, which sets SelectedIndex on DDLDsp, DDLFps and
                // DDLTop, lists this call fills.
                DDLPageBind();

                strTmp = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];
                bool blRet = false;
                // Sel has the form Dsp_Fps_Top_keyword, as built into ViewState["Select"];
                // "0_0_0_" means no filter. Splitting into at most 4 parts keeps underscores in
                // the keyword, e.g. "1_2_0_ab_c" gives indexes 1, 2, 0 and keyword "ab_c".
                if (strTmp != "" && strTmp != "0_0_0_")
                {
                    string[] strTmp1 = strTmp.Split(new char[] { '_' }, 4);
                    DDLDsp.SelectedIndex = int.Parse(strTmp1[0]);
                    DDLFps.SelectedIndex = int.Parse(strTmp1[1]);
                    DDLTop.SelectedIndex = int.Parse(strTmp1[2]);
                    // An empty keyword puts back the prompt text, which the filter handler treats
                    // as no keyword.
                    TSrch.Value = strTmp1[3] == "" ? "请输入信息标题关键字" : strTmp1[3];
                    // The filter handler rebuilds ClmnIDIn, QWhere and Select and then runs
                    // SetPageDisplay and ListBind itself, so blRet skips the plain bind below.
                    DDLFps_SelectedIndexChanged(new object(), new EventArgs());
                    blRet = true;
                }
                if (!blRet)
                {
                    SetPageDisplay(CurrentPage);
                    ListBind();
                }

                // Move-target lists are filled on the first request only; on postbacks DDL1 keeps
                // its items through view state.
                DDLDataBind();
            }
        }

        /// <summary>
        /// Returns a comma-separated list of quoted column ids for an IN clause, or "" when the id
        /// is non-numeric or unknown. Example: depth-0 column 5 with ListContent 1, children 7 and
        /// 8, and 9 under 7, gives "'5','7','9','8'", each child followed by its own children.
        /// </summary>
        private string GetColumnIDIn(string strClmnID)
        {
            int iClmnID;
            // The id is concatenated into DataTable.Select expressions, so it must parse as an
            // integer first.
            if (!int.TryParse(strClmnID, out iClmnID)) return "";

            DataRow[] drr = dt.Select("id=" + strClmnID);
            if (drr.Length == 0) return "";

            int iDepth; DataRow[] drr2;
            // depth and ListOrder are parsed with int.Parse, so a non-numeric value throws here,
            // outside the try block.
            iDepth = int.Parse(drr[0]["depth"].ToString().Trim());
            string strListContent = drr[0]["ListContent"].ToString().Trim();
            HdnShow.Value = drr[0]["ListOrder"].ToString().Trim();
            int iDsp = int.Parse(HdnShow.Value);
            // Maps the column's ListOrder to a DDLOrder index read by CreateSource: 0→2 (ModyDate
            // desc), 1→1 (AddDate desc), 2→3 (hits), 3→4 (id desc), 4→5 (id asc), 5→0 (order1
            // desc). A ListOrder outside 0–5 throws.
            int[] iDspOrder = new int[] { 2, 1, 3, 4, 5, 0 };
            DDLOrder.SelectedIndex = iDspOrder[iDsp];

            StringBuilder SBColumnID = new StringBuilder();
            // 栏目列表内容:1 汇总本栏目及二级栏目;2 无内容列表;0 列表本栏目内容;
            if (strListContent != "2") SBColumnID.Append(",'" + strClmnID + "'");
            // 栏目深度;栏目列表内容
            if (iDepth < 2)
            {
                // At depth 0 and 1 the add link is hidden for a column with IsShow 0 or with no
                // list content; depth-2 columns leave it as is.
                if (drr[0]["IsShow"].ToString().Trim() == "0" || strListContent == "2") add1.Style.Add("display", "none");
            }
            try
            {
                // ListContent "2" also passes this test, so such a column omits its own id but
                // still lists its children's ids.
                if ((iDepth == 1 && strListContent != "0"))
                {
                    drr = dt.Select("ParentID='" + strClmnID + "'");
                    for (int k = 0; k < drr.Length; k++)
                    {
                        SBColumnID.Append(",'" + drr[k]["id"] + "'");
                    }
                }
                // A top-level column reaches two levels down: each child is followed by that
                // child's own children.
                if ((iDepth == 0 && strListContent != "0"))
                {
                    drr = dt.Select("ParentID='" + strClmnID + "'");
                    for (int k = 0; k < drr.Length; k++)
                    {
                        SBColumnID.Append(",'" + drr[k]["id"] + "'");
                        drr2 = dt.Select("ParentID='" + drr[k]["id"] + "'");
                        for (int j = 0; j < drr2.Length; j++)
                        {
                            SBColumnID.Append(",'" + drr2[j]["id"] + "'");
                        }
                    }
                }
                ///SBColumnID表示所有对应的栏目	
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and whatever ids were gathered before the
                // failure are still returned.
                SystemError.CreateErrorLog(ex.ToString());
            }

            // Drops the leading comma. An empty result, e.g. ListContent "2" with no children,
            // makes Page_Load stop.
            if (SBColumnID.Length > 0) SBColumnID.Remove(0, 1);
            return SBColumnID.ToString();
        }

        /// <summary>
        /// Fills DDL1 with top-level columns that lead to a product column (Module 3): depth-0
        /// product columns, plus any non-product parent of a depth-1 product column and any
        /// non-product grandparent of a depth-2 product column. Duplicates are skipped.
        /// </summary>
        private void DDLDataBind()
        {
            DataRow[] drr = dt.Select(" depth='0' and [Module]='3'", "id asc");
            DataRow[] drr1 = dt.Select(" depth='1' and [Module]='3'", "id asc");
            DataRow[] drr2 = dt.Select(" depth='2' and [Module]='3'", "id asc");
            DataRow[] drr3;
            DataSet ds = new DataSet();
            DataTable tb = new DataTable();
            // Cloning copies only the schema; merging the empty clone creates the DataSet's table,
            // so the rows merged next land in ds.Tables[0].
            tb = dt.Clone();
            ds.Merge(tb);
            ds.Merge(drr);
            // Placeholder row: index 1 is ColumnName in dt's select list, and the id stays null,
            // so its list value is empty, which the handlers read as no choice.
            DataRow dr = ds.Tables[0].NewRow();
            dr[1] = "一级栏目";
            ds.Tables[0].Rows.InsertAt(dr, 0);

            foreach (DataRow d1 in drr1)
            {
                drr = dt.Select(" id=" + d1["ParentID"] + " and [Module]<>'3'", "id asc");
                foreach (DataRow d in drr)
                {
                    // A parent shared by several product children is added once.
                    if (ds.Tables[0].Select(" id=" + d["id"]).Length == 0) ds.Tables[0].ImportRow(d);
                }
            }
            foreach (DataRow d1 in drr2)
            {
                drr3 = dt.Select(" id=" + d1["ParentID"], "id asc");
                foreach (DataRow d2 in drr3)
                {
                    drr = dt.Select(" id=" + d2["ParentID"] + " and [Module]<>'3'", "id asc");
                    foreach (DataRow d3 in drr)
                    {
                        if (ds.Tables[0].Select(" id=" + d3["id"]).Length == 0) ds.Tables[0].ImportRow(d3);
                    }
                }
            }

            DDL1.DataSource = ds;
            DDL1.DataTextField = "ColumnName";
            DDL1.DataValueField = "id";
            DDL1.DataBind();

            // DDL2 and DDL3 hold only their placeholders until DDL1 changes.
            DDL2.Items.Add(new ListItem("二级栏目") { Value = "" });
            DDL3.Items.Add(new ListItem("三级栏目") { Value = "" });
        }

        /// <summary>
        /// The positions of these items carry meaning elsewhere: DDLPage 0/1/2 means 20/50/100
        /// rows, DDLFps and DDLTop 0/1/2 mean any/true/false, and DDLDsp 0/1 means column with
        /// descendants/own column only.
        /// </summary>
        private void DDLPageBind()
        {
            string[] strTmp;

            strTmp = new string[] { "20条", "50条", "100条" };
            DDLPage.DataSource = strTmp; DDLPage.DataBind();

            strTmp = new string[] { "选择", "是", "否" };
            DDLFps.DataSource = strTmp; DDLFps.DataBind();
            DDLTop.DataSource = strTmp; DDLTop.DataBind();

            strTmp = new string[] { "所有", "本栏目" };
            DDLDsp.DataSource = strTmp; DDLDsp.DataBind();
        }

        /// <summary>
        /// Sets every row's "checkbox" input to the select-all box's state; the cast throws if a
        /// row template has no such control.
        /// </summary>
        public void CheckboxslctallSV_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox checkbox = (CheckBox)sender;
            if (checkbox.Checked)
            {
                foreach (RepeaterItem ri in RepeaterNews.Items)
                {
                    HtmlInputCheckBox hincb = (HtmlInputCheckBox)ri.FindControl("checkbox");
                    hincb.Checked = true;
                }
            }
            else
            {
                foreach (RepeaterItem ri in RepeaterNews.Items)
                {
                    HtmlInputCheckBox hincb = (HtmlInputCheckBox)ri.FindControl("checkbox");
                    hincb.Checked = false;
                }
            }
        }

        /// <summary>
        /// Gathers the checked rows' SelectedID values, skipping any that are not integers, in two
        /// forms: unquoted for QH_Product.id and quoted for QH_pList.listid.
        /// </summary>
        protected void ButtondeleteSV_Clicked(object sender, System.EventArgs e)
        {
            bool blflg = true; int ret = 0;
            StringBuilder idListI = new StringBuilder();
            StringBuilder idListS = new StringBuilder();
            foreach (RepeaterItem ri in RepeaterNews.Items)
            {
                HtmlInputCheckBox hincb = (HtmlInputCheckBox)ri.FindControl("checkbox");
                if (hincb.Checked == true)
                {
                    string strSelectedID = ((HtmlInputHidden)ri.FindControl("SelectedID")).Value;
                    int iSelectedID;
                    if (!int.TryParse(strSelectedID, out iSelectedID)) continue;
                    idListI.Append(",'" + strSelectedID + "'");
                    idListS.Append("," + strSelectedID);
                }
            }

            // 删除图片文件
            List<List<string>> lstlst = new List<List<string>>();
            if (idListS.Length > 0)
            {
                // File paths are read before the delete, while the rows still exist; each inner
                // list holds the four columns in select order.
                lstlst = Bll1.ReadDataReaderList("select ImageUrl,Annex,ThumbUrl,displayImg from QH_Product where id in(" + idListS.ToString().Substring(1) + ")", 4);
                ret = Bll1.Delete("delete from QH_Product where id in(" + idListS.ToString().Substring(1) + ")");
                // Linked QH_pList rows of module '3' are removed as well; their count is not
                // checked.
                Bll1.Delete("delete from QH_pList where listid in(" + idListI.ToString().Substring(1) + ") and [module]='3'");
            }
            int iLstCount = lstlst.Count;
            for (int i1 = 0; i1 < iLstCount; i1++)
            {
                // The first three columns each hold one site-relative path; empty ones are skipped
                // and missing files are ignored.
                for (int i2 = 0; i2 < 3; i2++)
                {
                    if (lstlst[i1][i2] != "")
                    {
                        string strFileP = Server.MapPath(lstlst[i1][i2]);
                        if (File.Exists(strFileP)) File.Delete(strFileP);
                    }
                }
                if (lstlst[i1][3].Trim() != "")
                {
                    // displayImg holds comma-separated entries whose path follows the first '-',
                    // e.g. "1-/up/a.jpg,2-/up/b.jpg" deletes /up/a.jpg and /up/b.jpg; an entry
                    // with no '-' makes strTmp[1] throw.
                    string[] strlst3 = lstlst[i1][3].Split(',');
                    foreach (string strItem in strlst3)
                    {
                        string[] strTmp = strItem.Split(new char[] { '-' }, 2);
                        string strFileP = Server.MapPath(strTmp[1].ToString());
                        if (File.Exists(strFileP)) File.Delete(strFileP);
                    }
                }
            }
            // 更改记录数值
            if (ret > 0)
            {
                // Recounts and rebinds so the list reflects the deleted rows before the alert is
                // shown.
                ChangePageCount(ret);
                if (blflg) ClientScript.RegisterStartupScript(this.GetType(), "dSuccess", "<script>alert('删除成功！\\n 并已修改静态页！'); </script>");
                else ClientScript.RegisterStartupScript(this.GetType(), "dfailure", "<script>alert('重新修改内容静态页失败！'); </script>");
            }
        }

        /// <summary>
        /// Deletes the static page NewsDetails_{ID}.html under /NewsCenter, then stores the
        /// neighbouring ids in strID1 and strID2.
        /// </summary>
        private bool BeforeDeleteNews(string ID)
        {
            bool bl_flag = true;
            string strHeadFileName = "NewsDetails";
            string strFileName = strHeadFileName + "_" + ID + ".html";
            string strFile = Server.MapPath("/NewsCenter") + "\\" + strFileName;
            if (File.Exists(strFile)) File.Delete(strFile);//删除与文章相关的静态页面

            GetInfluenceID(ID, out strID1, out strID2);

            return bl_flag;
        }

        private bool AfterDeleteNews()
        {
            bool bl_flag = true;
            return bl_flag;
        }

        /// <summary>
        /// Finds the previous and next product ids around ID in the current column, ordered by id;
        /// "No" means none. Example: ids 3, 5, 9 and ID "5" give "3" and "9"; ID "3" gives "No" and
        /// "5".
        /// </summary>
        private void GetInfluenceID(string ID, out string id1, out string id2)
        {
            id1 = id2 = "No";
            string strColumnID = (string)ViewState["ClmnID"];
            int iColumnID;
            // Returns with both values "No" if the stored column id is not numeric.
            if (!int.TryParse(strColumnID, out iColumnID)) return;
            // This local dt hides the page's column table for the rest of the method.
            DataTable dt;
            dt = Bll1.GetDataTable("select id from QH_Product where ColumnID='" + strColumnID + "' order by id asc");
            if (dt == null) return;

            int iCount = dt.Rows.Count;
            if (iCount <= 1) return;
            // With two rows, any ID other than the first, even one not present, is treated as the
            // second row.
            if (iCount == 2)
            {
                if (dt.Rows[0]["id"].ToString() == ID) id2 = dt.Rows[1]["id"].ToString();
                else id1 = dt.Rows[0]["id"].ToString();
                return;
            }
            for (int i = 0; i < iCount; i++)
            {
                if (dt.Rows[i]["id"].ToString() == ID)
                {

                    if (i == 0) id2 = dt.Rows[1]["id"].ToString();
                    else if (i == iCount - 1) id1 = dt.Rows[i - 1]["id"].ToString();
                    else
                    {
                        id1 = dt.Rows[i - 1]["id"].ToString();
                        id2 = dt.Rows[i + 1]["id"].ToString();
                    }
                    return;
                }
            }
        }

        private int CalculateRecordNumber()
        {
            // Uses the same IN list and QWhere as CreateSource, so the page count matches the rows
            // listed; a null QWhere adds nothing to the string.
            object test = Bll1.DAL1.ExecuteReader("select count(*) as co from QH_Product where ColumnID in(" + (string)ViewState["ClmnIDIn"] + ")" + (string)ViewState["QWhere"]);
            return int.Parse(test.ToString());
        }
        
        private System.Collections.ICollection CreateSource()
        {
            string sqlStr, strOrder = " order1 desc";
            int iDsp = DDLOrder.SelectedIndex;
            // Index 0, and any index not listed, keeps the order1 default.
            switch (iDsp)
            {
                case 1:
                    strOrder = " AddDate desc";
                    break;
                case 2:
                    strOrder = " ModyDate desc";
                    break;
                case 3:
                    strOrder = " CINT(hits) desc";
                    break;
                case 4:
                    strOrder = " id desc";
                    break;
                case 5:
                    strOrder = " id asc";
                    break;
            }
            // switch, IsNull and CINT are Access SQL functions; they turn the flag and access
            // columns into display text under their original names.
            sqlStr = "select * ,switch(firstPageShow=True,'是',firstPageShow=False,'否') as firstPageShow,switch(TopShow=True,'是',TopShow=False,'否') as TopShow,switch(IsNull(Access)=True,'不限',Access='0','不限',Access='1','普通会员',Access='2','高级会员',Access='3','管理员') as Access"
                   + " from QH_Product where ColumnID in(" + (string)ViewState["ClmnIDIn"] + ") " + (string)ViewState["QWhere"]
                   + " order by " + strOrder;
            PageSize = (int)ViewState["PageSize"];
            // GetDataTablePage receives the row offset and page size, e.g. page index 2 at 20 rows
            // starts at row 40; CurrentPage must already be set for this request.
            DataTable DS = Bll1.GetDataTablePage(CurrentPage * PageSize, PageSize, sqlStr);
            if (DS == null) return null;
            // A null result leaves the repeater with no items.
            if (DS.Rows.Count == 0) return null;

            // Adds a yyyy-MM-dd text copy of ModyDate for display; rows with an empty ModyDate
            // leave it blank.
            DS.Columns.Add("ModyDate1");
            foreach (DataRow nr in DS.Rows)
            {
                if (nr["ModyDate"].ToString() != string.Empty)
                    nr["ModyDate1"] = ((DateTime)nr["ModyDate"]).ToString("yyyy-MM-dd");
            }

            return DS.DefaultView;
        }

        /// <summary>
        /// Binds the current page and sets the navigation state plus the strings the markup places
        /// into edit links.
        /// </summary>
        public void ListBind()
        {
            RepeaterNews.DataSource = CreateSource();
            RepeaterNews.DataBind();

            lbnNextPage.Enabled = true;
            lbnPrevPage.Enabled = true;
            // With a single page both links end up disabled.
            if (CurrentPage == PageCount - 1) lbnNextPage.Enabled = false;
            if (CurrentPage == 0) lbnPrevPage.Enabled = false;

            lblCurrentPage.Text = (CurrentPage + 1).ToString();

            // The id1, id2, id3 and Mdl query values are passed through, HTML-encoded, into
            // strBackUrl so the edit links carry them.
            string id1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
            string id2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
            string id3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
            string Mdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            
            // 用于编辑的链接
            strClmnID = (string)ViewState["ClmnID"];

            id1 = Server.HtmlEncode(id1);
            id2 = Server.HtmlEncode(id2);
            id3 = Server.HtmlEncode(id3);
            Mdl = Server.HtmlEncode(Mdl);
            strBackUrl = "&id1=" + id1 + "&id2=" + id2 + "&id3=" + id3 + "&Mdl=" + Mdl;

            // 提交表单后的分页值
            strPage = CurrentPage.ToString();

            // 提交表单后的选中值
            strSel = ViewState["Select"] == null ? "" : (string)ViewState["Select"];
        }

        public void Page_OnClick(Object sender, CommandEventArgs e)
        {
            // Uses the PageCount from the last SetPageDisplay without recounting; next and prev
            // stop at the ends, and other command names leave the page unchanged.
            CurrentPage = (int)ViewState["PageIndex"];
            PageCount = (int)ViewState["PageCount"];

            String cmdName = e.CommandName;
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

            // Keeps the page dropdown in step with the page index.
            DropDownListPage.SelectedIndex = CurrentPage;
            ViewState["PageIndex"] = CurrentPage;
            ListBind();
        }

        protected void DropDownListPage_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The dropdown items are bound in page order from 0, so the selected index is the page
            // index.
            CurrentPage = DropDownListPage.SelectedIndex;
            ViewState["PageIndex"] = CurrentPage;
            PageCount = (int)ViewState["PageCount"];

            ListBind();
        }

        /// <summary>
        /// 删除一个或多个记录后，修改记录数值
        /// </summary>
        /// <param name="deletecount">删除的记录数</param>
        private void ChangePageCount(int deletecount)
        {
            int iCurrentPage = (int)ViewState["PageIndex"]; // 当前页码
            int iRecordCount = (int)ViewState["RecordCount"]; // 总记录数
            int iPageCount = (int)ViewState["PageCount"]; // 总页数
            // Steps back one page when the current page is the last and not the first, and the
            // remaining count equals (PageCount - 1) * PageSize; SetPageDisplay then recounts and
            // clamps the index again.
            if (iCurrentPage + 1 == iPageCount && iRecordCount - deletecount == (iPageCount - 1) * PageSize && iCurrentPage > 0)
                ViewState["PageIndex"] = iCurrentPage - 1;
            SetPageDisplay((int)ViewState["PageIndex"]);
            // Clears select-all, since the rebound rows start unchecked.
            Checkbox1.Checked = false;
            ListBind();

            strClmnID = (string)ViewState["ClmnID"];
        }

        /// <summary>
        /// Recounts matching records, stores the count and page count, clamps the page index and
        /// rebuilds the page dropdown. Example: 45 records at 20 per page gives 45 / 20 = 2 with
        /// remainder 5, so 3 pages; 0 records still gives 1 page.
        /// </summary>
        private void SetPageDisplay(int nPage)
        {
            // The field resets on each request, so the size is taken from ViewState before
            // dividing.
            PageSize = (int)ViewState["PageSize"];

            RecordCount = CalculateRecordNumber();
            ViewState["RecordCount"] = RecordCount;
            lblRecordCount.Text = RecordCount.ToString();

            if (RecordCount % PageSize == 0)
                PageCount = RecordCount / PageSize;
            else
                PageCount = RecordCount / PageSize + 1;
            if (RecordCount == 0) PageCount = 1;
            lblPageCount.Text = PageCount.ToString();
            ViewState["PageCount"] = PageCount;

            // An index past the end moves to the last page; a negative one is not adjusted.
            CurrentPage = nPage < PageCount ? nPage : PageCount - 1;
            ViewState["PageIndex"] = CurrentPage;

            String[] ListItem1 = new string[PageCount];
            for (int i = 1; i <= PageCount; i++)
            {
                int j = i - 1;
                ListItem1[j] = "第" + i.ToString() + "页";
            }
            DropDownListPage.DataSource = ListItem1;
            DropDownListPage.DataBind();
            // With no records the dropdown selection is left unset.
            if (RecordCount > 0) DropDownListPage.SelectedIndex = CurrentPage;
        }

        protected void Bttn2_Click(object sender, EventArgs e)
        {
            // The target is the deepest list with a value: DDL3, else DDL2, else DDL1.
            string NewsClass3 = DDL3.SelectedValue == "" ? DDL2.SelectedValue : DDL3.SelectedValue;
            NewsClass3 = NewsClass3 == "" ? DDL1.SelectedValue : NewsClass3;

            // 判断是否顶级栏目
            if (NewsClass3 == "")
            {
                ClientScript.RegisterStartupScript(this.GetType(), "NoLm", "<script>alert('请选择要移动到的栏目。');</script>");
                return;
            }
            // The target must be a product-module column; a non-product parent picked in DDL1 or
            // DDL2 is refused.
            if (dt.Select(" id=" + NewsClass3 + " and [Module]='3'").Length == 0)
            {
                ClientScript.RegisterStartupScript(this.GetType(), "NotLm", "<script>alert('此栏目非产品模块，请选择其下级产品模块的栏目。');</script>");
                return;
            }
            
            // 判断是否所需移动到的栏目与当前栏目相同
            if (NewsClass3 == (string)ViewState["ClmnID"])
            {
                ClientScript.RegisterStartupScript(this.GetType(), "Self", "<script>alert('已在此栏目下。');</script>");
                return;
            }

            //记录改动的相关信息
            List<List<string>> lstlststr = new List<List<string>>();
            StringBuilder idListS = new StringBuilder();
            StringBuilder idListI = new StringBuilder();
            foreach (RepeaterItem ri in RepeaterNews.Items)
            {
                HtmlInputCheckBox hincb = (HtmlInputCheckBox)ri.FindControl("checkbox");
                if (hincb.Checked == true)
                {
                    string strSelectedID = ((HtmlInputHidden)ri.FindControl("SelectedID")).Value;
                    int iSelectedID;
                    if (!int.TryParse(strSelectedID, out iSelectedID)) continue;
                    idListS.Append("," + strSelectedID);
                    idListI.Append(",'" + strSelectedID + "'");
                    // Each pair is [product id, target column id], the form UpdateMove takes.
                    List<string> lststr = new List<string>(new string[] { strSelectedID, NewsClass3 });
                    lstlststr.Add(lststr);
                }
            }

            if (idListS.Length == 0)
            {
                ClientScript.RegisterStartupScript(this.GetType(), "NoSel", "<script>alert('请选择要移动的产品。');</script>");
                return;
            }

            string strRow = "select id,ColumnID from QH_Product where id in (" + idListS.ToString().Substring(1) + ")";
            string strNew = "UPDATE QH_Product SET ColumnID=@ColumnID WHERE ID=@ID";
            string[] strCol = { "ColumnID" };
            // 按选择的转换进行转换
            int ret = Bll1.UpdateMove(strRow, strNew, strCol, lstlststr);
            // The QH_pList rows are deleted whether or not the update succeeded.
            Bll1.Delete("delete from QH_pList where listid in(" + idListI.ToString().Substring(1) + ") and [module]='3'");
            if (ret == lstlststr.Count)
            {
                // Moved rows drop out of the list unless the target column is itself in the
                // ClmnIDIn list, such as a child column.
                ChangePageCount(ret);
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "MoveOk", "<script>alert('移动成功！');</script>");
            }
            else this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "MoveFail", "<script>alert('移动失败！');</script>");
        }

        protected void DDLPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Indexes 0/1/2 match the "20条", "50条" and "100条" items; the view then restarts at the
            // first page.
            switch (DDLPage.SelectedIndex)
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

        /// <summary>
        /// Rebuilds the column IN list from DDLDsp, builds QWhere from DDLFps, DDLTop and the title
        /// keyword, and saves the choices in Select. Example: Fps 1, Top 2, keyword abc gives " and
        /// firstPageShow=true  and TopShow=false  and Title like '%abc%' " and Select "0_1_2_abc".
        /// </summary>
        protected void DDLFps_SelectedIndexChanged(object sender, EventArgs e)
        {
            string strSel = "";
            // 列表条件
            switch (DDLDsp.SelectedIndex)
            {
                // 本栏目及下级栏目
                case 0:
                    ViewState["ClmnIDIn"] = GetColumnIDIn((string)ViewState["ClmnID"]);//本栏信息
                    break;
                // 本栏目
                case 1:
                    string strClmnIDOwn = (string)ViewState["ClmnID"];
                    int iClmnIDOwn;
                    // A non-numeric stored id gives "''", which matches no column.
                    ViewState["ClmnIDIn"] = int.TryParse(strClmnIDOwn, out iClmnIDOwn) ? "'" + strClmnIDOwn + "'" : "''";
                    break;
            }

            // 是否一级信息条件
            switch (DDLFps.SelectedIndex)
            {
                case 0:
                    break;
                case 1:
                    strWhere = " firstPageShow=true ";
                    break;
                case 2:
                    strWhere = " firstPageShow=false ";
                    break;
            }

            // 是否固顶
            switch (DDLTop.SelectedIndex)
            {
                case 0:
                    break;
                case 1:
                    strWhere = strWhere == "" ? " TopShow=true " : strWhere + " and TopShow=true ";
                    break;
                case 2:
                    strWhere = strWhere == "" ? " TopShow=false " : strWhere + " and TopShow=false ";
                    break;
            }

            // 标题关键字
            if (TSrch.Value.Trim() != "" && TSrch.Value.Trim() != "请输入信息标题关键字")
            {
                TSrch.Value = TSrch.Value;
                // Black text marks a real keyword; the else branch greys the prompt text.
                TSrch.Style.Add("color", "Black");
                // Single quotes are doubled so the keyword stays inside its string literal.
                string strKey = TSrch.Value.Trim().Replace("'", "''");
                strWhere = strWhere == "" ? " Title like '%" + strKey + "%' " : strWhere + " and Title like '%" + strKey + "%' ";
                strSel = TSrch.Value.Trim();

            }
            else TSrch.Style.Add("color", "Gray");

            // The leading " and " lets QWhere follow the ColumnID IN clause directly.
            strWhere = strWhere == "" ? "" : " and " + strWhere;
            ViewState["QWhere"] = strWhere;

            // URL-encoded because it ends up in the Sel query string of edit links; Page_Load
            // reads it back through Request.QueryString.
            ViewState["Select"] = Server.UrlEncode(DDLDsp.SelectedIndex.ToString() + "_" + DDLFps.SelectedIndex.ToString() + "_" + DDLTop.SelectedIndex.ToString() + "_" + strSel);

            // Keeps the current page index, which SetPageDisplay clamps to the new page count.
            SetPageDisplay((int)ViewState["PageIndex"]);
            ListBind();
        }

        protected void DDLOrder_SelectedIndexChanged(object sender, EventArgs e)
        {
            // CreateSource reads DDLOrder directly, so a new order only needs a reset to the first
            // page.
            SetPageDisplay(0);
            ListBind();
        }

        protected void DDL1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (DDL1.SelectedValue == "")
            {
                // DDL2 and DDL3 are cleared first because DDLDataBind adds their placeholders with
                // Items.Add.
                DDL2.Items.Clear(); DDL3.Items.Clear();
                DDLDataBind();
                return;
            }

            DataRow[] drr;
            DataSet ds = new DataSet();
            DataTable tb = new DataTable();
            tb = dt.Clone();
            ds.Merge(tb);
            DataRow dr = ds.Tables[0].NewRow();
            dr[1] = "二级栏目";
            ds.Tables[0].Rows.InsertAt(dr, 0);

            // Product children of the chosen column come first, in id order.
            drr = dt.Select(" ParentID='" + DDL1.SelectedValue + "' and [Module]='3'", "id asc");
            foreach (DataRow d in drr)
            {
                ds.Tables[0].ImportRow(d);
            }
            // A non-product child is added only if it has product children, so each DDL2 entry
            // leads to a product column.
            drr = dt.Select(" ParentID='" + DDL1.SelectedValue + "' and [Module]<>'3'", "id asc");
            foreach (DataRow d1 in drr)
            {
                if (dt.Select(" ParentID='" + d1["id"] + "' and [Module]='3'").Length > 0) ds.Tables[0].ImportRow(d1);
            }

            DDL2.DataSource = ds;
            DDL2.DataTextField = "ColumnName";
            DDL2.DataValueField = "id";
            DDL2.DataBind();

            // DDL3 is reset to its placeholder, since its old items belonged to the previous DDL2
            // choice.
            DDL3.Items.Clear();
            DDL3.Items.Add(new ListItem("三级栏目") { Value = "" });
        }

        protected void DDL2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no DDL2 choice, DDL3 is left holding only its placeholder.
            if (DDL2.SelectedValue == "")
            {
                DDL3.Items.Clear();
                ListItem li1 = new ListItem("三级栏目");
                li1.Value = "";
                DDL3.Items.Add(li1);
                return;
            }

            DataRow[] drr;
            DataSet ds = new DataSet();
            DataTable tb = new DataTable();
            tb = dt.Clone();
            ds.Merge(tb);
            DataRow dr = ds.Tables[0].NewRow();
            dr[1] = "三级栏目";
            ds.Tables[0].Rows.InsertAt(dr, 0);
            // DDL3 offers only the product-module children of the DDL2 choice.
            drr = dt.Select(" ParentID='" + DDL2.SelectedValue + "' and [Module]='3'", "id asc");
            foreach (DataRow d in drr)
            {
                ds.Tables[0].ImportRow(d);
            }

            DDL3.DataSource = ds;
            DDL3.DataTextField = "ColumnName";
            DDL3.DataValueField = "id";
            DDL3.DataBind();
        }

    }
}
