using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Xml;


namespace CmsApp20.WebApp.WeiXin
{
    /// <summary>
    /// Turns one posted message into one XML reply written to the response. ReplyXml parses the
    /// post with GetXmlContent and then picks the first matching case: subscribe, unsubscribe, menu
    /// click, default reply for other non-text messages, keyword match, then the fallback reply.
    /// Replies built from stored text get a fixed footer unless IsFAutour reports the current
    /// domain as authorized.
    /// </summary>
    public class GarsanorWeiXin
    {
        /// <summary>
        /// Shared data-access object used by every query below; the argument 2 is passed through to
        /// BLL1.BLL as is.
        /// </summary>
        private BLL1.BLL Bll1 = new BLL1.BLL(2);
        /// <summary>
        /// 加载XM内容
        /// </summary>
        /// <param name="requestXml"></param>
        public void GetXmlContent(RequestXML requestXml, string postStr)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // A null resolver stops the parser from fetching external resources that the posted
            // document points to.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(postStr);
            XmlElement root = xmlDocument.DocumentElement;
            // SelectSingleNode returns null for a missing element, so a post without any of these
            // four elements throws NullReferenceException here; only EventKey below is checked
            // first.
            requestXml.ToUserName = root.SelectSingleNode("ToUserName").InnerText;
            requestXml.FromUserName = root.SelectSingleNode("FromUserName").InnerText;
            requestXml.CreateTime = root.SelectSingleNode("CreateTime").InnerText;
            requestXml.MsgType = root.SelectSingleNode("MsgType").InnerText;
            // Only the fields for the matched type are filled in; other types, such as voice,
            // leave every type-specific property null.
            switch (requestXml.MsgType)
            {
                case "text":
                    requestXml.Content = root.SelectSingleNode("Content").InnerText;
                    break;
                case "location":
                    requestXml.Location_X = root.SelectSingleNode("Location_X").InnerText;
                    requestXml.Location_Y = root.SelectSingleNode("Location_Y").InnerText;
                    break;
                case "image":
                    requestXml.PicUrl = root.SelectSingleNode("PicUrl").InnerText;
                    break;
                case "event":
                    // EventKey is optional, so a missing node yields null, which ReplyXml later
                    // turns into an empty string before querying.
                    requestXml.EventKey = root.SelectSingleNode("EventKey") != null ? root.SelectSingleNode("EventKey").InnerText : null;
                    requestXml.Event = root.SelectSingleNode("Event").InnerText;
                    break;
            }
        }

