// The endpoints that the generated front-end pages call: guestbook (mailing the owner through the SMTP stand-in,
// which writes each message to run/mail/), custom message form, job application, downloads, search, statistics,
// picture waterfall and the members-only check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xunit;

public class FrontEndTests
{
    /// <summary>
    /// Eight hex digits from a new GUID. They make this run's titles and names unique.
    /// </summary>
    static string Tag()
    {
        return Guid.NewGuid().ToString("N").Substring(0, 8);
    }

    /// <summary>
    /// The form fields AjaxGuestBook reads. Only the title changes, so tests can find their own
    /// rows.
    /// </summary>
    static Dictionary<string, string> Guestbook(string title)
    {
        return new Dictionary<string, string> { { "UserName", "张三" }, { "email", "z@example.com" }, { "tel", "021-1" }, { "Mbl", "13800000000" }, { "addr", "上海" }, { "title", title }, { "content", "你好" } };
    }

    [Fact]
    public void GuestbookMessageIsStoredAndMailedToTheOwner()
    {
        string t = Tag(), owner = "owner" + t + "@example.com";
        // Turns on the owner reminder and sets the recipient, so posting a message sends mail to
        // that address.
        Site.Scalar("update QH_MsgSet set RemindOpen=1");
        Site.Scalar("update QH_SiteInfo set toEmail=@p0, fromEmail='site@example.com', fromPsw='c2VjcmV0'", owner);
        var b = new Browser();
        Assert.Equal("留言成功！", b.Post("/AjaxGuestBook.aspx", Guestbook("t" + t)));
        Assert.Equal("13800000000", Site.Scalar("select Mobile from QH_Message where title=@p0", "t" + t));
        // Picks the single mail file whose envelope has this run's recipient. Single throws if
        // none or more than one matches.
        string mail = Directory.GetFiles(Path.Combine(Site.Root, "run/mail")).Select(File.ReadAllText).Single(m => m.Contains("RCPT TO:<" + owner + ">"));
        // The body is the text after the first blank line that follows Content-Transfer-Encoding.
        // It is base64, decoded here as UTF-8.
        string body = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(mail.Substring(mail.IndexOf("\r\n\r\n", mail.IndexOf("Content-Transfer-Encoding"))).Trim()));
        Assert.Contains("留言标题：t" + t, body);
    }

    [Fact]
    public void SecondGuestbookMessageTooSoonIsRefused()
    {
        string t = Tag();
        var b = new Browser();
        Assert.Equal("留言成功！", b.Post("/AjaxGuestBook.aspx", Guestbook("a" + t)));
        // The interval is raised only after the first message has been stored, so the second post
        // from the same client falls within 3600 seconds.
        Site.Scalar("update QH_MsgSet set rfTime=3600");
        try
        {
            Assert.Equal("留言间隔小于设定值，请间隔一定时间再留言！", b.Post("/AjaxGuestBook.aspx", Guestbook("b" + t)));
        }
        finally
        {
            // Puts the interval back to 0 even if the assert fails, so other guestbook tests are
            // not refused.
            Site.Scalar("update QH_MsgSet set rfTime=0");
        }
        // A refused message must not be stored.
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_Message where title=@p0", "b" + t));
    }

    [Fact]
    public void CustomMessageFormIsStored()
    {
        string t = Tag();
        var f = Guestbook("c" + t);
        f["Bak1"] = "备注一";
        f["source"] = "产品页";
        Assert.Equal("留言成功，我们会及时与您联系。", new Browser().Post("/Ajax/AjaxGuestBookCustom.aspx", f));
        // Site.Scalar runs SQL that joins values with ||, so the two extra fields come back as one
        // string.
        Assert.Equal("备注一|产品页", Site.Scalar("select Bak1||'|'||source from QH_MessageCustom where title=@p0", "c" + t));
    }

    [Fact]
    public void JobApplicationIsStored()
    {
        string t = Tag();
        var f = new Dictionary<string, string>();
        // Every field is first set to its own name, and then the ones that are checked get real
        // values.
        foreach (string k in "Position,Sex,Marry,Birthday,School,Studydegree,Specialty,Residence,Edulevel,Experience,Phone,Mobile,Email,Add,Postcode".Split(',')) f[k] = k;
        f["UserName"] = "n" + t;
        f["Position"] = "开发";
        f["Stature"] = "175";
        f["Gradyear"] = "2012-07-01";
        Assert.StartsWith("简历递交成功！", new Browser().Post("/AjaxHrAccept.aspx", f));
        // A new résumé is stored with state 0.
        Assert.Equal("开发|175|0", Site.Scalar("select Position||'|'||Stature||'|'||state from QH_Resume where Name=@p0", "n" + t));
        f["UserName"] = "d" + t;
        // A graduation date written without dashes must still be accepted.
        f["Gradyear"] = "20120701";
        Assert.StartsWith("简历递交成功！", new Browser().Post("/AjaxHrAccept.aspx", f));
    }

    [Fact]
    public void DownloadAndProductAttachmentArriveAndAreCounted()
    {
        string t = Tag(), file = Path.Combine(Site.Root, "web/UpFile/" + t + ".txt");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, "bytes " + t);
        try
        {
            // hits is stored as the text '3', and a download raises it to "4". Both rows point at
            // the same file, using the "../" path form the pages store.
            object d = Site.Scalar("insert into QH_Download(Title,DownloadUrl,hits) values(@p0,@p1,'3'); select last_insert_rowid()", t, "../UpFile/" + t + ".txt");
            object p = Site.Scalar("insert into QH_Product(Title,Annex,hits) values(@p0,@p1,'0'); select last_insert_rowid()", t, "../UpFile/" + t + ".txt");
            var b = new Browser();
            Assert.Equal("bytes " + t, b.Get("/Ajax/DownloadFile.aspx?id=" + d));
            Assert.Equal("4", Site.Scalar("select hits from QH_Download where id=@p0", d));
            Assert.Equal("bytes " + t, b.Get("/Ajax/ProductDownload/ProductDownload.aspx?id=" + p));
            Assert.Equal("1", Site.Scalar("select hits from QH_Product where id=@p0", p));
        }
        finally
        {
            // Removes the test file even if an assert fails.
            File.Delete(file);
        }
    }

    [Fact]
    public void SearchFindsNewsAndProducts()
    {
        string t = Tag();
        object n = Site.Scalar("insert into QH_News(ColumnID,Title,Tags,AddDate) values('4',@p0,@p1,'2024-01-02 00:00:00'); select last_insert_rowid()", "新闻" + t, "x" + t + ",y");
        object p = Site.Scalar("insert into QH_Product(ColumnID,Title,Brand,AddDate) values('8',@p0,@p1,'2024-01-02 00:00:00'); select last_insert_rowid()", "产品" + t, "b" + t);
        var b = new Browser();
        // The NT search matches the tag "x<tag>" and returns one pipe-separated line, whose fields
        // include the id, the title, the date and the tags.
        Assert.Equal("1|1|" + n + "|新闻" + t + "||2024-01-02|x" + t + ",y||", b.Get("/Ajax/Search/AjaxSearch.aspx?Type=NT&S=x" + t));
        // The bare tag is not matched by an NT search, so the answer is empty.
        Assert.Equal("", b.Get("/Ajax/Search/AjaxSearch.aspx?Type=NT&S=" + t));
        // PS matches on the title, and PB (the next line) matches on the brand.
        Assert.StartsWith("1|1|" + p + "|产品" + t + "|", b.Get("/Ajax/Search/AjaxSearch.aspx?Type=PS&S=" + t));
        Assert.StartsWith("1|1|" + p + "|", b.Get("/Ajax/Search/AjaxSearch.aspx?Type=PB&S=b" + t));
    }

    [Fact]
    public void SearchListsPinnedNewsFirst()
    {
        string t = Tag();
        object pinned = Site.Scalar("insert into QH_News(ColumnID,Title,Tags,TopShow) values('4','置顶',@p0,1); select last_insert_rowid()", t);
        Site.Scalar("insert into QH_News(ColumnID,Title,Tags,TopShow) values('4','普通',@p0,0)", t);
        // Both rows share the tag, and the leading 2 is the number of matches. The pinned row,
        // with TopShow 1, comes first.
        Assert.StartsWith("2|1|" + pinned + "|置顶|", new Browser().Get("/Ajax/Search/AjaxSearch.aspx?Type=NT&S=" + t));
    }

    [Fact]
    public void PageViewIsCountedAndHitsComeBackAfterTheQQEntries()
    {
        string t = Tag();
        object n = Site.Scalar("insert into QH_News(Title,hits) values(@p0,'5'); select last_insert_rowid()", t);
        Site.Scalar("update QH_SiteInfo set QQStyle='1'");
        string url = "http://www.example.com/news/NewsDetails_" + n + ".html?" + t;
        // Dtl=1 with HNew counts a view of that news item: hits go from 5 to 6, and the answer
        // starts with the new count.
        string html = new Browser().Get("/AjaxStatistics1.aspx?Dtl=1&uv=1&HNew=" + n + "&PUrl=" + Uri.EscapeDataString(url));
        Assert.StartsWith("6{\"style\":\"1\",\"items\":[[", html);
        // With QQStyle 1 the QQ items come first, then the hits list for the news id, then an
        // empty list, each part separated by &.
        Assert.Contains("\"]]}&[{\"id\":\"" + n + "\",\"Hits\":\"6\"}]&[]", html);
        Assert.Equal("6", Site.Scalar("select hits from QH_News where id=@p0", n));
        Assert.Equal(1L, Site.Scalar("select count(*) from QH_Statistics where CUrl=@p0", url));
    }

    [Fact]
    public void WaterfallReturnsTheNextPictures()
    {
        // A random column id means only the nine pictures inserted here belong to it.
        string cid = new Random().Next(100000, 999999).ToString();
        for (int i = 1; i <= 9; i++) Site.Scalar("insert into QH_Img(ColumnID,Title,ImageUrl) values(@p0,@p1,@p2)", cid, "p" + i, "../upload/p" + i + ".jpg");
        string json = new Browser().Post("/AjaxPubu.aspx", new Dictionary<string, string> { { "num", "0" }, { "Page", "0" }, { "CID", cid } });
        // The answer starts at p3, includes p1 and leaves out p4. The "../" prefix is dropped from
        // each image path.
        Assert.StartsWith("[{\"img\":\"upload/p3.jpg\",\"title\":\"p3\",", json);
        Assert.Contains("{\"img\":\"upload/p1.jpg\",\"title\":\"p1\",", json);
        Assert.DoesNotContain("p4", json);
    }

    [Fact]
    public void JudgeAccessAnswersOkOnlyForALoggedInMember()
    {
        string t = Tag();
        Site.Scalar("insert into MemberUser(UserName,RndPsw) values(@p0,@p1)", "m" + t, "r" + t);
        // Sends the Cookie header by hand with a new HttpClient, so each request carries only the
        // cookies given to it.
        Func<string, string> ask = cookie =>
        {
            var req = new HttpRequestMessage(HttpMethod.Get, Browser.Root + "/Ajax/JudgeAccessAjax.ashx");
            if (cookie != null) req.Headers.Add("Cookie", cookie);
            return new HttpClient().SendAsync(req).Result.Content.ReadAsStringAsync().Result;
        };
        // The cookie is accepted only when RandomCode equals the member's RndPsw. A stale code or
        // a missing cookie gets "No".
        Assert.Equal("OK", ask("CmsUserName=m" + t + "; RandomCode=r" + t));
        Assert.Equal("No", ask("CmsUserName=m" + t + "; RandomCode=old"));
        Assert.Equal("No", ask(null));
    }
}
