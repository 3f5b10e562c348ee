<%@ WebHandler Language="C#" Class="WeiXinHandler" %>
// The endpoint the WeChat server calls: its GET check is answered with echostr, a posted message gets the reply of GarsanorWeiXin.
using System.Configuration;
using System.IO;
using System.Web;
using CmsApp20.WebApp.WeiXin;

public class WeiXinHandler : IHttpHandler
{
    public void ProcessRequest(HttpContext context)
    {
        GarsanorWeiXin weixin = new GarsanorWeiXin();
        if (!weixin.CheckSignature(ConfigurationManager.AppSettings["WeixinToken"]))
            return;
        if (context.Request.HttpMethod == "GET")
            context.Response.Write(context.Request.QueryString["echostr"]);
        else
            weixin.ReplyXml(context, new StreamReader(context.Request.InputStream).ReadToEnd());
    }

    public bool IsReusable
    {
        get { return false; }
    }
}
