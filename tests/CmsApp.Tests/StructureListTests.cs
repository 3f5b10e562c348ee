// The list pages of the site structure that the add, modify and delete pages send the admin back to:
// each lists its rows with the links the flow needs.
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// Each test either seeds a row with Site.Scalar or saves one through an add or modify page, then
/// checks the list page for that row and for the modify and delete links keyed by its id.
/// </summary>
public class StructureListTests
{
    /// <summary>
    /// Png holds the bytes uploaded as b.png wherever a banner needs an image file.
    /// </summary>
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

    /// <summary>
    /// Unique appends the first 6 hex digits of a new Guid, so Unique("L") gives "L" followed by
    /// six hex characters.
    /// </summary>
    static string Unique(string prefix)
    {
        return prefix + Guid.NewGuid().ToString("N").Substring(0, 6);
    }

    /// <summary>
    /// Id converts a scalar result to a string, so the id concatenates into the expected URLs
    /// whatever its numeric type; a null result gives an empty string.
    /// </summary>
    static string Id(string sql, params object[] values)
    {
        return Convert.ToString(Site.Scalar(sql, values));
    }

    [Fact]
    public void AddingABannerLandsOnTheBannerListAndDeletingGoesBackToIt()
    {
        var b = Site.Admin();
        string title = Unique("横幅");
        b.Get("/CmsBack/QH_AddBanner.aspx");
        // Posts the banner fields with the image in the Img file field; the response is the banner
        // list, recognised by its title.
        b.Upload(new Dictionary<string, string> { { "BnrMode", "0" }, { "no_order", "1" }, { "title", title }, { "img_link", "" }, { "BtnSave", "保存" } }, "Img", "b.png", Png);
        // The id is read from the database after the save, because the response does not carry it.
        string id = Id("select id from QH_BannerImg where Title=@p0", title);
        Assert.Contains("<title>横幅管理</title>", b.Html);
        Assert.Contains(title, b.Html);
        Assert.Contains("QH_ModifyBanner.aspx?id=" + id + "'", b.Html);
        Assert.Contains("QH_DelBanner.aspx?id=" + id + "'", b.Html);
        Assert.Contains("QH_AddBanner.aspx", b.Html);

        // The delete must return to the same list, now without the title.
        b.Get("/CmsBack/QH_DelBanner.aspx?id=" + id);
        Assert.Contains("<title>横幅管理</title>", b.Html);
        Assert.DoesNotContain(title, b.Html);
    }

    [Fact]
    public void SavingAMobileBannerLandsOnTheMobileBannerList()
    {
        var b = Site.Admin();
        string title = Unique("手机横幅");
        b.Get("/CmsBack/MobileModifyBanner.aspx?id=1");
        // Modifies the existing row 1 instead of adding one: Img goes out as an empty file field,
        // with the current image path in ImgUrl.
        b.PostBackEmptyFiles(new Dictionary<string, string> { { "title", title }, { "ImgUrl", "../images/mbanner1.jpg" }, { "img_link", "" }, { "no_order", "1" }, { "BtnSave", "保存" } }, "Img");
        Assert.Contains("<title>手机横幅管理</title>", b.Html);
        Assert.Contains(title, b.Html);
        Assert.Contains("MobileModifyBanner.aspx?id=1'", b.Html);
    }

    [Fact]
    public void SavingAQQEntryLandsOnTheQQList()
    {
        var b = Site.Admin();
        string title = Unique("客服");
        b.Get("/CmsBack/QH_QQModify.aspx?id=1");
        // Follows the same pattern, with upload1 as the empty file field on row 1.
        b.PostBackEmptyFiles(new Dictionary<string, string> { { "Type", "1" }, { "title", title }, { "QQNum", "10000" }, { "no_order", "1" }, { "BtnSave", "保存" } }, "upload1");
        Assert.Contains("<title>在线客服管理</title>", b.Html);
        Assert.Contains(title, b.Html);
        Assert.Contains("QH_QQModify.aspx?id=1'", b.Html);
    }

