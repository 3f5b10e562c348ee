// Stand-in for the shop's outside servers on one port: the TenPay (财付通) payment gateway (/gateway/pay.htm) and the
// cloud ordering API (/UpOrder/). The gateway checks the request's MD5 signature with the merchant's key (the key the
// merchant registered, kept in the site's PayOnlineSet), records the request in run/tenpay.log and leaves every payment
// unpaid. The ordering API records each order it gets in run/uporder.log and answers with its number.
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
        else
        {
            var query = HttpUtility.ParseQueryString(ctx.Request.Url.Query, Encoding.UTF8);
            string signed = string.Join("&", query.AllKeys.Where(k => k != "sign" && query[k] != "").OrderBy(k => k, StringComparer.Ordinal)
                .Select(k => k + "=" + query[k])) + "&key=" + MerchantKey(query["partner"]);
            string sign = BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(signed))).Replace("-", "");
            string check = string.Equals(sign, query["sign"], StringComparison.OrdinalIgnoreCase) ? "签名正确" : "签名错误";
            File.AppendAllText("run/tenpay.log", check + " " + ctx.Request.Url.Query + "\n");
            answer = "<html><body>财付通：订单 " + HttpUtility.HtmlEncode(query["out_trade_no"]) + "，金额 " + HttpUtility.HtmlEncode(query["total_fee"])
                + " 分，" + check + "，未支付。</body></html>";
        }
        byte[] bytes = Encoding.UTF8.GetBytes(answer);
        ctx.Response.ContentType = "text/html; charset=utf-8";
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }

    static string MerchantKey(string partner)
    {
        using (var conn = new SqliteConnection("Data Source=web/App_Data/cms.mdb"))
        {
            conn.Open();
            var cmd = new SqliteCommand("select pay_tenpayp from PayOnlineSet where pay_tenpay=@partner", conn);
            cmd.Parameters.AddWithValue("@partner", partner ?? "");
            return Convert.ToString(cmd.ExecuteScalar()).Trim();
        }
    }
}
