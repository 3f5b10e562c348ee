/*
 * Shows one member's order, chosen by the sub_num query value, and lets the member pay for it.
 * Page_Load checks the member name from the cookie and keeps it in ViewState. DataToBind then
 * loads the site header, the basket lines and the OrderSheet row into page fields, and redirects a
 * viewer who does not own the order. SetPayInterface reads the online-pay settings and shows the
 * pay row only for a 未处理 order with online pay switched on, and it fills and signs the bank form
 * fields from the order fields. Grid commands change basket lines and rebind, and BtnTenPay_Click
 * rebuilds the same state before redirecting to the Tenpay gateway.
 */
namespace CmsApp20.MemberManage
{
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Text;
    using System.Web;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
   
    public class Member_OrderDetails :Page
    { 
        protected string sub_number = "";
        protected string sub_date = "";
        protected string sub_name = "";
        /// <summary>
        /// Holds the text label taken from sub_StateArray, not the numeric code, because
        /// SetPayInterface compares it with "未处理".
        /// </summary>
        protected string sub_State ="";
        protected string sub_from="";
        protected string sub_fromadds="";
        protected string sub_frompost="";
        protected string sub_frommail="";
        protected string sub_fromtel="";
        protected string sub_to="";
        protected string sub_adds="";
        protected string sub_post="";
        protected string sub_mail="";
        protected string sub_tel="";
        protected string Reply="";
        private string sub_frommobile="";
        private string sub_tomobile="";
		/// <summary>
		/// Basket total as decimal text, for example "37.50". It stays empty when there is no
		/// sub_num or the basket read fails, and it becomes both v_amount and the Tenpay fee.
		/// </summary>
		private string sub_TotleCash="";
		/// <summary>
		/// The default text remains only when no basket row is read. Otherwise the loop in
		/// DataToBind overwrites it with each row's raw name, so the last row's name wins and is
		/// sent to Tenpay as body.
		/// </summary>
		private string sub_ProductName="没有订购任何商品";
		/// <summary>
		/// The order's RndCode, appended to sub_number to build v_oid for the bank form.
		/// </summary>
		private string strRndCode="";
        private BLL1.BLL Bll1=new BLL1.BLL();

        #region   B2Card
        //商户证书  
        protected string v_amount; //订单总金额
        protected string v_moneytype;
        /// <summary>
        /// Uppercase hex MD5 over v_amount, v_moneytype, v_oid, v_mid, v_url and key, built in
        /// SetPayInterface.
        /// </summary>
        protected string v_md5info; // md5签名信息
        protected string v_mid;  // 商户帐号
        protected string v_url;  // 商户接收付款成功数据的地址
        protected string v_oid;  // 定单号码

        //收货人信息
        protected string v_rcvname;//收货人的姓名
        protected string v_rcvaddr;//收货人的地址
        protected string v_rcvtel;//收货人的电话
        protected string v_rcvpost;//收货人的邮编
        protected string v_rcvemail;//收货人的电子信箱
        protected string v_rcvmobile;//收货人的手机号码
         //定单人信息
        protected string v_ordername;//定单人的姓名
        protected string v_orderaddr;//定单人的地址
        protected string v_ordertel;//定单人的电话
        protected string v_orderpost;//定单人的邮编
        protected string v_orderemail;//定单人的电子信箱
        protected string v_ordermobile;//定单人的手机号码  
     
        //配送信息
        protected string remark1;//备注字段1
        protected string remark2; //备注字段2
        /// <summary>
        /// Bank secret read from pay_chinabankpw. It is private and used only as the last part of
        /// the MD5 input.
        /// </summary>
        private string key;

        #endregion B2Card

        #region   Tenpay

        /// <summary>
        /// Set by GetChinaBankAndTenpayInfo and read by TransferToTenpay, so that method must run
        /// first in the same request.
        /// </summary>
        private string strTenpayKey;
        private string strTenpayId;
        private string strTenpayUrl;

        #endregion

        #region "窗体设计器生成的代码"

        protected Top Top1;
        protected MemberLeft Left1;
        OleDbConnection MyConn;
        protected string strTitle;
        protected string strUserName;
        
