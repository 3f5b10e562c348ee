// The admin's settings, accounts, shell and menus, guestbook and custom-form messages, recruitment and résumés,
// and the database backup and restore, tried through the pages as a logged-in admin would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.Security;
using Mono.Data.Sqlite;
using Xunit;

/// <summary>
/// Each test logs in a freshly created admin through Site.Admin and checks its results both in the
/// returned html and directly in the database through Site.Scalar; the assembly attribute makes the
/// tests run one after another against the shared site.
/// </summary>
public class SettingsTests
{
    static Dictionary<string, string> F(params string[] kv)
    {
        var d = new Dictionary<string, string>();
        for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
        return d;
    }

    static string Uid()
    {
        return Guid.NewGuid().ToString("N").Substring(0, 8);
    }

    /// <summary>
    /// Md5 produces the same hash that Site.CreateAdmin stores, so comparing against it shows that
    /// a page hashed the password it was given.
    /// </summary>
    static string Md5(string pwd)
    {
        return FormsAuthentication.HashPasswordForStoringInConfigFile(pwd, "MD5");
    }

    // The postback target of the link with this text in the html (a LinkButton, a pager link).
    static string Target(string html, string text)
    {
        // The regex captures the first __doPostBack argument, with its quotes written as &#39;, of
        // the link whose inner text is text. Because text goes into the pattern unescaped, callers
        // pass regex-safe text such as "&gt;" for the pager's next link. With no match,
        // Groups[1].Value is empty.
        return Regex.Match(html, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;&#39;\\)\"[^>]*>" + text + "</a>").Groups[1].Value;
    }

    [Fact]
    public void SiteSettingsAreSavedWithALogo()
    {
        var b = Site.Admin();
        b.Get("/CmsBack/QH_Config.aspx");
        var f = F("Button1", "保存");
        // Copies every text input's current value, HTML-decoded, into the form, so the post leaves
        // the other settings as they were and only Tel changes.
        foreach (Match m in Regex.Matches(b.Html, "<input type=\"text\" name=\"(\\w+)\" value=\"([^\"]*)\""))
            f[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
        string tel = "010-" + Uid();
        f["Tel"] = tel;
        // Only myFile carries bytes; the two image fields go out with no file name and no content,
        // as untouched file inputs do.
        b.UploadFiles(f, ("myFile", "logo.png", new byte[] { 137, 80, 78, 71, 1, 2, 3 }), ("ImgFile1", "", new byte[0]), ("ImgFile2", "", new byte[0]));
        Assert.Contains("alert('数据修改成功')", b.Html);
        Assert.Equal(tel, Site.Scalar("select Tel from QH_SiteInfo"));
        string logo = (string)Site.Scalar("select SiteLogo from QH_SiteInfo");
        // The saved path is ../upload/, then digits, then an upper-case .PNG extension;
        // Substring(3) drops the leading "../" so the file can be found under web.
        Assert.Matches("^\\.\\./upload/\\d+\\.PNG$", logo);
        Assert.True(File.Exists(Path.Combine(Site.Root, "web", logo.Substring(3))));
        b.Get("/CmsBack/QH_Config.aspx");
        // Reloading the page shows that the form is filled from the saved row, not just echoed
        // from the post.
        Assert.Contains("name=\"Tel\" value=\"" + tel + "\"", b.Html);
        Assert.Contains("<img src=\"" + logo + "\"", b.Html);
    }

    // The menu opens Admin_User, which checks the administrator of the session.
    static string AdminUserUrl(Browser b)
    {
        // Reads the Admin_User link from the user-management menu and makes it absolute under
        // /CmsBack/; if the link is missing, the result is just "/CmsBack/".
        b.Get("/ZennoNo/UserManage_Left.aspx");
        return "/CmsBack/" + WebUtility.HtmlDecode(Regex.Match(b.Html, "href=\"\\.\\./CmsBack/(Admin_User\\.aspx)\"").Groups[1].Value);
    }

    [Fact]
    public void AdminAddsAnAdministratorAndChangesAPassword()
    {
        var b = Site.Admin();
        string url = AdminUserUrl(b);
        b.Get(url);
        string name = "new" + Uid();
        b.PostBack(F("UserName", name, "UserPwd", "pw-1", "UserPwd2", "pw-1", "Button1", "添加"));
        Assert.Contains("alert('添加成功！')", b.Html);
        // The stored pwd must be the MD5 of the typed password.
        Assert.Equal(Md5("pw-1"), Site.Scalar("select pwd from admin where [admin]=@p0", name));

        b.Get(url);
        string row;
        // The admin grid is paged, so the loop follows the pager's "&gt;" link until the new
        // admin's row appears; Singleline lets .*? run across lines to the row's </tr>.
        while ((row = Regex.Match(b.Html, "<td>" + name + "</td>.*?</tr>", RegexOptions.Singleline).Value) == "")
            b.PostBack(F("__EVENTTARGET", Target(b.Html, "&gt;")));
        // The row's change-password link puts that row into edit mode; the text box (…$ctl00) and
        // the update button (…$BtnUpdate) get indexed names, which are read from the new html.
        b.PostBack(F("__EVENTTARGET", Target(row, "修改密码")));
        string box = Regex.Match(b.Html, "type=\"text\" value=\"[^\"]*\" name=\"(DataGrid1\\$ctl\\d+\\$ctl00)\"").Groups[1].Value;
        // Posts the new password in the box, with the update button's name as the clicked button.
        b.PostBack(F(box, "pw-2", Regex.Match(b.Html, "name=\"(DataGrid1\\$ctl\\d+\\$BtnUpdate)\"").Groups[1].Value, "更新"));
        Assert.Equal(Md5("pw-2"), Site.Scalar("select pwd from admin where [admin]=@p0", name));
        // A refused login stays on Admin_Login.aspx (compared by path only, ignoring any query)
        // and an accepted one ends on MainFrameNew.aspx, so together these show that only the new
        // password works.
        Assert.Equal("/GARSANORCmsBack/Admin_Login.aspx", new Uri(Site.LoginAdmin(name, "pw-1").Url).AbsolutePath);
        Assert.EndsWith("/ZennoNo/MainFrameNew.aspx", Site.LoginAdmin(name, "pw-2").Url);

        // Reuses the change-password target taken from the row html read before the first update.
        b.PostBack(F("__EVENTTARGET", Target(row, "修改密码")));
        box = Regex.Match(b.Html, "type=\"text\" value=\"[^\"]*\" name=\"(DataGrid1\\$ctl\\d+\\$ctl00)\"").Groups[1].Value;
        // The third password contains a quote and a run of spaces, and a login with exactly that
        // text must succeed.
        b.PostBack(F(box, "p'w   3", Regex.Match(b.Html, "name=\"(DataGrid1\\$ctl\\d+\\$BtnUpdate)\"").Groups[1].Value, "更新"));
        Assert.EndsWith("/ZennoNo/MainFrameNew.aspx", Site.LoginAdmin(name, "p'w   3").Url);
    }

    [Fact]
    public void AnAdministratorNameThatExistsIsRefusedAndResetClearsIt()
    {
        var b = Site.Admin();
        // CreateAdmin inserts the row straight into the table, so the name already exists before
        // the page tries to add it.
        string name = Site.CreateAdmin();
        b.Get(AdminUserUrl(b));
        b.PostBack(F("UserName", name, "UserPwd", "pw-1", "UserPwd2", "pw-1", "Button1", "添加"));
        Assert.Contains("该用户名已存在", b.Html);
        // Exactly one row must remain, which shows the refused add wrote nothing.
        Assert.Equal(1L, Site.Scalar("select count(*) from admin where [admin]=@p0", name));
        Assert.Contains("value=\"" + name + "\"", b.Html);
        // After Button2, the name must no longer be echoed in the UserName box.
        b.PostBack(F("UserName", name, "Button2", "重置"));
        Assert.DoesNotContain("value=\"" + name + "\"", b.Html);
    }

    [Fact]
    public void PaymentAndCloudOrderSettingsAreSaved()
    {
        var b = Site.Admin();
        b.Get("/CmsBack/Admin_OnlineCashSet.aspx");
        string account = "1900" + Uid();
        // Turns online payment on with one method enabled and its account, key and return URL
        // filled, while the other method's fields are left blank.
        b.PostBack(F("Online_Open", "1", "tenpay", "1", "tenpayAcount", account, "tenpayPw", "key-1", "pay_url_tenpay", "http://127.0.0.1/payReturnUrl.aspx",
            "chinaBank", "0", "chinaBankAcount", "", "chinaBankPw", "", "pay_url", "", "ReceiveUrl", "", "ButtonSubmit", "保存"));
        Assert.Contains("alert('数据添加成功')", b.Html);
        Assert.Equal(account, Site.Scalar("select pay_tenpay from PayOnlineSet"));
        // OnlineOpen is read back as a bool, so the posted "1" must be stored as true.
        Assert.Equal(true, Site.Scalar("select OnlineOpen from PayOnlineSet"));
        b.Get("/CmsBack/Admin_OnlineCashSet.aspx");
        Assert.Contains("value=\"" + account + "\"", b.Html);

        b.Get("/GARSANORCmsBack/UpOrderSet.aspx");
        // BtnOpen switches the setting on; BtnSave then saves its fields with DD_Open still posted
        // as True.
        b.PostBack(F("DD_Open", "True", "BtnOpen", "确定"));
        Assert.Equal(true, Site.Scalar("select DDTransOn from QH_SiteInfo"));
        // appId is a random six-digit number after "12"; url is the address already stored, read
        // so it can be posted back with a trailing slash.
        string appId = "12" + new Random().Next(100000, 999999), url = (string)Site.Scalar("select DDTransUrl from QH_SiteInfo");
        b.PostBack(F("DD_Open", "True", "DDTransID", appId, "DDTransKey", Guid.NewGuid().ToString("N"), "DDTransUrl", url + "/", "BtnSave", "保存"));
        Assert.Contains("alert('设置成功！')", b.Html);
        Assert.Equal(appId, Site.Scalar("select DDTransID from QH_SiteInfo"));
        // The stored url must equal the old one, which means the trailing slash posted above is
        // dropped on save.
        Assert.Equal(url, Site.Scalar("select DDTransUrl from QH_SiteInfo"));
        // Switching off must not clear the saved id, which the page still shows.
        b.PostBack(F("DD_Open", "False", "BtnOpen", "确定"));
        Assert.Equal(false, Site.Scalar("select DDTransOn from QH_SiteInfo"));
        Assert.Contains("value=\"" + appId + "\"", b.Html);
    }

    [Fact]
    public void ShellMenusAndVendorNewsOpen()
    {
        var b = Site.Admin();
        b.Get("/ZennoNo/MainFrameNew.aspx");
        Assert.Contains("src=\"topframe.aspx\"", b.Html);
        b.Get("/ZennoNo/topframe.aspx");
        // The top frame must link each of the three menus into leftFrame.
        foreach (string menu in new[] { "UserManage_Left.aspx", "../CmsBack/Left_Statistics.aspx", "../GARSANORCmsBack/Left_WebAppManage.aspx" })
            Assert.Contains("href=\"" + menu + "\" target=\"leftFrame\"", b.Html);
        b.Get("/ZennoNo/UserManage_Left.aspx");
        Assert.Contains("../CmsBack/QH_Config.aspx", b.Html);
        b.Get("/CmsBack/Left_Statistics.aspx");
        Assert.Contains("id=\"f111\"", b.Html);
        b.Get("/GARSANORCmsBack/Left_WebAppManage.aspx");
        Assert.Contains("WeixinFuwuSet.aspx", b.Html);
        // The menu page must be served at its own address and not redirected elsewhere.
        Assert.EndsWith("/GARSANORCmsBack/Left_WebAppManage.aspx", b.Url);

        // The feed is read from the stub server's files; item runs from the first <li> to the last
        // </li> on a single line, because the greedy dot does not cross line breaks.
        string feed = File.ReadAllText(Path.Combine(Site.Root, "stubs/Servers/NewsFeed/ClientNews/NewsForSystemInfo.html"));
        string item = Regex.Match(feed, "<li>.*</li>").Value;
        b.Get("/CmsBack/ClientNewsFrom95c.aspx");
        // The site's copy of the feed must hold that item with its "../" prefixes removed and must
        // contain no script tags.
        Assert.Contains(item.Replace("../", ""), b.Html);
        Assert.DoesNotContain("<script", b.Html);
    }

    [Fact]
    public void GuestbookMessageIsReadRepliedAndDeleted()
    {
        string title = "留言" + Uid();
        // The message is seeded straight into the table; datetime('now') is SQLite's current time.
        Site.Scalar("insert into QH_Message(Name,title,Info,AddDate) values('访客',@p0,'请问价格？',datetime('now'))", title);
        long id = (long)Site.Scalar("select id from QH_Message where title=@p0", title);
        var b = Site.Admin();
        b.Get("/CmsBack/MessageManage.aspx?id=11&id1=11&Mdl=6");
        Assert.Contains(title, b.Html);
        // The look link's query can carry more than the id, so the whole href is captured and
        // HTML-decoded (&amp; to &) before it is requested.
        string look = WebUtility.HtmlDecode(Regex.Match(b.Html, "href='(QH_LookMessage\\.aspx\\?id=" + id + "[^']*)'").Groups[1].Value);
        b.Get("/CmsBack/" + look);
        Assert.Contains("请问价格？", b.Html);
        // readok "1" marks the message as read, which the database check after saving expects as
        // true.
        b.PostBack(F("TAReply", "您好，已发邮件。", "readok", "1", "BtnSave", "保存"));
        Assert.Contains("alert('修改成功！')", b.Html);
        Assert.Equal("您好，已发邮件。", Site.Scalar("select Reply from QH_Message where id=@p0", id));
        Assert.Equal(true, Site.Scalar("select readok from QH_Message where id=@p0", id));
        // The delete page is requested directly, and afterwards the row count must be 0.
        b.Get("/CmsBack/QH_DelMessage.aspx?id=" + id + "&id1=11&Mdl=6");
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_Message where id=@p0", id));

        string words = "过滤" + Uid();
        b.Get("/CmsBack/QH_MessageSet.aspx");
        // Every field of the settings form is posted; checkboxes are sent as "on", because a
        // checkbox left out of a post reads as unchecked.
        b.PostBack(F("MOpen", "1", "RemindOpen", "0", "rfTime", "0", "RepChar", words, "Dsp", "on", "NameName", "姓名", "FillName", "on", "DspName", "on",
            "TitleName", "标题", "TitlelFill", "on", "DspTitle", "on", "ContentName", "内容", "ContentFill", "on", "DspContent", "on", "BtnSave", "保存"));
        // These settings live in the single row with id 1.
        Assert.Equal(words, Site.Scalar("select RepChar from QH_MsgSet where id=1"));
        b.Get("/CmsBack/QH_MessageSet.aspx");
        Assert.Contains(words, b.Html);

        string old = "旧留言" + Uid();
        // The older guestbook has its own table, listed by QH_LookGuestBook.
        Site.Scalar("insert into QH_guestbook(Name,title,content,AddDate) values('访客',@p0,'内容',datetime('now'))", old);
        b.Get("/CmsBack/QH_LookGuestBook.aspx");
        Assert.Contains(old, b.Html);
    }

    [Fact]
    public void CustomFormMessageIsReadRepliedAndDeleted()
    {
        string title = "表单" + Uid();
        // The source value is what the look page is expected to show.
        Site.Scalar("insert into QH_MessageCustom(Name,title,Info,source,AddDate) values('访客',@p0,'报名参加',@p1,datetime('now'))", title, "活动页");
        long id = (long)Site.Scalar("select id from QH_MessageCustom where title=@p0", title);
        var b = Site.Admin();
        b.Get("/GARSANORCmsBack/CustomMessageManage.aspx");
        Assert.Contains(title, b.Html);
        b.Get("/GARSANORCmsBack/QH_LookMessageCustom.aspx?id=" + id);
        Assert.Contains("活动页", b.Html);
        b.PostBack(F("TAReply", "已收到", "readok", "1", "BtnSave", "保存"));
        Assert.Equal("已收到", Site.Scalar("select Reply from QH_MessageCustom where id=@p0", id));
        // This delete page under /GARSANORCmsBack/ takes only the id and must return to the custom
        // message list.
        b.Get("/GARSANORCmsBack/QH_DelMessage.aspx?id=" + id);
        Assert.EndsWith("/GARSANORCmsBack/CustomMessageManage.aspx", b.Url);
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_MessageCustom where id=@p0", id));

        string words = "过滤" + Uid();
        b.Get("/GARSANORCmsBack/QH_CustomMessageSet.aspx");
        b.PostBack(F("MOpen", "1", "RemindOpen", "0", "rfTime", "0", "RepChar", words, "Dsp", "on", "BtnSave", "保存"));
        // There is no id filter here: the check reads the first row of QH_MsgSetCustom.
        Assert.Equal(words, Site.Scalar("select RepChar from QH_MsgSetCustom"));
    }

    [Fact]
    public void JobPostingIsAddedModifiedAndListed()
    {
        var b = Site.Admin();
        string job = "工程师" + Uid();
        b.Get("/CmsBack/ZhaoPin_Add.aspx");
        // TxtContent is posted HTML-encoded, and the database check below expects it stored
        // decoded as real tags.
        b.PostBack(F("TxtTitle", job, "TextBoxPlace", "北京", "TextBoxSalary", "面议", "TextBoxNumber", "2", "TextBoxdate", "2026-01-01",
            "TextBoxPeriod", "2099-12-31", "TxtContent", "&lt;p&gt;本科&lt;/p&gt;", "BtnSubmit", "提交"));
        Assert.Contains("alert('招聘信息添加成功！')", b.Html);
        long id = (long)Site.Scalar("select id from QH_ZhaoPin where 职位名称=@p0", job);
        Assert.Equal("<p>本科</p>", Site.Scalar("select 具体要求 from QH_ZhaoPin where id=@p0", id));

        b.Get("/CmsBack/ZhaoPin_Modify.aspx?id=" + id);
        Assert.Contains("value=\"" + job + "\"", b.Html);
        // The new deadline is already past, so the list must mark the row as expired.
        b.PostBack(F("TxtTitle", job + "改", "TextBoxPlace", "上海", "TextBoxSalary", "面议", "TextBoxNumber", "3", "TextBoxdate", "2026-01-01",
            "TextBoxPeriod", "2020-12-31", "TxtContent", "硕士", "BtnSubmit", "提交"));
        Assert.Contains("alert('招聘信息修改成功！')", b.Html);
        Assert.Equal("上海", Site.Scalar("select 工作地点 from QH_ZhaoPin where id=@p0", id));

        b.Get("/CmsBack/ZhaoPinManage.aspx");
        // The list is paged; if the job is not on the first page, the test jumps once to the last
        // page and expects it there.
        if (!b.Html.Contains(job + "改")) b.PostBack(F("__EVENTTARGET", Target(b.Html, "末页")));
        // Fixes the column order as title, place, salary, date and deadline, with the expired
        // marker in escaped parentheses.
        Assert.Matches(job + "改</td><td>上海</td><td>面议</td><td>2026-01-01</td><td>2020-12-31\\(已过期\\)", b.Html);

        b.Get("/CmsBack/ZhaoPin_Set.aspx");
        b.PostBack(F("EXOpen", "1", "RepChar", "该职位已招满", "BtnSave", "保存"));
        Assert.Contains("alert('招聘设置修改成功！')", b.Html);
        Assert.Equal("该职位已招满", Site.Scalar("select RepChar from QH_ZhaoPinSet where id=1"));
        Assert.Equal(true, Site.Scalar("select ExpirationOpen from QH_ZhaoPinSet where id=1"));
    }

    [Fact]
    public void ResumesAreListedFilteredReadAndProcessed()
    {
        string job = "会计" + Uid(), a = "甲" + Uid(), c = "乙" + Uid();
        // The job is seeded so the job drop-down offers it; both résumés apply to it with state 0.
        Site.Scalar("insert into QH_ZhaoPin(职位名称,发布日期,有效期限) values(@p0,'2026-01-01','2099-12-31')", job);
        foreach (string name in new[] { a, c })
            Site.Scalar("insert into QH_Resume([Position],[Name],Sex,Birthday,Stature,School,Phone,state) values(@p0,@p1,'男','1990-05-01',175,'财经大学','010-1',0)", job, name);
        long id = (long)Site.Scalar("select id from QH_Resume where [Name]=@p0", a);
        var b = Site.Admin();
        b.Get("/CmsBack/ResumeManage.aspx");
        // Setting __EVENTTARGET to the drop-down imitates its postback when a job is chosen.
        b.PostBack(F("__EVENTTARGET", "DropDownListJobs", "DropDownListJobs", job));
        Assert.Contains(a, b.Html);
        Assert.Contains(c, b.Html);

        b.Get("/CmsBack/TM_ResumeDetails.aspx?id=" + id);
        Assert.Contains(">财经大学<", b.Html);
        // Changes the résumé to state 1, which the page must then show as processed.
        b.PostBack(F("SubState", "1", "ChangeState", "修改状态"));
        Assert.Equal(1L, Site.Scalar("select state from QH_Resume where id=@p0", id));
        Assert.Contains(">已处理<", b.Html);

        b.Get("/CmsBack/ResumeManage.aspx");
        b.PostBack(F("__EVENTTARGET", "DropDownListJobs", "DropDownListJobs", job));
        // Both drop-downs are posted, so the job filter stays while the state filter narrows the
        // list to the processed résumé a.
        b.PostBack(F("__EVENTTARGET", "DropDownListState", "DropDownListJobs", job, "DropDownListState", "已处理"));
        Assert.Contains(a, b.Html);
        Assert.DoesNotContain(c, b.Html);
    }

    [Fact]
    public void DatabaseBackupIsUploadedRestoredAndServed()
    {
        var b = Site.Admin();
        string job = "备份中的职位" + Uid();
        // The backup is a copy of the live database with one extra job row, so a successful
        // restore shows up as that row appearing.
        string temp = Path.GetTempFileName();
        // cms.mdb is opened with SqliteConnection despite its extension.
        File.Copy(Path.Combine(Site.Root, "web/App_Data/cms.mdb"), temp, true);
        using (var conn = new SqliteConnection("Data Source=" + temp))
        {
            conn.Open();
            var cmd = new SqliteCommand("insert into QH_ZhaoPin(职位名称,发布日期,有效期限) values(@p0,'2026-01-01','2099-12-31')", conn);
            cmd.Parameters.AddWithValue("@p0", job);
            cmd.ExecuteNonQuery();
        }
        b.Get("/CmsBack/QH_DataRestore.aspx");
        b.Url = Browser.Root + "/CmsBack/UpForm/UpPdFile.aspx?Type=5"; // the page's upload form posts there, without the page's fields
        b.Html = "";
        b.Upload(F(), "MdbFile", "backup.mdb", File.ReadAllBytes(temp));
        // The temp copy is removed once its bytes have been sent.
        File.Delete(temp);
        Assert.Contains("完成！", b.Html);

        b.Get("/CmsBack/QH_DataRestore.aspx");
        // Finds the uploaded file in the restore list: a DB_digitsUp.MDB name in a span whose id
        // contains sFName, plus the postback target of the next 恢复 link after it; Singleline lets
        // the match cross lines.
        var file = Regex.Match(b.Html, "<span id=\"[^\"]*sFName[^\"]*\">(DB_\\d+Up\\.MDB)</span>.*?__doPostBack\\(&#39;([^&]+)&#39;,&#39;&#39;\\)\">恢复", RegexOptions.Singleline);
        Assert.True(File.Exists(Path.Combine(Site.Root, "web/DBBAK", file.Groups[1].Value)));
        // Before the restore, the live database must not contain the job.
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_ZhaoPin where 职位名称=@p0", job));
        b.PostBack(F("__EVENTTARGET", file.Groups[2].Value));
        Assert.Contains("alert('覆盖数据库成功')", b.Html);

        // The résumé page's job list comes from the restored database, so it must now show the job
        // from the backup.
        b.Get("/CmsBack/ResumeManage.aspx");
        Assert.Contains(job, b.Html);
        // Deletes the uploaded backup file from DBBAK.
        File.Delete(Path.Combine(Site.Root, "web/DBBAK", file.Groups[1].Value));
    }
}
