/*
 * Shows the current member's unsubmitted cart rows (basket_check=0) with line and order totals,
 * prefills buyer and receiver inputs from MemberUser, and turns the cart into an OrderSheet row.
 * The first request stores the user name in ViewState, then DataToBind fills the grid and
 * SetOrderInfo fills the inputs; grid events rebind through DataToBind. On submit, Regist_Click
 * calls AddMember, which rebinds, validates the receiver fields via GetValue and CheckData, and
 * inserts the order. Only after that do updateBasket, the optional upload in UpOrder2Cloude and
 * the notice email run. Hidden fields carry the cart count, order number, total and validation
 * state between these steps.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using BLL1;
using CmsApp20.MemberManage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CmsApp20.MemberManage
{
    // 收集购物车(ShopCart_basket)中当前用户的未提交定单选中的物品(basket_check=0)，生成定单。
    // 定单信息写入定单集[OrderSheet]，生成定单后清棵购物车。
    public class order : Page
    {
        private string strUserName = "", Receiver = "", Phone = "", Mobile = "", Email = "", Add = "", Postcode = "";
        private OleDbConnection MyConn;

        protected string strTitle, strEcUserName = "";
        protected Top Top1;
        protected MemberLeft Left1;
        protected HtmlForm form2;
        protected DataGrid GgGrid;
        protected Literal ProductNum, TotalPrice;
        protected Literal LUserName;
        protected HtmlInputText UserName1;
        protected Label LabelUserName;
        protected HtmlInputText Phone1;
        protected Label Label1;
        protected HtmlInputText Mobile1;
        protected Label Label2;
        protected HtmlInputText Email1;
        protected Label LabelEmail;
        protected HtmlInputText AddOrder;
        protected Label Label3;
        protected HtmlInputText Postcode1;
        protected Label Label4;
        protected Button ButtonCopy;
        protected HtmlInputText Receiver1;
        protected Label LabelReceiver;
        protected HtmlInputText Phone2;
        protected Label LabelPhone;
        protected HtmlInputText Mobile2;
        protected Label LabelMobile;
        protected HtmlInputText Email2;
        protected Label Label5;
        protected HtmlInputText AddReceiver;
        protected Label LabelAdd;
        protected HtmlInputText Postcode2;
        protected Label LabelPostcode;
        protected Button Regist;
        protected HtmlInputHidden HiddenCheckErr;
        /// <summary>
        /// HiddenBasket holds the unsubmitted row count as text, HiddenSubNum the new order number,
        /// HiddenBasketEmpty the empty-grid footer text and HiddenTotleCash the total; they post
        /// back with the form.
        /// </summary>
        protected HiddenField HiddenBasket, HiddenSubNum, HiddenBasketEmpty, HiddenTotleCash;

        private BLL1.BLL Bll1=new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Data is loaded only on the first request; each postback handler that needs the grid
            // calls DataToBind itself.
            if (!IsPostBack)
            {
                strUserName = MemberCommen.GetAndTestUserName();
                if (string.IsNullOrEmpty(strUserName)) //如果没有登录则弹回登录页
                {
                    return;
                }
                ViewState["UserName"] = strUserName;
                DataToBind();
                SetOrderInfo();
            }
        }

        private void DataToBind()
        {
            // Only the first QH_SiteInfo row is read; no row or a null title gives an empty string
            // through Convert.ToString.
            strTitle = Convert.ToString(Bll1.DAL1.ExecuteScalar("select top 1 SiteTitle from QH_SiteInfo"));
            strUserName = (string)ViewState["UserName"];
            strEcUserName = Server.UrlEncode(strUserName);
            try
            {
                //商品表basket_id/商品中文名称prdt_name/基价prdt_price/商品购买数basket_count/商品图片prdt_img_sm..
                DataSet ds = Bll1.DAL1.GetDataSet(@"select * from ShopCart_basket where UserName=@UserName and basket_check=0 order by basket_id asc",new OleDbParameter("@UserName", strUserName));
                // AddMember treats "0" as an empty cart, and Regist_Click checks it before its
                // generic failure alert.
                HiddenBasket.Value = ds.Tables[0].Rows.Count.ToString(); //放一下记录未提交定单篮子产品的总数

                int intProductNum = 0;
                decimal decimalTotalPrice = 0.0M;
                //生成一个表示：实购价
                ds.Tables[0].Columns.Add(new DataColumn("TotalPrice", Type.GetType("System.Decimal")));

                for (int i = 0; i < ds.Tables[0].Rows.Count; i++) //从已购数据生成浏览表
                {
                    // The casts need prdt_price read as decimal and basket_count as int, or the
                    // loop throws into the catch below; e.g. price 12.50 and count 3 give a line
                    // total of 37.50.
                    ds.Tables[0].Rows[i]["TotalPrice"] = (decimal)ds.Tables[0].Rows[i]["prdt_price"] * (int)ds.Tables[0].Rows[i]["basket_count"]; //求出实购价
                    //纪录行数，并求出总共的金额
                    intProductNum += (int)ds.Tables[0].Rows[i]["basket_count"];
                    decimalTotalPrice += (decimal)ds.Tables[0].Rows[i]["TotalPrice"];

                }
                ProductNum.Text = intProductNum.ToString(); //总行数
                TotalPrice.Text = string.Format("{0:c}", decimalTotalPrice); //合计 总金额
                LUserName.Text = (string)ViewState["UserName"];
                // This is a display copy only; AddMember recomputes the total from the database
                // before inserting.
                HiddenTotleCash.Value = decimalTotalPrice.ToString(); //订单应收款
                // DataKeys then hold each row's basket_id, which GgGrid_DeleteCommand reads by
                // item index.
                GgGrid.DataKeyField = "basket_id";
                GgGrid.DataSource = ds; //发送数据
                GgGrid.DataBind();
            }
            catch (Exception err)
            {
                // Failures are only logged; controls set before the error keep their values, and
                // the grid is not rebound.
                SystemError.CreateErrorLog("读购物车装蓝错误： " + err.ToString());
            }
        }

        private void SetOrderInfo()
        {
            MyConn = Bll1.DAL1.CreateDB();
            MyConn.Open();
            OleDbDataReader MyReader;

            // The profile row must match both the user name and the value of the RandomCode
            // cookie.
            string strConn = "select *  from MemberUser where UserName=@UserName and RndPsw=@RndPsw";
            OleDbCommand MyCmd = new OleDbCommand(strConn, MyConn);
            MyCmd.Parameters.Add("@UserName", OleDbType.VarChar, 100).Value = strUserName;
            MyCmd.Parameters.Add("@RndPsw", OleDbType.VarChar, 255).Value = Request.Cookies["RandomCode"].Value;

            bool blnCheck = true;
            try
            {
                // CloseConnection makes closing the reader also close MyConn; if ExecuteReader
                // throws, MyReader stays null and blnCheck stays true, so the login alert is
                // written.
                MyReader = MyCmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception ex)
            {
                MyReader = null;
                SystemError.CreateErrorLog(ex.Message);
            }
            if (MyReader != null)
            {
                if (MyReader.Read())
                {
                    blnCheck = false;
                    //写入表单
                    UserName1.Value = MyReader["UserName"].ToString(); //汉字名字
                    // The receiver name comes from its own column, while the receiver's phone,
                    // mobile, email, address and postcode start as copies of the buyer's.
                    Receiver1.Value = MyReader["Receiver"].ToString();
                    Phone1.Value = Phone2.Value = MyReader["Phone"].ToString();
                    Mobile1.Value = Mobile2.Value = MyReader["Mobile"].ToString();
                    Email1.Value = Email2.Value = MyReader["Email"].ToString();
                    AddOrder.Value = AddReceiver.Value = MyReader["Add"].ToString();
                    Postcode1.Value = Postcode2.Value = MyReader["Postcode"].ToString();
                }
                MyReader.Close();
            }
            MyConn.Close();
            if (blnCheck)
            {
                // Response.Write emits this script ahead of the rendered page, which still
                // renders; the browser then alerts and navigates to Landing.aspx.
                Response.Write("<script>alert('请先登陆！');location='Landing.aspx';</script>");
            }
        }

        protected void GgGrid_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // The row's basket_id is taken from DataKeys by item index, then the grid is rebound
            // so counts and totals drop the deleted row.
            string strSql = "delete from ShopCart_basket where basket_id=" + GgGrid.DataKeys[e.Item.ItemIndex];
            Bll1.DAL1.ExecuteNonQuery(strSql);
            DataToBind();
        }

        protected void GgGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                e.Item.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#1e90ff'");
                e.Item.Attributes.Add("onmouseout", "this.style.backgroundColor=c");
            }
            // In edit mode the first control of the third cell is cast to TextBox and narrowed to
            // 28px.
            if (e.Item.ItemType == ListItemType.EditItem)
            {
                ((TextBox)e.Item.Cells[2].Controls[0]).Style.Add("Width", "28px");
            }

            if (e.Item.ItemType == ListItemType.Footer)
            {
                DataSet dt = (DataSet)(GgGrid.DataSource);
                // The footer stays hidden unless the bound DataSet has no rows, in which case it
                // becomes the single message row.
                GgGrid.ShowFooter = false;
                if (dt.Tables[0].Rows.Count == 0)
                {
                    // Every cell after the first is removed, always at index 1 since the rest
                    // shift left, and the survivor spans the original count, e.g. 6 cells become
                    // one cell with ColumnSpan 6.
                    int mycells = e.Item.Cells.Count;
                    for (int i = 1; i < mycells; i++)
                    {
                        e.Item.Cells.RemoveAt(1);
                    }

                    e.Item.Cells[0].ColumnSpan = mycells;
                    StringBuilder msg = new StringBuilder();
                    msg.Append("共   ");
                    e.Item.Cells[0].Controls.Add(new LiteralControl(HiddenBasketEmpty.Value));
                    e.Item.Cells[0].Attributes.Add("align", "center");
                    GgGrid.ShowFooter = true;
                }
            }
        }


        protected void GgGrid_EditCommand(object source, DataGridCommandEventArgs e)
        {
            GgGrid.EditItemIndex = (int)e.Item.ItemIndex;
            DataToBind();
        }

        protected void GgGrid_CancelCommand(object source, DataGridCommandEventArgs e)
        {
            GgGrid.EditItemIndex = -1;
            DataToBind();
        }

        protected void GgGrid_UpdateCommand(object source, DataGridCommandEventArgs e)
        {
            GgGrid.EditItemIndex = -1;
            DataToBind();
        }

        protected void GgGrid_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            return;
        }

        protected void DataGrid_ItemCreated(object sender, DataGridItemEventArgs e)
        {
            return;
        }

        /// <summary>
        /// Returns true only when every character is between '0' and '9'; the empty string returns
        /// true.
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

        protected void ButtonCopy_Click(object sender, EventArgs e)
        {
            //拷贝订者资料到收件人资料
            Receiver1.Value = UserName1.Value;
            Phone2.Value = Phone1.Value;
            Mobile2.Value = Mobile1.Value;
            Email2.Value = Email1.Value;
            AddReceiver.Value = AddOrder.Value;
            Postcode2.Value = Postcode1.Value;
            DataToBind();
        }

        protected void Regist_Click(object sender, EventArgs e)
        {
            // AddMember returns true only after the OrderSheet insert affected a row; HiddenSubNum
            // then holds the new order number.
            bool blnCheck = AddMember();
            if (blnCheck) //如果一切OK则把购物车的check置1、清空购物车
            {
                // Runs after the insert so the cart rows can be stamped with that order number;
                // with basket_check=1 set, a repeated submit finds an empty cart.
                updateBasket();
                HiddenBasketEmpty.Value = "商品已提交定单，购物车为空。";
                try
                {
                    // Only WebException is caught here; the order and the cart update are already
                    // written by then.
                    UpOrder2Cloude();
                }
                catch (System.Net.WebException err) //云订货连不上或报错，定单已保存
                {
                    SystemError.CreateErrorLog("上传云订货错误： " + err.ToString());
                }
                // Registered before the email step; the alert and the redirect to the order
                // details page run in the browser when the response loads.
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "Success", "<script>alert('提交定单成功!');window.location.href='Member_OrderDetails.aspx?sub_num=" + HiddenSubNum.Value + "'</script>");
                string[] sarySiteInfo = Bll1.DAL1.ReadDataReaderStringArray("select top 1 toEmail,fromEmail,fromSMTP,fromPsw,RmndOrder from QH_SiteInfo", 5);
                // Indexes follow the select list: 4 is RmndOrder, which must read "True", and 0
                // and 1, the recipient and sender addresses, must be non-blank.
                if (sarySiteInfo[4].Trim() == "True" && sarySiteInfo[0].Trim() != "" && sarySiteInfo[1].Trim() != "") //要发信
                {
                    string str = "订单号：" + HiddenSubNum.Value;
                    BLL.Send(sarySiteInfo[0], sarySiteInfo[1], "新的未登录订单", str, sarySiteInfo[1], Bll1.DecodePassword(sarySiteInfo[3]), sarySiteInfo[2]);
                }
            }
            else
            {
                // CheckData and the empty-cart branch show their own alerts, so this generic one
                // is meant for other failures, such as an insert that throws.
                if (HiddenCheckErr.Value != "Error" && HiddenBasket.Value != "0") //没有表格数据处理错，&&不是空篮子，自已却又不成功
                {
                    HiddenCheckErr.Value = ""; //初始值
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "add", "<script language=javascript> window.alert('提交定单失败！请检查是否有非法字符。');</script>");
                }
                DataToBind();
            }
        }

        /// <summary>
        /// Copies only the receiver-side inputs, which CheckData validates; AddMember inserts the
        /// buyer-side inputs trimmed, straight from their controls.
        /// </summary>
        private void GetValue()
        {
            Receiver = Receiver1.Value;
            Phone = Phone2.Value;
            Mobile = Mobile2.Value;
            Email = Email2.Value;
            Add = AddReceiver.Value;
            Postcode = Postcode2.Value;
        }

        /// <summary>
        /// Returns true when at least one check fails; each failing check appends a line, so a
        /// single alert lists all problems.
        /// </summary>
        private bool CheckData()
        {
            StringBuilder ck = new StringBuilder("");
            bool blnCheck = false;

            // The receiver name must measure 4 to 30 by BLL.GetStringLength.
            int len = BLL1.BLL.GetStringLength(Receiver);
            if (Receiver == "" || len > 30 || len < 4)
            {
                blnCheck = true;
                ck.Append("      请输入收货人姓名(不能大于30小于4)。                               \\n");
            }
            else
            {
                // The pattern is unanchored, so the name passes if any word character or CJK
                // ideograph appears anywhere in it.
                if (!Regex.IsMatch(Receiver, @"[\w\u4e00-\u9fa5]+"))
                {
                    ck.Append("      收货人姓名必须为字母数字及下划线 。                                 \\n");
                    blnCheck = true;
                }
            }
            //Email可以为空
            if (!Regex.IsMatch(Email, @"^$|^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$"))
            {
                blnCheck = true;
                ck.Append("      收货人Email格式不对。                               \\n");
            }
            //邮邮编可以为空
            if (!Regex.IsMatch(Postcode, @"^$|^[1-9]\d{5}$"))
            {
                // A non-empty postcode needs six digits with a non-zero first, e.g. 100080 passes
                // and 012345 fails.
                blnCheck = true;
                ck.Append("      收货人邮政编码格式不对。                               \\n");
            }

            if (Phone == "")
            {
                blnCheck = true;
                ck.Append("      收货人联系电话必须填写。                               \\n");
            }
            else
            {
                // Phone is already non-empty here, so ^$ never applies; it needs an optional '+',
                // a digit, then six or more digits or hyphens, e.g. 010-1234567.
                if (!Regex.IsMatch(Phone, @"^$|^\+?\d[-\d]{6,}$"))
                {
                    blnCheck = true;
                    ck.Append("      收货人电话格式不对。                               \\n");
                }
            }
            if (!Regex.IsMatch(Mobile, @"^$|^1[0-9]{10}$")) //手机正则经测试可行
            {
                blnCheck = true;
                ck.Append("      收货人手机号格式不对。                               \\n");
            }

            if (blnCheck)
            {
                HiddenCheckErr.Value = "Error";
                // The escaped \\n sequences become line breaks inside the JavaScript alert text.
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "Windows1", "<script language=javascript> window.alert('由于以下的原因不能提交定单！\\n\\n" + ck + "');</script>");
            }
            return blnCheck;
        }

        private bool AddMember()
        {
            //check 购物车是否是空，如果购物车没有数据，则弹出消息提示。（先按数据库重新统计，重复提交时购物车已空）
            DataToBind();
            // Checked after the fresh rebind above, so a resubmit after success, when the rows
            // already have basket_check=1, stops here.
            if (HiddenBasket.Value == "0")
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "NoBasket", "<script language=javascript> window.alert('你没有选择任何商品！');</script>");
                return false;
            }
            strUserName = (string)ViewState["UserName"];

            GetValue();

            if (!CheckData())
            {
                try
                {
                    // yyMMddHHmmssfff gives a 15-digit number down to milliseconds; updateBasket
                    // and the upload use it as the order key.
                    HiddenSubNum.Value = DateTime.Now.ToString("yyMMddHHmmssfff");
                    HiddenTotleCash.Value = GetBasketTotal(strUserName).ToString(); //订单应收款按购物车重新计算

                    MyConn = Bll1.DAL1.CreateDB();
                    MyConn.Open();
                    // sub_State is written as 0 and RndCode as the first four characters of a new
                    // GUID placed directly in the SQL text.
                    string strConn = @"insert into OrderSheet(sub_name, sub_date, sub_number,sub_State, sub_from, sub_frommail, sub_fromtel, sub_frommobile, sub_fromadds, sub_frompost, sub_to, sub_tomail, sub_totel, sub_tomobile, sub_toadds,sub_topost,sub_TotleCash,RndCode) ";
                    strConn +=
                        @"values(@sub_name,@sub_date,@sub_number,0,@sub_from,@sub_frommail,@sub_fromtel,@sub_frommobile,@sub_fromadds, " +
                        "@sub_frompost,@sub_to,@sub_tomail,@sub_totel,@sub_tomobile,@sub_toadds,@sub_topost,@sub_TotleCash,'" + Guid.NewGuid().ToString().Substring(0, 4) + "')";
                    OleDbCommand MyCmd = new OleDbCommand(strConn, MyConn);
                    // OleDb binds these parameters by position, not by name, so the Add calls must
                    // follow the placeholder order; the padded names play no part.
                    MyCmd.Parameters.Add("@sub_name   ", OleDbType.VarChar, 200).Value = strUserName;
                    MyCmd.Parameters.Add("@sub_date   ", OleDbType.Date, 200).Value = DateTime.Now.ToString();
                    MyCmd.Parameters.Add("@sub_number ", OleDbType.VarChar, 200).Value = HiddenSubNum.Value;

                    MyCmd.Parameters.Add("@sub_from   ", OleDbType.VarChar, 200).Value = UserName1.Value.Trim();
                    MyCmd.Parameters.Add("@sub_frommail     ", OleDbType.VarChar, 200).Value = Email1.Value.Trim();
                    MyCmd.Parameters.Add("@sub_fromtel        ", OleDbType.VarChar, 200).Value = Phone1.Value.Trim();
                    MyCmd.Parameters.Add("@sub_frommobile      ", OleDbType.VarChar, 200).Value = Mobile1.Value.Trim();

                    MyCmd.Parameters.Add("@sub_fromadds   ", OleDbType.VarChar, 200).Value = AddOrder.Value.Trim();
                    MyCmd.Parameters.Add("@sub_frompost", OleDbType.VarChar, 200).Value = Postcode1.Value.Trim();

                    MyCmd.Parameters.Add("@sub_to        ", OleDbType.VarChar, 200).Value = Receiver1.Value.Trim();
                    MyCmd.Parameters.Add("@sub_tomail   ", OleDbType.VarChar, 200).Value = Email2.Value.Trim();
                    MyCmd.Parameters.Add("@sub_totel   ", OleDbType.VarChar, 200).Value = Phone2.Value.Trim();
                    MyCmd.Parameters.Add("@sub_tomobile      ", OleDbType.VarChar, 200).Value = Mobile2.Value.Trim();

                    MyCmd.Parameters.Add("@sub_toadds     ", OleDbType.VarChar, 200).Value = AddReceiver.Value.Trim();
                    MyCmd.Parameters.Add("@sub_topost        ", OleDbType.VarChar, 200).Value = Postcode2.Value.Trim();
                    MyCmd.Parameters.Add("@sub_TotleCash        ", OleDbType.Currency, 200).Value = HiddenTotleCash.Value;


                    int rec = Convert.ToInt32(MyCmd.ExecuteNonQuery());
                    MyConn.Close();
                    // rec is the affected row count; zero means nothing was inserted, and the
                    // failure alert is shown.
                    if (rec > 0)
                    {
                        return true;
                    }
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "add1", "<script language=javascript> window.alert('提交定单失败！请检查是否含有非法字符。');</script>");
                    return false;
                }
                catch (Exception err)
                {
                    // The exception is logged and the method falls through to return false, so
                    // Regist_Click may show its generic failure alert.
                    SystemError.CreateErrorLog("提交定单错误： " + err.ToString());
                }
                finally
                {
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
        /// Gives the same sum as DataToBind's total but from its own query; an empty cart gives 0.
        /// </summary>
        private decimal GetBasketTotal(string userName)
        {
            DataSet ds = Bll1.DAL1.GetDataSet(@"select prdt_price,basket_count from ShopCart_basket where UserName=@UserName and basket_check=0", new OleDbParameter("@UserName", userName));
            decimal total = 0.0M;
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                total += (decimal)row["prdt_price"] * (int)row["basket_count"];
            }
            return total;
        }

        /// <summary>
        /// Pads or truncates one Random.Next value to exactly length digits, e.g. for length 4, 123
        /// becomes 0123 and 98765 becomes 9876.
        /// </summary>
        public static string BuildRandomStr(int length)
        {
            Random rand = new Random();
            int num = rand.Next();
            string str = num.ToString();
            if (str.Length > length)
            {
                str = str.Substring(0, length);
            }
            else if (str.Length < length)
            {
                for (int i = length - str.Length; i > 0; i--)
                {
                    str = str.Insert(0, "0");
                }
            }
            return str;
        }

        //--------------------- 资料库内容修改处理
        private void updateBasket()
        {
            MyConn = Bll1.DAL1.CreateDB();
            MyConn.Open();
            try
            {
                // Moves every basket_check=0 row of the user to the new order by setting
                // basket_check=1 and sub_number; parameters are added in placeholder order because
                // OleDb binds by position.
                OleDbCommand MyCmd = new OleDbCommand("Update ShopCart_basket Set basket_check=1,sub_number=@sub_number  where UserName=@UserName and basket_check=0", MyConn);
                MyCmd.Parameters.Add("@sub_number", OleDbType.VarChar, 200).Value = HiddenSubNum.Value ?? "";
                MyCmd.Parameters.Add("@UserName", OleDbType.VarChar, 100).Value = strUserName ?? "";
                MyCmd.ExecuteNonQuery();
            }
            finally
            {
                MyConn.Close();
            }
        }

        private void UpOrder2Cloude()
        {
            string[] sary = Bll1.DAL1.ReadDataReaderStringArray("select top 1 DDTransOn,DDTransKey,DDTransID,DDTransUrl from QH_SiteInfo", 4);
            // The select order gives 0 the enable flag, 1 the key, 2 the app id and 3 the base
            // URL; anything but "True" skips the upload without notice.
            if (sary[0] != "True") return; //未启用直连云订货
            // Each format failure shows an alert and returns without uploading; Regist_Click still
            // reports the order as submitted.
            if (Regex.IsMatch(sary[2], @"^12\d+$") == false)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "appid", "alert('AppId不合格式');", true);
                return;
            }
            if (Regex.IsMatch(sary[1], @"^[a-z0-9]{32}$") == false)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "key", "alert('密钥不合格式');", true);
                return;
            }
            // Accepts 3 to 255 characters: http or https, host labels of up to 63 characters
            // joined by dots, an optional port and an optional trailing slash, with no path.
            if (Regex.IsMatch(sary[3], @"^(?=^.{3,255}$)(http(s)?:\/\/)(www\.)?[a-zA-Z0-9][-a-zA-Z0-9]{0,62}(\.[a-zA-Z0-9][-a-zA-Z0-9]{0,62})+(:\d+)?\/?$") == false)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "key", "alert('云订货Url不合格式');", true);
                return;
            }
            string AppId = sary[2];
            string domain = Request.Url.Host;
            if (Request.Url.IsDefaultPort==false) domain +=":"+ Request.Url.Port;
            string CstKey = sary[1];
            // The app id, encoded domain and key go in the query string; the body carries only the
            // order.
            string posturl = sary[3] + @"/UpOrder/?client_id=" + AppId + @"&domain=" + Server.HtmlEncode(domain) + @"&client_secret=" + CstKey;
            
            //组订单
            string rowstr = @"{N:'{0}',Pr:{1},Num:{2}},";
            string orders = "";
            // GgGrid.Items holds the cart rows because AddMember rebound the grid in this request
            // before updateBasket changed them.
            for (int i = 0, count = GgGrid.Items.Count; i < count; i++)
            {
                string rowtmp = rowstr;
                // Placeholders are filled with Replace rather than string.Format because the
                // template's braces belong to the payload; e.g. cells Tea, ¥12.50 and 3 give
                // {N:'Tea',Pr:12.50,Num:3}, and only N and Num are JavaScript-string encoded.
                for (int j = 0; j < 3; j++)
                {
                    if (j == 1) rowtmp = rowtmp.Replace("{1}", GgGrid.Items[i].Cells[1].Text.Replace("¥", ""));
                    else rowtmp = rowtmp.Replace("{" + j + "}", HttpUtility.JavaScriptStringEncode(GgGrid.Items[i].Cells[j].Text));
                }
                orders += rowtmp;
            }
            // Builds a script-object-style body with single-quoted values and unquoted keys;
            // TrimEnd drops the last row's comma. Tel and Mbl go in unencoded, as CheckData limits
            // them to digits, '+' and '-'.
            string postdata = "{Or:'"+ HiddenSubNum.Value + "',N:'"+ HttpUtility.JavaScriptStringEncode(Receiver1.Value.Trim()) +"',Tel:'"+ Phone2.Value.Trim() +"',Mbl:'"+ Mobile2.Value.Trim()+"',Add:'"+ HttpUtility.JavaScriptStringEncode(AddReceiver.Value.Trim())+"',P:[" + orders.TrimEnd(',') + "]}";

            System.Net.WebRequest webRequest = System.Net.WebRequest.Create(posturl); //获得request
            Encoding encoding = Encoding.UTF8;
            byte[] bytes = encoding.GetBytes(postdata);
            webRequest.ContentLength = bytes.Length;
            webRequest.Method = "post";
            webRequest.ContentType = "application/x-www-form-urlencoded";
            Stream stream = webRequest.GetRequestStream(); //提交订单
            try
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            finally
            {
                if (stream != null)
                    stream.Dispose();
            }

            // GetResponse throws WebException for a failed connection or an error status, which
            // Regist_Click catches and logs.
            Stream resStream = webRequest.GetResponse().GetResponseStream(); //获取响应体
            string returnstr;
            try
            {
                returnstr = new StreamReader(resStream, encoding).ReadToEnd();
            }
            finally
            {
                if (resStream != null)
                    resStream.Dispose();
            }

            Page.ClientScript.RegisterStartupScript(Page.GetType(), "up", "<script language=javascript> window.alert('" + returnstr + "');</script>");
        }
    }
}
