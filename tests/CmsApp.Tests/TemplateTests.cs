// The installer, the template editors and the static pages that TProcess.CreateStatic writes from the templates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Tests that change files under web put them back: templates through KeepFile, the installer test
/// through a temporary copy and a finally block.
/// </summary>
public class TemplateTests
{
    static string WebFile(string path)
    {
        // Path.Combine keeps the forward slashes of the path given, which .NET accepts on each
        // platform.
        return Path.Combine(Site.Root, "web", path);
    }

    // Runs test, then puts the file back as it was.
    static void KeepFile(string path, Action test)
    {
        // The old text is read before test runs, so the finally can restore it even when an
        // assertion throws; if the file is missing, this throws before test runs.
        string old = File.ReadAllText(WebFile(path));
        try { test(); }
        finally { File.WriteAllText(WebFile(path), old); }
    }

    [Fact]
    public void InstallerCreatesAdminSavesSiteInfoGeneratesHomeAndSendsToLogin()
    {
        // keep is a fresh temporary folder; Install.aspx is copied there because a successful
        // install removes web/install.
        string install = WebFile("install"), keep = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid().ToString("N"));
        // index.htm is saved because the install deletes it.
        string indexHtm = File.ReadAllText(WebFile("index.htm"));
        object oldTitle = Site.Scalar("select SiteTitle from QH_SiteInfo");
        Directory.CreateDirectory(keep);
        File.Copy(Path.Combine(install, "Install.aspx"), Path.Combine(keep, "Install.aspx"));
        try
        {
            string name = "ins" + Guid.NewGuid().ToString("N").Substring(0, 8), title = "安装站点" + name;
            var b = new Browser();
            b.Get("/install/Install.aspx");
            Assert.Contains("value=\"CmsBack\"", b.Html); // the seed's GARSANORCmsBack after the fixed GARSANOR of the form
            var form = new Dictionary<string, string> { { "TMShowType", "0" }, { "NBtn3", "安装" } }; // with the site info shown, as a browser posts it
            // Every text input written as name, id, type, value in that order is copied with its
            // decoded default, so only the fields set below differ.
            foreach (Match m in Regex.Matches(b.Html, "<input name=\"(\\w+)\" id=\"\\w+\" type=\"text\" value=\"([^\"]*)\""))
                form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            form["Adminuser"] = name;
            // The chained assignment gives the password and its confirmation the same value.
            form["PWord"] = form["PWordRe"] = Site.AdminPwd;
            form["SiteTitle"] = title;
            b.PostBack(form);
            Assert.Contains("window.location='../garsanorcmsback/Admin_Login.Aspx'", b.Html);
            Assert.Equal(1L, Site.Scalar("select count(*) from admin where [admin]=@p0", name));
            Assert.Equal(title, Site.Scalar("select SiteTitle from QH_SiteInfo"));
            Assert.Equal("GARSANORCmsBack", Site.Scalar("select AdminDir from QH_SiteInfo"));
            Assert.Contains("<title>" + title + "</title>", File.ReadAllText(WebFile("index.html")));
            Assert.False(Directory.Exists(install));
            Assert.False(File.Exists(WebFile("index.htm")));

            // The .. in the path resolves against /install/ to the lower-case login path the
            // installer redirected to.
            b.Get("/install/../garsanorcmsback/Admin_Login.Aspx");
            b.PostBack(new Dictionary<string, string> { { "UserName", name }, { "UserPwd", Site.AdminPwd }, { "BtnLogin", "登录" } });
            // Logging in with the new admin must end on MainFrameNew.aspx under ZennoNo.
            Assert.EndsWith("/ZennoNo/MainFrameNew.aspx", b.Url);
        }
        finally
        {
            // Install.aspx is restored with overwrite, the temporary folder is deleted, and
            // index.htm and the old title are put back.
            Directory.CreateDirectory(install);
            File.Copy(Path.Combine(keep, "Install.aspx"), Path.Combine(install, "Install.aspx"), true);
            Directory.Delete(keep, true);
            File.WriteAllText(WebFile("index.htm"), indexHtm);
            Site.Scalar("update QH_SiteInfo set SiteTitle=@p0", oldTitle);
        }
    }

    [Fact]
    public void AdminEditsPcModuleTemplate()
    {
        KeepFile("template/default/Module_NewsDetails.aspx", () =>
        {
            var b = Site.Admin();
            // Mdl=ND opens the news details template, which must contain the [GALVEBEX:Title] tag.
            b.Get("/CmsBack/ModuleTmplt.aspx?Mdl=ND");
            Assert.Contains("[GALVEBEX:Title]", b.Html);
            string text = "<html><body><h1>[GALVEBEX:Title]</h1>edited</body></html>";
            b.PostBack(new Dictionary<string, string> { { "Tmplt", text }, { "BtnSave", "保存" } });
            Assert.Contains("修改成功", b.Html);
            // The posted text must be written to the template file exactly as sent.
            Assert.Equal(text, File.ReadAllText(WebFile("template/default/Module_NewsDetails.aspx")));
        });
    }

    [Fact]
    public void AdminSetsAListOfTheMobileHomeTemplate()
    {
        KeepFile("template/mobile/Mobile_home.aspx", () =>
        {
            var b = Site.Admin();
            b.Get("/CmsBack/TemplateMng_Mobile.aspx?Mdl=0");
            Assert.Contains("value='cnews|inews'", b.Html);
            // Saving list 0 with cnews and 3 must write a loopList tag with Module=2, IDMark=cnews
            // and Num=3 into the mobile home template.
            b.PostBack(new Dictionary<string, string> { { "IDM0", "cnews" }, { "Count0", "3" }, { "BtnSaveList", "保存列表" } });
            Assert.Contains("[GALVEBEX:loopList Module=2 IDMark=cnews Num=3]", File.ReadAllText(WebFile("template/mobile/Mobile_home.aspx")));
        });
    }

    [Fact]
    public void AdminAppliesAnotherTemplateSet()
    {
        try
        {
            var b = Site.Admin();
            b.Get("/CmsBack/TemplateWebsite.aspx");
            // The href of the 简洁模板 link with ID=3 is decoded, since the page writes & in its query
            // as &amp;.
            var link = Regex.Match(b.Html, "href=\"(TemplateDetail.aspx\\?ID=3[^\"]*)\">简洁模板");
            Assert.True(link.Success);
            b.Get("/CmsBack/" + WebUtility.HtmlDecode(link.Groups[1].Value));
            b.PostBack(new Dictionary<string, string> { { "BtnApply", "使用此模板" } });
            Assert.Equal("simple", Site.Scalar("select TemplatePath from TemplateInfo where IsUsed<>0 and IsMobile=0"));
        }
        finally
        {
            // Sets IsUsed to 1 for every non-mobile template except id 3 and to 0 for id 3.
            Site.Scalar("update TemplateInfo set IsUsed=(id<>3) where IsMobile=0");
        }
    }

    [Fact]
    public void CreateDetailsWritesTheNewsPageAndTheHomePage()
    {
        string title = "新闻" + Guid.NewGuid().ToString("N").Substring(0, 8);
        // Two news rows go into column 4: this one with TitleNews 1, and the next with TitleNews
        // 0, which must not show on the home page.
        Site.Scalar("insert into QH_News (ColumnID,Title,Content,AddDate,TitleNews) values ('4',@p0,'正文',datetime('now'),1)", title);
        object id = Site.Scalar("select id from QH_News where Title=@p0", title);
        Site.Scalar("insert into QH_News (ColumnID,Title,Content,AddDate,TitleNews) values ('4',@p0,'正文',datetime('now'),0)", "未发布" + title);
        var b = Site.Admin();
        // Generating the details page must also rewrite index.html, checked below.
        b.Get("/CmsBack/CreateDetails.aspx?id=" + id + "&Mdl=2&ColumnID=4");
        Assert.Contains("alert('生成成功！')", b.Html);
        string siteTitle = (string)Site.Scalar("select SiteTitle from QH_SiteInfo");
        string page = File.ReadAllText(WebFile("NewsDetails/NewsDetails_" + id + ".html"));
        Assert.Contains("<h1>" + title + "</h1>", page);
        Assert.Contains(siteTitle, page);
        string home = File.ReadAllText(WebFile("index.html"));
        Assert.Contains(">" + title + "</a>", home);
        Assert.DoesNotContain("未发布" + title, home);
    }

    [Fact]
    public void GeneratedPagesCountTheFirstVisitOfTheDayAsAVisitor()
    {
        // id=0 is used only for the home page regeneration this test relies on.
        Site.Admin().Get("/CmsBack/CreateDetails.aspx?id=0&Mdl=2&ColumnID=4");
        // ((?!</script>).)* keeps the match from starting in an earlier script block, so only the
        // block that mentions AjaxStatistics1 is taken.
        string script = Regex.Match(File.ReadAllText(WebFile("index.html")), "<script>((?!</script>).)*AjaxStatistics1.*?</script>").Value;
        // The script must set uv to 1 when no StatUV=1 cookie is present, then set that cookie
        // with an expiry.
        Assert.Matches("document.cookie.indexOf\\('StatUV=1'\\)<0\\?1:0.*document.cookie='StatUV=1;path=/;expires=", script);
        string url = "http://www.example.com/" + Guid.NewGuid().ToString("N") + ".html";
        // The src prefix up to &uv= is completed with uv=1 and an escaped, unique PUrl, so the row
        // found below belongs to this visit.
        new Browser().Get(Regex.Match(script, "src='([^']*&uv=)'\\+uv\\+'&PUrl=").Groups[1].Value + "1&PUrl=" + Uri.EscapeDataString(url));
        Assert.Equal("1", Site.Scalar("select IsUV from QH_Statistics where CUrl=@p0", url));
    }

    [Fact]
    public void TMCreateMsgMobileWritesTheMobileMessagePage()
    {
        var b = Site.Admin();
        b.Get("/GARSANORCmsBack/TMCreateMsg_Mobile.aspx");
        // Btn1 must write m/guestbook/index.html, whose form posts two folders up to
        // AjaxGuestBook.aspx.
        b.PostBack(new Dictionary<string, string> { { "Btn1", "生成手机留言页" } });
        Assert.Contains("生成成功！", b.Html);
        string page = File.ReadAllText(WebFile("m/guestbook/index.html"));
        Assert.Contains("<h1>在线留言</h1>", page);
        Assert.Contains("action=\"../../AjaxGuestBook.aspx\"", page);
    }
}
