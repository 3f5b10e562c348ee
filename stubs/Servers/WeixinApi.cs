// Stand-in for the WeChat official-account API (api.weixin.qq.com) that the admin pages call: access token,
// menu create and delete, media upload, news upload and mass send, in the JSON shapes the pages parse.
// State is kept in memory; every mass send is also appended to run/weixin-mass.log, a news send with its articles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

static class WeixinApi
{
    static readonly Dictionary<string, string> tokens = new Dictionary<string, string>(); // access_token -> appid
    static readonly Dictionary<string, string> menus = new Dictionary<string, string>();  // appid -> menu json
    static readonly Dictionary<string, string> media = new Dictionary<string, string>();  // media_id -> type, or a news's articles
    static int next;

    public static void Handle(HttpListenerContext ctx)
    {
        var q = ctx.Request.QueryString;
        string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
        string answer;
        lock (tokens)
        {
            string appid;
            // Any non-empty appid and secret get a token here, and tokens stay valid in memory for
            // the whole run without expiring, although expires_in says 7200 seconds as the real
            // API does.
            if (ctx.Request.Url.AbsolutePath == "/cgi-bin/token")
                answer = string.IsNullOrEmpty(q["appid"]) || string.IsNullOrEmpty(q["secret"])
                    ? Error(40013, "invalid appid")
                    : "{\"access_token\":\"" + Id(q["appid"], tokens) + "\",\"expires_in\":7200}";
            else if (q["access_token"] == null || !tokens.TryGetValue(q["access_token"], out appid))
                answer = Error(40001, "invalid credential");
            else
                answer = Call(ctx.Request.Url.AbsolutePath, appid, q["type"], body);
        }
        byte[] bytes = Encoding.UTF8.GetBytes(answer);
        ctx.Response.ContentType = "application/json; charset=utf-8";
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }

    static string Call(string path, string appid, string type, string body)
    {
        switch (path)
        {
            case "/cgi-bin/menu/create":
                // Only checks that the body mentions "button"; the menu JSON itself is not
                // validated as the real API does.
                if (!body.Contains("\"button\"")) return Error(40016, "invalid button size");
                menus[appid] = body;
                return Error(0, "ok");
            case "/cgi-bin/menu/delete":
                menus.Remove(appid);
                return Error(0, "ok");
            case "/cgi-bin/media/upload":
                if (!body.Contains("name=\"media\"")) return Error(41005, "media data missing");
                return "{\"type\":\"" + type + "\",\"media_id\":\"" + Id(type, media) + "\",\"created_at\":" + Now() + "}";
            case "/cgi-bin/media/uploadnews":
                MatchCollection thumbs = Regex.Matches(body, "\"thumb_media_id\":\"([^\"]*)\"");
                if (thumbs.Count == 0) return Error(44003, "empty news data");
                foreach (Match m in thumbs)
                    if (!media.ContainsKey(m.Groups[1].Value)) return Error(40007, "invalid media_id");
                return "{\"type\":\"news\",\"media_id\":\"" + Id(body, media) + "\",\"created_at\":" + Now() + "}";
            case "/cgi-bin/message/mass/sendall":
                Match news = Regex.Match(body, "\"mpnews\":\\{\"media_id\":\"([^\"]*)\"");
                bool known = news.Success ? media.ContainsKey(news.Groups[1].Value) : body.Contains("\"msgtype\":\"text\"");
                if (!known)
                    return Error(40007, "invalid media_id");
                Directory.CreateDirectory("run");
                string articles = news.Success ? "\t" + media[news.Groups[1].Value] : "";
                File.AppendAllText("run/weixin-mass.log", appid + "\t" + (body + articles).Replace("\n", "\\n") + "\n");
                // Nothing is delivered: the send is only logged, and msg_id is a counter that
                // starts at 1 for the process.
                return "{\"errcode\":0,\"errmsg\":\"send job submission success\",\"msg_id\":" + (++next) + "}";
        }
        return Error(40066, "invalid url");
    }

    static string Id(string value, Dictionary<string, string> to)
    {
        string id = Guid.NewGuid().ToString("N");
        to[id] = value;
        return id;
    }

    static long Now()
    {
        return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
    }

    static string Error(int code, string msg)
    {
        return "{\"errcode\":" + code + ",\"errmsg\":\"" + msg + "\"}";
    }
}
