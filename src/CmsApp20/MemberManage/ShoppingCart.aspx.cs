/*
 * Shows a shopping cart kept entirely in the CmsGarsanorShpCrt cookie as comma-separated
 * "productId_count" entries, such as "12_2,15_1". On first load, the id query value is looked up
 * in QH_Product, and a known id is either incremented in or appended to the cookie. DataToBind
 * then parses the cookie, loads the matching products, adds count and line-total columns, and
 * binds the grid and the totals. The grid's delete and update events rewrite the cookie the same
 * way and rebind. The clear button expires the cookie and reloads the page without the query
 * string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Text;
using BLL1;

namespace CmsApp20.MemberManage
{
    /// <summary>
    /// ShoppingCart 的摘要说明。
    /// </summary>
    public class ShoppingCart : System.Web.UI.Page
    {
        private string strUserName = "";
        private string strProductPrice="";
        private string strProductID ="";
        private string strProductName = "";
        /// <summary>
        /// Count as text. The update handler fills it from the edit box; ModifyBasket and AddBasket
        /// also set it.
        /// </summary>
        private string strCount="";
        private string strBasketID = "";

        /// <summary>
        /// strTitle is filled by DataToBind; strEcUserName is the URL-encoded form of the client IP
        /// stored in ViewState.
        /// </summary>
        protected string strTitle, strEcUserName = "";
        protected HtmlForm form2;
        protected DataGrid GgGrid;
        protected Literal ProductNum, TotalPrice; //商品总和,合计价格,
        protected Button continueShop, settlement, BtnClr;  //继续购物 结算 重载购物车
        private BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, System.EventArgs e)
        {


            if (!IsPostBack)
            {
                strProductID = Request.QueryString["id"];
                // The client IP is kept in ViewState so DataToBind can still read it on postbacks,
                // where this block does not run.
                ViewState["UserName"] = Bll1.GetClientIP();

                // SetBasket runs first. SetSCartCookie also updates the request's cookie
                // collection, so DataToBind in this same request already sees the added product.
                SetBasket();
                DataToBind();
            }

        }

        private void SetBasket()
        {
            GetProductInfo();

            bool fv = false;
            // "aaaa" is the marker GetProductInfo sets for an id missing from QH_Product. For a
            // valid id, FindPreviousBasket has updated the cookie whichever value it returns.
            if (!string.IsNullOrEmpty(strProductID) && strProductID != "aaaa")
            {

                fv = FindPreviousBasket();
                if (fv == true)
                {
                    return;
                }

            }
            else if (strProductID == "aaaa")
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "No", "<script language=javascript> alert('该产品不存在。');</script>");
            }
               
        }

        /// <summary>
        /// 得到当前要添加到购物车里的产品信息
        /// </summary>
        private void GetProductInfo()
        {
            strProductID = Request.QueryString["id"];

            if (strProductID != null)
            {
                // Reads Price and title of the first matching product; a null first element means
                // no product has that id.
                string[] row = Bll1.DAL1.ReadDataReaderStringArray("select  Price,title from QH_Product where id=@id", 2, new OleDbParameter("@id",strProductID));
                if (row[0] == null)
                {
                    strProductID = "aaaa"; //没这个商品ID
                }
                strProductPrice = row[0];
                strProductName = row[1];
            }
        }

        private string GetSCartCookie()
        {

            string sCartCookie = "";
            // Every read of the cart also marks the response as not cacheable.
            HttpContext.Current.Response.CacheControl = "no-cache";
            HttpCookie cookie = Request.Cookies["CmsGarsanorShpCrt"];
            if (cookie != null)
            {
                // The value is URL-decoded because SetSCartCookie writes it encoded.
                sCartCookie = HttpUtility.UrlDecode(cookie.Value);
            }
            if (string.IsNullOrEmpty(sCartCookie))
            {
                sCartCookie = "";
            }
            return sCartCookie;

        }
        private void SetSCartCookie(string sV)
        {
            HttpCookie cookie = Request.Cookies["CmsGarsanorShpCrt"];
            if (cookie != null)
            {
                // Changing the incoming cookie in place lets later GetSCartCookie calls in the
                // same request read the new value.
                cookie.Value = sV;
                cookie.Values.Remove("CmsGarsanorShpCrt");
            }

            HttpCookie newcookie = new HttpCookie("CmsGarsanorShpCrt");
            newcookie.Value = HttpUtility.UrlEncode(sV);
            // HttpOnly keeps the cart cookie out of reach of page script.
            newcookie.HttpOnly = true;
            Response.Cookies.Add(newcookie);
            if (cookie == null) Request.Cookies.Add(newcookie); // Mono doesn't show a response cookie in Request.Cookies

        }


        /// <summary>
        /// 查找是否已经存在该ID编号的记录，如果有则让其数量加1
        /// </summary>
        /// <returns></returns>
        private bool FindPreviousBasket()
        {

            string sCartCookie = GetSCartCookie();
            string cookies = sCartCookie;
            string[] strCookie = cookies.Split(',');
            string[] strProduct;

            foreach (string stmp in strCookie)
            {
                strProduct = stmp.Split('_');
                if (strProduct[0] == strProductID)
                {
                    // The cookie is wrapped in commas so only a whole entry matches. With
                    // "3_1,13_2" and id 13, ",13_2," in ",3_1,13_2," becomes ",13_3,", and the
                    // outer commas are then trimmed.
                    SetSCartCookie(("," + sCartCookie + ",").Replace("," + stmp + ",", "," + strProduct[0] + "_" + (int.Parse(strProduct[1]) + 1).ToString() + ",").Trim(','));
                    return true;
                }
            }
            // With no match, "id_1" is appended; for an empty cookie the leading comma is trimmed,
            // leaving for example "13_1".
            string sValue = sCartCookie + "," + strProductID + "_" + "1";
            SetSCartCookie(sValue.TrimStart(','));
            return false;
        }

        private void ModifyBasket()
        {
            // Increments the text count, for example "2" to "3", before it is written with the
            // current time.
            int i = int.Parse(strCount);
            strCount = (++i).ToString();

            Bll1.DAL1.ExecuteNonQuery("Update ShopCart_basket Set basket_count=" + strCount + ",basket_date='" + DateTime.Now.ToString() + "'  where basket_id=" + strBasketID);

        }
        private void AddBasket()
        {
            strCount = "1";
            // A missing or non-numeric price is written as 0.
            if (string.IsNullOrEmpty(strProductPrice) || !IsNum(strProductPrice)) strProductPrice = "0"; //价格不能为非数字
            Bll1.DAL1.ExecuteNonQuery("insert into ShopCart_basket(prdt_id,UserName,basket_count,basket_date,basket_check,prdt_name,prdt_price) values("
                        + strProductID + ",'" + (strUserName ?? "").Replace("'", "''") + "'," + strCount + ",'" + DateTime.Now.ToString() + "',0,'" + (strProductName ?? "").Replace("'", "''") + "'," + strProductPrice + ")");
        }


        private void DataToBind()
        {
            // Takes four columns from the first QH_SiteInfo row; IsAuthorized on AuthorCode
            // decides whether the suffix is added to the title.
            string[] strInfo = Bll1.DAL1.ReadDataReaderStringArray("select top 1 SiteTitle,SiteLogo,CompanyName,AuthorCode from QH_SiteInfo", 4);
            strTitle = strInfo[0];
            if (!MemberManage.MemberCommen.IsAuthorized(strInfo[3]))
            {
                strTitle += "-示例企业网站管理系统";
            }


            // This local holds the whole cookie text and hides the field of the same name.
            string strProductID = GetSCartCookie();
            // An empty cart shows 0 items, no total and an unbound grid.
            if (strProductID == "")
            {
                ProductNum.Text = "0";
                TotalPrice.Text = "";

                GgGrid.DataKeyField = "basket_id";
                GgGrid.DataSource = null;
                GgGrid.DataBind();
                return;
            }
            string sUuid = "";
            string[] strID = strProductID.Split(',');
            int ilen = strID.Length;

            string[] asPID = new string[ilen];
            string[] asCount = new string[ilen];
            for (int i = 0; i < ilen; i++)
            {
                // Each entry splits into id and count. Every id keeps its count in asPID/asCount,
                // but only ids made of digits and dots enter the query list.
                string[] sT = strID[i].Split('_');
                asPID[i] = sT[0];
                asCount[i] = sT[1];
                if (!string.IsNullOrEmpty(sT[0]) && IsNum(sT[0]))
                {
                    // Builds "12,15," for the IN list; the trailing comma is trimmed in the query.
                    sUuid = sUuid + sT[0] + ",";
                }
            }

            strUserName = (string)ViewState["UserName"];
            strEcUserName = Server.UrlEncode(strUserName);
            try
            {

                // The product id is aliased to basket_id, which is the grid's key, so the delete
                // and update handlers receive the product id.
                DataSet objDSet = Bll1.DAL1.GetDataSet("select id as basket_id, Price as prdt_price,title as prdt_name from QH_Product where id in(" + sUuid.TrimEnd(',') + ")");
                int riCount = 0;
                decimal rdZongJia = decimal.Parse("0.0");
                // Line total and count are not in QH_Product, so they are added as columns and
                // filled from the cookie below.
                objDSet.Tables[0].Columns.Add(new DataColumn("TotalPrice", System.Type.GetType("System.Decimal")));
                objDSet.Tables[0].Columns.Add(new DataColumn("basket_count", System.Type.GetType("System.Int32")));

                for (int k = 0; k < objDSet.Tables[0].Rows.Count; k++)
                {
                    string strID2 = objDSet.Tables[0].Rows[k]["basket_id"].ToString();
                    // The name cell becomes a link to the static page ProductDetails_{id}.html,
                    // opened in a new window.
                    objDSet.Tables[0].Rows[k]["prdt_name"] = "<a href=\"../ProductDetails/ProductDetails_" + strID2 + ".html\" target=\"_blank\" >" + objDSet.Tables[0].Rows[k]["prdt_name"] + "</a>";


                    objDSet.Tables[0].Rows[k]["basket_count"] = GetCount(strID2, asPID, asCount);
                    // Line total is price times cookie count; for example, price 9.50 with count 2
                    // gives 19.00 and adds 2 to riCount.
                    objDSet.Tables[0].Rows[k]["TotalPrice"] = decimal.Parse(objDSet.Tables[0].Rows[k]["prdt_price"].ToString()) * (int)objDSet.Tables[0].Rows[k]["basket_count"];
                    riCount = riCount + (int)objDSet.Tables[0].Rows[k]["basket_count"];
                    rdZongJia = rdZongJia + (decimal)objDSet.Tables[0].Rows[k]["TotalPrice"];
                }
                ProductNum.Text = riCount.ToString();
                // The "c" format uses the current culture's currency style.
                TotalPrice.Text = String.Format("{0:c}", rdZongJia);


                GgGrid.DataKeyField = "basket_id";
                GgGrid.DataSource = objDSet;
                GgGrid.DataBind();
            }
            catch (Exception ex)
            {
                // Any error in the query or the totals is logged, and the grid keeps whatever it
                // last showed.
                SystemError.CreateErrorLog("读购物车装蓝错误： " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns the count of the first entry whose id matches, or 0 when the id is absent.
        /// </summary>
        private int GetCount(string sID, string[] asID, string[] asCount)
        {
            int iLen = asID.Length;
            for (int i = 0; i < iLen; i++)
            {
                if (asID[i] == sID)
                {
                    return int.Parse(asCount[i]);
                }
            }
            return 0;
        }

        /// <summary>
        /// 删除购物车装篮中的当前产品
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void GgGrid_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // DataKeys holds basket_id, which is the product id of the clicked row.
            string strID = GgGrid.DataKeys[e.Item.ItemIndex].ToString();



            string sCartCookie = GetSCartCookie();
            string cookies = sCartCookie;
            string[] strCookie = cookies.Split(',');
            string[] strProduct;

            foreach (string stmp in strCookie)
            {
                strProduct = stmp.Split('_');
                if (strProduct[0] == strID)
                {
                    // Drops the whole entry. With "3_1,13_2,5_4" and id 13, ",13_2," becomes ",",
                    // giving "3_1,5_4"; any doubled commas are then collapsed.
                    SetSCartCookie(("," + sCartCookie + ",").Replace("," + stmp + ",", ",").Trim(',').Replace(",,", ","));
                }
            }

            DataToBind();
        }

        protected void GgGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Data rows get a hover highlight that restores the saved colour, and the "modify"
            // link in cell 4 gets a fixed colour.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                e.Item.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#1e90ff'");
                e.Item.Attributes.Add("onmouseout", "this.style.backgroundColor=c");
                ((System.Web.UI.WebControls.LinkButton)e.Item.Cells[4].FindControl("modify")).Style.Add("color", "#333333");

            }
            // The edit box for the count in cell 2 is narrowed to 28px.
            if (e.Item.ItemType == ListItemType.EditItem)
            {

                (((TextBox)e.Item.Cells[2].Controls[0])).Style.Add("Width", "28px");
            }
            // The footer is hidden and checkout is enabled unless the table has no rows. In that
            // case the footer turns into a single message row and checkout is disabled.
            if (e.Item.ItemType == ListItemType.Footer)
            {
                DataSet dt = (DataSet)GgGrid.DataSource;
                GgGrid.ShowFooter = false;
                settlement.Enabled = true;
                if (dt.Tables[0].Rows.Count == 0)
                {
                    // Removing index 1 repeatedly leaves only cell 0; for 5 cells, that is 4
                    // removals, and cell 0 then spans all 5.
                    int i = e.Item.Cells.Count;
                    for (int j = 1; j < i; j++)
                    {
                        e.Item.Cells.RemoveAt(1);
                    }
                    e.Item.Cells[0].ColumnSpan = i;
                    StringBuilder strbuilder = new StringBuilder();
                    strbuilder.Append("共   ");
                    e.Item.Cells[0].Controls.Add(new LiteralControl("你没有选择任何商品！"));
                    e.Item.Cells[0].Attributes.Add("align", "center");
                    GgGrid.ShowFooter = true;
                    settlement.Enabled = false;
                }
            }
        }

        protected void GgGrid_EditCommand(object source, DataGridCommandEventArgs e)
        {
            // Rebinding after setting the index renders that row with edit boxes.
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
            int iCount;
            // Blank, non-numeric or non-integer text falls back to 1. For example, "1.5" passes
            // IsNum but fails TryParse, so it becomes 1.
            if (string.IsNullOrEmpty(strCount) || !IsNum(strCount) || !int.TryParse(strCount, out iCount)) strCount = "1";

            try
            {


                string sCartCookie = GetSCartCookie();
                string cookies = sCartCookie;
                string[] strCookie = cookies.Split(',');
                string[] strProduct;

                foreach (string stmp in strCookie)
                {
                    strProduct = stmp.Split('_');
                    if (strProduct[0] == strID)
                    {
                        // Same comma-wrapped replacement as FindPreviousBasket, but with the
                        // entered count instead of count plus one.
                        SetSCartCookie(("," + sCartCookie + ",").Replace("," + stmp + ",", "," + strProduct[0] + "_" + int.Parse(strCount) + ",").Trim(','));
                    }
                }
            }
            catch (Exception ex)
            {
                SystemError.CreateErrorLog("修改购物车装蓝数据错误： " + ex.ToString());
            }

            // Leaving edit mode before rebinding shows the row read-only with the new count.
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
        /// True only when every character is an ASCII digit or a dot, so "1.2.3" passes and an
        /// empty string returns true.
        /// </summary>
        public static bool IsNum(string str)
        {
            //逐个字符判断 0='48',9='57',且必须是数字和小圆点组合
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] < 48 || str[i] > 57)
                {
                    if (str[i] != '.')
                    {
                        return false;

                    }
                }
            }
            return true;
        }

        protected void continueShop_Click(object sender, System.EventArgs e)
        {
            //继续购物
            Response.Redirect("../");
        }

        protected void settlement_Click(object sender, System.EventArgs e)
        {

            Response.Redirect("orders.aspx");
        }

        protected void BtnClr_Click(object sender, System.EventArgs e)
        {
            ClearCookie();
            // CurrentExecutionFilePath has no query string, so the reload does not add the id
            // product again.
            Response.Redirect(Request.CurrentExecutionFilePath);
        }

        private void ClearCookie()
        {
            HttpCookie objCookie = new HttpCookie("CmsGarsanorShpCrt");   //重装当前用户购买产品信息
            // An expiry in the past makes the browser discard the cart cookie.
            objCookie.Expires = DateTime.Now.AddDays(-1); ;
            Response.Cookies.Add(objCookie);
        }
    }
}
