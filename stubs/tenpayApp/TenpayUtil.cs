// Stand-in for the TenPay (财付通) SDK class TenpayUtil, outside code that is not part of this project:
// the merchant's key and the gateway's MD5 signature over the parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace tenpayApp
{
    public class TenpayUtil
    {
        // The merchant's key as the admin keeps it in PayOnlineSet, the key the pay page signs with.
        public static string tenpay_key
        {
            get { return Convert.ToString(new BLL1.BLL().DAL1.ExecuteScalar("select top 1 pay_tenpayp from PayOnlineSet")).Trim(); }
        }

        // MD5 (upper-case hex) of "k=v&..." over the non-empty parameters but sign, sorted by name, and "key=<key>".
        internal static string Sign(IDictionary<string, string> parameters, string key)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> p in parameters.OrderBy(p => p.Key, StringComparer.Ordinal))
            {
                if (p.Key != "sign" && !string.IsNullOrEmpty(p.Value))
                    sb.Append(p.Key).Append('=').Append(p.Value).Append('&');
            }
            sb.Append("key=").Append(key);
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()))).Replace("-", "");
            }
        }
    }
}