        /// <summary>
        /// 签名结果验证
        /// </summary>
        /// <param name="_Token"></param>
        /// <returns></returns>
        public bool CheckSignature(string _Token)
        {
            // All three values come from the current request's query string, so this only works
            // while HttpContext.Current is set; a missing parameter is null and joins as an empty
            // string.
            var signature = HttpContext.Current.Request.QueryString["signature"];
            var timestamp = HttpContext.Current.Request.QueryString["timestamp"];
            var nonce = HttpContext.Current.Request.QueryString["nonce"];
            var tmpArr = new[] { _Token, timestamp, nonce };
            // The token, timestamp and nonce are sorted with the default string comparer and
            // joined with no separator before hashing, so the order in which they are listed
            // doesn't matter.
            Array.Sort(tmpArr);     //字典排序
            var tmpStr = string.Join("", tmpArr);
            // The helper returns uppercase hex, so both sides are lowercased before comparing; a
            // missing signature always fails.
            tmpStr = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(tmpStr, "sha1");
            tmpStr = tmpStr.ToLower();

            if (signature != null && tmpStr == signature.ToLower())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据消息队列的类型,回复表情和调用业务层方法
        /// </summary>

        public void ReplyXml(HttpContext context, string ReceivepostStr)
        {
            RequestXML requestXml = new RequestXML();
            GetXmlContent(requestXml, ReceivepostStr);
            // Whole seconds since the Unix epoch in UTC; for example, 1970-01-01 00:01:40 UTC
            // gives "100".
            string strDate = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString();
            string req = "";

            string sTextTpl1 = "<xml><ToUserName><![CDATA[{0}]]></ToUserName><FromUserName><![CDATA[{1}]]></FromUserName><CreateTime>{2}</CreateTime><MsgType><![CDATA[text]]></MsgType><Content><![CDATA[{4}]]></Content></xml>";
            // Sender and recipient are swapped so the reply goes back to whoever sent the message;
            // {4} is left open for the content chosen below.
            sTextTpl1 = sTextTpl1.Replace("{0}", requestXml.FromUserName).Replace("{1}", requestXml.ToUserName).Replace("{2}", strDate);
            //是否展示网贴底部？
            string subTemp1 = "\n\n欢迎使用蓝桥企业网站管理系统！\n服务网站：\nhttp://www.cms-vendor.example";

            if (requestXml.MsgType == "event" && requestXml.Event == "subscribe")//关注事件
            {
                // Sends the stored welcome text, with AutoType 1, and appends the footer only when
                // the domain is not authorized.
                req = sTextTpl1.Replace("{4}", Convert.ToString(Bll1.DAL1.ExecuteScalar("select top 1 [Text] from QH_WeixinAuto where AutoType='1'")) + (IsFAutour() ? "" : subTemp1));
                context.Response.Write(req);
                // The stored date is formatted the same way as strDate1, so a plain string compare
                // tells whether the daily counter belongs to today.
                string subscribeDay = Convert.ToString(Bll1.DAL1.ExecuteScalar("select top 1 Format(TodayDate,'yyyy-MM-dd') from QH_WeixinSet"));
                string strDate1 = DateTime.Now.ToString("yyyy-MM-dd");
                // Same day: all three counters go up by one. New day: today's count restarts at 1
                // and the stored date moves to today. Example: the stored date is yesterday with
                // subscribeToday at 7, so after this call it is 1.
                if (subscribeDay == strDate1)
                {
                    Bll1.DAL1.ExecuteNonQuery("update (select top 1 * from QH_WeixinSet ) a   set a.subscribeToday=a.subscribeToday+1,a.subscribeTotle=a.subscribeTotle+1,a.subscribeHistory=a.subscribeHistory+1");
                }
                else
                {
                    Bll1.DAL1.ExecuteNonQuery("update (select top 1 * from QH_WeixinSet ) a set a.subscribeToday=1,a.TodayDate='" + strDate1 + "',a.subscribeTotle=a.subscribeTotle+1,a.subscribeHistory=a.subscribeHistory+1 ");
                }
                return;//关注
            }
            else if (requestXml.MsgType == "event" && requestXml.Event == "unsubscribe")
            {
                // Only the running total goes down; the daily and history counts are left as they
                // are.
                Bll1.DAL1.ExecuteNonQuery("update  (select top 1 subscribeTotle from QH_WeixinSet ) a  set a.subscribeTotle=a.subscribeTotle-1");
                req = sTextTpl1.Replace("{4}", "感谢关注");
                context.Response.Write(req);
                return;//取消关注
            }
            //处理图文消息响应

            string sTextTpl2 = "<xml><ToUserName><![CDATA[{0}]]></ToUserName><FromUserName><![CDATA[{1}]]></FromUserName><CreateTime>{2}</CreateTime><MsgType><![CDATA[news]]></MsgType><ArticleCount>{4}</ArticleCount><Articles>{5}</Articles></xml>";
            // The news template fills sender, recipient and time the same way as the text
            // template; {4} takes the item count and {5} the concatenated items.
            sTextTpl2 = sTextTpl2.Replace("{0}", requestXml.FromUserName).Replace("{1}", requestXml.ToUserName).Replace("{2}", strDate);
            string sTextTpl2sub = "<item><Title><![CDATA[{5}]]></Title><Description><![CDATA[{6}]]></Description><PicUrl><![CDATA[{7}]]></PicUrl><Url><![CDATA[{8}]]></Url></item>";


            if (requestXml.MsgType == "event" && requestXml.Event == "CLICK")//菜单响应
            {
                // EventKey can be null, so it is replaced by an empty string, and single quotes
                // are doubled before it goes into the SQL literal.
                string[] strTemp = Bll1.DAL1.ReadDataReaderStringArray("select clickType,clickText,clickTuwen from QH_WeixinMenu where clickKey='" + (requestXml.EventKey ?? "").Replace("'", "''") + "'", 3);
                // A null third column is treated as a failed read of the menu row and answered
                // with an error text.
                if (strTemp[2] == null)
                {
                    req = sTextTpl1.Replace("{4}", "读菜单数据库错误！");
                    context.Response.Write(req);
                    return;
                }
                // Click type 1 replies with the stored text. Type 2 replies with a news list. Any
                // other type falls through to the default-reply branch below.
                if (strTemp[0] == "1")//是文本信息
                {
                    req = sTextTpl1.Replace("{4}", strTemp[1] + (IsFAutour() ? "" : subTemp1));
                    context.Response.Write(req);
                    return;
                }
                else if (strTemp[0] == "2" && strTemp[2].Trim() == "")
                {
                    req = sTextTpl1.Replace("{4}", "此图文菜单未设置内容！");
                    context.Response.Write(req);
                    return;
                }
                else if (strTemp[0] == "2")
                {
                    //封装返回图文
                    string[] strTemp2 = strTemp[2].Split('|');
                    int j = 0;
                    string subtemp = "";
                    int i = 0;
                    // The stored string is read in groups of five pipe-separated fields: the first
                    // field of each group is skipped and the next four fill title, description,
                    // picture and link. Integer division drops a partial group, so 11 fields give
                    // 2 items and the last field is ignored.
                    for (; i < strTemp2.Length / 5; i++)
                    {
                        j = i * 5;
                        subtemp += sTextTpl2sub.Replace("{5}", strTemp2[j + 1]).Replace("{6}", strTemp2[j + 2]).Replace("{7}", strTemp2[j + 3]).Replace("{8}", strTemp2[j + 4]);
                    }
                    req = sTextTpl2.Replace("{4}", i.ToString()).Replace("{5}", subtemp);
                    context.Response.Write(req);
                    return;
                }
            }

            //返回默认信息
            if (requestXml.MsgType != "text")
            {
                // Non-text messages, including clicks not handled above, get the AutoType 2
                // default text only when its KeyEff column reads "True"; otherwise an empty body
                // is written.
                string[] strTemp1 = Bll1.DAL1.ReadDataReaderStringArray("select top 1 [Text],KeyEff from QH_WeixinAuto where AutoType='2'", 2);
                if (strTemp1[1] == "True")
                {
                    req = sTextTpl1.Replace("{4}", strTemp1[0] + (IsFAutour() ? "" : subTemp1));
                }
                else
                {
                    req = "";
                }
                context.Response.Write(req);
                return;
            }


            //关键字响应@是用户消息类型
            DataTable tableTemp = Bll1.DAL1.GetDataSet("select id,Type,[key],Title,Descrpt,PicUrl,Url,[Text],order1 from QH_WeixinAuto where AutoType='0' and Effect=true and KeyEff=true  order by [key] asc").Tables[0];
            // Rows come sorted by key, and the loop stops at the first row whose key equals the
            // text exactly; the comparison is case-sensitive and does no trimming.
            for (int i = 0; i < tableTemp.Rows.Count; i++)
            {
                if (tableTemp.Rows[i]["key"].ToString() == requestXml.Content)
                {
                    // Type 0 answers with that row's text. Any other type gathers every row with
                    // the same key, ordered by order1, into a news reply capped at 10 items.
                    if (tableTemp.Rows[i]["Type"].ToString() == "0")
                    {
                        req = sTextTpl1.Replace("{4}", tableTemp.Rows[i]["Text"].ToString());
                        context.Response.Write(req);
                    }
                    else
                    {
                        try
                        {
                            // Quotes are doubled because the key is placed inside a DataTable
                            // filter expression.
                            DataRow[] drTemp = tableTemp.Select("[key]='" + requestXml.Content.Replace("'", "''") + "'", "order1 asc");
                            //限制10条
                            int ItemNumber = Math.Min(10, drTemp.Length);
                            string subtemp = "";
                            for (int j = 0; j < ItemNumber; j++)
                            {
                                subtemp += sTextTpl2sub.Replace("{5}", drTemp[j]["Title"].ToString()).Replace("{6}", drTemp[j]["Descrpt"].ToString()).Replace("{7}", drTemp[j]["PicUrl"].ToString()).Replace("{8}", drTemp[j]["Url"].ToString());
                            }
                            req = sTextTpl2.Replace("{4}", ItemNumber.ToString()).Replace("{5}", subtemp);
                            context.Response.Write(req);
                        }
                        catch (Exception err)
                        {
                            // On failure the error is logged and nothing is written to the
                            // response.
                            SystemError.CreateErrorLog("微信自动返回图文错误：" + err.ToString());
                        }
                    }
                    // Returns after the first matching key, whichever branch was taken.
                    return;

                }
            }

            //如果没找到关键字对应的消息
            string[] strTemp3 = Bll1.DAL1.ReadDataReaderStringArray("select top 1 [Text],KeyEff from QH_WeixinAuto where AutoType='2'", 2);
            if (strTemp3[1] == "True")
            {
                req = sTextTpl1.Replace("{4}", strTemp3[0] + (IsFAutour() ? "" : subTemp1));
            }
            else
            {
                req = "";
            }
            context.Response.Write(req);
            return;
        }

        /// <summary>
        /// 判断当前域名是否已授权
        /// </summary>
        /// <returns></returns>
        public bool IsFAutour()
        {
            // The domain is taken from the current request URL. Both checks must pass: the domain
            // must pass TestIfIsNotIPaddressOrLocalhost, and its GetToEncryptDomain form must
            // match the stored code.
            string strTemp = Bll1.GetDomainName(System.Web.HttpContext.Current.Request.Url.AbsoluteUri.ToString());
            SystemError.CreateErrorLog(strTemp);
            if (Bll1.TestIfIsNotIPaddressOrLocalhost(strTemp) && CheckAuthorized(Bll1.GetToEncryptDomain(strTemp)))
            {
                return true;
            }
            return false;
        }

        private bool CheckAuthorized(string strDomain)
        {
            // A null or DBNull value converts to an empty string, which then fails the length
            // check.
            string strTemp = Convert.ToString(Bll1.DAL1.ExecuteScalar("select top 1 AuthorCode from QH_SiteInfo"));
            SystemError.CreateErrorLog("strDomain:" + strDomain);
            // The stored code must be exactly 64 characters and must not end in '0'; otherwise it
            // is rejected before being decoded.
            if (strTemp.Length != 64)
            {
                return false;
            }
            if (strTemp[63] == '0')
            {
                return false;
            }
            strTemp = Bll1.DecodeAuthorCode(strTemp);
            // Characters 42 to 62 of the decoded code must equal the first 21 hex characters of
            // the domain's MD5 hash. A decoded string shorter than 63 characters makes Substring
            // throw ArgumentOutOfRangeException.
            if (strTemp.Substring(42, 21) != System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(strDomain, "MD5").Substring(0, 21))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 自定义的xml节点
        /// </summary>
        public class RequestXML
        {
            /// <summary>
            /// Holds the values GetXmlContent reads from one incoming message; every value is kept
            /// as the raw element text, including CreateTime.
            /// </summary>
            private string tousername;
            public string ToUserName
            {
                get { return tousername; }
                set { tousername = value; }
            }
            private string fromUserName;
            public string FromUserName
            {
                get { return fromUserName; }
                set { fromUserName = value; }
            }
            /// <summary>
            /// 时间戳
            /// </summary>
            private string createTime;
            public string CreateTime
            {
                get { return createTime; }
                set { createTime = value; }
            }
            /// <summary>
            /// 消息类型 
            /// text image voice viedo location link
            /// </summary>
            private string msgType;
            public string MsgType
            {
                get { return msgType; }
                set { msgType = value; }
            }
            /// <summary>
            /// 用户发送的文本
            /// </summary>
            private string content;
            public string Content
            {
                get { return content; }
                set { content = value; }
            }
            /// <summary>
            /// 用户发送的位置属性
            /// </summary>
            private string location_X;
            public string Location_X
            {
                get { return location_X; }
                set { location_X = value; }
            }
            private string location_Y;
            public string Location_Y
            {
                get { return location_Y; }
                set { location_Y = value; }
            }
            private string scale;
            public string Scale
            {
                get { return scale; }
                set { scale = value; }
            }
            private string label;
            public string Label
            {
                get { return label; }
                set { label = value; }
            }
            /// <summary>
            /// 用户发送的图片地址
            /// </summary>
            private string picUrl;
            public string PicUrl
            {
                get { return picUrl; }
                set { picUrl = value; }
            }
            /// <summary>
            /// 菜单响应值
            /// </summary>
            private string eventKey;
            public string EventKey
            {
                get { return eventKey; }
                set { eventKey = value; }
            }

            /// <summary>
            /// 事件类型
            /// </summary>
            private string event1;
            public string Event
            {
                get { return event1; }
                set { event1 = value; }
            }



            /// <summary>
            /// 构造函数
            /// </summary>
            public RequestXML()
            { }
        }
    }
}
