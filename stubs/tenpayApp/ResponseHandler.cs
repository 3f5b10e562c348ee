// Stand-in for the TenPay (财付通) SDK class ResponseHandler, outside code that is not part of this project:
// the parameters of the gateway's notification (query string and form) and the check of their signature.
using System;
using System.Collections.Generic;
using System.Web;

namespace tenpayApp
{
    public class ResponseHandler
    {
        private string key;
        private Dictionary<string, string> parameters = new Dictionary<string, string>();

        public ResponseHandler(HttpContext httpContext)
        {
            foreach (string name in httpContext.Request.QueryString.AllKeys)
                if (name != null) parameters[name] = httpContext.Request.QueryString[name];
            foreach (string name in httpContext.Request.Form.AllKeys)
                if (name != null) parameters[name] = httpContext.Request.Form[name];
        }

        public void setKey(string key)
        {
            this.key = key;
        }

        public string getParameter(string name)
        {
            string value;
            return parameters.TryGetValue(name, out value) ? value : "";
        }

        public bool isTenpaySign()
        {
            return string.Equals(TenpayUtil.Sign(parameters, key), getParameter("sign"), StringComparison.OrdinalIgnoreCase);
        }
    }
}
