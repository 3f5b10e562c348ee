/*
 * Back-office order page that shows the product list as data for client-side script rather than as
 * a server grid. DataToBind turns the basket lines into an array literal stored in the hidden
 * field HdnPInfo and writes the item count and order total into two text elements. It then reads
 * the OrderSheet header, including mobile numbers, into the protected sub_* strings. The buttons
 * save the reply, change the state or delete the order. The first two rebind, while delete
 * redirects to the order list. The order number is always taken from the sub_num query string.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CmsApp20.GARSANORCmsBack
{
    public class CmsOrderDetailsNew : System.Web.UI.Page
    {
        /// <summary>
        /// Used only for the order-header read inside DataToBind.
        /// </summary>
        private OleDbConnection MyConn;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl TPr;
        protected System.Web.UI.HtmlControls.HtmlGenericControl TPrO;
        protected System.Web.UI.HtmlControls.HtmlTextArea Reply;
        protected System.Web.UI.WebControls.Button Button2;
        protected System.Web.UI.HtmlControls.HtmlSelect SubState;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Button Button3;
        protected System.Web.UI.HtmlControls.HtmlGenericControl DelBtn;
        protected System.Web.UI.WebControls.Button ButtonDel;
        protected HiddenField HdnPInfo;

        protected String sub_number = "";
        protected String sub_date = "";
        protected String sub_name = "";
        protected String sub_State = "";
        protected String sub_from = "";
        protected String sub_fromadds = "";
        protected String sub_frompost = "";
        protected String sub_frommail = "";
        protected String sub_fromtel = "";
        /// <summary>
        /// Header values, HTML-encoded when read. They stay empty until an order row is found.
        /// </summary>
        protected String sub_frommobile = "";

        protected String sub_to = "";
        protected String sub_toadds = "";
        protected String sub_topost = "";
        protected String sub_tomail = "";
        protected String sub_totel = "";
        protected String sub_tomobile = "";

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
            string sNumber = Request.QueryString["sub_num"];

            if (string.IsNullOrEmpty(sNumber))
                return;

            //定单商品加载
            try
            {

                // Template for one product entry. The placeholders are replaced per row, and each
                // entry ends with a comma.
                string item = "{Name:\"{Name}\",Pr:\"{Price}\",Num:'{Num}',TPr:'{TPrice}'},";
                StringBuilder ssb = new StringBuilder("[");

                // Quotes are doubled to keep the order number inside its SQL literal. Only lines
                // with basket_check=1 are included.
                String Command = "select * from ShopCart_basket where sub_number='" + sNumber.Replace("'", "''") + "' and basket_check=1 order by basket_id asc";
                DataSet MyDataset = Bll1.DAL1.GetDataSet(Command);

                int ProductAllNum = 0;
                decimal ProductAllPrice = 0.0M;
                MyDataset.Tables[0].Columns.Add(new DataColumn("TotalPrice", System.Type.GetType("System.Decimal")));

                for (int loop1 = 0; loop1 < MyDataset.Tables[0].Rows.Count; loop1++)
                {
                    // The link's own quotes are written as \" because the name is placed inside a
                    // double-quoted string in the template. Any backslash in the encoded id or
                    // name becomes &#92; so it cannot start an escape there.
                    MyDataset.Tables[0].Rows[loop1]["prdt_name"] = "<a href=\\\"../ProductDetails/ProductDetails_" + HttpUtility.HtmlAttributeEncode(MyDataset.Tables[0].Rows[loop1]["prdt_id"].ToString()).Replace("\\", "&#92;") + ".html\\\" target=\\\"_blank\\\" >" + HttpUtility.HtmlEncode(MyDataset.Tables[0].Rows[loop1]["prdt_name"].ToString()).Replace("\\", "&#92;") + "</a>";
                    // The line total is unit price times count, e.g. 8.00 × 2 = 16.00, and it is
                    // added to the running order total below.
                    MyDataset.Tables[0].Rows[loop1]["TotalPrice"] = (decimal)MyDataset.Tables[0].Rows[loop1]["prdt_price"] * (int)MyDataset.Tables[0].Rows[loop1]["basket_count"];

                    ProductAllNum += (int)MyDataset.Tables[0].Rows[loop1]["basket_count"];
                    ProductAllPrice += (decimal)MyDataset.Tables[0].Rows[loop1]["TotalPrice"];

                    // Price and line total are currency-formatted in the current culture before
                    // being put into the entry.
                    ssb.Append(item.Replace("{Name}", MyDataset.Tables[0].Rows[loop1]["prdt_name"].ToString())
                        .Replace("{Price}", string.Format("{0:c}", MyDataset.Tables[0].Rows[loop1]["prdt_price"]))
                        .Replace("{Num}", MyDataset.Tables[0].Rows[loop1]["basket_count"].ToString())
                        .Replace("{TPrice}", string.Format("{0:c}", MyDataset.Tables[0].Rows[loop1]["TotalPrice"]))
                    );
                }

                TPr.InnerText = "商品数量：" + ProductAllNum;
                TPrO.InnerText = "订单金额：" + String.Format("{0:c}", ProductAllPrice);
                // The trailing comma is trimmed before the array is closed. With no rows the
                // result is [].
                HdnPInfo.Value = ssb.ToString().TrimEnd(',') + "]";
            }
            catch (Exception e1)
            {
                // Errors are only logged, so the header below still loads even if the product list
                // fails.
                SystemError.CreateErrorLog("读购物车装蓝错误： " + e1.ToString());
            }

            // Indexed by the stored state code 0 to 3. StateM picks the dropdown position, so code
            // 1 gives index 3, and State gives the displayed text.
            int[] StateM = { 0, 3, 1, 2 };
            string[] State = { "未处理", "已完成", "已付款", "已发货" };
            //定单信息
            MyConn = Bll1.DAL1.CreateDB();
            // Opened before the try blocks. The finally below closes it even when the query
            // throws.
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

                // Only the first row is read. With no row the empty defaults remain.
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
                    sub_frommobile = HttpUtility.HtmlEncode(MyDataReader["sub_frommobile"].ToString());
                    sub_to = HttpUtility.HtmlEncode(MyDataReader["sub_to"].ToString());
                    sub_toadds = HttpUtility.HtmlEncode(MyDataReader["sub_toadds"].ToString());
                    sub_topost = HttpUtility.HtmlEncode(MyDataReader["sub_topost"].ToString());
                    sub_tomail = HttpUtility.HtmlEncode(MyDataReader["sub_tomail"].ToString());
                    sub_totel = HttpUtility.HtmlEncode(MyDataReader["sub_totel"].ToString());
                    sub_tomobile = HttpUtility.HtmlEncode(MyDataReader["sub_tomobile"].ToString());

                    // The state column is cast straight to int, so it must hold an integer.
                    int StateID = (int)MyDataReader["sub_State"];
                    SubState.SelectedIndex = StateM[StateID];
                    sub_State = State[StateID];
                    Reply.Value = MyDataReader["Reply"].ToString();
                }
            }
            }
            finally
            {
                // The reader is closed first, then the connection, whose Close is harmless if
                // already closed.
                if (MyDataReader != null)
                    MyDataReader.Close();
                MyConn.Close();
            }

        }


        protected void Button2_Click(object sender, System.EventArgs e)
        {
            string sNumber = Request.QueryString["sub_num"];

            if (string.IsNullOrEmpty(sNumber))
                return;

            // Writes the reply for this order number. One updated row counts as success.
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

        protected void ChangeState_Click(object sender, System.EventArgs e)
        {
            string sNumber = Request.QueryString["sub_num"];

            if (string.IsNullOrEmpty(sNumber))
                return;

            // The selected option's value is stored as the new state code.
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

            // Removes the header and then the basket lines, then leaves the page since no order is
            // left to show.
            Bll1.DAL1.ExecuteNonQuery("delete from OrderSheet where sub_number=@sub_number", new OleDbParameter[] { new OleDbParameter("@sub_number", sNumber) });
            Bll1.DAL1.ExecuteNonQuery("delete from ShopCart_basket where sub_number=@sub_number", new OleDbParameter[] { new OleDbParameter("@sub_number", sNumber) });
            Response.Redirect("CmsOrderManage.aspx");
        }
    }
}
