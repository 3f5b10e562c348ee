// Site structure in the back office: columns, single pages, custom lists, banners, adverts, QQ entries,
// friend links, tags, related links and language versions, each tried through the admin's pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Every test drives the back-office pages through the browser returned by Site.Admin, then checks
/// the outcome with Site.Scalar queries and with files under Site.Root. Several tests change seeded
/// rows in place (column 5, column 2, mobile banner 1, QQ entry 2), so their assertions read
/// expected values from the database or use random text rather than fixed constants.
/// </summary>
public class StructureTests
{
    // What a browser posts from the page as shown (text inputs, checked boxes, text areas, chosen options), then the given fields.
    static Dictionary<string, string> Filled(string html, params string[] fields)
    {
        var d = new Dictionary<string, string>();
        // Only inputs whose type is text, or radio and checkbox inputs carrying the word checked,
        // are kept. Hidden, file and submit inputs are skipped, so any hidden state a post needs
        // must be passed in fields (HdSave below is one case).
        foreach (Match m in Regex.Matches(html, "<input[^>]*>"))
        {
            // The name pattern allows spaces before '=', but both patterns require double quotes;
            // an input with no type attribute yields "" and is dropped.
            var name = Regex.Match(m.Value, "name\\s*=\"([^\"]+)\"").Groups[1].Value;
            var type = Regex.Match(m.Value, "type=\"([^\"]*)\"").Groups[1].Value;
            // && binds tighter than ||, so a text input is always kept, while a radio or checkbox
            // is kept only when "checked" appears somewhere in its tag. A later input with the
            // same name overwrites an earlier one.
            if (type == "text" || (type == "radio" || type == "checkbox") && m.Value.Contains("checked"))
                d[name] = WebUtility.HtmlDecode(Regex.Match(m.Value, "value=[\"']([^\"']*)").Groups[1].Value);
        }
        // A textarea whose content contains '<' does not match [^<]* and is left out unless it is
        // given in fields. TrimStart drops the line break that HTML ignores right after the
        // opening tag.
        foreach (Match m in Regex.Matches(html, "<textarea name=\"([^\"]*)\"[^>]*>([^<]*)</textarea>"))
            d[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value).TrimStart('\r', '\n');
        // Singleline lets .*? run across the option lines; being lazy, it stops at the first
        // closing select tag.
        foreach (Match m in Regex.Matches(html, "<select name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            // Only the attribute order selected="selected" value="..." is recognised, which is the
            // form these pages render (see the Flash option check in the banner test).
            var opt = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            // With no marked option, the first value in the select is used, as a browser posts the
            // first option by default; a select with no options gives "".
            d[m.Groups[1].Value] = opt.Success ? opt.Groups[1].Value : Regex.Match(m.Groups[2].Value, "value=\"([^\"]*)\"").Groups[1].Value;
        }
        // fields are read as name/value pairs and override anything scraped from the page; an odd
        // count throws on the last name. An empty value still posts the field, which is how Chk_2
        // is unchecked in the banner test.
        for (int i = 0; i < fields.Length; i += 2) d[fields[i]] = fields[i + 1];
        return d;
    }

    static string Id(string sql, params object[] values)
    {
        // Convert.ToString turns a null result (no row found) into "", so a missing row surfaces
        // in the next query or assertion rather than here.
        return Convert.ToString(Site.Scalar(sql, values));
    }

    /// <summary>
    /// Bytes sent as the content of every uploaded file in this class, including the refused upload
    /// under a .txt name.
    /// </summary>
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

    [Fact]
    public void AdminEditsAColumnAndTheIDMarkCheckAnswers()
    {
        var b = Site.Admin();
        b.Get("/CmsBack/ColumnEdit.aspx?id=5");
        // Confirms the seeded IDMark of column 5 before the save, so the later check that it is
        // unchanged means something.
        Assert.Contains("value=\"inews\"", b.Html);
        // PostBackEmptyFiles posts the filled form with upload1 to upload3 sent as empty file
        // fields.
        b.PostBackEmptyFiles(Filled(b.Html, "ctitle", "行业动态标题", "BriefIntro", "行业简介", "BtnSave", "保存"), "upload1", "upload2", "upload3");
        Assert.Contains("alert('修改成功！')", b.Html);
        Assert.Equal("行业动态标题", Site.Scalar("select ctitle from QH_Column where id=5"));
        // SQLite's || joins three columns into one scalar, so a single assertion checks that name,
        // IDMark and Nav, none of them edited, read inews and 1 after the save.
        Assert.Equal("行业动态|inews|1", Site.Scalar("select ColumnName||'|'||IDMark||'|'||Nav from QH_Column where id=5"));
        // The checker answers in a "x|y" form: an IDMark already used (inews) gives "0|", while
        // free1 as both mark and folder under parent 3 gives "1|1".
        b.Get("/Ajax/AjaxCheckIDMarkDir.aspx?IDM=inews&TDir=x1&pID=3");
        Assert.Equal("0|", b.Html.Trim());
        b.Get("/Ajax/AjaxCheckIDMarkDir.aspx?IDM=free1&TDir=free1&pID=3");
        Assert.Equal("1|1", b.Html.Trim());
    }

    [Fact]
    public void AdminEditsASinglePageColumnAndItsPageIsRegenerated()
    {
        var b = Site.Admin();
        // The random suffix makes the content unique per run, so the page check cannot pass on
        // output left by an earlier run.
        string text = "公司成立于" + Guid.NewGuid().ToString("N").Substring(0, 6);
        b.Get("/CmsBack/SingleManage.aspx?id=2");
        Assert.Contains("单页栏目：公司简介", b.Html);
        b.PostBackEmptyFiles(Filled(b.Html, "TxtContent", "<p>" + text + "</p>", "keywords", "简介,公司", "BtnSave", "保存"), "upload1", "upload2");
        Assert.Contains("alert('修改成功！')", b.Html);
        Assert.Equal("<p>" + text + "</p>", Site.Scalar("select content from QH_Column where id=2"));
        // Saving also rewrites the static page on disk; the test expects the content wrapped in a
        // div and the keywords written into the meta tag.
        string page = File.ReadAllText(Path.Combine(Site.Root, "web/about/profile/index.html"));
        Assert.Contains("<div><p>" + text + "</p></div>", page);
        Assert.Contains("content=\"简介,公司\" name=\"keywords\"", page);
    }

    [Fact]
    public void AdminEditsACustomFieldList()
    {
        var b = Site.Admin();
        // Random.Next's upper bound is exclusive, so BigID falls in 10000–99998, a fresh list
        // group in which the lookup below should find only this run's row.
        string big = new Random().Next(10000, 99999).ToString();
        b.Get("/CmsBack/ListEdit.aspx?id=" + big + "&Mdl=3");
        // Only the new-row fields and the BSaveN button are posted, which adds one row.
        b.PostBack(new Dictionary<string, string> { { "TNmN", "红色" }, { "TOrN", "1" }, { "BSaveN", "添加" } });
        Assert.Contains("alert('添加成功！')", b.Html);
        string id = Id("select id from QH_List where BigID=@p0", big);
        // The rendered Save(1,id) link shows that the new row is row 1, which fixes the TNm1 and
        // BSave1 names used next.
        Assert.Contains("javascript:Save(1," + id + ")", b.Html);
        // HdSave is set to "1|id" to match that link, and BSave1 is posted empty as the button
        // that saves row 1.
        b.PostBack(Filled(b.Html, "TNm1", "蓝色", "HdSave", "1|" + id, "BSave1", ""));
        Assert.Contains("alert('修改成功！')", b.Html);
        Assert.Equal("蓝色", Site.Scalar("select info from QH_List where id=@p0", id));
    }

    [Fact]
    public void AdminAddsModifiesAndDeletesABanner()
    {
        var b = Site.Admin();
        b.Get("/CmsBack/QH_AddBanner.aspx");
        // Home "0" and the checked Chk_2 "3" are expected to combine into Belongs ",0,3,", each
        // value wrapped in commas.
        b.Upload(new Dictionary<string, string> { { "BnrMode", "0" }, { "no_order", "1" }, { "title", "首页横幅" }, { "img_link", "http://example.com/" },
            { "Home", "0" }, { "Chk_2", "3" }, { "BtnSave", "保存" } }, "Img", "banner.png", Png);
        // max(id) picks this run's banner even if earlier runs left banners with the same title.
        string id = Id("select max(id) from QH_BannerImg where Title='首页横幅'");
        string img = Id("select ImgUrl from QH_BannerImg where id=@p0", id);
        Assert.Equal(",0,3,", Site.Scalar("select Belongs from QH_BannerImg where id=@p0", id));
        // ImgUrl is stored relative to web/CmsBack, so the file is looked up there.
        Assert.True(File.Exists(Path.Combine(Site.Root, "web/CmsBack", img)));

        b.Get("/CmsBack/QH_ModifyBanner.aspx?id=" + id);
        Assert.Contains("value=\"首页横幅\"", b.Html);
        // Posting Chk_2 as "" unchecks section 3, leaving ",0,"; Img and Flash go as empty file
        // fields.
        b.PostBackEmptyFiles(Filled(b.Html, "title", "内页横幅", "Chk_2", "", "BtnSave", "保存"), "Img", "Flash");
        Assert.Equal("内页横幅|,0,", Site.Scalar("select Title||'|'||Belongs from QH_BannerImg where id=@p0", id));

        // The delete must remove both the row and the uploaded image file.
        b.Get("/CmsBack/QH_DelBanner.aspx?id=" + id);
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_BannerImg where id=@p0", id));
        Assert.False(File.Exists(Path.Combine(Site.Root, "web/CmsBack", img)));
    }

    [Fact]
    public void BannerPagesKeepBothTypesAfterAResetOrARefusedFile()
    {
        var b = Site.Admin();
        b.Get("/CmsBack/QH_AddBanner.aspx");
        // BnrMode 1 chooses Flash; the bytes are sent under a .txt name, and the page must refuse
        // them.
        b.Upload(new Dictionary<string, string> { { "BnrMode", "1" }, { "no_order", "1" }, { "BtnSave", "保存" } }, "Flash", "a.txt", Png);
        Assert.Contains("请选择正确的Flash文件", b.Html);
        // After the refusal the page must still show Flash selected rather than the default type.
        Assert.Contains("<option selected=\"selected\" value=\"1\">Flash</option>", b.Html);
        // The row is inserted directly, and last_insert_rowid() in the same Scalar call returns
        // its id; type '0' makes it an image banner.
        string id = Id("insert into QH_BannerImg(Belongs,Title,ImgUrl,no_order,type) values(',0,','重置横幅','','1','0'); select last_insert_rowid()");
        b.Get("/CmsBack/QH_ModifyBanner.aspx?id=" + id);
        Assert.Contains("<option value=\"1\">Flash</option>", b.Html);
        // BtnReset posts back; the test requires status 200 and the 图片 option selected again.
        b.PostBack(new Dictionary<string, string> { { "BtnReset", "重置" } });
        Assert.Equal(HttpStatusCode.OK, b.Status);
        Assert.Contains("<option selected=\"selected\" value=\"0\">图片</option>", b.Html);
    }

    [Fact]
    public void AdminEditsAMobileBanner()
    {
        var b = Site.Admin();
        string title = "手机横幅" + Guid.NewGuid().ToString("N").Substring(0, 6);
        b.Get("/CmsBack/MobileModifyBanner.aspx?id=1");
        // The expected title is read from the database because this test changes it on every run.
        Assert.Contains("value=\"" + Site.Scalar("select Title from QH_MobileBanner where id=1") + "\"", b.Html);
        b.PostBackEmptyFiles(Filled(b.Html, "title", title, "img_link", "http://m.example.com/", "BtnSave", "保存"), "Img");
        Assert.Equal(title + "|http://m.example.com/", Site.Scalar("select Title||'|'||ImgLink from QH_MobileBanner where id=1"));
    }

    [Fact]
    public void AdminAddsAnAdvert()
    {
        var b = Site.Admin();
        b.Get("/CmsBack/QH_AddAdvertise.aspx");
        // The add page pre-fills the order box with a number; the saved row is then found by that
        // order, with [order] bracketed because order is an SQL keyword.
        string order = Regex.Match(b.Html, "name=\"order\" id=\"order\" type=\"text\" value=\"(\\d+)\"").Groups[1].Value;
        b.PostBackEmptyFiles(Filled(b.Html, "title", "春季促销", "linkUrl", "http://example.com/sale", "WordContent", "全场八折", "BtnSave", "保存"), "upload1");
        Assert.Contains("alert('数据添加成功')", b.Html);
        // LinkType is not set by the test, so the page's pre-filled controls must yield 1.
        Assert.Equal("春季促销|1", Site.Scalar("select title||'|'||LinkType from QH_Advertise where [order]=@p0", order));
    }

    [Fact]
    public void AdminModifiesAQQEntry()
    {
        var b = Site.Admin();
        // A random number (10000–99998) makes the QQNum assertion see this run's value.
        string num = new Random().Next(10000, 99999).ToString();
        b.Get("/CmsBack/QH_QQModify.aspx?id=2");
        Assert.Contains("value=\"" + Site.Scalar("select QQNum from QH_FloatQQ where id=2") + "\"", b.Html);
        b.PostBackEmptyFiles(Filled(b.Html, "title", "技术支持", "QQNum", num, "BtnSave", "保存"), "upload1");
        // Type is taken from the page as filled, and the test expects it to stay 1.
        Assert.Equal("技术支持|" + num + "|1", Site.Scalar("select Title||'|'||QQNum||'|'||Type from QH_FloatQQ where id=2"));
    }

    [Fact]
    public void AdminAddsModifiesAndDeletesAFriendLinkButNotOneWithoutName()
    {
        var b = Site.Admin();
        b.Get("/CmsBack/QH_AddFriendLink.aspx");
        // The empty add form is kept so the second attempt can post from it instead of from the
        // error page.
        string page = b.Html;
        // Without SiteName the page must show its error and insert nothing.
        b.PostBackEmptyFiles(Filled(page, "SiteUrl", "http://nameless.example.com/", "BtnSave", "保存"), "upload1");
        Assert.Contains("网站名称不能为空！", b.Html);
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_FriendLinks where SiteUrl='http://nameless.example.com/'"));

        // Html is reset so that Upload posts the original form.
        b.Html = page;
        b.Upload(Filled(page, "SiteName", "合作伙伴", "SiteUrl", "http://partner.example.com/", "LinkType", "True", "BtnSave", "保存"), "upload1", "logo.png", Png);
        Assert.Contains("alert('数据添加成功')", b.Html);
        string id = Id("select max(id) from QH_FriendLinks where SiteName='合作伙伴'");
        string logo = Id("select LogoUrl from QH_FriendLinks where id=@p0", id);
        // LogoUrl is relative to web/CmsBack.
        Assert.True(File.Exists(Path.Combine(Site.Root, "web/CmsBack", logo)));

        b.Get("/CmsBack/Admin_QH_FriendLinkModify.aspx?id=" + id);
        Assert.Contains("value=\"合作伙伴\"", b.Html);
        // The modify post sends the page's own values, and afterwards LinkType is expected to read
        // -1.
        b.PostBackEmptyFiles(Filled(b.Html, "SiteName", "战略伙伴", "BtnSave", "保存"), "upload1");
        Assert.Contains("alert('数据修改成功')", b.Html);
        Assert.Equal("战略伙伴|-1", Site.Scalar("select SiteName||'|'||LinkType from QH_FriendLinks where id=@p0", id));

        b.Get("/CmsBack/QH_FriendLinkDel.aspx?id=" + id);
        Assert.Contains("alert('数据删除成功')", b.Html);
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_FriendLinks where id=@p0", id));
        // Deleting the link must also remove its logo file.
        Assert.False(File.Exists(Path.Combine(Site.Root, "web/CmsBack", logo)));
    }

    [Fact]
    public void AdminAddsModifiesAndDeletesATag()
    {
        var b = Site.Admin();
        string tag = "标签" + Guid.NewGuid().ToString("N").Substring(0, 6);
        // Mdl=2 makes the page label the tag as a news tag, and the row is stored with Module '2'.
        b.Get("/CmsBack/QH_TagsAdd.aspx?Mdl=2");
        Assert.Contains("新闻标签名称", b.Html);
        b.PostBack(new Dictionary<string, string> { { "TagsName", tag }, { "BtnSubmit", "提交" } });
        Assert.Contains("alert('添加成功！')", b.Html);
        // [Module] is bracketed because Module is an SQL keyword; the query uses the unique tag so
        // only this run's row can match.
        string id = Id("select id from QH_Tags where TagsName=@p0 and [Module]='2'", tag);

        b.Get("/CmsBack/QH_TagsModify.aspx?id=" + id);
        Assert.Contains("value=\"" + tag + "\"", b.Html);
        b.PostBack(new Dictionary<string, string> { { "TagsName", tag + "改" }, { "BtnSubmit", "提交" } });
        Assert.Contains("alert('修改成功！')", b.Html);
        Assert.Equal(tag + "改", Site.Scalar("select TagsName from QH_Tags where id=@p0", id));

        // The delete request carries Mdl as well as id.
        b.Get("/CmsBack/QH_TagsDel.aspx?Mdl=2&id=" + id);
        Assert.Contains("alert('删除成功！')", b.Html);
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_Tags where id=@p0", id));
    }

    [Fact]
    public void AdminAddsModifiesAndDeletesARelatedLink()
    {
        var b = Site.Admin();
        string text = "链接" + Guid.NewGuid().ToString("N").Substring(0, 6);
        b.Get("/CmsBack/QH_RelateLinkAdd.aspx");
        // No success message is checked on add; success is judged by finding the row by its Tags
        // text.
        b.PostBack(new Dictionary<string, string> { { "TagsName", text }, { "TbLink", "http://example.com/a" }, { "BtnSubmit", "提交" } });
        string id = Id("select id from QH_RelatedLink where Tags=@p0", text);
        Assert.Equal("http://example.com/a", Site.Scalar("select Link from QH_RelatedLink where id=@p0", id));

        b.Get("/CmsBack/QH_RelateLinkModify.aspx?id=" + id);
        Assert.Contains("value=\"http://example.com/a\"", b.Html);
        // The modify post repeats the same text and changes only the link.
        b.PostBack(new Dictionary<string, string> { { "TagsName", text }, { "TbLink", "http://example.com/b" }, { "BtnSubmit", "提交" } });
        Assert.Equal("http://example.com/b", Site.Scalar("select Link from QH_RelatedLink where id=@p0", id));

        b.Get("/CmsBack/QH_RelateLinkDel.aspx?id=" + id);
        Assert.Contains("alert('删除成功！')", b.Html);
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_RelatedLink where id=@p0", id));
    }

    [Fact]
    public void AdminAddsModifiesAndDeletesALanguageVersion()
    {
        var b = Site.Admin();
        // The mark is "L" plus six hex characters, used as the IDMark, the link and part of the
        // name so that each run's row is unique.
        string mark = "L" + Guid.NewGuid().ToString("N").Substring(0, 6);
        b.Get("/GARSANORCmsBack/MultiLLangAdd.aspx");
        // These language pages live under GARSANORCmsBack, so the flag file is looked up under
        // that folder.
        b.Upload(Filled(b.Html, "TagsName", "英文" + mark, "TbLink", mark, "IDMark", mark, "BtnSave", "保存"), "myFile", "flag.png", Png);
        Assert.Contains("alert('添加成功！')", b.Html);
        string id = Id("select id from QH_MultiLLang where IDMark=@p0", mark);
        string flag = Id("select ImgUrl from QH_MultiLLang where id=@p0", id);
        Assert.True(File.Exists(Path.Combine(Site.Root, "web/GARSANORCmsBack", flag)));

        b.Get("/GARSANORCmsBack/MultiLLangModify.aspx?id=" + id);
        Assert.Contains("value=\"英文" + mark + "\"", b.Html);
        b.PostBackEmptyFiles(Filled(b.Html, "TagsName", "English" + mark, "BtnSave", "保存"), "myFile");
        Assert.Contains("alert('修改成功！')", b.Html);
        // With myFile posted empty, ImgUrl must keep the flag saved on add.
        Assert.Equal("English" + mark + "|" + flag, Site.Scalar("select Lang||'|'||ImgUrl from QH_MultiLLang where id=@p0", id));

        // A new Browser without the admin session requests the delete, and the row must still
        // exist afterwards.
        new Browser().Get("/GARSANORCmsBack/MultiLLangDel.aspx?id=" + id);
        Assert.Equal(1L, Site.Scalar("select count(*) from QH_MultiLLang where id=@p0", id));
        b.Get("/GARSANORCmsBack/MultiLLangDel.aspx?id=" + id);
        Assert.Contains("alert('删除成功！')", b.Html);
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_MultiLLang where id=@p0", id));
        // The admin delete must remove the flag file too.
        Assert.False(File.Exists(Path.Combine(Site.Root, "web/GARSANORCmsBack", flag)));
    }
}
