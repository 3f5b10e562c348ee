/*
 * Handles the buyer's return from the payment gateway. It rebuilds the MD5 signature from v_oid,
 * v_pstatus, v_amount, v_moneytype and the key in PayOnlineSet, and reads the payment status only
 * when the signatures match. Status 20 marks the order paid (sub_State=2), and strMessage carries
 * the outcome to the page.
 */
namespace CmsApp20.MemberManage
{
    using System;
    using System.Data.OleDb;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;

    // 网银在线支付返回页：网银在线把买家带回这里（Member_OrderDetails 的 v_url），带回订单号、支付状态（20 为支付成功）、金额、币种及签名
    public class chinabank_Receive : Page
    {
        protected string strMessage = "";
        private BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {
            string v_oid = Request["v_oid"] ?? "";
            string v_pstatus = Request["v_pstatus"] ?? "";
            string key = Bll1.DAL1.ReadDataReaderStringArray("select top 1 pay_chinabankpw from PayOnlineSet", 1)[0];
            string v_md5str = FormsAuthentication.HashPasswordForStoringInConfigFile(v_oid + v_pstatus + Request["v_amount"] + Request["v_moneytype"] + key, "md5");
            // The hash is uppercase hex, so the received signature is upper-cased before the
            // comparison.
            if (v_md5str != (Request["v_md5str"] ?? "").ToUpper())
            {
                strMessage = "认证签名失败";
                return;
            }
            //订单号为 sub_number + "-" + 随机码
            string sub_number = v_oid.Split('-')[0];
            if (v_pstatus == "20")
            {
                // v_oid "1001-x7" updates order 1001; an oid without a dash is used whole.
                Bll1.DAL1.ExecuteNonQuery("Update OrderSheet Set sub_State=2 where sub_number=@sub_number", new OleDbParameter("@sub_number", sub_number));
                strMessage = "订单 " + HttpUtility.HtmlEncode(sub_number) + " 付款成功";
            }
            else
            {
                strMessage = "订单 " + HttpUtility.HtmlEncode(sub_number) + " 未付款";
            }
        }
    }
}
