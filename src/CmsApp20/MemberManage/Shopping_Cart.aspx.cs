/*
 * Maintains a member's shopping basket, where unsettled items are the ShopCart_basket rows with
 * basket_check 0. On first load the user name is resolved and checked, then stored in ViewState.
 * SetBasket then uses the id query value to either raise the count on an existing row for that
 * product or insert a new row, and DataToBind loads the rows, adds per-row totals and product
 * links, and binds the DataGrid. The grid's edit, cancel, update, delete and paging handlers
 * change the grid or database state and then call DataToBind. The string "aaaa" in strProductID is
 * the marker for a product id that matched no product.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Text;


namespace CmsApp20.MemberManage
{
    public partial class Shopping_Cart : System.Web.UI.Page
    {
        /// <summary>
        /// DAL1 on this object runs every query on the page.
        /// </summary>
        private BLL1.BLL Bll1 = new BLL1.BLL();

        

        /// <summary>
        /// These fields last for one request; strUserName is restored from ViewState inside
        /// DataToBind so it is available on postbacks.
        /// </summary>
        string strUserName= "";
        string strProductPrice = "";
        string strProductID = "";
        string strProductName = "";
        string strCount = "";
        string strBasketID = "";
        protected string strTitle;
        /// <summary>
        /// URL-encoded user name for use by the markup.
        /// </summary>
        protected string strEcUserName = "";
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!IsPostBack)
            {
                // When an id is present, the overload that takes the product id is used to resolve
                // the user.
                strProductID = Request.QueryString["id"];
                if (strProductID != null)
                {
                    strUserName = MemberCommen.GetAndTestUserName(strProductID);
                }
                else
                {
                    strUserName = MemberCommen.GetAndTestUserName();//测试用户名是否存在

                }
                if (string.IsNullOrEmpty(strUserName))
                {
                    return;
                }
                else
                {
                    if (!MemberCommen.TestUserNameRandomCode(Bll1.DAL1,strUserName))
                    {
                        return;
                    }
                    else
                    {
                        ViewState["UserName"] = strUserName;
                    }
                }
                // SetBasket runs before DataToBind so that a newly added item appears in the grid
                // that is bound.
                SetBasket();
                DataToBind();
            }
        }

        /// <summary>
        /// Three cases: a real id adds the product or raises its count, "aaaa" shows a not-found
        /// alert, and a null or empty id does nothing.
        /// </summary>
        private void SetBasket()
        {
            // GetProductInfo reads the id again and may replace it with "aaaa".
            GetProductInfo();
            bool bflag = false;
            if (string.IsNullOrEmpty(strProductID)==false && strProductID!="aaaa")
            {
                bflag = FindPreviousBasket();
                if (bflag)
                {
                    ModifyBasket();
                }
                else
                {
                    AddBasket();
                }
            }
            else if (strProductID == "aaaa")
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "No", "<script language=javascript> alert('该产品不存在。');</script>");
            }

        }

        private void GetProductInfo()
        {
            strProductID = Request.QueryString["id"];
            if (strProductID != null)
            {
                // A null price is treated as "no such product" and switches the id to the "aaaa"
                // marker.
                string[] str = Bll1.DAL1.ReadDataReaderStringArray("select  Price,title from QH_Product where id=@id", 2,new System.Data.OleDb.OleDbParameter("@id", strProductID));
                if (str[0] == null)
                {
                    strProductID = "aaaa";
                }
                strProductPrice = str[0];
                strProductName = str[1];
            }
        }
        private bool FindPreviousBasket()
        {

            // Looks only for an unsettled row (basket_check=0) belonging to this user for this
            // product.
            string[] str = Bll1.DAL1.ReadDataReaderStringArray("select  basket_count ,basket_id from ShopCart_basket where UserName=@UserName and prdt_id=@prdt_id and basket_check=0", 2, new System.Data.OleDb.OleDbParameter[] { new System.Data.OleDb.OleDbParameter("@UserName", strUserName), new System.Data.OleDb.OleDbParameter("@prdt_id", strProductID) });
            if (str[0] == null)
            {
                return false;
            }
            else
            {
                strCount = str[0];
                strBasketID = str[1];
                return true;
            }

        }
        private void ModifyBasket()
        {
            // Adds one to the stored count, e.g. "2" becomes "3"; int.Parse throws if the stored
            // count is not an integer.
            strCount = (int.Parse(strCount) + 1).ToString();
            Bll1.DAL1.ExecuteNonQuery("Update ShopCart_basket Set basket_count=" + strCount + ",basket_date='" + DateTime.Now.ToString() + "'  where basket_id=" + strBasketID);


        }
        private void AddBasket()
        {
            strCount = "1";
            // A missing or non-numeric price is stored as "0": "" becomes "0", "12.5" is kept,
            // "1,000" becomes "0".
            if (string.IsNullOrEmpty(strProductPrice) || !IsNum(strProductPrice))
            {
                strProductPrice = "0";
            }

            System.Data.OleDb.OleDbParameter[] basketParams =
            {
                new System.Data.OleDb.OleDbParameter("@prdt_id", strProductID),
                new System.Data.OleDb.OleDbParameter("@UserName", strUserName),
                new System.Data.OleDb.OleDbParameter("@basket_count", strCount),
                new System.Data.OleDb.OleDbParameter("@basket_date", DateTime.Now.ToString()),
                new System.Data.OleDb.OleDbParameter("@prdt_name", strProductName),
                new System.Data.OleDb.OleDbParameter("@prdt_price", strProductPrice)
            };
            // basket_check is written as 0, which is the state that FindPreviousBasket and
            // DataToBind filter on.
            Bll1.DAL1.ExecuteNonQuery("insert into ShopCart_basket(prdt_id,UserName,basket_count,basket_date,basket_check,prdt_name,prdt_price) values(@prdt_id,@UserName,@basket_count,@basket_date,0,@prdt_name,@prdt_price)", basketParams);



        }

        private void DataToBind()
        {
            // The logo and company name are handed to the Top1 header control rather than kept on
            // this page.
            string[] str = Bll1.DAL1.ReadDataReaderStringArray("select top 1 SiteTitle,SiteLogo,CompanyName,AuthorCode from QH_SiteInfo", 4);
            strTitle = str[0];
            if (!MemberCommen.IsAuthorized(str[3]))
            {
                strTitle = strTitle + "-示例科技企业网站管理系统";
            }
            
            Top1.strLogoUrl = str[1];
            Top1.strCompany = str[2];

            strUserName = (string)ViewState["UserName"];
            strEcUserName=Server.UrlEncode(strUserName);

            try
            {
                string strsql = "select * from ShopCart_basket where UserName=@UserName and basket_check=0 order by basket_id asc";

                System.Data.DataSet dset = Bll1.DAL1.GetDataSet(strsql, new System.Data.OleDb.OleDbParameter("@UserName",strUserName));

                int totalCount = 0;
                decimal totalPrice = 0.0M;
                // Adds a computed column that holds price times count for each row.
                dset.Tables[0].Columns.Add(new System.Data.DataColumn("TotalPrice", System.Type.GetType("System.Decimal")));
                for (int i = 0; i < dset.Tables[0].Rows.Count; i++)
                {
                    // The product name is replaced with an HTML link to that product's detail
                    // page, which the grid renders.
                    dset.Tables[0].Rows[i]["prdt_name"] = "<a href=\"../ProductDetails/ProductDetails_" + dset.Tables[0].Rows[i]["prdt_id"] + ".html\" target=\"_blank\" >" + dset.Tables[0].Rows[i]["prdt_name"] + "</a>";
                    // The casts expect prdt_price to be decimal and basket_count to be int; price
                    // 12.50 with count 3 gives 37.50.
                    dset.Tables[0].Rows[i]["TotalPrice"] = (decimal)(dset.Tables[0].Rows[i]["prdt_price"]) * (int)(dset.Tables[0].Rows[i]["basket_count"]);
                    totalCount += (int)dset.Tables[0].Rows[i]["basket_count"];
                    totalPrice += (decimal)dset.Tables[0].Rows[i]["TotalPrice"];
                }

                ProductNum.Text = totalCount.ToString();
                // The "c" format uses the current culture's currency symbol.
                TotalPrice.Text = string.Format("{0:c}", totalPrice);
                LUserName.Text = strUserName;
                // basket_id as the key lets the delete and update handlers find the row id through
                // DataKeys.
                GgGrid.DataKeyField = "basket_id";
                GgGrid.DataSource = dset;
                GgGrid.DataBind();
            }
            catch (Exception ex)
            {
                // Any failure, including a cast error above, is logged and the grid is left
                // unbound.
                SystemError.CreateErrorLog("读购物车装蓝错误： " + ex.ToString());
            }

            

        }
        protected void GgGrid_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // DataKeys is indexed by the item's position on the current grid page.
            string strID = GgGrid.DataKeys[e.Item.ItemIndex].ToString();
            Bll1.DAL1.ExecuteNonQuery("delete from ShopCart_basket where basket_id=" + strID);

            DataToBind();
        }

        protected void GgGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            switch (e.Item.ItemType)
            {

                case ListItemType.Item:

                    
                    // The previous background colour is kept in a JavaScript global c and restored
                    // on mouseout.
                    e.Item.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#1e90ff'");
                    e.Item.Attributes.Add("onmouseout", "this.style.backgroundColor=c");
                    LinkButton lbtn;//编辑按钮
                    lbtn = (LinkButton)e.Item.Cells[4].FindControl("modify");
                    lbtn.Style.Add("color", "#333333");
                    break;
                case ListItemType.AlternatingItem:
                    e.Item.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#1e90ff'");
                    e.Item.Attributes.Add("onmouseout", "this.style.backgroundColor=c");
                    LinkButton lbtn2;//编辑按钮
                    lbtn2 = (LinkButton)e.Item.Cells[4].FindControl("modify");
                    lbtn2.Style.Add("color", "#333333");

                    break;
                case ListItemType.EditItem:
                    TextBox t;
                    // In edit mode the count column's first control is the edit TextBox, which is
                    // narrowed here.
                    t = (TextBox)e.Item.Cells[2].Controls[0];
                    t.Style.Add("Width", "28px");
                    break;
                case ListItemType.Footer:

                    DataSet dset1;
                    // The footer reads back the DataSet that DataToBind set as the data source; it
                    // hides the footer and enables checkout unless the basket is empty.
                    dset1 = (DataSet)GgGrid.DataSource;
                    GgGrid.ShowFooter = false;
                    this.settlement.Enabled = true;
                    if (dset1.Tables[0].Rows.Count == 0)
                    {

                        int cellsCount = e.Item.Cells.Count;
                        // Cells shift left after each removal, so index 1 is removed repeatedly;
                        // with 5 cells, four removals leave one cell spanning 5 columns.
                        for (int i = 1; i < cellsCount; i++)
                        {
                            e.Item.Cells.RemoveAt(1);
                        }
                        e.Item.Cells[0].ColumnSpan = cellsCount;
                        StringBuilder strTitle = new StringBuilder();
                        strTitle.Append("共   ");
                        e.Item.Cells[0].Controls.Add(new LiteralControl("你没有选择任何商品！"));
                        e.Item.Cells[0].Attributes.Add("align", "center");
                        GgGrid.ShowFooter = true;
                        // With no items the footer shows a message and checkout is disabled.
                        this.settlement.Enabled = false;
                    }
                    break;
                default:
                    break;
            }
        }

        protected void GgGrid_EditCommand(object source, DataGridCommandEventArgs e)
        {
            // Setting EditItemIndex and rebinding makes that row render its edit TextBox.
            GgGrid.EditItemIndex = e.Item.ItemIndex;
            DataToBind();
        }

        protected void GgGrid_CancelCommand(object source, DataGridCommandEventArgs e)
        {
            GgGrid.EditItemIndex = -1;
            DataToBind();
        }
        protected void GgGrid_UpdateCommand(object source, DataGridCommandEventArgs e)
        {
            string strID = GgGrid.DataKeys[e.Item.ItemIndex].ToString();
            strCount = ((TextBox)e.Item.Cells[2].Controls[0]).Text;
            
            // Empty or non-numeric input falls back to "1"; IsNum accepts dots, so "2.5" gets
            // through to the update.
            if (string.IsNullOrEmpty(strCount) || !IsNum(strCount))
            {
                strCount = "1";
            }


            try
            {

                Bll1.DAL1.ExecuteNonQuery("Update ShopCart_basket Set basket_count=" + strCount + "  where basket_id=" + strID);

            }
            catch (Exception ex)
            {
                // On failure the error is logged and the row stays in edit mode.
                SystemError.CreateErrorLog("修改购物车装蓝数据错误： " + ex.ToString());
                Page.ClientScript.RegisterStartupScript(this.GetType(), "UpdateError", "<script language=javascript> alert('修改商品数量失败，请输入正确的数量。');</script>");
                DataToBind();
                return;
            }

            // Leaves edit mode only after a successful update.
            GgGrid.EditItemIndex = -1;
            DataToBind();

        }

        protected void GgGrid_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            GgGrid.CurrentPageIndex = e.NewPageIndex;
            DataToBind();
        }
        protected void DataGrid_ItemCreated(object sender, DataGridItemEventArgs e)
        {
        }

        /// <summary>
        /// Returns true when every character is a digit or '.', so "", ".." and "1.2.3" all return
        /// true and "-1" returns false; callers check for empty text first.
        /// </summary>
        public static bool IsNum(string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] < '0' || str[i] > '9')
                {
                    if (str[i] != '.')
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        protected void continueShop_Click(object sender, EventArgs e)
        {
            // Continue shopping goes to the parent folder, and checkout goes to order.aspx.
            Response.Redirect("../");
        }

        protected void settlement_Click(object sender, EventArgs e)
        {
            Response.Redirect("order.aspx");
        }
    }
}
