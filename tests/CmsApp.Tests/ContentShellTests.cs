// The content manager's frameset (/CmsBack/ContentManage.aspx) with its column tree, and the pages the first
// commit's code sends the admin to: the column list, a column's news list, the search-template editor, the
// template lists and the custom-field list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test signs in through Site.Admin and walks the pages with Browser. Tests that need data
/// insert their own rows through Site.Scalar, naming them with a prefix plus six hex digits of a
/// Guid so repeated runs do not collide, and read the new id back by that name. The column and
/// custom-field tests remove their rows in finally, while the news test deletes its row through the
/// page under test.
/// </summary>
public class ContentShellTests
{
    [Fact]
    public void TopFrameOpensTheContentManagerWhoseTreeLoadsAColumnsNewsList()
    {
        var b = Site.Admin();
        b.Get("/ZennoNo/topframe.aspx");
        Assert.Contains("href=\"../CmsBack/ContentManage.aspx\" target=\"_top\"", b.Html);
        b.Get("/CmsBack/ContentManage.aspx");
        Assert.Equal(3, Regex.Matches(b.Html, "<frameset").Count);
        Assert.Contains("name=\"menu-frame\" src=\"Left_ContentNew.aspx\"", b.Html);
        // Nav-frame gets a zero-height row, so it is never seen; its page works by setting
        // main-frame's source, as the last check here shows.
        Assert.Matches("<frameset rows=\"0,\\*\">\\s*<frame name=\"Nav-frame\"[^>]*>\\s*<frame name=\"main-frame\" id=\"main-frame\"", b.Html);
        b.Get("/CmsBack/Left_ContentNew.aspx");
        Assert.Contains("href=\"ContentManageNav.aspx?id1=3&id2=4&Mdl=2\" target=\"Nav-frame\"", b.Html);
        Assert.Contains("href=\"ContentManageNav.aspx?id1=6&id2=7&id3=8&Mdl=3\" target=\"Nav-frame\"", b.Html);
        b.Get("/CmsBack/ContentManageNav.aspx?id1=3&id2=4&Mdl=2");
        Assert.Contains("mainFrame.src=\"NewsManage.aspx?id=4&id1=3&id2=4&Mdl=2", b.Html);
    }

    // The column list links each column's page layout (PageSet) and the custom template ColumnEdit made for it (CustomTmplt).
    [Fact]
    public void ColumnListAndTreeShowANewColumnWhoseCustomTemplateIsEdited()
    {
        // With a Guid starting a1b2c3, name is 栏目a1b2c3 and file is News_a1b2c3.aspx: Substring(2)
        // drops the two-character prefix.
        string name = "栏目" + Guid.NewGuid().ToString("N").Substring(0, 6), file = "News_" + name.Substring(2) + ".aspx";
        string path = Path.Combine(Site.Root, "web/template/default", file);
        File.WriteAllText(path, "旧模板");
        // Module '2' is the value the page-layout form must show selected as 新闻 below.
        Site.Scalar("insert into QH_Column(ColumnName,ParentID,depth,Order1,[Module],ListContent,IsShow,TemplateName) values(@p0,'3','1','9','2','0','1',@p1)", name, file);
        string id = Convert.ToString(Site.Scalar("select id from QH_Column where ColumnName=@p0", name));
        try
        {
            var b = Site.Admin();
            b.Get("/CmsBack/column.aspx");
            // The two hrefs after the edit link, page layout then list template, are captured in
            // that order for the next requests.
            var links = Regex.Match(b.Html, name + " <a href=\"ColumnEdit.aspx\\?id=" + id + "\">修改</a> <a href=\"([^\"]+)\">页面设置</a> <a href=\"([^\"]+)\">列表模板</a>");
            Assert.True(links.Success);
            b.Get("/CmsBack/" + links.Groups[1].Value);
            Assert.Matches("id=\"UpMdl\"[^>]*>\\s*<option[^>]*>单页</option>\\s*<option selected=\"selected\"[^>]*>新闻</option>", b.Html);
            b.Get("/CmsBack/" + links.Groups[2].Value);
            Assert.Contains("新闻中心>>" + name, b.Html);
            Assert.Contains(">旧模板</textarea>", b.Html);
            // Posts the editor back with Tmplt replaced and BtnSave's name and value, which must
            // overwrite the file on disk.
            b.PostBack(new Dictionary<string, string> { { "Tmplt", "新模板" }, { "BtnSave", "保存" } });
            Assert.Equal("新模板", File.ReadAllText(path));
            b.Get("/CmsBack/Left_ContentNew.aspx");
            Assert.Contains("href=\"ContentManageNav.aspx?id1=3&id2=" + id + "&Mdl=2\" target=\"Nav-frame\">" + name, b.Html);
        }
        finally
        {
            // Runs even when an assert fails, so the column row and the template file do not
            // outlive the test.
            Site.Scalar("delete from QH_Column where id=@p0", id);
            File.Delete(path);
        }
    }