        protected System.Web.UI.HtmlControls.HtmlForm form2;
        protected DataGrid GgGrid;
        protected Literal ProductNum;
        protected Literal TotalPrice;
        protected System.Web.UI.HtmlControls.HtmlTableRow pay;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdTenpay;
        protected Button BtnTenPay;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdChinabank;

        #endregion



        /// <summary>
        /// Runs the checks and binding only on the first request. The postback handlers depend on
        /// the ViewState["UserName"] value stored here, and an early return leaves the page
        /// unbound.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!(IsPostBack))
            {
                strUserName=MemberCommen.GetAndTestUserName();
                if (string.IsNullOrEmpty(strUserName))
                {
                    return;
                }
                //检查cookie中的USerName是否唯一，是否有进入此页的合法性
                if (!MemberCommen.TestUserNameRandomCode(Bll1.DAL1, strUserName))
                {
                    return;
                }
                this.ViewState["UserName"] = strUserName;

                DataToBind(); // 绑定数据到控件
                // Must follow DataToBind, which sets sub_State, sub_TotleCash, the address fields
                // and strRndCode that SetPayInterface reads.
                SetPayInterface();
                
            }
        }
        
		/// <summary>
		/// Decides what payment UI is shown. It hides the whole pay row, or just the bank or Tenpay
		/// cell, through the CSS display style, which BtnTenPay_Click later checks.
		/// </summary>
		private void SetPayInterface()
		{
			
			//当且仅当旧的未处理的订单这两项才能支付
			string ssub_number=Request.QueryString["sub_num"];
			// With no sub_num, DataToBind returns before the order is read, so sub_State is still
			// empty and this branch hides the row.
			if (string.IsNullOrEmpty(ssub_number) || sub_State!="未处理")
			{
				pay.Style["display"]="none";
				return;
			}

			
			// Column 0 is the bank switch, column 1 is the Tenpay switch and column 2 is the
			// overall online-pay switch. Each value is returned as text.
			string[] ResultArray=Bll1.DAL1.ReadDataReaderStringArray("select top 1 pay_chinabankon,pay_tenpayo,OnlineOpen from PayOnlineSet",3);

			//列不存在
			if (ResultArray[2]==null)
			{
				pay.Style["display"]="none";
				return ;
			}

			//支持在线支付为假
			else if (ResultArray[2]=="False")
			{
				pay.Style["display"]="none";
				return ;
			}
			
			//读网银和财付通信息
			
			GetChinaBankAndTenpayInfo();

			
			// Only the exact text "0" hides the bank cell. Any other value fills the bank fields.
			if (ResultArray[0]=="0")
			{
         
				tdChinabank.Style["display"]="none";
			}
			else
			{
				//设定B2C接口参数
				v_rcvname=sub_from;//收货人
				// Receiver fields take the order's sub_from values, and orderer fields take the
				// sub_to values.
				v_rcvtel=sub_fromtel;
				v_rcvmobile=sub_frommobile;
				v_rcvemail=sub_frommail;
				v_rcvaddr=sub_fromadds;
				v_rcvpost=sub_frompost;
				v_ordername=sub_to;
				v_ordertel=sub_tel;
				v_ordermobile=sub_tomobile;
				v_orderemail=sub_mail;
				v_orderaddr=sub_adds;
				v_orderpost=sub_post;
				// For example, sub_number "A100" and RndCode "x7" give v_oid "A100-x7".
				v_oid=sub_number+"-"+strRndCode;
				v_amount=sub_TotleCash;

                //应是返回站点domain名称而不只是"网银支付返回页面.aspx"
                if (string.IsNullOrEmpty(v_url))
                {
                    // When pay_url is blank, the address is built from the request's scheme, host
                    // and port plus the fixed receive page path.
                    v_url = Request.Url.GetLeftPart(UriPartial.Authority) + "/MemberManage/chinabank_Receive.aspx";
                }

				v_moneytype="CNY";

				string keyValue;

				// Concatenated without separators in this fixed order. Changing the order or any
				// part changes the signature, for example "37.50"+"CNY"+"A100-x7"+mid+url+key.
				keyValue=v_amount+v_moneytype+v_oid+v_mid+v_url+key; 
				// HashPasswordForStoringInConfigFile returns the hex digest, and ToUpper makes it
				// uppercase.
				v_md5info=FormsAuthentication.HashPasswordForStoringInConfigFile(keyValue,"md5").ToUpper();

			}

			
			if (ResultArray[1]=="0")
			{
				tdTenpay.Style["display"]="none";
			}


		}


