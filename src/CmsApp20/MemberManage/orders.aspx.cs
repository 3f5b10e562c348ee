/*
 * Runs the order form for a visitor who is not logged in. The cart comes from a URL-encoded cookie
 * of "id_count" pairs, is priced against QH_Product and is shown in GgGrid with a total quantity
 * and a total price. On submit, Regist_Click calls AddMember, which re-reads the cart, validates
 * the orderer and receiver fields and inserts one OrderSheet row under a new order number. Only
 * after that does updateBasket copy the cart lines into ShopCart_basket under the same number and
 * expire the cookie; the order may then be posted to a configured remote order service and
 * announced by e-mail. ViewState["UserName"] and the hidden fields HiddenBasket, HiddenSubNum and
 * HiddenTotleCash carry state between these steps, so the order number must be set before
 * updateBasket and UpOrder2Cloude read it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BLL1;




namespace CmsApp20.MemberManage
{
    public partial class orders : Page
    {
        /// <summary>
        /// Reloaded from ViewState["UserName"] in DataToBind and AddMember, because a new page
        /// instance is built for every request.
        /// </summary>
        private string strUserName = "";
        /// <summary>
        /// Site title, re-read from QH_SiteInfo on every DataToBind call; it is protected so the
        /// page markup can reach it.
        /// </summary>
        protected string strTitle;
        protected string strEcUserName = "";
        BLL Bll1 = new BLL();
        /// <summary>
        /// Receiver, Phone, Mobile, Email, Add and Postcode hold the receiver's values; GetValue
        /// fills them and CheckData validates them.
        /// </summary>
        private string Receiver;
        private string Phone;
        private string Mobile;
        private string Email;
        private string Add;
        private string Postcode;
        /// <summary>
        /// Connection shared by SetOrderInfo and AddMember; each of them opens and closes it within
        /// one call.
        /// </summary>
        System.Data.OleDb.OleDbConnection MyConn;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding happens here only on the first request; each postback handler rebinds for
            // itself by calling DataToBind.
            if (IsPostBack == false)
            {
                // The value from GetClientIP goes into view state so it survives postbacks; it
                // later becomes the UserName of the OrderSheet and ShopCart_basket rows.
                ViewState["UserName"] = Bll1.GetClientIP();
                DataToBind();
            }
        }
        //读取购物车cookie
        private string GetSCartCookie()
        {
            string sCart = "";
            // Turns off response caching so that the page always reflects the cart cookie as it is
            // now.
            System.Web.HttpContext.Current.Response.CacheControl = "no-cache";
            HttpCookie ShopCartCookie = Request.Cookies["CmsGarsanorShpCrt"];
            if (ShopCartCookie != null)
            {
                // The decoded value has the form "12_2,15_1", meaning product 12 with count 2 and
                // product 15 with count 1.
                sCart = System.Web.HttpUtility.UrlDecode(ShopCartCookie.Value);
            }
            // Callers compare the result with "" to detect an empty cart, so a missing cookie and
            // an empty one both come back as "".
            if (string.IsNullOrEmpty(sCart)) sCart = "";
            return sCart;
        }
        /// <summary>
        /// Linear search that returns the count paired with the first matching id, or 0 if the id
        /// is absent; for example, "15" with ids {"12","15"} and counts {"2","1"} gives 1.
        /// </summary>
        private int GetCount(string sID, string[] asID, string[] asCount)
        {
            int i, n;
            n = asID.Length;
            for (i = 0; i < n; i++)
            {
                if (asID[i] == sID)
                {
                    return int.Parse(asCount[i]);
                }
            }
            return 0;
        }
        /// <summary>
        /// Rebuilds the cart grid, the quantity and price labels and the hidden totals from the
        /// cookie, and is called on first load and after every grid or form action.
        /// </summary>
        private void DataToBind()
        {
            strTitle = Convert.ToString(Bll1.DAL1.ExecuteScalar("select top 1 SiteTitle from QH_SiteInfo"));
            strUserName = (string)ViewState["UserName"];
            strEcUserName = Server.UrlEncode(strUserName);
            string sCart;
            sCart = GetSCartCookie();
            // An empty cart sets HiddenBasket to "0"; AddMember and Regist_Click read that value
            // to refuse or skip an order.
            if (sCart == "")
            {
                HiddenBasket.Value = "0";
                ProductNum.Text = "0";
                TotalPrice.Text = "";
                GgGrid.DataKeyField = "basket_id";
                GgGrid.DataSource = null;
                GgGrid.DataBind();
                return;
            }
            string sID = "";
            // "12_2,15_1" gives asID {"12","15"}, asCount {"2","1"} and sID "12,15,"; every entry
            // must contain "_" so that asTemp[1] exists.
            string[] sRows = sCart.Split(new Char[] { ',' });
            int nOpts = sRows.Length;
            string[] asID = new string[nOpts];
            string[] asCount = new string[nOpts];
            int i;
            string[] asTemp;
            for (i = 0; i < nOpts; i++)
            {
                asTemp = sRows[i].Split(new Char[] { '_' });
                // SafeNum turns any non-digit id or count into "0", so only digit strings are
                // joined into the IN list below.
                asID[i] = SafeNum(asTemp[0]);
                asCount[i] = SafeNum(asTemp[1]);
                sID = sID + asID[i] + ",";
            }
            try
            {

                // One query fetches every product in the cart; an id listed twice in the cookie
                // still yields one row, and an unknown id yields none.
                DataSet ds = Bll1.DAL1.GetDataSet("select id as basket_id, Price as prdt_price,title as prdt_name from QH_Product where id in(" + sID.TrimEnd(',') + ")");
                // The number of distinct products found, not the quantity; "0" here makes
                // AddMember reject the order.
                HiddenBasket.Value = ds.Tables[0].Rows.Count.ToString();
                int nTotalCount = 0;
                decimal decTotalPrice = 0.0M;
                // These two columns are added in memory only; the grid binds to them, but they are
                // never written back.
                ds.Tables[0].Columns.Add(new DataColumn("TotalPrice", System.Type.GetType("System.Decimal"))); //建立新列，用于计算总价
                ds.Tables[0].Columns.Add(new DataColumn("basket_count", System.Type.GetType("System.Int32"))); //建立新列，供修改
                for (int iRecord = 0; iRecord < ds.Tables[0].Rows.Count; iRecord++)
                {
                    // Each row gets its count from the cookie and its line total as price × count;
                    // for example, a price of 25.50 with a count of 2 gives 51.00, and both
                    // running totals grow by these amounts.
                    ds.Tables[0].Rows[iRecord]["basket_count"] = GetCount(ds.Tables[0].Rows[iRecord]["basket_id"].ToString(), asID, asCount);
                    ds.Tables[0].Rows[iRecord]["TotalPrice"] = decimal.Parse(ds.Tables[0].Rows[iRecord]["prdt_price"].ToString()) * (int)(ds.Tables[0].Rows[iRecord]["basket_count"]);
                    nTotalCount += (int)ds.Tables[0].Rows[iRecord]["basket_count"];
                    decTotalPrice += (decimal)ds.Tables[0].Rows[iRecord]["TotalPrice"];
                }
                ProductNum.Text = nTotalCount.ToString();
                // The displayed total uses the current culture's currency format, while
                // HiddenTotleCash keeps the plain decimal string that AddMember inserts as
                // sub_TotleCash.
                TotalPrice.Text = string.Format("{0:c}", decTotalPrice);
                HiddenTotleCash.Value = decTotalPrice.ToString();
                GgGrid.DataKeyField = "basket_id";
                GgGrid.DataSource = ds;
                GgGrid.DataBind();
            }
            catch (Exception ex)
            {
                // A failed query or conversion is only logged, so the labels and hidden fields
                // keep whatever values they held before the failure.
                SystemError.CreateErrorLog("读购物车装蓝错误： " + ex.ToString());
            }
        }
        //未登录用户读取个人信息
        private void SetOrderInfo()
        {
            // Looks up the MemberUser row that matches both strUserName and the RandomCode cookie,
            // which must be present, and copies its contact data into both the orderer fields and
            // the receiver fields.
            MyConn = Bll1.DAL1.CreateDB();
            MyConn.Open();
            System.Data.OleDb.OleDbDataReader aRead;
            System.Data.OleDb.OleDbCommand myCmd = new System.Data.OleDb.OleDbCommand("select *  from MemberUser where UserName=@UserName and RndPsw=@RndPsw", MyConn);
            myCmd.Parameters.Add("@UserName", System.Data.OleDb.OleDbType.VarChar, 100).Value = strUserName;
            myCmd.Parameters.Add("@RndPsw", System.Data.OleDb.OleDbType.VarChar, 255).Value = Request.Cookies["RandomCode"].Value;
            bool isNull = true;
            try
            {
                // CloseConnection closes MyConn as soon as the reader is closed; the later
                // MyConn.Close() covers the path where ExecuteReader threw.
                aRead = myCmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception err)
            {
                aRead = null;
                SystemError.CreateErrorLog(err.Message);
            }
            if (aRead != null)
            {
                if (aRead.Read())
                {
                    isNull = false;
                    UserName1.Value = aRead["UserName"].ToString();
                    Receiver1.Value = aRead["Receiver"].ToString();
                    Phone1.Value = Phone2.Value = aRead["Phone"].ToString();
                    Mobile1.Value = Mobile2.Value = aRead["Mobile"].ToString();
                    Email1.Value = Email2.Value = aRead["Email"].ToString();
                    AddOrder.Value = AddReceiver.Value = aRead["Add"].ToString();
                    Postcode1.Value = Postcode2.Value = aRead["Postcode"].ToString();
                }
                aRead.Close();
            }
            MyConn.Close();
            // When no row matched, an inline script is written that alerts the visitor and sends
            // the browser to Landing.aspx.
            if (isNull)
            {
                HttpContext.Current.Response.Write("<script>alert('请先登陆！');location='Landing.aspx';</script>");

            }
        }
        //在DataGrid中进行删除、编辑和取消
        //删除购物车商品
        protected void GgGrid_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            string sID = GgGrid.DataKeys[e.Item.ItemIndex].ToString();

        }
        protected void GgGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.Item) ||
                (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                // The previous background colour is kept in a page-global JavaScript variable c
                // and restored on mouseout.
                e.Item.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#1e90ff'");
                e.Item.Attributes.Add("onmouseout", "this.style.backgroundColor=c");
            }
            if (e.Item.ItemType == ListItemType.EditItem)
            {
                //编辑项目出现时，设置编辑框的宽度为28px
                ((TextBox)e.Item.Cells[2].Controls[0]).Style.Add("Width", "28px");
            }
            // On an empty data source the footer is collapsed into one centred cell that shows the
            // HiddenBasketEmpty text, which Regist_Click sets after an order has been placed.
            if (e.Item.ItemType == ListItemType.Footer)
            {
                DataSet ds = (DataSet)GgGrid.DataSource; //取得GRID
                GgGrid.ShowFooter = false; //是否显示尾中的信息
                //此处尤其要注意控件的显示方式,可以作为编写GRID类控件的有用经验	
                if (ds.Tables[0].Rows.Count == 0) //如果没有记录。
                {
                    int nColumn = e.Item.Cells.Count;
                    // The loop always removes index 1 while later cells shift down; with 4 columns
                    // it runs 3 times and leaves only cell 0, which then spans all 4.
                    for (int i = 1; i < nColumn; i++) //将多余的列去掉
                    {
                        e.Item.Cells.RemoveAt(1); //如果总控件为1，去掉指定方式是0
                    }
                    e.Item.Cells[0].ColumnSpan = nColumn; //合并单元格
                    StringBuilder sb = new StringBuilder("");
                    sb.Append("共   ");
                    e.Item.Cells[0].Controls.Add(new LiteralControl(HiddenBasketEmpty.Value));//将内容付给单元格
                    e.Item.Cells[0].Attributes.Add("align", "center"); //定义单元格内信息的位置
                    GgGrid.ShowFooter = true; //GRID显示内置信息设置为真
                }
            }
        }
        protected void GgGrid_EditCommand(object source, DataGridCommandEventArgs e)
        {
            // Entering edit mode only sets the index, and the rebind then renders that row with
            // edit controls.
            GgGrid.EditItemIndex = e.Item.ItemIndex;
            DataToBind();
        }
        protected void GgGrid_CancelCommand(object source, DataGridCommandEventArgs e)
        {
            // Leaving edit mode rebinds from the cookie, so the grid shows the counts stored
            // there.
            GgGrid.EditItemIndex = -1;
            DataToBind();
        }
        protected void GgGrid_UpdateCommand(object source, DataGridCommandEventArgs e)
        {
            // Leaving edit mode here also rebinds from the cookie; the cart cookie itself is not
            // modified by this handler.
            GgGrid.EditItemIndex = -1;
            DataToBind();
        }
        protected void GgGrid_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {

        }

        /// <summary>
        /// Accepts only the ASCII digits 0–9, so "12" gives true and "1.5" or "-3" give false; an
        /// empty string gives true.
        /// </summary>
        public static bool IsNum(string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] < '0' || str[i] > '9')
                {
                    return false;
                }
            }
            return true;
        }

        //购物车中的编号和数量只允许数字
        private static string SafeNum(string str)
        {
            // "15" is returned unchanged, while "3a", "" or null become "0", which never matches a
            // product id.
            return (!string.IsNullOrEmpty(str) && IsNum(str)) ? str : "0";
        }

        //将订购者信息复制到收货人信息
        protected void ButtonCopy_Click(object sender, EventArgs e)
        {
            // Copies the orderer's contact fields into the receiver fields, with the orderer's
            // name becoming the receiver's name.
            Receiver1.Value = UserName1.Value;
            Phone2.Value = Phone1.Value;
            Mobile2.Value = Mobile1.Value;
            Email2.Value = Email1.Value;
            AddReceiver.Value = AddOrder.Value;
            Postcode2.Value = Postcode1.Value;

            // The rebind restores strTitle and the cart totals, which are not kept across this
            // postback.
            DataToBind();
        }
        protected void DataGrid_ItemCreated(object sender, DataGridItemEventArgs e)
        {

        }
        protected void Regist_Click(object sender, EventArgs e)
        {
            //取订购者信息
            bool isCheck = AddMember();
            if (isCheck == true)
            {
                // This must run after AddMember because the ShopCart_basket rows take their
                // sub_number from the HiddenSubNum value that AddMember set.
                updateBasket();
                HiddenBasketEmpty.Value = "商品已提交定单，购物车为空。";
                try
                {
                    // The order is already stored, so only a WebException from the remote upload
                    // is caught and logged and the success path continues.
                    UpOrder2Cloude();
                }
                catch (System.Net.WebException err) //云订货连不上或报错，定单已保存
                {
                    SystemError.CreateErrorLog("上传云订货错误： " + err.ToString());
                }
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "Success", "<script>alert('提交定单成功!我们会及时与您联系。');location='/index.html';</script>");
                //发送邮件给管理员
                string[] rm = Bll1.DAL1.ReadDataReaderStringArray("select top 1 toEmail,fromEmail,fromSMTP,fromPsw,RmndOrder2 from QH_SiteInfo", 5);
                if (rm[4].Trim() == "True" && rm[0].Trim() != "" && rm[1].Trim() != "")
                {
                    string bodyText = "订单号：" + HiddenSubNum.Value;
                    BLL1.BLL.Send(rm[0], rm[1], "新的未登录订单", bodyText, rm[1], Bll1.DecodePassword(rm[3]), rm[2]);
                }
            }
            else
            {
                // The generic failure alert is skipped when CheckData has already listed its
                // reasons or when the cart was empty, because AddMember alerted for both cases.
                if ((HiddenCheckErr.Value != "Error") && (HiddenBasket.Value != "0"))//有验证报错，就不报提交失败。
                {
                    HiddenCheckErr.Value = "";
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "add", "<script language=javascript> window.alert('提交定单失败！请检查是否有非法字符。');</script>");
                }

                // Rebinding refreshes the grid and totals so the form can be corrected and
                // submitted again.
                DataToBind();
            }
        }
        private void GetValue()
        {
            // Only the receiver fields are copied; CheckData reads the orderer fields straight
            // from their controls.
            Receiver = Receiver1.Value;
            Phone = Phone2.Value;
            Mobile = Mobile2.Value;
            Email = Email2.Value;
            Add = AddReceiver.Value;
            Postcode = Postcode2.Value;
        }
        //检查订购者姓名和地址，收货人姓名和地址必须输入，输入格式必须正确
        private bool CheckData()
        {
            StringBuilder strCheck = new StringBuilder("");
            bool isCheck = false;
            // Each name must be non-empty and measure 4 to 30 by BLL.GetStringLength; the name
            // regex has no anchors, so it passes whenever any word or CJK character appears in the
            // text.
            int i = BLL1.BLL.GetStringLength(Receiver);
            if ((Receiver == "") || (i > 30) || (i < 4))
            {
                isCheck = true;
                strCheck.Append("      请输入收货人姓名(不能大于30小于4)。                               \\n");
            }
            else if (!System.Text.RegularExpressions.Regex.IsMatch(Receiver, @"[\w\u4e00-\u9fa5]+"))
            {
                strCheck.Append("      收货人姓名必须为字母数字及下划线 。                                 \\n");
                isCheck = true;
            }
            string strtmp = UserName1.Value.Trim();
            i = BLL1.BLL.GetStringLength(strtmp);
            if ((strtmp == "") || (i > 30) || (i < 4))
            {
                isCheck = true;
                strCheck.Append("      请输入姓名(不能大于30小于4)。                               \\n");
            }
            else if (!System.Text.RegularExpressions.Regex.IsMatch(strtmp, @"[\w\u4e00-\u9fa5]+"))
            {
                strCheck.Append("      姓名必须为字母数字及下划线 。                                 \\n");
                isCheck = true;
            }
            // The orderer's mobile is required and must be "1" followed by exactly 10 digits.
            if (!System.Text.RegularExpressions.Regex.IsMatch(Mobile1.Value.Trim(), @"^1[0-9]{10}$"))
            {
                isCheck = true;
                strCheck.Append("      手机号格式不对。                               \\n");
            }
            // The ^$ alternative makes the receiver's email, postcode, phone and mobile optional:
            // each may be empty, but when present it must match the pattern.
            if (!System.Text.RegularExpressions.Regex.IsMatch(Email, @"^$|^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$"))
            {
                isCheck = true;
                strCheck.Append("      收货人Email格式不对。                               \\n");
            }
            if (AddOrder.Value.Trim() == "")
            {
                isCheck = true;
                strCheck.Append("      地址不能为空。                               \\n");
            }
            if (Add == "")
            {
                isCheck = true;
                strCheck.Append("      收货地址不能为空。                               \\n");
            }
            // A postcode must be 6 digits and must not start with 0, so "510000" passes and
            // "012345" fails.
            if (!System.Text.RegularExpressions.Regex.IsMatch(Postcode, @"^$|^[1-9]\d{5}$"))
            {
                isCheck = true;
                strCheck.Append("      收货人邮政编码格式不对。                               \\n");
            }
            // A phone number may start with "+", must then have a digit, and must continue with at
            // least 6 digits or hyphens.
            if (!System.Text.RegularExpressions.Regex.IsMatch(Phone, @"^$|^\+?\d[-\d]{6,}$"))
            {
                isCheck = true;
                strCheck.Append("      收货人电话格式不对。                               \\n");
            }
            if (!System.Text.RegularExpressions.Regex.IsMatch(Mobile, @"^$|^1[0-9]{10}$"))
            {
                isCheck = true;
                strCheck.Append("      收货人手机号格式不对。                               \\n");
            }
            if (isCheck == true)
            {
                // HiddenCheckErr tells Regist_Click that the reasons have already been reported.
                HiddenCheckErr.Value = "Error";
                // Each C# "\\n" becomes "\n" inside the JavaScript string, so every reason appears
                // on its own line of the alert.
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "Windows1", "<script language=javascript> window.alert('由于以下的原因不能提交定单！\\n\\n" + strCheck.ToString() + "');</script>");
            }
            return isCheck;
        }
        private bool AddMember()
        {
            // HiddenTotleCash is cleared so that only a successful rebind from the current cookie
            // can refill it before the insert.
            HiddenTotleCash.Value = "";
            DataToBind(); //按购物车cookie重新统计，重复提交时购物车已空
            if (HiddenBasket.Value == "0")
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "NoBasket", "<script language=javascript> window.alert('你没有选择任何商品！');</script>");
                return false;
            }

            // strUserName is set again here because DataToBind is not its only source on this
            // path.
            strUserName = (string)ViewState["UserName"];
            GetValue();
            if (CheckData() == false)
            {
                try
                {
                    // The order number is a 15-digit timestamp running from the two-digit year
                    // down to milliseconds; updateBasket, the e-mail and UpOrder2Cloude all read
                    // it from HiddenSubNum.
                    HiddenSubNum.Value = DateTime.Now.ToString("yyMMddHHmmssfff");
                    MyConn = Bll1.DAL1.CreateDB();
                    MyConn.Open();
                    StringBuilder sb = new StringBuilder("insert into OrderSheet(sub_name, sub_date, sub_number,sub_State, sub_from, sub_frommail, sub_fromtel, sub_frommobile, sub_fromadds, sub_frompost, sub_to, sub_tomail, sub_totel, sub_tomobile, sub_toadds,sub_topost,sub_TotleCash,RndCode) ");
                    sb.Append("values(@sub_name,@sub_date,@sub_number,0,@sub_from,@sub_frommail,@sub_fromtel,@sub_frommobile,@sub_fromadds, ");
                    // RndCode takes the first 4 hex characters of a new GUID and is written
                    // straight into the SQL text rather than passed as a parameter.
                    sb.Append("@sub_frompost,@sub_to,@sub_tomail,@sub_totel,@sub_tomobile,@sub_toadds,@sub_topost,@sub_TotleCash,'" + Guid.NewGuid().ToString().Substring(0, 4) + "')");
                    System.Data.OleDb.OleDbCommand myCmd = new System.Data.OleDb.OleDbCommand(sb.ToString(), MyConn);
                    // OleDb binds parameters by position, so the padded names do not matter, but
                    // the order of these Add calls must match the order of the placeholders in the
                    // VALUES list.
                    myCmd.Parameters.Add("@sub_name   ", System.Data.OleDb.OleDbType.VarChar, 200).Value = strUserName;
                    myCmd.Parameters.Add("@sub_date   ", System.Data.OleDb.OleDbType.Date, 200).Value = DateTime.Now.ToString();
                    myCmd.Parameters.Add("@sub_number ", System.Data.OleDb.OleDbType.VarChar, 200).Value = HiddenSubNum.Value;
                    myCmd.Parameters.Add("@sub_from   ", System.Data.OleDb.OleDbType.VarChar, 200).Value = UserName1.Value.Trim();
                    myCmd.Parameters.Add("@sub_frommail     ", System.Data.OleDb.OleDbType.VarChar, 200).Value = Email1.Value.Trim();
                    myCmd.Parameters.Add("@sub_fromtel        ", System.Data.OleDb.OleDbType.VarChar, 200).Value = Phone1.Value.Trim();
                    myCmd.Parameters.Add("@sub_frommobile      ", System.Data.OleDb.OleDbType.VarChar, 200).Value = Mobile1.Value.Trim();
                    myCmd.Parameters.Add("@sub_fromadds   ", System.Data.OleDb.OleDbType.VarChar, 200).Value = AddOrder.Value.Trim();
                    myCmd.Parameters.Add("@sub_frompost", System.Data.OleDb.OleDbType.VarChar, 200).Value = Postcode1.Value.Trim();
                    myCmd.Parameters.Add("@sub_to        ", System.Data.OleDb.OleDbType.VarChar, 200).Value = Receiver1.Value.Trim();
                    myCmd.Parameters.Add("@sub_tomail   ", System.Data.OleDb.OleDbType.VarChar, 200).Value = Email2.Value.Trim();
                    myCmd.Parameters.Add("@sub_totel   ", System.Data.OleDb.OleDbType.VarChar, 200).Value = Phone2.Value.Trim();
                    myCmd.Parameters.Add("@sub_tomobile      ", System.Data.OleDb.OleDbType.VarChar, 200).Value = Mobile2.Value.Trim();
                    myCmd.Parameters.Add("@sub_toadds     ", System.Data.OleDb.OleDbType.VarChar, 200).Value = AddReceiver.Value.Trim();
                    myCmd.Parameters.Add("@sub_topost        ", System.Data.OleDb.OleDbType.VarChar, 200).Value = Postcode2.Value.Trim();
                    // The string left in HiddenTotleCash by DataToBind is converted to a Currency
                    // value when the command executes.
                    myCmd.Parameters.Add("@sub_TotleCash        ", System.Data.OleDb.OleDbType.Currency, 200).Value = HiddenTotleCash.Value;
                    // Exactly one row is expected; any count above zero is taken as success.
                    int i = Convert.ToInt32(myCmd.ExecuteNonQuery());//返回影响行数
                    MyConn.Close();
                    if (i > 0)
                    {
                        return true;
                    }
                    else
                    {
                        Page.ClientScript.RegisterStartupScript(Page.GetType(), "add1", "<script language=javascript> window.alert('提交定单失败！请检查是否含有非法字符。');</script>");
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // An exception is logged and control falls through to the final return false,
                    // so Regist_Click shows the generic failure alert.
                    SystemError.CreateErrorLog("提交定单错误： " + ex.ToString());
                }
                finally
                {
                    // Runs on every path through the try, including after the earlier Close;
                    // closing a connection that is already closed is allowed.
                    MyConn.Close();
                }
            }
            else
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Builds a digit string of the given length from Random.Next(): with 12345 and a length of
        /// 8 it gives "00012345", and with a length of 3 it gives "123".
        /// </summary>
        public static string BuildRandomStr(int length)
        {
            //初始化随机数数值
            Random objRandom = new Random();
            int iRandomMinInteger = objRandom.Next();
            string tmp = iRandomMinInteger.ToString();
            if (tmp.Length > length)
            {
                tmp = tmp.Substring(0, length);
            }
            else if (tmp.Length < length)
            {
                for (int i = length - tmp.Length; i > 0; i--)
                {
                    tmp = tmp.Insert(0, "0");
                }
            }
            return tmp;
        }
        /// <summary>
        /// Writes the cart into ShopCart_basket under HiddenSubNum and then expires the cart
        /// cookie, so a repeated submit finds an empty cart.
        /// </summary>
        private void updateBasket()
        {
            //读取购物车。
            string sCart;
            sCart = GetSCartCookie();
            if (sCart == "")
            {
                ProductNum.Text = "0";
                TotalPrice.Text = "";
                GgGrid.DataKeyField = "basket_id";
                GgGrid.DataSource = null;
                GgGrid.DataBind();
                return;
            }
            string sID = "";
            string[] sRows = sCart.Split(new Char[] { ',' });
            int nOpts = sRows.Length;
            string[] asID = new string[nOpts];
            string[] asCount = new string[nOpts];//要更新的数量
            int i;
            string[] asTemp;
            // isAll stays true only if every entry has the same raw count text as the first:
            // "12_2,15_2" gives true, while "12_2,15_1" gives false.
            bool isAll = true;
            string strCountOld = "";
            //取得要提交的订单商品数据
            for (i = 0; i < nOpts; i++)
            {
                asTemp = sRows[i].Split(new Char[] { '_' });
                asID[i] = SafeNum(asTemp[0]);
                asCount[i] = SafeNum(asTemp[1]);
                sID = sID + asID[i] + ",";
                if (i == 0)
                    strCountOld = asTemp[1];
                else if (strCountOld != asTemp[1])
                    isAll = false;
                else
                    strCountOld = asTemp[1];
            }
            // One product takes a single INSERT…SELECT, which copies title and Price from
            // QH_Product.
            if (nOpts == 1)
            {
                Bll1.DAL1.ExecuteNonQuery("insert into ShopCart_basket(prdt_id,UserName,basket_count,basket_date,basket_check,prdt_name,prdt_price,sub_number) select " + asID[0] + ",'" + (string)ViewState["UserName"] + "'," + asCount[0] + ",'" + DateTime.Now.ToString() + "',1,title,Price,'" + HiddenSubNum.Value + "' from QH_Product where id=" + asID[0]);
            }
            else if (isAll)
            {
                // When all counts are equal, one INSERT…SELECT covers every id and uses asCount[0]
                // as the count for each row.
                Bll1.DAL1.ExecuteNonQuery("insert into ShopCart_basket(prdt_id,UserName,basket_count,basket_date,basket_check,prdt_name,prdt_price,sub_number) select id,'" + (string)ViewState["UserName"] + "'," + asCount[0] + ",'" + DateTime.Now.ToString() + "',1,title,Price,'" + HiddenSubNum.Value + "' from QH_Product where id in(" + sID.TrimEnd(',') + ")");
            }
            else
            {
                // When counts differ, each product row becomes {id, count from the cookie, title,
                // price} and is passed to BatchInsert together with the parameterised insert.
                List<String[]> strList = Bll1.DAL1.ReadDataReaderListStr("select id, title,Price from QH_Product where id in(" + sID.TrimEnd(',') + ")", 3);
                // The condition 1<>1 matches no rows, so this query only describes the
                // ShopCart_basket columns.
                string strSql = "select top 1 * from ShopCart_basket where 1<>1";
                string strAddSql1 = "insert into ShopCart_basket(prdt_id,UserName,basket_count,basket_date,basket_check,prdt_name,prdt_price,sub_number) values(@id,'" + (string)ViewState["UserName"] + "',@basket_count,'" + DateTime.Now.ToString() + "',1,@title,@Price,'" + HiddenSubNum.Value + "')";
                string[] fields = new string[] { "prdt_id", "basket_count", "prdt_name", "prdt_price" };
                string[] paras = new string[0];
                string[] vals = new string[0];
                string[] paranames = new string[0];
                string[] _paranames = new string[] { "prdt_id", "basket_count", "prdt_name", "prdt_price" };
                string[] parastypes = new string[] { "int", "int", "text", "cur" };
                string[] _parastypes = new string[] { "int", "int", "text", "cur" };
                List<String[]> strParse = new List<string[]>();
                for (int j0 = 0, n0 = strList.Count; j0 < n0; j0++)
                {
                    string tmpStr1 = strList[j0][0];
                    strParse.Add(new string[] { tmpStr1, GetCount(tmpStr1, asID, asCount).ToString(), strList[j0][1], strList[j0][2] });
                }
                Bll1.DAL1.BatchInsert(strSql, strAddSql1, paras, vals, paranames, _paranames, parastypes, strParse, fields, _parastypes);
            }
            // A cookie with the same name and an expiry date in the past makes the browser delete
            // the cart.
            HttpCookie ShopCartCookie = new HttpCookie("CmsGarsanorShpCrt");
            ShopCartCookie.Expires = DateTime.Now.AddDays(-1);
            Response.Cookies.Add(ShopCartCookie);
        }
        private  void UpOrder2Cloude()
        {

            // The array holds DDTransOn, DDTransKey, DDTransID and DDTransUrl, in that order;
            // nothing is sent unless DDTransOn is "True".
            string[] rm = Bll1.DAL1.ReadDataReaderStringArray("select top 1 DDTransOn,DDTransKey,DDTransID,DDTransUrl from QH_SiteInfo", 4);
            if (rm[0] != "True")
                return;

            //判断设置格式是否合格:AppId、ClIENT_SECRET(32位小写英文和数字组合)、URL
            if (!(System.Text.RegularExpressions.Regex.IsMatch(rm[2], @"^12\d+$")))
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "appid", "alert('AppId不合格式');", true);
                return;
            }
            if (!(System.Text.RegularExpressions.Regex.IsMatch(rm[1], @"^[a-z0-9]{32}$")))
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "key", "alert('密钥不合格式');", true);
                return;
            }
            // The URL must be 3 to 255 characters and use http or https followed by a host, an
            // optional port and an optional trailing slash, with no path.
            if (!(System.Text.RegularExpressions.Regex.IsMatch(rm[3], @"^(?=^.{3,255}$)(http(s)?:\/\/)(www\.)?[a-zA-Z0-9][-a-zA-Z0-9]{0,62}(\.[a-zA-Z0-9][-a-zA-Z0-9]{0,62})+(:\d+)?\/?$")))
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "key", "alert('云订货Url不合格式');", true);
                return;
            }

            string client_id = rm[2];//应用唯一标识ClientID获取
            string domain = Request.Url.Host;
            // A non-default port is added to the host, so port 8080 appends ":8080".
            if (!Request.Url.IsDefaultPort)
                domain += ":" + Request.Url.Port;
            string client_secret = rm[1];
            string url = rm[3] + "/UpOrder/?"
            + "client_id=" + client_id
            + "&domain=" + Server.HtmlEncode(domain)
            + "&client_secret=" + client_secret ;
            //构造body
            string strPrdts = @"{N:'{0}',Pr:{1},Num:{2}},";
            string strRp1 = "";

            for (int i = 0, n = GgGrid.Items.Count; i < n; i++)
            {
                string tmpstr = strPrdts;
                for (int j = 0; j < 3; j++)
                {
                    // Cell 1 is the price with "¥" removed and is inserted as an unquoted number;
                    // cells 0 and 2 are JavaScript-string-encoded, so cells "Tea", "¥12.00" and
                    // "3" give {N:'Tea',Pr:12.00,Num:3},.
                    if (j == 1)
                        tmpstr = tmpstr.Replace("{1}", GgGrid.Items[i].Cells[1].Text.Replace("¥", ""));
                    else
                        tmpstr = tmpstr.Replace("{" + j + "}", HttpUtility.JavaScriptStringEncode(GgGrid.Items[i].Cells[j].Text));
                }
                strRp1 += tmpstr;
            }
            // The body is a JavaScript object literal with unquoted keys and single-quoted
            // strings. Name and address are encoded, while Tel and Mbl go in as entered because
            // CheckData limited them to digits, "+" and "-".
            string body =
            @"{Or:'" + HiddenSubNum.Value
          + @"',N:'" + HttpUtility.JavaScriptStringEncode(Receiver1.Value.Trim())
          + @"',Tel:'" + Phone2.Value.Trim()
          + @"',Mbl:'" + Mobile2.Value.Trim()
          + @"',Add:'" + HttpUtility.JavaScriptStringEncode(AddReceiver.Value.Trim())
          + @"',P:[" + strRp1.TrimEnd(',') + @"]}";
            System.Net.WebRequest request = System.Net.WebRequest.Create(url);
            System.Text.Encoding encoding = System.Text.Encoding.UTF8;
            byte[] buffer = encoding.GetBytes(body);
            // The body is sent as UTF-8 bytes, and ContentLength must be set before the request
            // stream is opened.
            request.ContentLength = buffer.Length;
            request.Method = "post";
            request.ContentType = "application/x-www-form-urlencoded";
            using (System.IO.Stream stream = request.GetRequestStream())
            {
                stream.Write(buffer, 0, buffer.Length);
            }
            // GetResponse throws a WebException on an error status, and Regist_Click catches it.
            using (System.IO.Stream responseStream = request.GetResponse().GetResponseStream())
            {
                string strReply = new System.IO.StreamReader(responseStream, encoding).ReadToEnd();
                // Whatever text the service returns is shown as it is in a browser alert.
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "up", "<script language=javascript> window.alert('" + strReply + "');</script>");
            }
        }
    }
}
