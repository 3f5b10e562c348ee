// Stand-in for the shop's outside servers on one port: the TenPay (财付通) payment gateway (/gateway/pay.htm), the
// ChinaBank (网银在线) payment gateway (/PayGate) and the cloud ordering API (/UpOrder/). Each gateway checks the request's
// MD5 signature with the merchant's key (the key the merchant registered, kept in the site's PayOnlineSet), records the
// request in run/tenpay.log or run/chinabank.log and leaves every payment unpaid; ChinaBank sends the buyer back to v_url
// with the status 30 (not paid), signed with the same key. The ordering API records each order it gets in
// run/uporder.log and answers with its number.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Mono.Data.Sqlite;

static class ShopGateway
{
    public static void Handle(HttpListenerContext ctx)
    {
        string answer;
        if (ctx.Request.Url.AbsolutePath.StartsWith("/UpOrder"))
        {
            string order = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
            File.AppendAllText("run/uporder.log", ctx.Request.Url.Query + " " + order + "\n");
            answer = "云订货已收到订单" + Regex.Match(order, @"Or:'([^']*)'").Groups[1].Value;
        }
        else if (ctx.Request.Url.AbsolutePath == "/PayGate")
        {
            string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
            var form = HttpUtility.ParseQueryString(body, Encoding.UTF8);
            string key = MerchantKey("select pay_chinabankpw from PayOnlineSet where pay_chinabankaccount=@id", form["v_mid"]);
            bool good = Md5(form["v_amount"] + form["v_moneytype"] + form["v_oid"] + form["v_mid"] + form["v_url"] + key) == form["v_md5info"];
            File.AppendAllText("run/chinabank.log", (good ? "签名正确 " : "签名错误 ") + body + "\n");
            if (good)
            {
                ctx.Response.Redirect(form["v_url"] + "?v_oid=" + HttpUtility.UrlEncode(form["v_oid"]) + "&v_pstatus=30&v_amount=" + form["v_amount"]
                    + "&v_moneytype=" + form["v_moneytype"] + "&v_md5str=" + Md5(form["v_oid"] + "30" + form["v_amount"] + form["v_moneytype"] + key));
                return;
            }
            answer = "<html><body>网银在线：签名错误，未支付。</body></html>";
        }
        else
        {
            var query = HttpUtility.ParseQueryString(ctx.Request.Url.Query, Encoding.UTF8);
            string signed = string.Join("&", query.AllKeys.Where(k => k != "sign" && query[k] != "").OrderBy(k => k, StringComparer.Ordinal)
                .Select(k => k + "=" + query[k])) + "&key=" + MerchantKey("select pay_tenpayp from PayOnlineSet where pay_tenpay=@id", query["partner"]);
            string check = string.Equals(Md5(signed), query["sign"], StringComparison.OrdinalIgnoreCase) ? "签名正确" : "签名错误";
            File.AppendAllText("run/tenpay.log", check + " " + ctx.Request.Url.Query + "\n");
            answer = "<html><body>财付通：订单 " + HttpUtility.HtmlEncode(query["out_trade_no"]) + "，金额 " + HttpUtility.HtmlEncode(query["total_fee"])
                + " 分，" + check + "，未支付。</body></html>";
        }
        byte[] bytes = Encoding.UTF8.GetBytes(answer);
        ctx.Response.ContentType = "text/html; charset=utf-8";
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }

    // The key of the merchant id, by the given select of PayOnlineSet.
    static string MerchantKey(string sql, string id)
    {
        using (var conn = new SqliteConnection("Data Source=web/App_Data/cms.mdb"))
        {
            conn.Open();
            var cmd = new SqliteCommand(sql, conn);
            cmd.Parameters.AddWithValue("@id", id ?? "");
            return Convert.ToString(cmd.ExecuteScalar()).Trim();
        }
    }

    // MD5 of the UTF-8 text, upper-case hex.
    static string Md5(string text)
    {
        return BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
    }
}
