// What the tests of the started site share: its database (web/App_Data/cms.mdb, made by the site from
// the shipped schema) and an admin created the way Install and Admin_User create one, logged in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Security;
using Mono.Data.Sqlite;

public static class Site
{
    public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
    public const string AdminPwd = "Adm!n-pw";

    public static object Scalar(string sql, params object[] values)
    {
        new Browser().Get("/ZennoNo/MainFrameNew.aspx"); // the site makes its database on first use
        using (var conn = new SqliteConnection("Data Source=" + Path.Combine(Root, "web/App_Data/cms.mdb")))
        {
            conn.Open();
            var cmd = new SqliteCommand(sql, conn);
            for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
            return cmd.ExecuteScalar();
        }
    }

    public static string CreateAdmin()
    {
        string name = "adm" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Scalar("insert into admin([admin],pwd) values(@p0,@p1)", name, FormsAuthentication.HashPasswordForStoringInConfigFile(AdminPwd, "MD5"));
        return name;
    }

    public static Browser LoginAdmin(string name, string pwd)
    {
        var b = new Browser();
        b.Get("/GARSANORCmsBack/Admin_Login.aspx");
        b.PostBack(new Dictionary<string, string> { { "UserName", name }, { "UserPwd", pwd }, { "BtnLogin", "登录" } });
        return b;
    }

    public static Browser Admin()
    {
        return LoginAdmin(CreateAdmin(), AdminPwd);
    }
}
