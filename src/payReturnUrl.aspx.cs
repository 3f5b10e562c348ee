/*
 * Handles the buyer's return from the payment gateway. After the response handler is given the
 * configured key and accepts the signature, the trade parameters are read. In instant mode
 * (trade_mode 1), a trade_state of 0 sets the matching OrderSheet row to paid state and may send a
 * notice email, while escrow mode (2) only reports the outcome. Each branch writes its message
 * both to the response and to HiddenFieldMessage.
 */
using System;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CmsApp20.MemberManage;
using BLL1;

public class payReturnUrl : System.Web.UI.Page
{
    protected HtmlForm form2;
    protected HtmlInputHidden HiddenFieldOID;
    protected HtmlInputHidden HiddenFieldMessage;

    private BLL1.BLL Bll1=new BLL1.BLL();
    protected void Page_Load(object sender, EventArgs e)
    {
        //判断用户登录
        MemberCommen.GetAndTestUserName();

        tenpayApp.ResponseHandler resHandler = new tenpayApp.ResponseHandler(Context);
        resHandler.setKey(tenpayApp.TenpayUtil.tenpay_key);

        // Cleared first so that only the two success paths below fill in an order id.
        HiddenFieldOID.Value = "";
        if (resHandler.isTenpaySign())
        {
            //通知id
            System.String notify_id = resHandler.getParameter("notify_id");
            //商户订单号
            System.String out_trade_no = resHandler.getParameter("out_trade_no");
            //财付通订单号
            System.String transaction_id = resHandler.getParameter("transaction_id");
            //金额,以分为单位
            System.String total_fee = resHandler.getParameter("total_fee");
            //如果有使用折扣券，discount有值，total_fee+discount=原请求的total_fee
            System.String discount = resHandler.getParameter("discount");
            //支付结果
            System.String trade_state = resHandler.getParameter("trade_state");
            //交易模式,1即时到账
            System.String trade_mode = resHandler.getParameter("trade_mode");

            // Putting the literal first also handles a missing parameter, since "1".Equals(null)
            // is false.
            if ("1".Equals(trade_mode))
            {				//即时到账
                if ("0".Equals(trade_state))
                {
                    OleDbConnection conn = Bll1.DAL1.CreateDB();
                    conn.Open();
                    try
                    {
                        // Marks the order paid with sub_State 2, matched on the merchant order
                        // number; order.aspx inserts new orders with 0.
                        OleDbCommand cmd = new OleDbCommand("Update OrderSheet Set sub_State=2  where sub_number=@sub_number", conn);
                        cmd.Parameters.Add("@sub_number", OleDbType.VarChar, 200).Value = out_trade_no ?? "";
                        cmd.ExecuteNonQuery();
                    }
                    finally
                    {
                        conn.Close();
                    }
                    Response.Write("即时到帐付款成功");
                    HiddenFieldMessage.Value ="即时到帐付款成功";
                    HiddenFieldOID.Value =out_trade_no;
                    string[] sary = Bll1.DAL1.ReadDataReaderStringArray("select top 1 toEmail,fromEmail,fromSMTP,fromPsw,RmndOrder from QH_SiteInfo", 5);
                    // Uses the same reminder rule as order.aspx: RmndOrder must read "True" and
                    // both addresses must be non-blank.
                    if (sary[4].Trim() == "True" && sary[0].Trim() != "" && sary[1].Trim() != "") //要发信
                    {
                        string str = "订单号：" + out_trade_no;
                        BLL.Send(sary[0], sary[1], "新的已付款订单", str,  sary[1], Bll1.DecodePassword(sary[3]), sary[2]);
                    }
                }
                else
                {
                    HiddenFieldMessage.Value ="即时到账支付失败";
                    Response.Write("即时到账支付失败");
                }
            }
            else if ("2".Equals(trade_mode))
            {	//中介担保
                // Escrow success only reports the order id; OrderSheet is left unchanged in this
                // mode.
                if ("0".Equals(trade_state))
                {
                    HiddenFieldOID.Value= out_trade_no;
                    HiddenFieldMessage.Value ="中介担保付款成功";
                    Response.Write("中介担保付款成功");
                }
                else
                {
                    // Any other state is echoed as its raw trade_state value.
                    HiddenFieldMessage.Value = "trade_state=" + trade_state;
                    Response.Write("trade_state=" + trade_state);
                }
            }
        }
        else
        {
            HiddenFieldMessage.Value ="认证签名失败";
            Response.Write("认证签名失败");
        }
    }
}