		/// <summary>
		/// Reads the first PayOnlineSet row into the bank and Tenpay fields. If the query fails or
		/// returns no row, the fields keep their earlier values and the failure is only logged.
		/// </summary>
		private void GetChinaBankAndTenpayInfo()
		{
			//网银及财付通设置领值
			
			OleDbDataReader MyDataReader2;

            // Uses the data layer's MyConn. CloseConnection closes it when the reader closes, and
            // the final conn.Close covers the path where no reader was created.
            OleDbConnection conn = Bll1.DAL1.MyConn;
            conn.Open();
            OleDbCommand MyCommand2 = new OleDbCommand("select top 1 pay_chinabankaccount,pay_chinabankpw,pay_url, pay_tenpay,pay_tenpayp,pay_url_tenpay  from PayOnlineSet ", conn);
			try
			{
                MyDataReader2 = MyCommand2.ExecuteReader(CommandBehavior.CloseConnection);
			}
            catch (Exception err)
            {
                MyDataReader2 = null;
                SystemError.CreateErrorLog("读网银在线设置错误：" + err.ToString());
            }
			if ( MyDataReader2 !=null)
			{
				if (MyDataReader2.Read())
				{
					//b2C接口设置
					v_mid=MyDataReader2["pay_chinabankaccount"].ToString().Trim();
					// Unlike the other values, this one is not trimmed, so any surrounding spaces
					// become part of the MD5 input.
					key=MyDataReader2["pay_chinabankpw"].ToString();
					v_url=MyDataReader2["pay_url"].ToString().Trim();

					
					//财付通接口设置
					strTenpayId=MyDataReader2["pay_tenpay"].ToString();
					strTenpayKey=MyDataReader2["pay_tenpayp"].ToString().Trim();
					strTenpayUrl=MyDataReader2["pay_url_tenpay"].ToString().Trim();

				}
				MyDataReader2.Close();
			}

			conn.Close();

		}
		

