/*
 * Lets a logged-in member pick a category of products (rows of QH_Column whose Module is '3') and
 * shows a paged list of matching QH_Product rows. Every request loads the whole category table
 * into dt. The first GET also checks the member, fills the header and binds three groups of
 * drop-down lists. A search by keyword, by drop-down choice or by the id posted in HdnPtClmnID
 * stores its SQL WHERE clause in ViewState["QWhere"]. SetPageDisplay then counts the rows and
 * builds the page list, and ListBind fetches one page. The paging handlers reuse QWhere, PageIndex
 * and PageCount from ViewState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Text.RegularExpressions;
using System.Data;
using System.Text;

namespace CmsApp20.MemberManage
{
    public partial class Member_BuyProduct : System.Web.UI.Page
    {
        private BLL1.BLL Bll1 = new BLL1.BLL();
        protected string strUserName;
        protected string strEcUserName = "";
        protected string strTitle;
        /// <summary>
        /// Label of the current search, either the chosen category's name or the search text. It
        /// survives postbacks through ViewState["ProductType"], which DataToBind reads back.
        /// </summary>
        protected string strProductType = "";
        /// <summary>
        /// These paging fields reset on each request. Their lasting values live in ViewState under
        /// PageSize, PageIndex and PageCount.
        /// </summary>
        private int PageSize;
        private int RecordCount;
        private int PageCount;
        private int CurrentPage;
        /// <summary>
        /// The full category table. It is reloaded on every request, not only the first, because
        /// the event handlers and the drop-down binders all query it.
        /// </summary>
        DataTable dt;

        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs before the IsPostBack test because event handlers run after Page_Load and
            // need dt to be filled.
            dt = Bll1.DAL1.GetDataSet("select id,ColumnName,ParentID,depth,Order1,IDMark,[Module],ListContent from QH_Column ").Tables[0];
            if (dt == null)
            {
                return;
            }
            // The Select calls below sort by the computed integer "Order" column, so categories
            // order numerically. As text, "10" would sort before "9".
            AddClmnOderInt(dt);

            if (!IsPostBack)
            {
                //隐藏的输入框保存页大小。固定为20条
                PageSize = 20;
                // The page size is kept in ViewState because the PageSize field is reset on
                // postbacks. SetPageDisplay and CreateSource read it back from there.
                ViewState["PageSize"] = PageSize;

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

                DataToBind();

                TopDataBind();

                DDLTop1DataBind();
                DDLTop2DataBind();
                DDLTop3DataBind();

                // The product list stays hidden until a search fills it.
                ProductList.Style["display"] = "none"; 
            }
        }

        /// <summary>
        /// Adds an Int32 column "Order" whose DataColumn expression converts Order1. The DataTable
        /// evaluates the expression itself, so the column follows Order1 without any copying.
        /// </summary>
        private void AddClmnOderInt(DataTable dTableClmn)
        {
            DataColumn dColumnOrderInt = new DataColumn("Order");
            dColumnOrderInt.DataType = Type.GetType("System.Int32");
            dColumnOrderInt.Expression = "Convert(Order1, 'System.Int32')";
            dTableClmn.Columns.Add(dColumnOrderInt);
        }

        /// <summary>
        /// Must run on every postback because strTitle is a plain field and starts empty on each
        /// request. Reads the first QH_SiteInfo row into the title and into the Top1 header
        /// control.
        /// </summary>
        private void DataToBind()
        {
            string[] strAr = Bll1.DAL1.ReadDataReaderStringArray("select top 1 SiteTitle,SiteLogo,CompanyName,AuthorCode from QH_SiteInfo", 4);
            strTitle = strAr[0];
            // When the fourth value, the authorization code, fails MemberCommen.IsAuthorized, a
            // fixed suffix is appended to the title.
            if (!MemberCommen.IsAuthorized(strAr[3]))
            {
                strTitle += "-创都启航企业网站管理系统";
            }
            Top1.strLogoUrl = strAr[1];
            Top1.strCompany = strAr[2];

            // Restores the search label. It is null until a search has stored one.
            strProductType = (string)ViewState["ProductType"];
        }

        /// <summary>
        /// Writes into HdnPtTop a comma-separated list of id,name pairs, with each name cut to 20
        /// characters. All top-level product categories go into the list. Depth-1 and depth-2
        /// product categories are added only when their parent is not a product category. For
        /// example, ids 5 "Phones" and 9 "Cases" give ",5,Phones,9,Cases", which is stored as
        /// "5,Phones,9,Cases".
        /// </summary>
        private void TopDataBind()
        {
            DataRow[] drP1 = dt.Select(" depth='0' and [Module]='3'", "Order asc");
            DataRow[] drP2 = dt.Select(" depth='1' and [Module]='3'", "Order asc");
            DataRow[] drP3 = dt.Select(" depth='2' and [Module]='3'", "Order asc");

            DataRow[] drP;
            DataRow[] drF;
            StringBuilder strIDMarkIn = new StringBuilder();

            foreach (DataRow drC in drP1)
            {
                strIDMarkIn.Append(","+drC["id"]+",");
                strIDMarkIn.Append(BLL1.BLL.GetSubString(drC["ColumnName"].ToString(), 20));
            }

            foreach (DataRow drC in drP2)
            {
                //把不是产品的父级的栏目滤掉
                drP = dt.Select(" id=" + drC["ParentID"]+" and [Module]<>'3'", "Order asc");
                // One match means the parent exists and its Module is not '3'. Children of product
                // parents are left out here.
                if (drP.Length == 1)
                {
                    strIDMarkIn.Append(","+drC["id"] + ",");
                    strIDMarkIn.Append(BLL1.BLL.GetSubString(drC["ColumnName"].ToString(), 20));
                }
            }

            foreach (DataRow drC in drP3)
            {
                //把不是产品的父级的栏目滤掉
                drF = dt.Select(" id=" + drC["ParentID"]+" and [Module]<>'3'", "Order asc");
                if (drF.Length == 1)
                {
                    strIDMarkIn.Append(","+drC["id"] + ",");
                    strIDMarkIn.Append(BLL1.BLL.GetSubString(drC["ColumnName"].ToString(), 20));
                }
            }
            // An empty builder is handled separately, because Substring(1) on an empty string
            // would throw.
            if (strIDMarkIn.Length == 0)
            {
                HdnPtTop.Value = "";
                return;
            }
            HdnPtTop.Value = (strIDMarkIn.ToString()).Substring(1);
        }

        /// <summary>
        /// Binds DDL1 with top-level product categories, sorted by Order, after a placeholder row.
        /// Every handler treats index 0, or an empty SelectedValue, as "nothing chosen".
        /// </summary>
        private void DDLTop1DataBind()
        {
            DataRow[] drP1 = dt.Select(" depth='0' and [Module]='3'", "Order asc");

            // Clone copies only the schema, so the new table starts with no rows.
            DataTable myDataTable = dt.Clone();
            DataRow newRow = myDataTable.NewRow();
            // Column 1 is ColumnName in the select list, so the placeholder shows empty text.
            newRow[1] = "";
            myDataTable.Rows.Add(newRow.ItemArray);

            foreach (DataRow drC in drP1)
            {
                // The shortened name is written back into dt's own row. Later code in the same
                // request, such as GetIDMarkSubIN setting the product type, sees the 16-character
                // text.
                drC["ColumnName"] = BLL1.BLL.GetSubString(drC["ColumnName"].ToString(), 16);
                myDataTable.ImportRow(drC);
            }
            DDL1.DataSource = myDataTable;
            DDL1.DataTextField = "ColumnName";
            DDL1.DataValueField = "id";
            DDL1.DataBind();

            // DDL2 and DDL3 depend on DDL1's choice, which this rebinding resets. They are cleared
            // to a single blank item.
            ClearDLL(DDL2);
            ClearDLL(DDL3);
        }

        /// <summary>
        /// Second group: depth-1 product categories whose parent is not a product category, listed
        /// in DDLTop21, with their children shown in DDLTop22.
        /// </summary>
        private void DDLTop2DataBind()
        {
            DataRow[] drP1 = dt.Select(" depth='1' and [Module]='3'", "Order asc");
            DataRow[] drP;

            DataTable myDataTable = dt.Clone();
            DataRow newRow = myDataTable.NewRow();
            newRow[1] = "";
            myDataTable.Rows.Add(newRow.ItemArray);

            foreach (DataRow drC in drP1)
            {
                //把不是产品的父级的栏目滤掉
                drP = dt.Select(" id=" + drC["ParentID"]+" and [Module]<>'3'", "Order asc");
                if (drP.Length == 1)
                {
                    drC["ColumnName"] = BLL1.BLL.GetSubString(drC["ColumnName"].ToString(), 16);
                    myDataTable.ImportRow(drC);
                }
            }
            // Only the placeholder row means there is nothing to list. The row is hidden and the
            // list left unbound. Handlers check this display style to skip rebinding.
            if (myDataTable.Rows.Count == 1)
            {
                trTop2.Style["display"] = "none";
                return;
            }
            ClearDLL(DDLTop22);

            DDLTop21.DataSource = myDataTable;
            DDLTop21.DataTextField = "ColumnName";
            DDLTop21.DataValueField = "id";
            DDLTop21.DataBind();
        }

        /// <summary>
        /// Third group: depth-2 product categories with a non-product parent, in DDLTop3. The table
        /// row is hidden when there are none.
        /// </summary>
        private void DDLTop3DataBind()
        {
            DataRow[] drP1 = dt.Select(" depth='2' and [Module]='3'", "Order asc");
            DataRow[] drP;

            DataTable myDataTable = dt.Clone();
            DataRow newRow = myDataTable.NewRow();
            newRow[1] = "";
            myDataTable.Rows.Add(newRow.ItemArray);

            foreach (DataRow drC in drP1)
            {
                //把不是产品的父级的栏目滤掉
                drP = dt.Select(" id=" + drC["ParentID"]+" and [Module]<>'3'", "Order asc");
                if (drP.Length == 1)
                {
                    drC["ColumnName"] = BLL1.BLL.GetSubString(drC["ColumnName"].ToString(), 16);
                    myDataTable.ImportRow(drC);
                }
            }
            if (myDataTable.Rows.Count == 1)
            {
                trTop3.Style["display"] = "none";
                return;
            }
            DDLTop3.DataSource = myDataTable;
            DDLTop3.DataTextField = "ColumnName";
            DDLTop3.DataValueField = "id";
            DDLTop3.DataBind();
        }

        /// <summary>
        /// Leaves exactly one blank item with an empty value, so SelectedIndex is 0 and
        /// SelectedValue is "".
        /// </summary>
        private void ClearDLL(DropDownList DDL)
        {
            DDL.Items.Clear();
            ListItem dllitem = new ListItem("");
            dllitem.Value = "";
            DDL.Items.Add(dllitem);
        }

        /// <summary>
        /// Turns each single and double quote into a space, then trims. For example, " it's \"x\" "
        /// becomes "it s  x".
        /// </summary>
        public static string FunStrcolon(string str)
        {
            str = str.Replace("'", " ");
            str = str.Replace("\"", " ");
            str = str.Trim();
            return str;
        }

        protected void DDL1_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataToBind();

            // Clearing the text matters because BtnSearchIDOrText searches by text before looking
            // at the drop-downs.
            SearchText.Value = "";

            ClearDLL(DDL3);
            if (DDL1.SelectedValue == "")
            {
                ClearDLL(DDL2);
                return;
            }

            // Rebinding the other groups resets them to blank, so only DDL1's group holds a
            // choice. Groups whose row is hidden have no lists to rebind.
            if (trTop2.Style["display"] != "none")
            {
                DDLTop2DataBind();
            }
            if (trTop3.Style["display"] != "none")
            {
                DDLTop3DataBind();
            }

            DataRow[] drP1;

            DataTable myDataTable = dt.Clone();
            DataRow newRow = myDataTable.NewRow();
            newRow[1] = "";
            myDataTable.Rows.Add(newRow.ItemArray);

            // Fills DDL2 with the product categories whose ParentID is the chosen DDL1 id.
            drP1 = dt.Select(" ParentID='" + DDL1.SelectedValue + "' and [Module]='3'", "Order asc");
            foreach (DataRow drC in drP1)
            {
                drC["ColumnName"] = BLL1.BLL.GetSubString(drC["ColumnName"].ToString(), 16);
                myDataTable.ImportRow(drC);
            }
            DDL2.DataSource = myDataTable;
            DDL2.DataTextField = "ColumnName";
            DDL2.DataValueField = "id";
            DDL2.DataBind();

            // The list is hidden because results shown earlier may no longer match the new choice.
            ProductList.Style["display"] = "none"; 
        }

        /// <summary>
        /// Same pattern one level down: it fills DDL3 from DDL2's choice. DDL1 is not rebound, so
        /// its selection stays.
        /// </summary>
        protected void DDL2_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataToBind();

            SearchText.Value = "";
            if (DDL2.SelectedValue == "")
            {
                ClearDLL(DDL3);
                return;
            }

            if (trTop2.Style["display"] != "none")
            {
                DDLTop2DataBind();
            }
            if (trTop3.Style["display"] != "none")
            {
                DDLTop3DataBind();
            }

            DataRow[] drP1;

            DataTable myDataTable = dt.Clone();
            DataRow newRow = myDataTable.NewRow();
            newRow[1] = "";
            myDataTable.Rows.Add(newRow.ItemArray);

            drP1 = dt.Select(" ParentID='" + DDL2.SelectedValue + "' and [Module]='3'", "Order asc");
            foreach (DataRow drC in drP1)
            {
                drC["ColumnName"] = BLL1.BLL.GetSubString(drC["ColumnName"].ToString(), 16);
                myDataTable.ImportRow(drC);
            }
            DDL3.DataSource = myDataTable;
            DDL3.DataTextField = "ColumnName";
            DDL3.DataValueField = "id";
            DDL3.DataBind();

            ProductList.Style["display"] = "none"; 
        }

        /// <summary>
        /// Rebinds DDL1's group, which also clears DDL2 and DDL3, and the third group. It then
        /// fills DDLTop22 with the children of the chosen DDLTop21 id. DDLTop21 itself is not
        /// rebound, so its choice stays.
        /// </summary>
        protected void DDLTop21_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataToBind();

            SearchText.Value = "";
            if (DDLTop21.SelectedValue == "")
            {
                ClearDLL(DDLTop22);
                return;
            }

            DDLTop1DataBind();
            if (trTop3.Style["display"] != "none")
            {
                DDLTop3DataBind();
            }

            DataRow[] drP1;

            DataTable myDataTable = dt.Clone();
            DataRow newRow = myDataTable.NewRow();
            newRow[1] = "";
            myDataTable.Rows.Add(newRow.ItemArray);

            drP1 = dt.Select(" ParentID='" + DDLTop21.SelectedValue + "' and [Module]='3'", "Order asc");
            foreach (DataRow drC in drP1)
            {
                drC["ColumnName"] = BLL1.BLL.GetSubString(drC["ColumnName"].ToString(), 16);
                myDataTable.ImportRow(drC);
            }
            DDLTop22.DataSource = myDataTable;
            DDLTop22.DataTextField = "ColumnName";
            DDLTop22.DataValueField = "id";
            DDLTop22.DataBind();

            ProductList.Style["display"] = "none"; 
        }

        /// <summary>
        /// Resets the other two groups so the DDLTop3 choice is the only one left.
        /// </summary>
        protected void DDLTop3_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataToBind();

            SearchText.Value = "";

            DDLTop1DataBind();
            if (trTop2.Style["display"] != "none")
            {
                DDLTop2DataBind();
            }

            ProductList.Style["display"] = "none"; 
        }

        protected void BtnSearchIDOrText_Click(object sender, EventArgs e)
        {
            DataToBind();

            string strText = SearchText.Value.Trim();
            if (strText != "")
            {
                // After trimming, any inner whitespace makes the search do nothing. "phone" is
                // searched, but "red phone" returns leaving the page as it was.
                if (!Regex.IsMatch(strText, @"^[^\s]+$"))
                {
                    return;
                }

                DDLTop1DataBind();
                DDLTop2DataBind();
                DDLTop3DataBind();
                ViewState["ProductType"] = strProductType = strText;
                // Quotes in the keyword are doubled inside the LIKE literal. For example, abc
                // gives " where title like '%abc%' ".
                ViewState["QWhere"] = " where title like '%" + strText.Replace("'", "''") + "%' ";
                SetPageDisplay();
                ListBind();
                return;
            }

            string strColumnIDIn = "";           
            string strDropColumnID = "";
            // Groups are checked in order: DDL1's, then DDLTop21's, then DDLTop3. Inside a group
            // the deepest non-blank list wins. With DDL1=5, DDL2=12 and DDL3 blank, the id is 12.
            // The Items.Count checks are needed because an empty, never-bound list reports
            // SelectedIndex -1, which is not 0.
            if (DDL1.Items.Count > 0 && DDL1.SelectedIndex != 0)
            {
                if (DDL3.SelectedIndex != 0)
                {
                    strDropColumnID = DDL3.SelectedValue;
                }
                else if (DDL2.SelectedIndex != 0)
                {
                    strDropColumnID = DDL2.SelectedValue;
                }
                else
                {
                    strDropColumnID = DDL1.SelectedValue;
                }
            }
            else if (DDLTop21.Items.Count > 0 && DDLTop21.SelectedIndex != 0)
            {
                if (DDLTop22.SelectedIndex != 0)
                {
                    strDropColumnID = DDLTop22.SelectedValue;
                }
                else
                {
                    strDropColumnID = DDLTop21.SelectedValue;
                }
            }
            else if (DDLTop3.Items.Count > 0 && DDLTop3.SelectedIndex != 0)
            {
                strDropColumnID = DDLTop3.SelectedValue;
            }
            else
            {
                ViewState["ProductType"] = strProductType = "";
                ProductList.Style["display"] = "none"; 
                return;
            }

            // Gets a list such as ",'12','15'". The list is empty for an invalid or unknown id, or
            // when a category has nothing to list.
            GetIDMarkSubIN(ref strColumnIDIn, strDropColumnID, "3", out strProductType);
            if (strColumnIDIn == "")
            {
                ProductList.Style["display"] = "none"; 
                return;
            }

            ViewState["ProductType"] = strProductType;
                
            // Substring(1) drops the leading comma, so ",'12','15'" becomes "'12','15'" inside
            // in().
            ViewState["QWhere"] = " where ColumnID in(" + strColumnIDIn.Substring(1) + ") ";
            SetPageDisplay();
            ListBind();
        }

        /// <summary>
        /// Searches by the category id posted in the hidden field HdnPtClmnID. It clears the
        /// keyword and resets all three drop-down groups first.
        /// </summary>
        protected void BtnSearchID_Click(object sender, EventArgs e)
        {
            DataToBind();
            SearchText.Value = "";

            DDLTop1DataBind();
            DDLTop2DataBind();
            DDLTop3DataBind();

            string strColumnIDIn = "";
            GetIDMarkSubIN(ref strColumnIDIn, HdnPtClmnID.Value, "3", out strProductType);
            if (strColumnIDIn == "")
            {
                ProductList.Style["display"] = "none";
                return;
            }

            ViewState["ProductType"] = strProductType;

            ViewState["QWhere"] = " where ColumnID in(" + strColumnIDIn.Substring(1) + ") ";
            SetPageDisplay();
            ListBind();
        }

        public void Page_OnClick(Object sender, CommandEventArgs e)
        {
            DataToBind();

            // Needs an earlier search in this page's life, because these casts unbox the ViewState
            // entries that SetPageDisplay writes.
            CurrentPage = (int)ViewState["PageIndex"];
            PageCount = (int)ViewState["PageCount"];

            string cmdName = e.CommandName;
            switch (cmdName)
            {
                case "next":
                    // "next" stops at the last page index and "prev" stops at 0. Any other command
                    // name keeps the current page.
                    if (CurrentPage < PageCount - 1)
                        CurrentPage++;
                    break;

                case "prev":
                    if (CurrentPage > 0)
                        CurrentPage--;
                    break;
            }
            // Keeps the page drop-down in step with the page reached through the links.
            DropDownListPage.SelectedIndex = CurrentPage;
            ViewState["PageIndex"] = CurrentPage;
            ListBind();
        }

        /// <summary>
        /// Recounts the rows for the current QWhere and rebuilds the page list, starting again from
        /// page 0. PageCount is rounded up: 45 rows at 20 per page gives 2 + 1 = 3 pages, and 40
        /// rows gives 2.
        /// </summary>
        private void SetPageDisplay()
        {
            PageSize = (int)ViewState["PageSize"];

            RecordCount = CalculateRecordNumber();
            lblRecordCount.Text = RecordCount.ToString();

            if (RecordCount % PageSize == 0)
            {
                PageCount = (RecordCount / PageSize);
            }
            else
            {
                PageCount = (RecordCount / PageSize) + 1;
            }

            // Zero rows would give zero pages. Forcing 1 keeps one entry in the page drop-down and
            // lets ListBind treat page 0 as the last page.
            if (RecordCount == 0)
            {
                PageCount = 1;
            }
            lblPageCount.Text = PageCount.ToString();
            ViewState["PageCount"] = PageCount;

            CurrentPage = 0;

            ViewState["PageIndex"] = CurrentPage;

            // One label per page, so each drop-down index equals a zero-based page index.
            string[] StrPageList = new string[PageCount];

            for (int i = 1; i <= PageCount; i++)
            {
                int nPage = i - 1;
                StrPageList[nPage] = "第" + i.ToString() + "页";
            }

            DropDownListPage.DataSource = StrPageList;
            DropDownListPage.DataBind();
        }

        private int CalculateRecordNumber()
        {
            // Uses the same stored WHERE clause as CreateSource, so the count matches the rows
            // being paged.
            return Bll1.DAL1.ExecuteReader("select count(*) as co from QH_Product " + (string)ViewState["QWhere"]);
        }

        private System.Collections.ICollection CreateSource()
        {
            // Newest products come first because rows are ordered by id descending.
            string strSQL = "select id ,title,price from QH_Product " + (string)ViewState["QWhere"] + " order by id desc";

            PageSize = (int)ViewState["PageSize"];

            // The offset is the page index times the page size. Page index 2 at size 20 starts at
            // row 40.
            DataTable dtSource = Bll1.GetDataTablePage(CurrentPage * PageSize, PageSize, strSQL);
            if (dtSource == null)
            {
                return null;
            }
            // A null or empty result returns null, so the repeater binds no rows.
            if (dtSource.Rows.Count == 0)
            {
                return null;
            }
            return dtSource.DefaultView;
        }

        /// <summary>
        /// Relies on CurrentPage and PageCount having been set earlier in this request, by
        /// SetPageDisplay or a paging handler. With a single page, both links are disabled.
        /// </summary>
        public void ListBind()
        {
            RepeaterProduct.DataSource = CreateSource();
            RepeaterProduct.DataBind();
            ProductList.Style["display"] = "";

            lbnNextPage.Enabled = true;
            lbnPrevPage.Enabled = true;

            if (CurrentPage == PageCount - 1)
            {
                lbnNextPage.Enabled = false;
            }
            if (CurrentPage == 0)
            {
                lbnPrevPage.Enabled = false;
            }
            lblCurrentPage.Text = (CurrentPage + 1).ToString();
        }

        protected void DropDownListPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataToBind();

            // The drop-down index is the zero-based page, because SetPageDisplay fills it in page
            // order.
            CurrentPage = DropDownListPage.SelectedIndex;
            ViewState["PageIndex"] = CurrentPage;
            PageCount = (int)ViewState["PageCount"];
            ListBind();
        }

        //取当前文档所属的栏目的指定模块idin
        private void GetIDMarkSubIN(ref string strColumnIDIn, string strID, string strMdl, out string strProductType)
        {
            // Puts into strColumnIDIn a comma-led list of quoted category ids for strID and sets
            // strProductType to that category's name. A blank, non-numeric or unknown id leaves
            // the list as passed in and the type empty. After this check, strID holds only digits
            // where it is joined into the Select filters below.
            if (string.IsNullOrEmpty(strID) || !Regex.IsMatch(strID, @"^\d+$"))
            {
                strProductType = "";
                return;
            }

            DataRow[] drP = dt.Select("id=" + strID);
            if (drP.Length == 0)
            {
                strProductType = "";
                return; 
            }

            strProductType = drP[0]["ColumnName"].ToString();

            DataRow[] drF;
            string strListContent = drP[0]["ListContent"].ToString();
            //strDepth与栏目属性有关
            string strDepth = drP[0]["depth"].ToString();
            // A depth-2 category, or one whose ListContent is "0", lists only itself. If its
            // Module differs from strMdl the list becomes ",'0'", which is still non-empty, so
            // callers run a query on ColumnID '0'.
            if (strDepth == "2" || strListContent == "0")
            {
                if (strMdl == drP[0]["Module"].ToString())
                {
                    strColumnIDIn = ",'" + strID + "'";
                }
                else
                {
                    strColumnIDIn = ",'0'";
                }
                return;
            }
            // A depth-1 category lists its direct children of module strMdl, then itself unless
            // ListContent is "2". Children 15 and 16 of id 12 give ",'15','16','12'". With no
            // children and ListContent "2" the list stays empty.
            if (strDepth == "1")
            {
                drP = dt.Select("ParentID='" + strID + "' and Module='" + strMdl + "'");
                for (int j = 0; j < drP.Length; j++)
                {
                    strColumnIDIn += ",'" + drP[j]["id"] + "'";
                }
                if (strListContent != "2")
                {
                    strColumnIDIn += ",'" + strID + "'";
                }
                return;
            }

            // A top-level category lists each child of module strMdl followed by that child's own
            // matching children, then itself unless ListContent is "2". Id 5 with child 12, which
            // has child 15, and child 13 gives ",'12','15','13','5'".
            drP = dt.Select("ParentID='" + strID + "' and Module='" + strMdl + "'");
            for (int j = 0; j < drP.Length; j++)
            {
                strColumnIDIn += ",'" + drP[j]["id"] + "'";
                drF = dt.Select("ParentID='" + drP[j]["id"] + "' and Module='" + strMdl + "'");
                for (int k = 0; k < drF.Length; k++)
                {
                    strColumnIDIn += ",'" + drF[k]["id"] + "'";
                }
            }
            if (strListContent != "2")
            {
                strColumnIDIn += ",'" + strID + "'";
            }
        }
    }
}
