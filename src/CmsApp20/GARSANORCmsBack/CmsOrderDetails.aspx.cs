/*
 * Back-office view of a single order, chosen by the sub_num query-string value. DataToBind loads
 * the order's basket lines into GgGrid with per-line and overall totals. It then reads the
 * OrderSheet header into the protected sub_* strings, the state dropdown and the reply box. The
 * grid handlers edit, delete and page basket lines, and the buttons change the order state, save
 * the reply or delete the order with its lines. After acting, the handlers rebind through
 * DataToBind so totals and header are recomputed from the database. sub_num is read from the query
 * string on every call rather than kept in ViewState.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CmsApp20.GARSANORCmsBack
{
    public class CmsOrderDetails : System.Web.UI.Page
    {
        /// <summary>
        /// Opened and closed inside DataToBind for the order-header read only.
        /// </summary>
        private OleDbConnection MyConn;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlTextArea Reply;
        protected System.Web.UI.WebControls.Button Button2;
        protected System.Web.UI.HtmlControls.HtmlSelect SubState;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.DataGrid GgGrid;
        protected System.Web.UI.WebControls.Literal ProductNum;
        protected System.Web.UI.WebControls.Literal TotalPrice;
        protected System.Web.UI.WebControls.Button ButtonDel;
        protected System.Web.UI.WebControls.Button ButtonReturn;

        /// <summary>
        /// Order header values, HTML-encoded when DataToBind reads the order. They stay empty when
        /// no order row is found.
        /// </summary>
        protected String sub_number = "";
        protected String sub_date = "";
        protected String sub_name = "";
        protected String sub_State = "";
        protected String sub_from = "";
        protected String sub_fromadds = "";
        protected String sub_frompost = "";
        protected String sub_frommail = "";
        protected String sub_fromtel = "";
        protected String sub_to = "";
        protected String sub_adds = "";
        protected String sub_post = "";
        protected String sub_mail = "";
        protected String sub_tel = "";

        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            //验证用户是否合法 
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
                return;

            if (!IsPostBack)
            {
                DataToBind();
            }
        }

        private void DataToBind()
        {
            // Returning early leaves the grid unbound and all header fields empty.
            string sNumber = Request.QueryString["sub_num"];

            if (string.IsNullOrEmpty(sNumber))
                return;

            //定单商品加载
            try
            {
                // Single quotes are doubled so the order number stays inside its SQL string
                // literal. Only lines with basket_check=1 are listed, in basket_id order.
                String Command = "select * from ShopCart_basket where sub_number='" + sNumber.Replace("'", "''") + "' and basket_check=1 order by basket_id asc";
                DataSet MyDataset = Bll1.DAL1.GetDataSet(Command);

                int ProductAllNum = 0;
                decimal ProductAllPrice = 0.0M;
                // Extra decimal column for the line total, filled in the loop below.
                MyDataset.Tables[0].Columns.Add(new DataColumn("TotalPrice", System.Type.GetType("System.Decimal")));
                for (int loop1 = 0; loop1 < MyDataset.Tables[0].Rows.Count; loop1++)
                {
                    // prdt_name is overwritten with a link to the product page. Both the id and
                    // the name are HTML-encoded before being placed into the link markup.
                    MyDataset.Tables[0].Rows[loop1]["prdt_name"] = "<a href=\"../ProductDetails/ProductDetails_" + HttpUtility.HtmlAttributeEncode(MyDataset.Tables[0].Rows[loop1]["prdt_id"].ToString()) + ".html\" target=\"_blank\" >" + HttpUtility.HtmlEncode(MyDataset.Tables[0].Rows[loop1]["prdt_name"].ToString()) + "</a>";
                    // The line total is unit price times count, e.g. 12.50 × 3 = 37.50. The casts
                    // expect prdt_price to be a decimal column and basket_count an int column.
                    MyDataset.Tables[0].Rows[loop1]["TotalPrice"] = (decimal)MyDataset.Tables[0].Rows[loop1]["prdt_price"] * (int)MyDataset.Tables[0].Rows[loop1]["basket_count"];

                    // Running totals: in that example the item count grows by 3 and the order
                    // total by 37.50.
                    ProductAllNum += (int)MyDataset.Tables[0].Rows[loop1]["basket_count"];
                    ProductAllPrice += (decimal)MyDataset.Tables[0].Rows[loop1]["TotalPrice"];

                }

                ProductNum.Text = ProductAllNum.ToString();
                // {0:c} formats the total as currency in the thread's current culture.
                TotalPrice.Text = String.Format("{0:c}", ProductAllPrice);

                // basket_id becomes the data key, which the delete and update handlers read
                // through DataKeys.
                GgGrid.DataKeyField = "basket_id";
                GgGrid.DataSource = MyDataset;
                GgGrid.DataBind();
            }
            catch (Exception e1)
            {
                // A failure here is only logged, so the order header below still loads.
                SystemError.CreateErrorLog("读购物车装蓝错误： " + e1.ToString());
            }

            // Both arrays are indexed by the stored sub_State code, expected to be 0 to 3. StateM
            // gives the dropdown position and State the display text, so code 1 selects dropdown
            // index 3 and shows State[1].
            int[] StateM = { 0, 3, 1, 2 };
            string[] State = { "未处理", "已完成", "已付款", "已发货" };
            //定单信息
            MyConn = Bll1.DAL1.CreateDB();
            // The connection is opened outside the try blocks. The finally below closes it whether
            // or not the reader was created.
            MyConn.Open();
            OleDbDataReader MyDataReader;

            //查询单码
            try
            {
                OleDbCommand MyCommand = new OleDbCommand("select * from OrderSheet where sub_number=@sub_number", MyConn);
                MyCommand.Parameters.AddWithValue("@sub_number", sNumber);
                // With CloseConnection, closing the reader also closes the connection.
                MyDataReader = MyCommand.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception e)
            {
                // A null reader tells the next block to skip reading.
                MyDataReader = null;
                SystemError.CreateErrorLog("读定单错误： " + e.ToString());
            }

            try
            {
            if (MyDataReader != null)
            {
                // Only the first matching row is used. With no row the header fields keep their
                // empty defaults.
                if (MyDataReader.Read())
                {
                    sub_number = HttpUtility.HtmlEncode(MyDataReader["sub_number"].ToString());
                    sub_date = HttpUtility.HtmlEncode(MyDataReader["sub_date"].ToString());
                    sub_name = HttpUtility.HtmlEncode(MyDataReader["sub_name"].ToString());
                    sub_from = HttpUtility.HtmlEncode(MyDataReader["sub_from"].ToString());
                    sub_fromadds = HttpUtility.HtmlEncode(MyDataReader["sub_fromadds"].ToString());
                    sub_frompost = HttpUtility.HtmlEncode(MyDataReader["sub_frompost"].ToString());
                    sub_frommail = HttpUtility.HtmlEncode(MyDataReader["sub_frommail"].ToString());
                    sub_fromtel = HttpUtility.HtmlEncode(MyDataReader["sub_fromtel"].ToString());
                    sub_to = HttpUtility.HtmlEncode(MyDataReader["sub_to"].ToString());
                    sub_adds = HttpUtility.HtmlEncode(MyDataReader["sub_toadds"].ToString());
                    sub_post = HttpUtility.HtmlEncode(MyDataReader["sub_topost"].ToString());
                    sub_mail = HttpUtility.HtmlEncode(MyDataReader["sub_tomail"].ToString());
                    sub_tel = HttpUtility.HtmlEncode(MyDataReader["sub_totel"].ToString());

                    // sub_State is cast straight to int, so the column must hold an integer.
                    int StateID = (int)MyDataReader["sub_State"];
                    SubState.SelectedIndex = StateM[StateID];
                    sub_State = State[StateID];
                    Reply.Value = MyDataReader["Reply"].ToString();
                }
            }
            }
            finally
            {
                // The reader is closed first, then the connection. Closing an already closed
                // connection does nothing.
                if (MyDataReader != null)
                    MyDataReader.Close();
                MyConn.Close();
            }

        }


        protected void GgGrid_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // The row's basket_id comes from DataKeys, using the clicked item's index on the
            // current page.
            string BasketID = GgGrid.DataKeys[e.Item.ItemIndex].ToString();
            // Removes only this basket line. The rebind then recomputes both totals.
            Bll1.DAL1.ExecuteNonQuery("delete from ShopCart_basket where basket_id=" + BasketID);
            DataToBind();

        }

        protected void GgGrid_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {

            // Only data rows get the hover highlight, the delete confirm and the link colour.
            // Header, footer and edit rows are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // The previous background is kept in a page-wide script variable c so that
                // onmouseout can restore it.
                e.Item.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#1e90ff'");
                e.Item.Attributes.Add("onmouseout", "this.style.backgroundColor=c");
                //对每项添加事件

                LinkButton lb = (LinkButton)e.Item.Cells[5].Controls[0];
                // Cell 5 holds the delete link as its first control. Returning the confirm result
                // cancels the postback when the user declines.
                lb.Attributes.Add("onclick", "return confirm('确认删除?')");
                // Cell 3 is expected to contain a LinkButton with the ID modify.
                LinkButton lb2 = (LinkButton)e.Item.Cells[3].FindControl("modify");
                lb2.Style.Add("color", "#333333");
            }

            // In the edit row, cell 2 holds the count text box and cell 1 the price text box.
            if (e.Item.ItemType == ListItemType.EditItem)
            {
                ((TextBox)e.Item.Cells[2].Controls[0]).Style.Add("Width", "28px");
                TextBox tx1 = (TextBox)e.Item.Cells[1].Controls[0];
                tx1.Style.Add("Width", "60px");
                // Drops the first character of the bound price text. The update handler then
                // expects plain digits such as 12.50.
                tx1.Text = tx1.Text.Substring(1);
            }

            if (e.Item.ItemType == ListItemType.Footer)
            {
                DataSet MyDataset = (DataSet)GgGrid.DataSource;
                // The footer stays hidden unless the order has no lines.
                GgGrid.ShowFooter = false;
                if (MyDataset.Tables[0].Rows.Count == 0)
                {
                    // Collapses the footer into one cell spanning the grid. With 6 cells, 5 are
                    // removed at index 1, and cell 0 gets ColumnSpan 6 and the empty-order
                    // message.
                    int i = e.Item.Cells.Count;

                    for (int j = 1; j < i; j++)
                    {
                        e.Item.Cells.RemoveAt(1);
                    }

                    e.Item.Cells[0].ColumnSpan = i;

                    e.Item.Cells[0].Controls.Add((new LiteralControl("本订单没有选择任何商品！")));
                    e.Item.Cells[0].Attributes.Add("align", "center");
                    GgGrid.ShowFooter = true;
                }
            }

        }




        protected void GgGrid_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // Puts the clicked row into edit mode. The rebind is needed for the edit controls to
            // appear.
            GgGrid.EditItemIndex = e.Item.ItemIndex;

            DataToBind();
        }

        protected void GgGrid_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // -1 means no row is being edited.
            GgGrid.EditItemIndex = -1;
            DataToBind();
        }

        /// <summary>
        /// Holds the count text during GgGrid_UpdateCommand, the only method that uses it.
        /// </summary>
        private String strCount = "";
        protected void GgGrid_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string BasketID = GgGrid.DataKeys[e.Item.ItemIndex].ToString();
            strCount = ((TextBox)e.Item.Cells[2].Controls[0]).Text;
            string Price = ((TextBox)e.Item.Cells[1].Controls[0]).Text;

            // Price must be digits with at most one dot. For example, 12, 12.5 and 12. pass, while
            // .5, -1 and 1,000 are rejected and nothing is saved.
            if (!Regex.IsMatch(Price, @"^\d+\.?\d*$"))
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "checkNum", "<script language=javascript> window.alert('单价必须为数字！');</script>");
                return;
            }

            // An empty or non-digit count falls back to 1. The empty check comes first because
            // IsNum returns true for an empty string.
            if (string.IsNullOrEmpty(strCount) || !IsNum(strCount))
                strCount = "1";
            try
            {
                Bll1.DAL1.ExecuteNonQuery("Update ShopCart_basket Set basket_count=" + strCount + ", prdt_price=" + Price + " where basket_id=" + BasketID);
            }
            catch (Exception e1)
            {
                SystemError.CreateErrorLog("修改购物车装蓝数据错误： " + e1.ToString());
                // On failure the row stays in edit mode so the values can be corrected.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Fail", "<script language=javascript>alert('修改失败。');</script>");
                return;
            }
            // Success leaves edit mode and rebinds with the new totals.
            GgGrid.EditItemIndex = -1;
            DataToBind();
        }

        protected void GgGrid_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // Paging also rebinds, since the data source is not kept between requests.
            GgGrid.CurrentPageIndex = e.NewPageIndex;
            DataToBind();
        }


        protected void DataGrid_ItemCreated(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
        }

        protected void ChangeState_Click(object sender, System.EventArgs e)
        {
            string sNumber = Request.QueryString["sub_num"];

            if (string.IsNullOrEmpty(sNumber))
                return;

            // SubState.Value is the selected option's value and is written as the new state code.
            // Exactly one updated row counts as success.
            int iRt = Bll1.DAL1.ExecuteNonQuery("Update OrderSheet Set sub_State=@sub_State  where sub_number=@sub_number",
                new OleDbParameter[] { new OleDbParameter("@sub_State", SubState.Value), new OleDbParameter("@sub_number", sNumber) });

            if (iRt == 1)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "OK", "<script language=javascript>alert('修改成功。');</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Fail", "<script language=javascript>alert('修改失败。');</script>");
            }
            DataToBind();
        }

        protected void ButtonDel_Click(object sender, System.EventArgs e)
        {
            string sNumber = Request.QueryString["sub_num"];

            if (string.IsNullOrEmpty(sNumber))
                return;

            // The order header is removed before its basket lines. The rebind then finds neither,
            // so the grid shows the empty-order footer and the header fields stay empty.
            Bll1.DAL1.ExecuteNonQuery("delete from OrderSheet where sub_number=@sub_number", new OleDbParameter[] { new OleDbParameter("@sub_number", sNumber) });
            Bll1.DAL1.ExecuteNonQuery("delete from ShopCart_basket where sub_number=@sub_number", new OleDbParameter[] { new OleDbParameter("@sub_number", sNumber) });
            DataToBind();
        }


        /// <summary>
        /// Returns true only when every character is 0 to 9. "12" passes and "1a" fails, while an
        /// empty string passes because the loop never runs.
        /// </summary>
        public static bool IsNum(string str)
        {
            for (int i = 0; i < str.Length; i++)
                if (str[i] > '9' || str[i] < '0')
                    return false;
            return true;
        }

        protected void Button2_Click(object sender, System.EventArgs e)
        {
            string sNumber = Request.QueryString["sub_num"];

            if (string.IsNullOrEmpty(sNumber))
                return;

            // Saves the reply text for this order number. One updated row counts as success.
            int iRt = Bll1.DAL1.ExecuteNonQuery("Update OrderSheet Set Reply=@Reply  where sub_number=@sub_number",
                new OleDbParameter[] { new OleDbParameter("@Reply", Reply.Value), new OleDbParameter("@sub_number", sNumber) });

            if (iRt == 1)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "OK", "<script language=javascript>alert('保存成功。');</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Fail", "<script language=javascript>alert('保存失败。');</script>");
            }
            DataToBind();
        }
    }
}