    [Fact]
    public void NewsListLinksAddAndEditAndDeletesTickedNews()
    {
        string title = "新闻" + Guid.NewGuid().ToString("N").Substring(0, 6);
        Site.Scalar("insert into QH_News(ColumnID,Title,ImageUrl,hits,ModyDate) values('4',@p0,'','0','2026-01-02 10:00:00')", title);
        long id = (long)Site.Scalar("select id from QH_News where Title=@p0", title);
        var b = Site.Admin();
        // The list opened for column 3 must show this news filed under column 4, whose edit link
        // carries ColumnID=4.
        b.Get("/CmsBack/NewsManage.aspx?id=3&id1=3&Mdl=2");
        Assert.Contains("href=\"QH_AddNews.aspx?ColumnID=3&id1=3&id2=&id3=&Mdl=2\"", b.Html);
        string edit = Regex.Match(b.Html, "ModifyNews.aspx\\?id=" + id + "&ColumnID=4&id1=3&id2=&id3=&Mdl=2&\\d+").Value;
        Assert.NotEqual("", edit);
        var tick = new Dictionary<string, string> { { "Button1", "删除" } };
        // The checkbox name is built from the row's SelectedID input: a name such as
        // R$ctl01$SelectedID gives R$ctl01$checkbox.
        tick[Regex.Match(b.Html, "name=\"([^\"]*)SelectedID\"[^>]*value=\"" + id + "\"").Groups[1].Value + "checkbox"] = "on";
        b.Get("/CmsBack/" + edit);
        Assert.Contains("value=\"" + title + "\"", b.Html);

        // PostBack posts to Url with the hidden fields of Html, which now belong to the edit page,
        // so the list is loaded again first.
        b.Get("/CmsBack/NewsManage.aspx?id=3&id1=3&Mdl=2");
        b.PostBack(tick);
        Assert.Contains("alert('删除成功！')", b.Html);
        Assert.DoesNotContain(title, b.Html);
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_News where id=@p0", id));
    }

    [Fact]
    public void TemplateMngOpensTheSearchTemplateEditor()
    {
        var b = Site.Admin();
        b.Get("/CmsBack/ModuleTmplt.aspx?Mdl=0");
        Assert.Contains("href=\"TemplateMng.aspx?Mdl=NS\"", b.Html);
        b.Get("/CmsBack/TemplateMng.aspx?Mdl=NS");
        Assert.Contains("新闻搜索页模板：", b.Html);
        Assert.Contains("Module_NewsSearch.aspx", b.Html);
    }

    [Fact]
    public void TemplateDetailReturnsToTheTemplateLists()
    {
        // These pick the template in use for PC and for mobile; the list must mark the PC one
        // （使用中）.
        string pc = Convert.ToString(Site.Scalar("select id from TemplateInfo where IsUsed=-1 and IsMobile=0"));
        string mobile = Convert.ToString(Site.Scalar("select id from TemplateInfo where IsUsed=-1 and IsMobile=-1"));
        var b = Site.Admin();
        b.Get("/CmsBack/TemplateDetail.aspx?ID=" + pc + "&UsedID=" + pc);
        // The same 返回 button must send a PC template back to TemplateShow and a mobile one to
        // TemplateShowMobile.
        b.PostBack(new Dictionary<string, string> { { "Button1", "返回" } });
        Assert.Contains("/CmsBack/TemplateShow.aspx", b.Url);
        Assert.Contains("href=\"TemplateDetail.aspx?ID=" + pc + "&amp;UsedID=" + pc + "\"", b.Html);
        Assert.Contains("（使用中）", b.Html);
        b.Get("/CmsBack/TemplateDetail.aspx?ID=" + mobile + "&UsedID=" + mobile);
        b.PostBack(new Dictionary<string, string> { { "Button1", "返回" } });
        Assert.Contains("/CmsBack/TemplateShowMobile.aspx", b.Url);
        Assert.Contains("href=\"TemplateDetail.aspx?ID=" + mobile + "&amp;UsedID=" + mobile + "\"", b.Html);
    }

    [Fact]
    public void CustomFieldListLinksAListFieldToItsOptions()
    {
        string name = "字段" + Guid.NewGuid().ToString("N").Substring(0, 6);
        Site.Scalar("insert into QH_Parameter(name,type,columnID,[Module],no_order) values(@p0,'1','-1','3','1')", name);
        string id = Convert.ToString(Site.Scalar("select id from QH_Parameter where name=@p0", name));
        try
        {
            var b = Site.Admin();
            b.Get("/CmsBack/ListEdit.aspx?id=" + id + "&Mdl=3");
            Assert.Contains("href=\"CustomField.aspx?Mdl=3\"", b.Html);
            b.Get("/CmsBack/CustomField.aspx?Mdl=3");
            // The exact newline and eight spaces pin the markup between the field's name and its
            // edit link.
            Assert.Contains(name + "\n        <a href=\"ListEdit.aspx?id=" + id + "&Mdl=3\">", b.Html);
        }
        finally
        {
            Site.Scalar("delete from QH_Parameter where id=@p0", id);
        }
    }
}