		/// <summary>
		/// Fills the header, basket grid, totals and order fields, then enforces ownership. The
		/// grid command handlers and BtnTenPay_Click call it again on postback, because these
		/// fields are not kept between requests.
		/// </summary>
		private void DataToBind()
		{
			//设置Title和Logo
			string[] ResultArray=Bll1.DAL1.ReadDataReaderStringArray("select top 1 SiteTitle,SiteLogo,CompanyName,AuthorCode from QH_SiteInfo",4);

			strTitle=ResultArray[0];
			// When IsAuthorized rejects the AuthorCode, a suffix is appended to the title.
			if (!MemberCommen.IsAuthorized(ResultArray[3]))
			{
				strTitle+="-示例企业网站管理系统";
			}

			Top1.strLogoUrl=ResultArray[1];
			Top1.strCompany=ResultArray[2];


			string sub_numRead=Request.QueryString["sub_num"];

			// Without sub_num, only the header is set. The ownership check is skipped and every
			// order field stays empty.
			if (string.IsNullOrEmpty(sub_numRead))
			{
				return;
			}


			//读订单明细

			DataSet DsInput=new DataSet();

			try
			{ 
				// Reads only basket rows with basket_check=1 for this order, in ascending
				// basket_id order. The grid keys use the same id.
				DsInput=Bll1.DAL1.GetDataSet("select * from ShopCart_basket where sub_number=@sub_number and basket_check=1 order by basket_id asc",new OleDbParameter[]{new OleDbParameter("@sub_number",sub_numRead)});  
 
				int ProductCount=0;
				Decimal TotalProduct=0.0M;
				// Adds an in-memory TotalPrice column for the grid. It is not written back to the
				// database.
				DsInput.Tables[0].Columns.Add(new DataColumn("TotalPrice",Type.GetType("System.Decimal")));
				for(int i=0; i<DsInput.Tables[0].Rows.Count;i++)
				{
                    sub_ProductName=DsInput.Tables[0].Rows[i]["prdt_name"].ToString();

					// Replaces the displayed name with a link to the product's static page. The
					// raw name has already been copied to sub_ProductName.
					DsInput.Tables[0].Rows[i]["prdt_name"]="<a href=\"../ProductDetails/ProductDetails_"+DsInput.Tables[0].Rows[i]["prdt_id"]+".html\" target=\"_blank\" >"+DsInput.Tables[0].Rows[i]["prdt_name"]+"</a>";
					// Needs prdt_price to be decimal and basket_count to be int, or the cast
					// throws and the catch skips the totals. For example, a price of 12.50 and a
					// count of 3 give 37.50.
					DsInput.Tables[0].Rows[i]["TotalPrice"]= (decimal)DsInput.Tables[0].Rows[i]["prdt_price"] * (int)DsInput.Tables[0].Rows[i]["basket_count"];
					ProductCount+=(int)DsInput.Tables[0].Rows[i]["basket_count"];
					TotalProduct+=(decimal)DsInput.Tables[0].Rows[i]["TotalPrice"];
                }

				ProductNum.Text=ProductCount.ToString();
				// The {0:c} format uses the current culture's currency format. The unformatted
				// total is kept separately for the payment gateways.
				TotalPrice.Text=string.Format("{0:c}",TotalProduct);
				sub_TotleCash=TotalProduct.ToString();

				GgGrid.DataKeyField = "basket_id";
				GgGrid.DataSource=DsInput;
				GgGrid.DataBind();

			}
			catch(Exception err)
			{
				// The failure is only logged, and the method goes on to read the order row.
				SystemError.CreateErrorLog("读购物车装蓝错误： "+err.ToString());
			}
			


			//读订单
			
            //定义订单表里登记的订单状态
			string[] sub_StateArray=new string[]{"未处理","已完成","已付款","已发货"};

             
            // Opens a fresh connection from CreateDB instead of the shared one used by
            // GetChinaBankAndTenpayInfo.
            MyConn = Bll1.DAL1.CreateDB();

			MyConn.Open();
			OleDbDataReader MyDataReader2;		 
			OleDbParameter[] sqlParams;

			try
			{
				sqlParams = new OleDbParameter[]
					
					{						 	
						new OleDbParameter("@sub_number", sub_numRead)					 
					};
           		
				OleDbCommand MyCommand1=new OleDbCommand("select * from OrderSheet where sub_number=@sub_number",MyConn);
					// 依次绑定定义参数
				MyCommand1.Parameters.AddRange(sqlParams);
				MyDataReader2 = MyCommand1.ExecuteReader(CommandBehavior.CloseConnection);
			}
            catch (Exception err)
            {
                MyDataReader2 = null;
                SystemError.CreateErrorLog("读定单错误： " + err.ToString());
            }
			if (MyDataReader2!=null)
			{
                // When no row matches, sub_name stays empty, so the ownership check below
                // redirects.
                if (MyDataReader2.Read())
                {
                    //成员变量
                    sub_number = MyDataReader2["sub_number"].ToString();
                    sub_date = MyDataReader2["sub_date"].ToString();
                    sub_name = MyDataReader2["sub_name"].ToString();

                    int sub_StateCode = (int)MyDataReader2["sub_State"];
                    // The stored code indexes the label array: 0 is 未处理, 1 is 已完成, 2 is 已付款 and 3
                    // is 已发货. Any other code throws here, outside a try block.
                    sub_State = sub_StateArray[sub_StateCode];

                    sub_from = MyDataReader2["sub_from"].ToString();
                    sub_fromadds = MyDataReader2["sub_fromadds"].ToString();
                    sub_frompost = MyDataReader2["sub_frompost"].ToString();
                    sub_frommail = MyDataReader2["sub_frommail"].ToString();
                    sub_fromtel = MyDataReader2["sub_fromtel"].ToString();

                    sub_to = MyDataReader2["sub_to"].ToString();
                    sub_adds = MyDataReader2["sub_toadds"].ToString();
                    sub_post = MyDataReader2["sub_topost"].ToString();
                    sub_mail = MyDataReader2["sub_tomail"].ToString();
                    sub_tel = MyDataReader2["sub_totel"].ToString();

                    sub_frommobile = MyDataReader2["sub_frommobile"].ToString();
                    sub_tomobile = MyDataReader2["sub_tomobile"].ToString();

                    // Stored line breaks become <br> so the reply keeps its lines in HTML.
                    Reply = MyDataReader2["Reply"].ToString().Replace("\n", "<br>");

                    strRndCode = MyDataReader2["RndCode"].ToString();
                }
                MyDataReader2.Close();
            }
			MyConn.Close();
 

			// 判断是此人的定单

			string ownerName = this.ViewState["UserName"] as string;
			// Redirects when the ViewState name is missing or the order belongs to someone else.
			// Response.Redirect(url) ends the response, so no later code runs.
			if (string.IsNullOrEmpty(ownerName) || this.sub_name!=ownerName)
			{
				Response.Redirect("Landing.aspx");
			}


		}

		

