// Stand-in for the site owner's SMTP server (QH_SiteInfo.fromSMTP): takes each message that BLL.Send hands over
// and writes it, as received, to a file of its own in run/mail/ (envelope first, then the DATA).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class MailServer
{
    public static void Start(int port, string folder)
    {
        Directory.CreateDirectory(folder);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try { using (client) Session(client.GetStream(), folder); }
                    catch (Exception e) { Console.Error.WriteLine(e); }
                });
            }
        }) { IsBackground = true }.Start();
    }

    static void Session(NetworkStream stream, string folder)
    {
        var reader = new StreamReader(stream, Encoding.UTF8);
        var writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
        var envelope = new StringBuilder();
        writer.WriteLine("220 127.0.0.1 ESMTP");
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            string verb = line.Split(' ')[0].ToUpperInvariant();
            // AUTH gets 235 whatever the credentials, and any verb not handled here gets 250 OK,
            // where a real SMTP server checks the login and rejects unknown verbs.
            if (verb == "EHLO") writer.Write("250-127.0.0.1\r\n250 AUTH PLAIN\r\n");
            else if (verb == "AUTH") writer.WriteLine("235 Authenticated");
            else if (verb == "MAIL" || verb == "RCPT")
            {
                envelope.Append(line).Append("\r\n");
                writer.WriteLine("250 OK");
            }
            else if (verb == "DATA")
            {
                writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                var data = new StringBuilder(envelope.ToString()).Append("\r\n");
                while ((line = reader.ReadLine()) != null && line != ".")
                    data.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
                // Messages are only written to files; none is relayed onward.
                File.WriteAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMddHHmmssfff") + "-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".eml"), data.ToString());
                envelope.Clear();
                writer.WriteLine("250 OK");
            }
            else if (verb == "QUIT")
            {
                writer.WriteLine("221 Bye");
                return;
            }
            else if (verb == "RSET")
            {
                envelope.Clear();
                writer.WriteLine("250 OK");
            }
            else writer.WriteLine("250 OK");
        }
    }
}