    [Fact]
    public void TheAdvertListShowsAnAdvertAndTheAddLink()
    {
        string title = Unique("广告");
        // The advert is seeded straight into the table; the test checks only that the list shows
        // it and links to the add page.
        Site.Scalar("insert into QH_Advertise([order],title,linkUrl,LinkType) values('900',@p0,'http://example.com/ad','1')", title);
        var b = Site.Admin();
        b.Get("/CmsBack/QH_AdvertiseManage.aspx");
        Assert.Contains(title, b.Html);
        Assert.Contains("href=\"QH_AddAdvertise.aspx\"", b.Html);
    }

    [Fact]
    public void TheFriendLinkListShowsALinkWithItsModifyAndDeleteLinks()
    {
        string name = Unique("友链");
        // The friend link is seeded with LinkType 0 and Order1 1, and its id is read back for the
        // expected links.
        Site.Scalar("insert into QH_FriendLinks(SiteName,SiteUrl,SiteIntro,LogoUrl,LinkType,Order1) values(@p0,'http://f.example.com/','','',0,1)", name);
        string id = Id("select id from QH_FriendLinks where SiteName=@p0", name);
        var b = Site.Admin();
        b.Get("/CmsBack/QH_FriendLinkManage.aspx");
        Assert.Contains(name, b.Html);
        Assert.Contains("Admin_QH_FriendLinkModify.aspx?id=" + id + "'", b.Html);
        Assert.Contains("QH_FriendLinkDel.aspx?id=" + id + "'", b.Html);
        Assert.Contains("href=\"QH_AddFriendLink.aspx\"", b.Html);
    }

    [Fact]
    public void AddingARelatedLinkLandsOnTheRelatedLinkList()
    {
        var b = Site.Admin();
        string text = Unique("相关");
        b.Get("/CmsBack/QH_RelateLinkAdd.aspx");
        b.PostBack(new Dictionary<string, string> { { "TagsName", text }, { "TbLink", "http://example.com/r" }, { "BtnSubmit", "提交" } });
        string id = Id("select id from QH_RelatedLink where Tags=@p0", text);
        // The add response holds both the success alert and the list page.
        Assert.Contains("alert('添加成功！')", b.Html);
        Assert.Contains("<title>相关链接管理</title>", b.Html);
        Assert.Contains(text, b.Html);
        Assert.Contains("QH_RelateLinkModify.aspx?id=" + id + "'", b.Html);
        Assert.Contains("QH_RelateLinkDel.aspx?id=" + id + "'", b.Html);
    }

    [Fact]
    public void TheTagListShowsTheTagsOfItsSectionOnly()
    {
        string tag = Unique("产品标签"), other = Unique("新闻标签");
        // The two tags get different Module values, 3 and 2, so the Mdl=3 list must show only the
        // first.
        Site.Scalar("insert into QH_Tags(TagsName,[Module]) values(@p0,'3')", tag);
        Site.Scalar("insert into QH_Tags(TagsName,[Module]) values(@p0,'2')", other);
        string id = Id("select id from QH_Tags where TagsName=@p0", tag);
        var b = Site.Admin();
        b.Get("/CmsBack/QH_TagsType.aspx?Mdl=3");
        Assert.Contains(tag, b.Html);
        Assert.DoesNotContain(other, b.Html);
        Assert.Contains("QH_TagsModify.aspx?id=" + id + "'", b.Html);
        // The delete link carries Mdl as well, with & written as &amp; in the html.
        Assert.Contains("QH_TagsDel.aspx?id=" + id + "&amp;Mdl=3'", b.Html);
        Assert.Contains("href=\"QH_TagsAdd.aspx?Mdl=3\"", b.Html);
    }

    [Fact]
    public void TheLanguageListShowsAVersionWithItsModifyAndDeleteLinks()
    {
        string mark = Unique("L");
        // The same mark fills Lang, Dir and IDMark, so that one value identifies the row.
        Site.Scalar("insert into QH_MultiLLang(Lang,Dir,IDMark,ImgUrl) values(@p0,@p0,@p0,'')", mark);
        string id = Id("select id from QH_MultiLLang where IDMark=@p0", mark);
        var b = Site.Admin();
        b.Get("/GARSANORCmsBack/MultiLLangManage.aspx");
        Assert.Contains(mark, b.Html);
        Assert.Contains("MultiLLangModify.aspx?id=" + id + "'", b.Html);
        Assert.Contains("MultiLLangDel.aspx?id=" + id + "'", b.Html);
        Assert.Contains("href=\"MultiLLangAdd.aspx\"", b.Html);
    }
}