		/// <summary>
		/// Removes the basket line whose key sits at the clicked row's index in DataKeys, then
		/// rebinds to refresh totals.
		/// </summary>
		protected void GgGrid_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			//删除记录
			string nID=GgGrid.DataKeys[e.Item.ItemIndex].ToString();
			
            Bll1.DAL1.ExecuteNonQuery("delete from ShopCart_basket where basket_id=" + nID);

			DataToBind();

		}

		protected void GgGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
		{	
			// 添加鼠标经过特效
			
			if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
			{
				// Saves the row's colour in the script variable c, so onmouseout can restore it.
				e.Item.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#1e90ff'");
				e.Item.Attributes.Add("onmouseout", "this.style.backgroundColor=c");
			}
			

			if (e.Item.ItemType == ListItemType.EditItem)
			{
				// In edit mode, cell 2 holds the quantity TextBox. UpdateCommand reads the same
				// cell.
				TextBox txt=(TextBox)(e.Item.Cells[2].Controls[0]);
				txt.Style.Add("Width","28px");
			}
		
			// 当没有订单时，整合Footer
			if (e.Item.ItemType == ListItemType.Footer)
			{
				// DataSource is the DataSet set by DataToBind. The footer is hidden unless the
				// basket is empty.
				DataSet ds1=(DataSet) GgGrid.DataSource;
				GgGrid.ShowFooter=false;

				if (ds1.Tables[0].Rows.Count == 0)
				{
					int count = e.Item.Cells.Count;
					// Always removes index 1, so a footer with 5 cells loses 4, and the remaining
					// cell spans all 5.
					for (int i=1; i<count; i++)
					{
						e.Item.Cells.RemoveAt(1);
					}
					e.Item.Cells[0].ColumnSpan = count;
                    StringBuilder sb = new StringBuilder();
                    sb.Append("共   ");
                    e.Item.Cells[0].Controls.Add(new LiteralControl("本订单没有选择任何商品！"));
					e.Item.Cells[0].Attributes.Add("align","center");
					GgGrid.ShowFooter=true;
				}

			}
		}

		/// <summary>
		/// Puts the clicked row into edit mode and rebinds so the edit template is rendered.
		/// </summary>
		protected void GgGrid_EditCommand(object source, DataGridCommandEventArgs e)
		{
			//编辑记录
			GgGrid.EditItemIndex = e.Item.ItemIndex;
			DataToBind();
		}

		protected void GgGrid_CancelCommand(object source, DataGridCommandEventArgs e)
		{
			//取消编辑
			GgGrid.EditItemIndex = -1;
			DataToBind();
		}

		/// <summary>
		/// Writes the edited quantity for the row's basket_id, then leaves edit mode and rebinds.
		/// </summary>
		protected void GgGrid_UpdateCommand(object source, DataGridCommandEventArgs e)
		{
			//更新记录
			string nID=GgGrid.DataKeys[e.Item.ItemIndex].ToString();
			strCount=((TextBox)(e.Item.Cells[2].Controls[0])).Text; // 列号
			// Empty or non-digit text becomes "1". For example, "3" stays "3", while "2a" and "-1"
			// both become "1".
			if ((string.IsNullOrEmpty(strCount)) || (!(IsNum(strCount))))
			{
				strCount="1";
			}


			try{
                Bll1.DAL1.ExecuteNonQuery("Update ShopCart_basket Set basket_count=" + strCount + "  where basket_id=" + nID);

				
			}
			catch (Exception err)
			{
				
				SystemError.CreateErrorLog("修改购物车装蓝数据错误： "+err.ToString());

			}
			GgGrid.EditItemIndex = -1;
			DataToBind();

		}


		protected void GgGrid_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
		{
			//数据分页
			GgGrid.CurrentPageIndex = e.NewPageIndex;
			DataToBind();
		}


		protected void DataGrid_ItemCreated(object sender, DataGridItemEventArgs e)
		{
		}



		/// <summary>
		/// Only rebinds the order, and only when sub_num is present.
		/// </summary>
		protected void ChangeState_Click(object sender, EventArgs e)
		{
            string sub_numRead = Request.QueryString["sub_num"];
            if (string.IsNullOrEmpty(sub_numRead))
            {
                return;
            }
			DataToBind();

		}
		

		/// <summary>
		/// Deletes the order only when its sub_name matches the ViewState user. Its basket lines
		/// are deleted only if that first delete removed a row.
		/// </summary>
		protected void ButtonDel_Click(object sender, EventArgs e)
		{   //删除定单
			
			//读入sub_number

			string sub_numRead=Request.QueryString["sub_num"];
			if (string.IsNullOrEmpty(sub_numRead))
			{
				return;
			}

			string ownerName = this.ViewState["UserName"] as string;
			if (string.IsNullOrEmpty(ownerName))
			{
				return;
			}

			OleDbConnection conn = Bll1.DAL1.CreateDB();
			conn.Open();
			try
			{
				OleDbCommand cmdOrder = new OleDbCommand("delete from OrderSheet where sub_number=@sub_number and sub_name=@sub_name", conn);
				cmdOrder.Parameters.AddWithValue("@sub_number", sub_numRead);
				cmdOrder.Parameters.AddWithValue("@sub_name", ownerName);
				int deletedOrders = cmdOrder.ExecuteNonQuery();

				// 删除装蓝记录
				if (deletedOrders > 0)
				{
					OleDbCommand cmdBasket = new OleDbCommand("delete from ShopCart_basket where sub_number=@sub_number", conn);
					cmdBasket.Parameters.AddWithValue("@sub_number", sub_numRead);
					cmdBasket.ExecuteNonQuery();
				}
			}
			finally
			{
				conn.Close();
			}

			// After a successful delete, the order row is gone, so DataToBind finds an empty
			// sub_name and redirects to Landing.aspx.
			this.DataToBind();
		}


		// 静态函数：分析IsNum
		public static bool IsNum(string str)
		{
			
			// Only ASCII digits pass, and an empty string returns true, so callers test for empty
			// first. No sign or decimal point is accepted.
			for(int i=0;i<str.Length;i++)
			{
				if(str[i] < '0' || str[i] > '9')
				{
					//数字是从0--9之间
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Quantity text read by GgGrid_UpdateCommand.
		/// </summary>
		private string strCount = "";

		/// <summary>
		/// Rebuilds the order and payment state that was lost between requests, then rechecks the
		/// same visibility rules before sending the member to Tenpay.
		/// </summary>
		protected void BtnTenPay_Click(object sender, EventArgs e)
		{
			
			DataToBind();
			SetPayInterface();

			if (pay.Style["display"]=="none" || tdTenpay.Style["display"]=="none")
			{
				return;
			}

			// Sends the last basket product name as the body, plus the total and the bare order
			// number.
			TransferToTenpay(sub_ProductName,sub_TotleCash,sub_number,this.Context,this.Page);
		}


		public void TransferToTenpay(string strProduct_id,string strFee,string strSub_number,HttpContext httpContext,Page pPage)
		{

			string sp_billno=strSub_number;

			string total_fee=strFee;
			
		
			//金额转化为分为单位
			Double dorder_price=0;
			try
			{
				dorder_price=Convert.ToDouble(total_fee);
			}
			catch
			{
                httpContext.Response.Write("支付金额格式错误！（" + total_fee + "）");
				return;

			}

			// Converts yuan to fen, for example "37.50" becomes 3750.
			dorder_price *= 100;



			//创建支付请求对象
			tenpayApp.RequestHandler reqHandler = new tenpayApp.RequestHandler(httpContext);

			//初始化
			reqHandler.init();
			//设置密钥

			reqHandler.setKey(strTenpayKey);

			//设置支付网关
			reqHandler.setGateUrl(System.Configuration.ConfigurationManager.AppSettings["TenpayGateUrl"] ?? "https://gw.tenpay.com/gateway/pay.htm");

			//-----------------------------
			//设置支付参数
			//-----------------------------
			reqHandler.setParameter("partner", strTenpayId);         //商户号
			// Uses the bare sub_number, unlike the bank form's v_oid, which appends RndCode.
			reqHandler.setParameter("out_trade_no", sp_billno); //商家订单号

			reqHandler.setParameter("total_fee", dorder_price.ToString());	    //商品金额,以分为单位

            // The same configured URL serves as both the browser return address and the notify
            // address.
            reqHandler.setParameter("return_url", strTenpayUrl);  //交易完成后跳转的URL
			reqHandler.setParameter("notify_url", strTenpayUrl); //接收财付通通知的URL

			reqHandler.setParameter("body", strProduct_id); //商品名称

			reqHandler.setParameter("bank_type", "DEFAULT");	  //银行类型(中介担保时此参数无效)

			reqHandler.setParameter("spbill_create_ip", pPage.Request.UserHostAddress);   //用户的公网ip，不是商家服务器IP

			reqHandler.setParameter("fee_type", "1");		      //币种，1人民币
			reqHandler.setParameter("subject","商品名称");            //商品名称，（中介交易时必填）

			//系统可选参数
			reqHandler.setParameter("sign_type", "MD5");  	 	  //签名方式，默认为MD5，可选RSA
			reqHandler.setParameter("service_version", "1.0"); 	  //接口版本号
			reqHandler.setParameter("input_charset", "UTF-8");   	  //字符集

			reqHandler.setParameter("sign_key_index", "1");    	  //密钥序号

			reqHandler.setParameter("attach", "");             	  //附件数据，原样返回就可以了
			reqHandler.setParameter("product_fee", "0");             //商品费用

			reqHandler.setParameter("transport_fee", "0");        //物流费用
			// Server local time in yyyyMMddHHmmss form.
			reqHandler.setParameter("time_start", System.DateTime.Now.ToString("yyyyMMddHHmmss"));  //订单生成时间，格式为yyyymmddhhmmss
			reqHandler.setParameter("time_expire", "");             //订单失效时间，格式为yyyymmddhhmmss
			reqHandler.setParameter("buyer_id", "");                //买方财付通帐号
			reqHandler.setParameter("goods_tag", "");               //商品标记
			reqHandler.setParameter("trade_mode","1");              //交易模式（1.即时到帐模式，2.中介担保模式，3.后台选择（卖家进入支付中心列表选择））
			reqHandler.setParameter("transport_desc","");           //物流说明
			reqHandler.setParameter("trans_type", "1");             //交易类型
			reqHandler.setParameter("agentid", "");                 //平台ID
			reqHandler.setParameter("agent_type", "");              //代理模式（0.无代理，1.表示卡易售模式，2.表示网店模式）
			reqHandler.setParameter("seller_id", "");               //卖家的商户号


            string url = reqHandler.getRequestURL();

            // Passing false does not end the response, so the rest of the page lifecycle still
            // runs before the client follows the redirect.
            httpContext.Response.Redirect(url, false);
        }

		

    }



}
