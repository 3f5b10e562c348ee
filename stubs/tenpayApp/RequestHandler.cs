// Stand-in for the TenPay (财付通) SDK class RequestHandler, outside code that is not part of this project:
// the URL of a payment request to the gateway, its parameters signed with the merchant's key.
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace tenpayApp
{
    public class RequestHandler
    {
        private string gateUrl;
        private string key;
        private Dictionary<string, string> parameters;

        public RequestHandler(HttpContext httpContext)
        {
        }

        public void init()
        {
            parameters = new Dictionary<string, string>();
        }

        public void setKey(string key)
        {
            this.key = key;
        }

        public void setGateUrl(string url)
        {
            gateUrl = url;
        }

        public void setParameter(string name, string value)
        {
            parameters[name] = value ?? "";
        }

        public string getRequestURL()
        {
            StringBuilder url = new StringBuilder(gateUrl + "?");
            foreach (KeyValuePair<string, string> p in parameters)
            {
                url.Append(p.Key).Append('=').Append(HttpUtility.UrlEncode(p.Value, Encoding.UTF8)).Append('&');
            }
            return url.Append("sign=").Append(TenpayUtil.Sign(parameters, key)).ToString();
        }
    }
}
