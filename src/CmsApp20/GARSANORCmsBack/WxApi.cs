/*
 * Calls the WeChat public-platform HTTP API. The constructor reads the app id and secret from the
 * first QH_WeixinSet row. GetAccessToken uses them to fetch a token, which callers pass into the
 * other calls. GetArticlesJsonStr uploads each row's picture through UploadFile and builds the
 * articles JSON that UploadNews posts; CreateNewsJson and CreateTextJson build broadcast bodies
 * aimed at all followers. ApiHost is static and is read from configuration once.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Web.UI;

namespace CmsApp20.GARSANORCmsBack
{
public class WxApi
{
    // WeChat API host: appSettings WeixinApiUrl, else the real one
    public static string ApiHost = System.Configuration.ConfigurationManager.AppSettings["WeixinApiUrl"] ?? "https://api.weixin.qq.com";
    private string sAppId;
    private string sAppSecret;
    public WxApi(BLL1.BLL Bll1)
    {
        // Reads two columns from the first row: s[0] is the app id and s[1] is the secret.
        string[] s = Bll1.DAL1.ReadDataReaderStringArray("select top 1 AppId,AppSecret from QH_WeixinSet ", 2);
           sAppId = s[0]; sAppSecret = s[1];
    }
    /// <summary>
    /// 获取Access_Token,
    /// </summary>
    public string GetAccessToken()
    {
        WebClient client = new WebClient();

        Byte[] pageData = client.DownloadData(string.Format(ApiHost + "/cgi-bin/token?grant_type=client_credential&appid={0}&secret={1}", sAppId, sAppSecret));

        string pageHtml = Encoding.GetEncoding("utf-8").GetString(pageData);
        // An error response is returned whole, so callers must check the result for "errcode"
        // themselves.
        if (pageHtml.Contains("errcode"))
        {
            return pageHtml;
        }
        // Takes the first field's value by splitting on commas and then colons. For example,
        // {"access_token":"ABC","expires_in":7200} gives "ABC"; this relies on access_token being
        // the first key.
        string[] str = pageHtml.Split(',');
        string[] str1 = str[0].Split(':');
        return str1[1].ToString().Replace("\"", "").ToString();//去除引号
    }
    /// <summary>
    /// 公众平台发送POST请求的基础方法
    /// </summary>
    public  string PostUrl(string url, string postData)
    {
        byte[] data = Encoding.UTF8.GetBytes(postData);
        // 准备请求...  
        HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
        CookieContainer cookieCont = new CookieContainer();

        req.CookieContainer = cookieCont;
        req.AllowAutoRedirect = true;
        req.Method = "POST";
        req.ContentType = "application/x-www-form-urlencoded";
        // The length is the UTF-8 byte count, which is larger than the string length for Chinese
        // text.
        req.ContentLength = data.Length;
        // 发送POST数据...  
        Stream stream = req.GetRequestStream();
        stream.Write(data, 0, data.Length);
        stream.Close();
        // 获取响应内容...  
        using (HttpWebResponse rsp = req.GetResponse() as HttpWebResponse)
        using (Stream stream1 = rsp.GetResponseStream())
        using (StreamReader reader = new StreamReader(stream1, Encoding.UTF8))
        {
            string Htmlstring = reader.ReadToEnd();
            return Htmlstring;
        }
    }
    //拼接成Json
    public string CreateTextJson(string sData)
    {
        // The text is escaped before it is embedded; is_to_all true sends the message to every
        // follower.
        string strData = "{\"filter\":{\"is_to_all\":true},\"text\":{\"content\":\"" + JsonEscape(sData) + "\"},\"msgtype\":\"text\"}";
        return strData;
    }
    internal static string JsonEscape(string s)
    {
        if (s == null) return s;
        StringBuilder sb = new StringBuilder();
        foreach (char c in s)
        {
            if (c == '"' || c == '\\') sb.Append('\\').Append(c);
            else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
            else sb.Append(c);
        }
        return sb.ToString();
    }
    public string GetJsonValue(string jsonStr, string key)
    {
        string value = string.Empty;
        if (!string.IsNullOrEmpty(jsonStr))
        {
            //"access_token":"ACCESS_TOKEN","expires_in":7200
            key = "\"" + key.Trim('"') + "\"";
            // The start index skips the key and its colon. If the key is missing, IndexOf returns
            // -1, the check fails and "" is returned. For example, "media_id" in
            // {"type":"image","media_id":"XYZ","created_at":1} gives "XYZ".
            int index = jsonStr.IndexOf(key) + key.Length + 1;
            if (index > (key.Length + 1))
            {
                int end = jsonStr.IndexOf(',', index);
                if (end == -1)
                {
                    // The last field ends at the closing brace instead of a comma.
                    end = jsonStr.IndexOf('}', index);
                }
                value = jsonStr.Substring(index, end - index);
                value = value.Trim(new char[] { '"', ' ', '\'' }); //过滤引号或空格  
            }
        }
        return value;

    }
    //得到文章Array
    public string GetArticlesJsonStr(Page page,string access_token, DataTable dt)
    {
        StringBuilder strB = new StringBuilder();
        strB.Append("{\"articles\":[");

        // A missing picture returns "0" at once and an upload error returns "1". Callers tell
        // these apart from real JSON by the value.
        foreach (DataRow dr in dt.Rows)
        {
                // PicUrl is a site path that is mapped to a local file before upload.
                string filePath = page.MapPath(dr["PicUrl"].ToString());
                   if (!File.Exists(filePath))
                {
                    return "0";//图片路径不对
                }
                string pic = UploadFile(ApiHost + "/cgi-bin/media/upload?access_token=" + access_token, "image", filePath, "image/jpeg");
                if (pic.Contains("errcode"))//上传时出错
                {
                    SystemError.CreateErrorLog(pic);
                    return "1";
                }
                else
                {
                    string media_id = GetJsonValue(pic, "media_id");
                    strB.Append("{"); strB.Append("\"thumb_media_id\":\"" + media_id + "\","); 
                    strB.Append("\"title\":\""+JsonEscape(dr["Title"].ToString())+"\",");
                    strB.Append("\"content_source_url\":\"" + JsonEscape(dr["Url"].ToString()) + "\",");
                    strB.Append("\"content\":\"" + JsonEscape(dr["Content"].ToString()) + "\",");
                    strB.Append("\"digest\":\"" + JsonEscape(dr["Descrpt"].ToString()) + "\",");
                    // Cover must hold a bool; its value becomes "1" or "0".
                    strB.Append("\"show_cover_pic\":\"" + ((bool)dr["Cover"] ? "1" : "0") + "\"},");
                }
            
        }
        string strJson = strB.ToString();
        // The comma after the last article is trimmed; an empty table gives {"articles":[]}.
        return ((strJson.TrimEnd(',')) + "]}");
          
    }
    /// <summary>
    /// 上传新闻
    /// </summary>
    public string UploadNews(string access_token, string articlesJson)
    {
        string urlFormer = ApiHost + "/cgi-bin/media/uploadnews?access_token=";
        string URL = urlFormer + access_token;
        return PostUrl(URL, articlesJson);

    }
       //批量发布文章消息
     public string CreateNewsJson(string media_id)
    {
        // The media_id returned by UploadNews is inserted as is.
        string jsonStr = "{\"filter\":{\"is_to_all\":true},\"mpnews\":{\"media_id\":\"" + media_id + "\"},\"msgtype\":\"mpnews\"}";
        return jsonStr;
    }
    
     /// <summary>
     /// The first argument is the full upload URL, already carrying access_token, and the type is
     /// appended as &amp;type=. The body is the part header, then the file bytes, then the closing
     /// boundary.
     /// </summary>
     public string UploadFile(string accesstoken, string type, string filename, string contenttype)
     {
         //access_token ACCESS_TOKEN 调用接口凭证
         //type image 媒体文件类型，分别有图片（image）、语音（voice）、视频（video）和缩略图（thumb）
         //media form - data媒体文件标识，有filename、filelength、content-type等信息
         FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
         BinaryReader r = new BinaryReader(fileStream);
         try
         {
         byte[] fileContent = r.ReadBytes(Convert.ToInt32(fileStream.Length));

         // The boundary comes from the current tick count in hex, so it changes with every call.
         string strBoundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
         // 构建请求  
         string boundary = strBoundary;
         WebRequest request = WebRequest.Create(accesstoken + "&type=" + type);
         request.Method = "POST";
         request.ContentType = "multipart/form-data; boundary=" + boundary;
         StringBuilder sb = new StringBuilder();
         sb.Append("--" + boundary + "\r\n");
         sb.Append("Content-Disposition: form-data; name=\"media\"; filename=\"" + filename + "\"; filelength=\"" + fileStream.Length + "\"");
         sb.Append("\r\n");
         sb.Append("Content-Type: " + contenttype);
         sb.Append("\r\n\r\n");
         string fileHeader = sb.ToString();
         byte[] fileHeaderBytes = Encoding.UTF8.GetBytes(fileHeader);
         byte[] boundaryBytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
         // ContentLength must equal exactly the three pieces written below.
         long contentLen = (fileHeaderBytes.Length + fileStream.Length + boundaryBytes.Length);
         request.ContentLength = contentLen;
         using (Stream requestStream = request.GetRequestStream())
         {
         requestStream.Write(fileHeaderBytes, 0, fileHeaderBytes.Length);
         requestStream.Write(fileContent, 0, fileContent.Length);
         requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
         requestStream.Close();
         }
         fileStream.Close();
         fileStream.Dispose();
         r.Close();
         // The response is read only after the file has been closed.
         WebResponse wr = request.GetResponse();
         string HTMLStr;
         try
         {
         StreamReader stealthStreamReader = new StreamReader(wr.GetResponseStream(), System.Text.Encoding.UTF8);
         HTMLStr = stealthStreamReader.ReadToEnd().Trim();
         stealthStreamReader.Close();
         stealthStreamReader.Dispose();
         }
         finally
         {
         if (wr != null)
         {
             wr.Close();
             wr = null;
         }
         }
         if (request != null)
         {
             request = null;
         }
         return HTMLStr;
         }
         finally
         {
             // The outer finally closes the reader on every path, including exceptions.
             r.Close();
         }

     }
}
}
