// Stand-in for the vendor's news server that /CmsBack/ClientNewsFrom95c.aspx reads (appSettings NewsFeedUrl):
// serves the files under stubs/Servers/NewsFeed/ by their path: the feed /ClientNews/NewsForSystemInfo.html and the articles it links.
using System;
using System.IO;
using System.Net;

static class NewsFeed
{
    static readonly string Root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../NewsFeed");

    public static void Handle(HttpListenerContext ctx)
    {
        string file = Root + ctx.Request.Url.AbsolutePath;
        if (!File.Exists(file))
        {
            ctx.Response.StatusCode = 404;
            return;
        }
        byte[] body = File.ReadAllBytes(file);
        ctx.Response.ContentType = "text/html; charset=utf-8";
        ctx.Response.OutputStream.Write(body, 0, body.Length);
    }
}
