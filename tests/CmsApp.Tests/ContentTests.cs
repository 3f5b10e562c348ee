// The admin's content pages: news, products, pictures and downloads (add, list, filter, move, modify, delete), the
// uploads their forms post to a hidden frame (UpForm/UpPdFile, UpForm/UpImg), inline reordering and the watermark previews.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class ContentTests
{
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

    /// <summary>
    /// Returns the first 8 of the 32 hex digits of a new GUID. Tests add it to titles so that
    /// queries by title find only the rows the running test made, not rows left by earlier runs.
    /// </summary>
    static string Tag()
    {
        return Guid.NewGuid().ToString("N").Substring(0, 8);
    }

    /// <summary>
    /// Maps a path as the pages store it, such as "../upload/x.png", to the file under
    /// Site.Root/web by removing every "../" in it. For example, "../UpFile/a.txt" becomes
    /// Root/web/UpFile/a.txt.
    /// </summary>
    static string WebFile(string sitePath)
    {
        return Path.Combine(Site.Root, "web", sitePath.Replace("../", ""));
    }

    /// <summary>
    /// Reads the arguments as alternating names and values. A repeated name keeps its last value.
    /// An odd count throws IndexOutOfRangeException at nameValues[i + 1].
    /// </summary>
    static Dictionary<string, string> Form(params string[] nameValues)
    {
        var d = new Dictionary<string, string>();
        for (int i = 0; i < nameValues.Length; i += 2) d[nameValues[i]] = nameValues[i + 1];
        return d;
    }

    // HdnValue as the form's script joins it: the title, then the given values, with the dates after the author and hits.
    static string Values(string title, params string[] rest)
    {
        // For example, Values("T", "a", "b") gives "T`1`0`a`b". The fixed "1" and "0" always sit
        // second and third, so callers pass only the fields after them.
        return title + "`1`0`" + string.Join("`", rest);
    }

    // The list page's fields that tick the rows of the given ids, and a button.
    static Dictionary<string, string> Tick(Browser b, string button, string value, params object[] ids)
    {
        // The form must be posted from the list page that is loaded in b.Html. For each id, the
        // regex finds the hidden field named "<prefix>SelectedID" whose value is that id, and sets
        // "<prefix>checkbox" to "on". If no row matches, the prefix is empty and the key is just
        // "checkbox". The id is put into the pattern unescaped, which suits numeric ids.
        var d = Form(button, value);
        foreach (object id in ids)
            d[Regex.Match(b.Html, "name=\"([^\"]*)SelectedID\"[^>]*value=\"" + id + "\"").Groups[1].Value + "checkbox"] = "on";
        return d;
    }

    [Fact]
    public void AdminAddsNewsAndModifiesItWithItsStaticPage()
    {
        string t = Tag();
        var b = Site.Admin();
        b.Get("/CmsBack/QH_AddNews.aspx?ColumnID=4&id1=3&id2=4&Mdl=2");
        var news = Form("title", "新闻" + t, "subtitle", "", "BriefIntro", "摘要", "LinkUrl", "", "Tags", "", "hits", "0", "access", "0",
            "Author", "编辑", "addtime", "2026-01-02 10:00:00", "updatetime", "2026-01-02 10:00:00", "no_order", "3", "Passed", "on", "BtnSave", "保存");
        // A file named .exe in upload1 must be refused with an error, and no news row may be
        // written.
        b.Upload(news, "upload1", "a.exe", new byte[] { 1 });
        Assert.Contains("请选择正确的图片", b.Html);
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_News where Title=@p0", "新闻" + t));

        // Posts the same fields again with upload1 left empty, so the news is saved without a
        // picture.
        b.PostBackEmptyFiles(news, "upload1");
        Assert.Contains("添加成功", b.Html);
        // After saving, the page links back to the column navigation page, using the id1/id2
        // values from the add page's query string.
        Assert.Contains("ContentManageNav.aspx?id1=3&id2=4", b.Html);
        long id = (long)Site.Scalar("select id from QH_News where Title=@p0", "新闻" + t);
        // Saving also writes the static page NewsDetails_<id>.html under web, and that page must
        // hold the title.
        Assert.Contains("新闻" + t, File.ReadAllText(WebFile("NewsDetails/NewsDetails_" + id + ".html")));

        b.Get("/CmsBack/ModifyNews.aspx?id=" + id + "&ColumnID=4&id1=3&Mdl=2");
        Assert.Contains("value=\"新闻" + t + "\"", b.Html);
        // Fps_ok=1 is the field whose effect shows up as firstPageShow = true in the check below.
        b.PostBackEmptyFiles(Form("title", "改" + t, "subtitle", "副", "BriefIntro", "摘要", "LinkUrl", "", "Tags", "", "hits", "5", "access", "1", "Author", "编辑",
            "addtime", "2026-01-02 10:00:00", "updatetime", "2026-01-03 10:00:00", "no_order", "3", "Fps_ok", "1", "Passed", "on", "BtnSave", "保存"), "upload1");
        Assert.Contains("修改成功", b.Html);
        Assert.Equal("改" + t, Site.Scalar("select Title from QH_News where id=@p0", id));
        Assert.Equal(true, Site.Scalar("select firstPageShow from QH_News where id=@p0", id));
        // Modifying the news rewrites the same static page with the new title.
        Assert.Contains("改" + t, File.ReadAllText(WebFile("NewsDetails/NewsDetails_" + id + ".html")));
    }

    // Adds a product to column 8 through QH_AddProduct, with its main image uploaded through UpPdFile; returns its id.
    internal static long AddProduct(Browser b, string title, string weixinShow = "0")
    {
        // Type=1 together with HdnTSize asks for a main image plus a thumbnail. The response is a
        // script that fills the parent form's columnimg and Thumbimg fields, and the next line
        // reads both paths from that script.
        b.PostFile("/CmsBack/UpForm/UpPdFile.aspx?Type=1", Form("HdnTSize", "200x150", "columnimg", "", "Thumbimg", ""), "upload1", "p.png", Png);
        string img = Regex.Match(b.Html, "\\$\\('columnimg'\\).value='([^']*)'").Groups[1].Value, thumb = Regex.Match(b.Html, "\\$\\('Thumbimg'\\).value='([^']*)'").Groups[1].Value;
        Assert.True(File.Exists(WebFile(img)) && File.Exists(WebFile(thumb)));
        b.Get("/CmsBack/QH_AddProduct.aspx?ColumnID=8&id1=6&id2=7&id3=8&Mdl=3");
        // The add page must be loaded first, because PostBack posts back to it. Here weixinShow
        // fills one of the positional HdnValue fields, and img and thumb fill two others.
        b.PostBack(Form("HdnValue", Values(title, "管理员", "0", "2026-01-02 10:00:00", "2026-01-02 10:00:00", "0", img, "", thumb, "1", "0", weixinShow, "参数", "1"),
            "Product_id", "P" + title, "SpecialName", "", "Memo1", "", "Tags", "", "Price", "9.5", "LinkUrl", "", "Brand", "",
            "UE1", "", "UE2", "", "UE3", "", "UE4", "", "UE5", "", "Passed", "on", "BtnSave", "保存"));
        Assert.Contains("添加成功", b.Html);
        // The id is found by title, so the caller must pass a title that is unique, such as one
        // built with Tag.
        return (long)Site.Scalar("select id from QH_Product where Title=@p0", title);
    }

    [Fact]
    public void AdminAddsListsFiltersMovesAndDeletesProducts()
    {
        string t = Tag();
        var b = Site.Admin();
        long a = AddProduct(b, "甲" + t), c = AddProduct(b, "乙" + t);
        Assert.True(File.Exists(WebFile("ProductDetails/ProductDetails_" + a + ".html")));

        b.Get("/CmsBack/ContentManageNav.aspx?id1=6&Mdl=3");
        Assert.Contains("产品中心", b.Html);
        // The navigation page for column 6 loads ProductManage into mainFrame.
        Assert.Contains("mainFrame.src=\"ProductManage.aspx?id=6&id1=6", b.Html);
        b.Get("/CmsBack/ProductManage.aspx?id=8&id1=6&id2=7&id3=8&Mdl=3");
        Assert.Contains("甲" + t, b.Html);
        Assert.Contains("乙" + t, b.Html);
        // Searching with TSrch filters the list so that only the matching title is shown.
        b.PostBack(Form("TSrch", "甲" + t, "BSrch", "搜索"));
        Assert.Contains("甲" + t, b.Html);
        Assert.DoesNotContain("乙" + t, b.Html);

        // The list is reloaded without the search filter, because Tick reads the checkbox names
        // from b.Html and product a must appear on the page.
        b.Get("/CmsBack/ProductManage.aspx?id=8&id1=6&id2=7&id3=8&Mdl=3");
        var move = Tick(b, "Bttn2", "移动", a);
        move["DDL1"] = "6";
        b.PostBack(move);
        Assert.Contains("移动成功", b.Html);
        Assert.Equal("6", Site.Scalar("select ColumnID from QH_Product where id=@p0", a));
        // The reply to the move is the list for column 8 again, so the moved product has left it.
        Assert.DoesNotContain("甲" + t, b.Html);

        string img = (string)Site.Scalar("select ImageUrl from QH_Product where id=@p0", c);
        b.PostBack(Tick(b, "Button1", "删除", c));
        Assert.Contains("删除成功", b.Html);
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_Product where id=@p0", c));
        Assert.False(File.Exists(WebFile(img)));
    }

    [Fact]
    public void AdminModifiesProductAndEditsItsDetailTabs()
    {
        string t = Tag();
        var b = Site.Admin();
        // Clears the detail-tab table so that the tab ids 1 and 2 can be added whatever earlier
        // runs left behind.
        Site.Scalar("delete from ProductContentFL");
        b.Get("/GARSANORCmsBack/ProductContentFL.aspx");
        b.PostBack(Form("IDMN", "1", "TOrN", "1", "TNmN", "参数", "BSaveN", "添加"));
        b.PostBack(Form("IDMN", "2", "TOrN", "2", "TNmN", "包装", "BSaveN", "添加"));
        Assert.Contains("value='包装'", b.Html);
        // Adding a second tab with IDMN 2 is refused, because tab ids must differ.
        b.PostBack(Form("IDMN", "2", "TOrN", "3", "TNmN", "重复", "BSaveN", "添加"));
        Assert.Contains("标识不能相同", b.Html);

        long id = AddProduct(b, "丙" + t);
        b.Get("/CmsBack/QH_ModifyProduct.aspx?id=" + id + "&ColumnID=8&id1=6&Mdl=3");
        // The modify page builds one tab link per row of ProductContentFL, so the "包装" tab added
        // above shows up as a2.
        Assert.Contains("javascript:Now(2)\" id=\"a2\">包装", b.Html);
        Assert.Contains("$(\"title\").value='丙" + t + "'", b.Html);
        // Per the checks below, TxtContent1 is stored in content1 and UE2 in content2. The other
        // UE fields are posted empty.
        b.PostBack(Form("HdnValue", Values("丁" + t, "管理员", "3", "2026-01-02 10:00:00", "2026-01-04 10:00:00", "0", "", "", "", "0", "1", "0", "参数", "2"),
            "Product_id", "P" + t, "SpecialName", "", "Memo1", "", "Tags", "", "Price", "12", "LinkUrl", "", "Brand", "",
            "TxtContent1", "参数内容", "UE1", "", "UE2", "包装内容", "UE3", "", "UE4", "", "UE5", "", "Passed", "on", "BtnSave", "保存"));
        Assert.Contains("修改成功", b.Html);
        Assert.Equal("丁" + t, Site.Scalar("select Title from QH_Product where id=@p0", id));
        Assert.Equal("参数内容", Site.Scalar("select content1 from QH_Product where id=@p0", id));
        Assert.Equal("包装内容", Site.Scalar("select content2 from QH_Product where id=@p0", id));
        Assert.Contains("丁" + t, File.ReadAllText(WebFile("ProductDetails/ProductDetails_" + id + ".html")));
        long quoted = AddProduct(b, "O'" + t);
        Assert.Contains("$(\"title\").value='O\\u0027" + t + "'", b.Get("/CmsBack/QH_ModifyProduct.aspx?id=" + quoted + "&ColumnID=8&id1=6&Mdl=3"));
    }

    [Fact]
    public void AdminAddsPictureWithGalleryImagesModifiesAndDeletesIt()
    {
        string t = Tag();
        var b = Site.Admin();
        // The name ends in .txt, so the upload is refused even though the bytes are the same image
        // bytes that are accepted as g.png below.
        b.PostFile("/CmsBack/UpForm/UpImg.aspx?Num=1", Form("ImgUrl1", ""), "File1", "g.bmp.txt", Png);
        Assert.Contains("请上传图片文件", b.Html);
        b.PostFile("/CmsBack/UpForm/UpImg.aspx?Num=1", Form("ImgUrl1", ""), "File1", "g.png", Png);
        // The upload reply is a script that sets the parent's ImgUrl1. The regex takes the stored
        // image path from it.
        string img = Regex.Match(b.Html, "\\$\\('ImgUrl1'\\).value='([^']*)'").Groups[1].Value;
        Assert.True(File.Exists(WebFile(img)));

        b.Get("/CmsBack/QH_AddPicture.aspx?ColumnID=10&id1=10&Mdl=5");
        // HdnImg carries "name`path" for each gallery picture. The check below shows it stored
        // with a dash, so "样图`x" becomes "样图-x".
        b.PostBack(Form("HdnValue", Values("图" + t, "管理员", "0", "2026-01-02 10:00:00", "2026-01-02 10:00:00", "0", img, "", "0", "0", "0", "1"),
            "HdnImg", "样图`" + img, "BriefIntro", "", "Tags", "", "Passed", "on", "BtnSave", "保存"));
        Assert.Contains("添加成功", b.Html);
        long id = (long)Site.Scalar("select id from QH_Img where Title=@p0", "图" + t);
        Assert.Equal("样图-" + img, Site.Scalar("select displayImg from QH_Img where id=@p0", id));

        b.Get("/CmsBack/QH_ModifyPicture.aspx?id=" + id + "&ColumnID=10&id1=10&Mdl=5");
        // The modify page fills ImgUrl1 with the stored image path.
        Assert.Contains("id=\"ImgUrl1\" name=\"ImgUrl1\" type=\"text\" style=\"width: 200px;\" value='" + img + "'", b.Html);
        b.PostBack(Form("HdnValue", Values("改图" + t, "管理员", "0", "2026-01-02 10:00:00", "2026-01-05 10:00:00", "0", img, "", "0", "0", "0", "1"),
            "HdnImg", "新名`" + img, "BriefIntro", "", "Tags", "", "Passed", "on", "BtnSave", "保存"));
        Assert.Contains("修改成功", b.Html);
        Assert.Equal("新名-" + img, Site.Scalar("select displayImg from QH_Img where id=@p0", id));

        b.Get("/CmsBack/PictureManage.aspx?id=10&id1=10&Mdl=5");
        Assert.Contains("改图" + t, b.Html);
        b.PostBack(Tick(b, "Button1", "删除", id));
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_Img where id=@p0", id));
        // Deleting the picture also removes its image file.
        Assert.False(File.Exists(WebFile(img)));
    }

    [Fact]
    public void AdminAddsDownloadWithUploadedFileThatIsFetchedByItsPath()
    {
        string t = Tag();
        var b = Site.Admin();
        // Type=4 is the download upload. A .exe file is refused, and a .txt file is accepted on
        // the next line.
        b.PostFile("/CmsBack/UpForm/UpPdFile.aspx?Type=4", Form("Dload", ""), "DLFile", "d.exe", new byte[] { 1 });
        Assert.Contains("上传文件类型不符合", b.Html);
        b.PostFile("/CmsBack/UpForm/UpPdFile.aspx?Type=4", Form("Dload", ""), "DLFile", "d.txt", System.Text.Encoding.UTF8.GetBytes("文件" + t));
        string file = Regex.Match(b.Html, "\\$\\('Dload'\\).value='([^']*)'").Groups[1].Value;
        // The reply sets both Dload (the stored path) and FSize. They go into HdnValue unchanged.
        string size = Regex.Match(b.Html, "\\$\\('FSize'\\).value='([^']*)'").Groups[1].Value;

        b.Get("/CmsBack/QH_AddDownload.aspx?ColumnID=9&id1=9&Mdl=4");
        b.PostBackEmptyFiles(Form("HdnValue", Values("下载" + t, "管理员", "0", "2026-01-02 10:00:00", "2026-01-02 10:00:00", "0", "0", size, file, "1"),
            "BriefIntro", "", "Tags", "", "BtnSave", "保存"), "upload1");
        Assert.Contains("添加成功", b.Html);
        long id = (long)Site.Scalar("select id from QH_Download where Title=@p0", "下载" + t);
        Assert.Equal(file, Site.Scalar("select DownloadUrl from QH_Download where id=@p0", id));
        // The uploaded file is served at its stored path once "../" becomes "/", and it returns
        // the bytes that were uploaded.
        Assert.Equal("文件" + t, b.Get(file.Replace("../", "/")));

        b.Get("/CmsBack/QH_ModifyDownload.aspx?id=" + id + "&ColumnID=9&id1=9&Mdl=4");
        Assert.Contains("$(\"Dload\").value='" + file + "'", b.Html);
        b.PostBackEmptyFiles(Form("HdnValue", Values("改下载" + t, "管理员", "0", "2026-01-02 10:00:00", "2026-01-06 10:00:00", "0", "1", size, file, "1"),
            "BriefIntro", "", "Tags", "", "BtnSave", "保存"), "upload1");
        Assert.Contains("修改成功", b.Html);
        Assert.Equal("1", Site.Scalar("select DLAccess from QH_Download where id=@p0", id));

        b.Get("/CmsBack/DownloadManage.aspx?id=9&id1=9&Mdl=4");
        Assert.Contains("改下载" + t, b.Html);
        b.PostBack(Tick(b, "Button1", "删除", id));
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_Download where id=@p0", id));
        // Deleting the download also removes its uploaded file.
        Assert.False(File.Exists(WebFile(file)));
    }

    [Fact]
    public void ItemIsReorderedThroughModifyOrderAjax()
    {
        // The row is inserted directly. max(id) on the next line is taken to be that row.
        Site.Scalar("insert into QH_Download(ColumnID,Title,Order1) values('9','排序',1)");
        long id = (long)Site.Scalar("select max(id) from QH_Download");
        Assert.Equal("请先登录。", new Browser().Get("/GARSANORCmsBack/ModifyOrderAjax.ashx?Type=4&id=" + id + "&Order1=5"));
        Assert.Equal(1L, Site.Scalar("select Order1 from QH_Download where id=@p0", id));
        var b = Site.Admin();
        // A logged-in request answers "1" and stores the new order.
        Assert.Equal("1", b.Get("/GARSANORCmsBack/ModifyOrderAjax.ashx?Type=4&id=" + id + "&Order1=7"));
        Assert.Equal(7L, Site.Scalar("select Order1 from QH_Download where id=@p0", id));
        // Type=9 is not one of the handler's types, so it answers with a parameter error.
        Assert.Equal("参数错误。", b.Get("/GARSANORCmsBack/ModifyOrderAjax.ashx?Type=9&id=" + id + "&Order1=7"));
    }

    [Fact]
    public void WatermarkPreviewsShowAnImage()
    {
        // The Browser is never logged in, so the previews are reached without a session.
        var b = new Browser();
        foreach (string page in new[] { "WMarkPicBig", "WMarkPicThumb", "WMarkTextBig", "WMarkTextThumb" })
        {
            b.Get("/CmsBack/" + page + ".aspx");
            // Takes the src of the preview's img tag, whose id starts with "Im".
            string src = Regex.Match(b.Html, "<img id=\"Im\\w+\" src=\"([^\"]+)\"").Groups[1].Value;
            // The src is resolved against the page's own URL, because it may be relative.
            b.Get(new Uri(new Uri(b.Url), src).ToString());
            Assert.Equal(System.Net.HttpStatusCode.OK, b.Status);
        }
    }
}
