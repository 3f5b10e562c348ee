/*
 * Error log of the site: each message is appended with its time to App_Data/error.log. It is called
 * inside catch blocks, so it never throws.
 */
using System;
using System.IO;
using System.Web;

public static class SystemError
{
    public static void CreateErrorLog(string message)
    {
        try
        {
            string folder = Path.Combine(HttpRuntime.AppDomainAppPath ?? AppDomain.CurrentDomain.BaseDirectory, "App_Data");
            File.AppendAllText(Path.Combine(folder, "error.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
        }
        catch (Exception) { }
    }
}
