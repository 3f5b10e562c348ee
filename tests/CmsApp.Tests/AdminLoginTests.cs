// The admin login at Admin_Login.aspx, the check (Commen1.JudgeLogin) that every admin page makes first, and the
// menus of the back office that lead from the login to each admin job.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test drives its own Browser, so cookies never carry between tests: two start from logins
/// made by Site helpers, and one starts from an empty cookie jar. The first three check where
/// MainFrameNew.aspx lands with and without a valid login. The last crawls breadth-first from the
/// logged-in page, fetching only menu and frame pages, then asserts that every listed admin page
/// was linked somewhere along the way, and ends with the top-frame links that reopen the back
/// office.
/// </summary>
public class AdminLoginTests
{
    [Fact]
    public void AdminLogsInAndOpensTheBackOffice()
    {
        var b = Site.Admin();
        Assert.EndsWith("/ZennoNo/MainFrameNew.aspx", b.Url);
        Assert.Contains("src=\"topframe.aspx\"", b.Html);
        // Fetching the page again on the same cookies shows the login holds beyond the redirect
        // that first landed there.
        b.Get("/ZennoNo/MainFrameNew.aspx");
        Assert.Contains("src=\"topframe.aspx\"", b.Html);
    }

    [Fact]
    public void WrongPasswordIsRefused()
    {
        var b = Site.LoginAdmin(Site.CreateAdmin(), "wrong");
        Assert.EndsWith("/GARSANORCmsBack/Admin_Login.aspx", b.Url);
        Assert.Contains("alert('用户名或密码错误！')", b.Html);
        // Still redirected after the refused password, so the failed login granted no session.
        b.Get("/ZennoNo/MainFrameNew.aspx");
        Assert.EndsWith("/GARSANORCmsBack/Admin_Login.aspx", b.Url);
    }

    [Fact]
    public void AdminPageWithoutLoginSendsToTheLoginPage()
    {
        var b = new Browser();
        b.Get("/ZennoNo/MainFrameNew.aspx");
        Assert.EndsWith("/GARSANORCmsBack/Admin_Login.aspx", b.Url);
        Assert.DoesNotContain("topframe.aspx", b.Html);
    }

    // Follows the frames and links of the menus (and the column pages' script that loads main-frame), from the page the
    // login opens, as an admin clicks through them.
    [Fact]
    public void EachAdminJobIsReachedThroughTheMenus()
    {
        // Only paths matching this are fetched; other links are just recorded, which keeps the
        // crawl inside the menus.
        var menus = new Regex("/(MainFrameNew|topframe|UserManage_Left|Left_\\w+|ContentManage\\w*|column|ModuleTmplt|ProductManage|QH_AddProduct)\\.aspx");
        var found = new HashSet<string>();
        var b = Site.Admin();
        var queue = new Queue<string>(new[] { new Uri(b.Url).PathAndQuery });
        while (queue.Count > 0)
        {
            b.Get(queue.Dequeue());
            // The capture stops at #, so page.aspx#top yields page.aspx, and a bare # link does
            // not match at all.
            foreach (Match m in Regex.Matches(b.Html, "(?:href|src)=[\"']([^\"'#]+)[\"']"))
            {
                // Resolving against the current URL turns ../CmsBack/x.aspx seen on
                // /ZennoNo/topframe.aspx into /CmsBack/x.aspx; decoding turns &amp; into &, so
                // queries compare as in the list below.
                string page = new Uri(new Uri(b.Url), WebUtility.HtmlDecode(m.Groups[1].Value)).PathAndQuery;
                // found.Add fails on a repeat, so each page is fetched once and link cycles end
                // the loop.
                if (found.Add(page) && menus.IsMatch(page.Split('?')[0])) queue.Enqueue(page);
            }
        }
        foreach (string page in new[] { "CmsBack/QH_BannerManage.aspx", "CmsBack/MobileBannerManage.aspx", "CmsBack/QH_AdvertiseManage.aspx",
            "CmsBack/QH_QQManage.aspx", "CmsBack/QH_FriendLinkManage.aspx", "CmsBack/QH_RelateLinkManage.aspx", "CmsBack/QH_TagsType.aspx?Mdl=2",
            "CmsBack/QH_TagsType.aspx?Mdl=3", "CmsBack/QH_TagsType.aspx?Mdl=4", "CmsBack/QH_TagsType.aspx?Mdl=5", "CmsBack/QH_TagsType.aspx?Mdl=20",
            "CmsBack/QH_TagsType.aspx?Mdl=21", "GARSANORCmsBack/MultiLLangManage.aspx", "CmsBack/TemplateShow.aspx", "CmsBack/TemplateShowMobile.aspx",
            "CmsBack/ModuleTmplt.aspx?Mdl=0", "CmsBack/TemplateMng.aspx?Mdl=NS", "CmsBack/PageSet.aspx?id=4&idP=3&Mdl=2",
            "CmsBack/CustomField.aspx?Mdl=3", "CmsBack/CustomField.aspx?Mdl=4", "CmsBack/CustomField.aspx?Mdl=5",
            "GARSANORCmsBack/ProductContentFL.aspx", "GARSANORCmsBack/CmsRegistOption.aspx", "GARSANORCmsBack/CmsMemberOption.aspx",
            "GARSANORCmsBack/CmsMemberMessageSet.aspx", "GARSANORCmsBack/CmsMemberMessage.aspx", "GARSANORCmsBack/CmsMemberNews.aspx",
            "GARSANORCmsBack/CmsOrderManage.aspx", "GARSANORCmsBack/CmsMemberManage.aspx", "GARSANORCmsBack/WeixinBackAuto.aspx" })
            Assert.True(found.Contains("/" + page), page);
        // The content manager's top frame opens the back office in place, with the menu of the link.
        b.Get("/CmsBack/ContentManage.aspx");
        // The frame src is relative to /CmsBack/, so its target is requested under /ZennoNo/.
        b.Get("/ZennoNo/" + Regex.Match(b.Html, "src=\"../ZennoNo/([^\"]+)\"").Groups[1].Value);
        Assert.Equal(4, Regex.Matches(b.Html, "href=\"MainFrameNew.aspx[^\"]*\" target=\"_top\"").Count);
        b.Get("/ZennoNo/" + Regex.Match(b.Html, "href=\"(MainFrameNew.aspx[^\"]*)\" target=\"_top\">微信管理").Groups[1].Value);
        Assert.Contains("name=\"leftFrame\" src=\"../GARSANORCmsBack/Left_WebAppManage.aspx\"", b.Html);
    }
}
