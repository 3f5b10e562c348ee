// Stand-ins for the outside servers the site talks to (mail, vendor news feed, payment gateway, WeChat API),
// started by start.sh on 127.0.0.1, each on its own port that a setting of the site names.
using System;
using System.Net;
using System.Threading;

static class Program
{
    static void Main()
    {
        Program.Http(8091, NewsFeed.Handle);
        MailServer.Start(2525, "run/mail");
        Program.Http(8092, ShopGateway.Handle);
        Program.Http(8093, WeixinApi.Handle);
        Thread.Sleep(Timeout.Infinite);
    }

    // Serves http://127.0.0.1:port/ with the handler, a request at a time on the thread pool.
    public static void Http(int port, Action<HttpListenerContext> handler)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try { handler(ctx); }
                    catch (Exception e) { ctx.Response.StatusCode = 500; Console.Error.WriteLine(e); }
                    finally { ctx.Response.Close(); }
                });
            }
        }) { IsBackground = true }.Start();
    }
}
