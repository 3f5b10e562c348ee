// The WeChat official account: the message endpoint /WebApp/WeiXin/WeiXin.ashx (as the WeChat server calls it,
// signed with the token of Web.config), the admin pages that set its replies and menu, and the mass messages sent
// through the WeChat API stand-in (stubs/Servers/WeixinApi.cs, which appends each send to run/weixin-mass.log).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Security;
using Xunit;

/// <summary>
/// Replies are checked through Message, which posts to the endpoint with HttpClient rather than a
/// Browser, so those calls carry no admin session.
/// </summary>
public class WeixinTests
{
    const string Endpoint = "/WebApp/WeiXin/WeiXin.ashx";

    static string Signed(string query)
    {
        // The parts must hold the token configured for the endpoint, with a fixed timestamp and
        // nonce so every call carries the same signature.
        string[] parts = { "weixintoken", "1700000000", "4711" };
        // Ordinal sorting puts digits before letters and '1' before '4', so the order is
        // 1700000000, 4711, weixintoken, and the joined string is "17000000004711weixintoken".
        Array.Sort(parts, StringComparer.Ordinal);
        // The SHA-1 of that string comes back as upper-case hex; ToLower gives the lower-case form
        // compared with the signature.
        string sig = FormsAuthentication.HashPasswordForStoringInConfigFile(string.Join("", parts), "sha1").ToLower();
        // query is appended as is, so it must start with &.
        return Endpoint + "?signature=" + sig + "&timestamp=1700000000&nonce=4711" + query;
    }

    // What the WeChat server posts for a follower's message or event; returns the reply the site writes.
    static string Message(string type, string inner)
    {
        // FromUserName is always fan1, which is why replies are expected to be addressed to fan1.
        string xml = "<xml><ToUserName>gh_site</ToUserName><FromUserName>fan1</FromUserName><CreateTime>1700000000</CreateTime>"
            + "<MsgType>" + type + "</MsgType>" + inner + "</xml>";
        using (var client = new HttpClient())
            return client.PostAsync(Browser.Root + Signed(""), new StringContent(xml, Encoding.UTF8, "text/xml")).Result.Content.ReadAsStringAsync().Result;
    }

    static string Text(string word)
    {
        // The word goes into the XML unescaped, so it should contain no markup.
        return Message("text", "<Content>" + word + "</Content>");
    }

    static string Unique(string prefix)
    {
        return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
    }

    // Opens a page of the WeChat menu (Left_WebAppManage) by its link text.
    static void Menu(Browser b, string text)
    {
        b.Get("/GARSANORCmsBack/Left_WebAppManage.aspx");
        // The link text is used as a regex pattern; if no link matches, Groups[1] is "" and the
        // folder itself is requested.
        b.Get("/GARSANORCmsBack/" + Regex.Match(b.Html, "href=\"([^\"]+)\"[^>]*>" + text).Groups[1].Value);
    }

    // Turns WeChat on and saves the account's AppId and AppSecret on 开发者凭据.
    static void Credentials(Browser b, string appId)
    {
        Menu(b, "开发者凭据");
        // WeixinOn turns the account on; the AppId saved here is what appears at the start of a
        // mass-send log line.
        b.PostBack(new Dictionary<string, string> { { "WeixinOn", "on" }, { "AppId", appId }, { "AppSecret", "secret" }, { "BtnSave", "保存" } });
        Assert.Contains("alert('修改成功！')", b.Html);
    }

    [Fact]
    public void EndpointAnswersASignedCheckAndRefusesABadSignature()
    {
        var b = new Browser();
        // A valid signature must get echostr back exactly; a wrong signature must not.
        Assert.Equal("echo123", b.Get(Signed("&echostr=echo123")));
        Assert.DoesNotContain("echo123", b.Get(Endpoint + "?signature=0123abcd&timestamp=1700000000&nonce=4711&echostr=echo123"));
    }

    [Fact]
    public void FollowerGetsTheWelcomeSetByTheAdmin()
    {
        var b = Site.Admin();
        string welcome = Unique("欢迎");
        Menu(b, "自动回复");
        // Follows the 编辑 link for t=1, the welcome reply.
        b.Get("/GARSANORCmsBack/" + Regex.Match(b.Html, "href=\"(WeixinAuto.aspx\\?t=1)\">编辑").Groups[1].Value);
        b.PostBack(new Dictionary<string, string> { { "Tmplt", welcome }, { "BtnSave", "保存" } });
        Assert.Contains("alert('修改成功！')", b.Html);
        // The subscribe event is sent with an empty EventKey and then, at the next check, with no
        // EventKey at all; both must get the welcome.
        string reply = Message("event", "<Event>subscribe</Event><EventKey></EventKey>");
        Assert.Contains("<MsgType><![CDATA[text]]></MsgType><Content><![CDATA[" + welcome, reply);
        Assert.Contains("<ToUserName><![CDATA[fan1]]></ToUserName>", reply);
        Assert.Contains("<Content><![CDATA[" + welcome, Message("event", "<Event>subscribe</Event>"));
    }

    [Fact]
    public void UnknownWordGetsTheDefaultReplyWhileSwitchedOn()
    {
        var b = Site.Admin();
        string dflt = Unique("默认");
        b.Get("/GARSANORCmsBack/WeixinBackAuto.aspx");
        // The default reply is switched on, then its text is set on WeixinAuto.aspx with t=2.
        b.PostBack(new Dictionary<string, string> { { "DefaulteOn", "1" }, { "BtnSaveDfltOn", "保存" } });
        b.Get("/GARSANORCmsBack/WeixinAuto.aspx?t=2");
        b.PostBack(new Dictionary<string, string> { { "Tmplt", dflt }, { "BtnSave", "保存" } });
        // A unique word cannot be a keyword, so it must get the default reply.
        Assert.Contains("[CDATA[" + dflt, Text(Unique("word")));

        b.Get("/GARSANORCmsBack/WeixinBackAuto.aspx");
        b.PostBack(new Dictionary<string, string> { { "DefaulteOn", "0" }, { "BtnSaveDfltOn", "保存" } });
        // With the default switched off, the endpoint must write an empty body.
        Assert.Equal("", Text(Unique("word")));
    }

    [Fact]
    public void AdminAddsEditsSwitchesOffAndDeletesATextKeyword()
    {
        var b = Site.Admin();
        string key = Unique("k"), key2 = Unique("k");
        // K names the new keyword and C=true is passed with it; EffN on makes it active.
        b.Get("/GARSANORCmsBack/WeixinNewKeyTxt.aspx?K=" + key + "&C=true");
        b.PostBack(new Dictionary<string, string> { { "EffN", "on" }, { "Tmplt", "回复一" }, { "BtnSave", "保存" } });
        Assert.Contains("location='WeixinBackAuto.aspx'", b.Html);
        Assert.Contains("<Content><![CDATA[回复一]]></Content>", Text(key));

        // Adding the same key a second time must be refused as a duplicate.
        b.Get("/GARSANORCmsBack/WeixinNewKeyTxt.aspx?K=" + key + "&C=true");
        b.PostBack(new Dictionary<string, string> { { "EffN", "on" }, { "Tmplt", "又一个" }, { "BtnSave", "保存" } });
        Assert.Contains("alert('关键字已重复！')", b.Html);

        b.Get("/GARSANORCmsBack/WeixinModiKeyTxt.aspx?K=" + key);
        // Posting a new Key renames the keyword; the old key must stop replying.
        b.PostBack(new Dictionary<string, string> { { "Key", key2 }, { "EffN", "on" }, { "Tmplt", "回复二" }, { "BtnSave", "保存" } });
        Assert.Contains("<Content><![CDATA[回复二]]></Content>", Text(key2));
        Assert.DoesNotContain("回复", Text(key));

        // WeixinAjaxKeyEff1 with C=false switches the keyword off, after which it must not reply.
        Assert.Contains("已设置为无效", b.Get("/GARSANORCmsBack/WeixinAjaxKeyEff1.aspx?K=" + key2 + "&C=false"));
        Assert.DoesNotContain("回复二", Text(key2));

        // t=1 deletes a text keyword; the rich keyword test uses t=0.
        b.Get("/GARSANORCmsBack/WeixinDelKey.aspx?K=" + key2 + "&t=1");
        Assert.Contains("alert('删除成功！')", b.Html);
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_WeixinAuto where [key]=@p0", key2));
    }

    [Fact]
    public void AdminAddsEditsAndDeletesARichKeyword()
    {
        var b = Site.Admin();
        string key = Unique("tw"), key2 = Unique("tw");
        b.Get("/GARSANORCmsBack/WeixinNewKeyTW.aspx?K=" + key + "&C=true");
        // HdnJson carries the items as a JSON array, the same shape Pick builds.
        string item = "[{\"title\":\"关于我们\",\"Des\":\"公司简介\",\"Pic\":\"http://127.0.0.1/images/WeixinPic.jpg\",\"Url\":\"http://127.0.0.1/m/about/\",\"Eff\":1,\"type\":0,\"id\":1}]";
        b.PostBack(new Dictionary<string, string> { { "EffN", "on" }, { "HdnJson", item }, { "BtnSave", "保存" } });
        Assert.Contains("location='WeixinBackAuto.aspx'", b.Html);
        Assert.Contains("<MsgType><![CDATA[news]]></MsgType><ArticleCount>1</ArticleCount><Articles><item><Title><![CDATA[关于我们]]></Title>", Text(key));

        b.Get("/GARSANORCmsBack/WeixinModiKeyTW.aspx?K=" + key);
        // The rename posts EffN and EffNOld together.
        b.PostBack(new Dictionary<string, string> { { "Key", key2 }, { "EffN", "on" }, { "EffNOld", "on" }, { "BtnSave", "保存" } });
        Assert.Contains("alert('保存成功')", b.Html);
        object id = Site.Scalar("select id from QH_WeixinAuto where [key]=@p0", key2);
        b.Get("/GARSANORCmsBack/WeixinKeyTWEdit.aspx?id=" + id + "&K=" + key2);
        // PicUrl is posted empty and myFile carries three bytes; the test expects the saved PicUrl
        // to point at the uploaded file.
        b.Upload(new Dictionary<string, string> { { "title", "新标题" }, { "PicUrl", "" }, { "EffN", "on" }, { "BtnSave", "保存" } }, "myFile", "p.jpg", new byte[] { 1, 2, 3 });
        string pic = (string)Site.Scalar("select PicUrl from QH_WeixinAuto where id=@p0", id);
        // PicUrl is stored as a full URL, so the part from weixinpic/ on is mapped under web; a
        // URL without weixinpic/ makes Substring throw.
        string file = Path.Combine(Site.Root, "web", pic.Substring(pic.IndexOf("weixinpic/")));
        Assert.True(File.Exists(file));
        // The description is kept from the original item while the title and picture change.
        Assert.Contains("<Title><![CDATA[新标题]]></Title><Description><![CDATA[公司简介]]></Description><PicUrl><![CDATA[" + pic, Text(key2));

        // Deleting the rich keyword must remove its uploaded picture too.
        b.Get("/GARSANORCmsBack/WeixinDelKey.aspx?K=" + key2 + "&t=0");
        Assert.Contains("alert('删除成功！')", b.Html);
        Assert.False(File.Exists(file));
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_WeixinAuto where [key]=@p0", key2));
    }

    [Fact]
    public void AdminBuildsTheMenuAndAClickGetsItsReply()
    {
        var b = Site.Admin();
        string top = Unique("菜单"), item = Unique("产品");
        b.Get("/GARSANORCmsBack/WeixinFuwuMenu.aspx");
        // HdSaveN "0|-1|0" goes with the new-row fields; after the add, the new-row checkbox must
        // render unchecked.
        b.PostBack(new Dictionary<string, string> { { "HdSaveN", "0|-1|0" }, { "CkN", "on" }, { "TOrN", "1" }, { "TNmN", top }, { "BSaveN", "" } });
        Assert.Contains("alert('添加成功！')", b.Html);
        Assert.Contains("value='" + top + "'", b.Html);
        Assert.DoesNotContain("checked", Regex.Match(b.Html, "<input[^>]*id=\"CkN\"[^>]*>").Value);
        // The row number is taken from the TNm name of the input showing the new title, and is
        // then used for Ck, TOr and TNm in the BSaveA post.
        string row = Regex.Match(b.Html, "name=\"TNm(\\d+)\"[^>]*value='" + top + "'").Groups[1].Value, top2 = Unique("菜单");
        b.PostBack(new Dictionary<string, string> { { "Ck" + row, "on" }, { "TOr" + row, "1" }, { "TNm" + row, top2 }, { "BSaveA", "保存选中" } });
        Assert.Contains("alert('修改成功！')", b.Html);
        Assert.Contains("value='" + top2 + "'", b.Html);

        b.Get("/GARSANORCmsBack/WeixinFuwuSet.aspx");
        Assert.Contains("var oJsonMenu=", b.Html);
        // SaveNewMenu with class 1 adds a top-level item of Type 2, a text reply; the reply lists
        // the menu as JSON.
        b.Post("/GARSANORCmsBack/WeixinMenuAjax.aspx?Type=SaveNewMenu", new Dictionary<string, string>
            { { "class", "1" }, { "Order", "2" }, { "Title", item }, { "Type", "2" }, { "Content", "产品介绍" } });
        Assert.Contains("\"title\":\"" + item + "\"", b.Html);
        string clickKey = (string)Site.Scalar("select clickKey from QH_WeixinMenu where title=@p0", item);
        // A CLICK event with the generated clickKey must answer with the item's text.
        Assert.Contains("<Content><![CDATA[产品介绍", Message("event", "<Event>CLICK</Event><EventKey>" + clickKey + "</EventKey>"));
    }

    [Fact]
    public void AdminChangesAndRemovesTheItemsOfARichMenuReply()
    {
        var b = Site.Admin();
        string title = Unique("图文"), menu = Unique("新闻");
        b.Get("/GARSANORCmsBack/WeixinFuwuSet.aspx");
        Assert.Contains("SaveTemp('ModifyTemp&id=' + tid)", b.Html);
        // The page and Weixin.js must call ModifyTemp and DelTemp with an id, the same calls the
        // test makes directly below.
        Assert.Contains("Send('DelTemp&id=' + id, '', ShowTemp)", b.Get("/GARSANORCmsBack/Weixin.js"));
        const string ajax = "/GARSANORCmsBack/WeixinMenuAjax.aspx?Type=";
        // ClearTemp empties the pending items first, so only this test's items make up the reply.
        b.Get(ajax + "ClearTemp");
        var item = new Dictionary<string, string> { { "Order", "1" }, { "Title", "旧标题" }, { "Descrpt", "说明" }, { "PicUrl", "http://127.0.0.1/images/WeixinPic.jpg" }, { "Url", "http://127.0.0.1/m/" } };
        // Each SaveTemp reply is split on '|'; the first field of the first reply and the seventh
        // of the second are taken as ids.
        string id = b.Post(ajax + "SaveTemp", item).Split('|')[0];
        string id2 = b.Post(ajax + "SaveTemp", item).Split('|')[6];
        item["Title"] = title;
        b.Post(ajax + "ModifyTemp&id=" + id, item);
        // After renaming the first item and deleting the second, exactly one item with the new
        // title must remain.
        b.Post(ajax + "DelTemp&id=" + id2, new Dictionary<string, string>());
        // Type 3 with empty Content makes a rich reply from the pending items.
        b.Post(ajax + "SaveNewMenu", new Dictionary<string, string> { { "class", "1" }, { "Order", "3" }, { "Title", menu }, { "Type", "3" }, { "Content", "" } });
        string clickKey = (string)Site.Scalar("select clickKey from QH_WeixinMenu where title=@p0", menu);
        Assert.Contains("<ArticleCount>1</ArticleCount><Articles><item><Title><![CDATA[" + title + "]]>",
            Message("event", "<Event>CLICK</Event><EventKey>" + clickKey + "</EventKey>"));
    }

    [Fact]
    public void AdminSetsASubMenusTextThenRichReplyOnItsEditPage()
    {
        var b = Site.Admin();
        string top = Unique("菜单"), sub = Unique("子项"), text = Unique("回复"), item = Unique("图文");
        Menu(b, "自定义菜单");
        b.PostBack(new Dictionary<string, string> { { "HdSaveN", "0|-1|0" }, { "TOrN", "1" }, { "TNmN", top }, { "BSaveN", "" } });
        // The AddMenu(...) call that follows the new row supplies four numbers: HdSaveN is built
        // as group 2|group 3|group 1, and group 4 becomes TOrN, which adds a sub-menu under that
        // row.
        Match add = Regex.Match(b.Html, "value='" + top + "' />.*?AddMenu\\(\\d+,(\\d+),(\\d+),(\\d+),(\\d+)\\)", RegexOptions.Singleline);
        var g = add.Groups;
        b.PostBack(new Dictionary<string, string> { { "HdSaveN", g[2] + "|" + g[3] + "|" + g[1] }, { "TOrN", g[4].Value }, { "TNmN", sub }, { "BSaveN", "" } });
        // The edit link is written as href = without quotes, so the pattern stops at a space or
        // '>'.
        b.Get("/GARSANORCmsBack/" + Regex.Match(b.Html, "value='" + sub + "' />.*?href =(WeixinMenuEdit[^ >]+) >编辑", RegexOptions.Singleline).Groups[1].Value);
        Assert.Contains(sub, b.Html);
        b.PostBack(new Dictionary<string, string> { { "Type", "2" }, { "Content", text }, { "BtnSave", "保存" } });
        Assert.Contains("alert('保存成功！')", b.Html);
        Assert.Contains("文本回复：" + text, b.Html);
        string clickKey = (string)Site.Scalar("select clickKey from QH_WeixinMenu where title=@p0", sub);
        Assert.Contains("<Content><![CDATA[" + text, Message("event", "<Event>CLICK</Event><EventKey>" + clickKey + "</EventKey>"));

        const string ajax = "/GARSANORCmsBack/WeixinMenuAjax.aspx?Type=";
        // The pending items are rebuilt with one item, then the same sub-menu is saved as Type 3,
        // and the same clickKey must now return that item.
        b.Post(ajax + "ClearTemp", new Dictionary<string, string>());
        b.Post(ajax + "SaveTemp", new Dictionary<string, string> { { "Order", "1" }, { "Title", item }, { "Descrpt", "说明" }, { "PicUrl", "http://127.0.0.1/images/WeixinPic.jpg" }, { "Url", "http://127.0.0.1/m/" } });
        b.Get("/GARSANORCmsBack/WeixinMenuEdit.aspx?id=" + Site.Scalar("select id from QH_WeixinMenu where title=@p0", sub));
        b.PostBack(new Dictionary<string, string> { { "Type", "3" }, { "Content", "" }, { "BtnSave", "保存" } });
        Assert.Contains("<ArticleCount>1</ArticleCount><Articles><item><Title><![CDATA[" + item + "]]>",
            Message("event", "<Event>CLICK</Event><EventKey>" + clickKey + "</EventKey>"));
    }

    [Fact]
    public void MenuReplyPageSavesARenamedRowAndAddsASubMenuUnderIt()
    {
        var b = Site.Admin();
        string menu = Unique("菜单"), renamed = Unique("改名"), sub = Unique("子项");
        const string ajax = "/GARSANORCmsBack/WeixinMenuAjax.aspx?Type=";
        var menuRow = new Dictionary<string, string> { { "class", "1" }, { "Order", "4" }, { "Title", menu }, { "Type", "2" }, { "Content", "文本" } };
        // A new Browser without the admin session calls SaveNewMenu, and no row may be added.
        new Browser().Post(ajax + "SaveNewMenu", menuRow);
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_WeixinMenu where title=@p0", menu));
        b.Post(ajax + "SaveNewMenu", menuRow);
        b.Get("/GARSANORCmsBack/WeixinFuwuSet.aspx");
        // The page must define Save1, Save2 and AddMenu2 in that order.
        Assert.Matches(new Regex("function Save1\\(.*function Save2\\(.*function AddMenu2\\(", RegexOptions.Singleline), b.Html);
        string id = Regex.Match(b.Html, "id=\"Title(\\d+)\" type=\"text\" value=\"" + menu + "\" ").Groups[1].Value;
        Assert.Contains("javascript:AddMenu2('" + id + "',1)", b.Html);

        // SaveMenu must return the row with the new order and title and Mclass 1.
        b.Post(ajax + "SaveMenu&id=" + id, new Dictionary<string, string> { { "Order", "5" }, { "Title", renamed } });
        Assert.Contains("\"id\":\"" + id + "\",\"Order\":\"5\",\"Mclass\":\"1\",\"title\":\"" + renamed + "\"", b.Html);
        // AddMenu2 must add a class '2' row whose ParentID is the renamed item, and the parent's
        // type must then read "0".
        b.Post(ajax + "AddMenu2&id=" + id, new Dictionary<string, string> { { "Order", "1" }, { "Title", sub } });
        Assert.Contains("\"title\":\"" + sub + "\"", b.Html);
        Assert.Equal(id, Site.Scalar("select ParentID from QH_WeixinMenu where title=@p0 and class='2'", sub));
        Assert.Equal("0", Site.Scalar("select type from QH_WeixinMenu where id=@p0", id));
    }

    // A candidate row (of the type 0 column, 1 news, 2 product) of a rich mass message, as Weixin.js's Picked() posts it.
    static string Pick(string html, int type, string title)
    {
        // Matches the candidate row Sel(n,type,id), then its title cell and three ND cells taken
        // as Des, Pic and Url; title is a regex pattern, which is why "[^<]*" picks the first
        // column row.
        var g = Regex.Match(html, "Sel\\(\\d+," + type + ",(\\d+)\\)\" /></td>\\s*<td>(" + title + ")</td>.*?<td class='ND'>(.*?)</td>\\s*<td class='ND'>(.*?)</td>\\s*<td class='ND'>(.*?)</td>").Groups;
        // The captured values go into the JSON unescaped, as the page rendered them.
        return "{\"title\":\"" + g[2] + "\",\"Des\":\"" + g[3] + "\",\"Pic\":\"" + g[4] + "\",\"Url\":\"" + g[5] + "\",\"Eff\":1,\"type\":" + type + ",\"id\":" + g[1] + "}";
    }

    [Fact]
    public void AdminComposesARichMassMessageDropsAnItemAndSendsTheRest()
    {
        var b = Site.Admin();
        string title = Unique("图文群发"), news = Unique("新闻"), product = Unique("产品");
        // The news is saved with Weixin_ok on and a relative image in its content; the sent
        // message must carry that image as an absolute address.
        b.Get("/CmsBack/QH_AddNews.aspx?ColumnID=4&id1=3&id2=4&Mdl=2");
        b.PostBackEmptyFiles(new Dictionary<string, string> { { "title", news }, { "subtitle", "" }, { "BriefIntro", "摘要" }, { "LinkUrl", "" }, { "Tags", "" },
            { "hits", "0" }, { "access", "0" }, { "Author", "编辑" }, { "addtime", "2026-01-02 10:00:00" }, { "updatetime", "2026-01-02 10:00:00" }, { "no_order", "3" },
            { "Passed", "on" }, { "Weixin_ok", "on" }, { "TxtContent", "<p>正文<img src='../UpFile/a.jpg'></p>" }, { "BtnSave", "保存" } }, "upload1");
        ContentTests.AddProduct(b, product, "1");
        // Credentials are saved so that the send at the end has an AppId.
        Credentials(b, Unique("wx"));

        Menu(b, "群发消息");
        b.PostBack(new Dictionary<string, string> { { "keyN", title }, { "SelType", "图文" }, { "BtnSave", "添加" } });
        object id = Site.Scalar("select id from QH_WxMassSend where title=@p0", title);
        b.Get("/GARSANORCmsBack/" + Regex.Match(b.Html, "href='(WxModiMSTW.aspx\\?id=" + id + "&[^']*)'").Groups[1].Value);

        // Before any items are saved, the send button must render disabled.
        Assert.Matches("name=\"BtnMS\"[^>]*disabled", b.Html);
        // One pick each from columns, news and products, in that order.
        string picks = "[" + Pick(b.Html, 0, "[^<]*") + "," + Pick(b.Html, 1, news) + "," + Pick(b.Html, 2, product) + "]";
        b.PostBack(new Dictionary<string, string> { { "Key", title }, { "HdnJson", picks }, { "BtnSave", "保存" } });
        Assert.Contains("alert('保存成功！')", b.Html);
        // Saved items are rendered as {id:...,title:"..."} after decoding, three of them in pick
        // order.
        MatchCollection old = Regex.Matches(WebUtility.HtmlDecode(b.Html), "\\{id:(\\d+),title:\"([^\"]*)\"");
        Assert.Equal(3, old.Count);
        Assert.Equal(news, old[1].Groups[2].Value);
        // The edit link is the ShowOld prefix plus the news item's id, opened at the end of the
        // test.
        string edit = WebUtility.HtmlDecode(Regex.Match(b.Html, "ShowOld\\('([^']*)'\\)").Groups[1].Value) + old[1].Groups[1].Value;

        string rest = "[{\"id\":" + old[1].Groups[1] + ",\"Or\":2},{\"id\":" + old[2].Groups[1] + ",\"Or\":3}]";
        // The news and product items are kept with orders 2 and 3, and the first item is deleted
        // through HdnOldDelId.
        b.PostBack(new Dictionary<string, string> { { "Key", title }, { "HdnJson", "[]" }, { "HdnOldJson", rest }, { "HdnOldDelId", old[0].Groups[1].Value }, { "BtnSave", "保存" } });
        old = Regex.Matches(WebUtility.HtmlDecode(b.Html), "\\{id:(\\d+),title:\"([^\"]*)\",Eff:1,Or:(\\d+)");
        Assert.Equal(2, old.Count);
        Assert.Equal(news, old[0].Groups[2].Value);
        // Two items remain, the news first, and it must show order 1 although 2 was posted.
        Assert.Equal("1", old[0].Groups[3].Value);

        b.PostBack(new Dictionary<string, string> { { "Key", title }, { "BtnMS", "群发" } });
        Assert.Contains("alert('群发成功!')", b.Html);
        string[] log = File.ReadAllLines(Path.Combine(Site.Root, "run/weixin-mass.log"));
        string sent = log[log.Length - 1];
        // The last log line is this send; two thumb_media_id entries mean two articles.
        Assert.Equal(2, Regex.Matches(sent, "thumb_media_id").Count);
        Assert.Contains("\"title\":\"" + product + "\"", sent);
        Assert.Matches("\"title\":\"" + news + "\",\"content_source_url\":\"[^\"]*\",\"content\":\"<p>正文<img src='http://[^']*/UpFile/a.jpg'></p>\"", sent);

        b.Get("/GARSANORCmsBack/" + edit);
        Assert.Contains("value=\"" + news + "\"", b.Html);
    }

    [Fact]
    public void PublishingTheMenuOnAnUnlicensedSiteIsRefused()
    {
        var b = Site.Admin();
        b.Get("/GARSANORCmsBack/WeixinCreateMenu.aspx");
        // The credentials page and the menu page must both refuse to publish the menu, each with
        // its own message.
        b.PostBack(new Dictionary<string, string> { { "AppId", "wxapp" }, { "AppSecret", "secret" }, { "BtnWeixinMenuCreate", "发布菜单" } });
        Assert.Contains("alert('网站未授权，需授权后才能创建菜单。')", b.Html);
        b.Get("/GARSANORCmsBack/WeixinFuwuMenu.aspx");
        b.PostBack(new Dictionary<string, string> { { "BtnWeixinMenuCreate", "发布菜单" } });
        Assert.Contains("alert('网站未授权，需授权后才能创建或删除菜单。')", b.Html);
    }

    [Fact]
    public void AdminComposesEditsSendsAndDeletesAMassMessageWithTheCredentialsHeSaved()
    {
        var b = Site.Admin();
        string title = Unique("群发"), text = Unique("本周新品");
        b.Get("/GARSANORCmsBack/WxMassSend.aspx");
        b.PostBack(new Dictionary<string, string> { { "keyN", title }, { "SelType", "文本" }, { "BtnSave", "添加" } });
        Assert.Contains("alert('添加成功！')", b.Html);
        object id = Site.Scalar("select id from QH_WxMassSend where title=@p0 and type='0'", title);
        Assert.Contains("WxModiMSTxt.aspx?id=" + id + "&title=", b.Html);

        b.Get("/GARSANORCmsBack/WxModiMSTxt.aspx?id=" + id + "&title=" + title + "&state=0");
        b.PostBack(new Dictionary<string, string> { { "Key", title }, { "Tmplt", text }, { "BtnSave", "保存" } });
        Assert.Contains("alert('保存成功！')", b.Html);
        Assert.Equal(text, Site.Scalar("select content from QH_WxMSContent where MID=@p0", id));

        string appId = Unique("wx");
        // A second admin browser saves the credentials while b stays on the message page; the news
        // add page must then show its Weixin span.
        var admin = Site.Admin();
        Credentials(admin, appId);
        admin.Get("/CmsBack/QH_AddNews.aspx?ColumnID=4&id1=3&id2=4&Mdl=2");
        Assert.DoesNotContain("display:none", Regex.Match(admin.Html, "<span id=\"Weixin\"[^>]*>").Value);
        // The send must append a line with the AppId, a tab and the JSON for a text message to all
        // followers.
        b.PostBack(new Dictionary<string, string> { { "Key", title }, { "Tmplt", text }, { "BtnMS", "群发" } });
        Assert.Contains("alert('群发成功!')", b.Html);
        Assert.Contains(appId + "\t{\"filter\":{\"is_to_all\":true},\"text\":{\"content\":\"" + text + "\"},\"msgtype\":\"text\"}",
            File.ReadAllText(Path.Combine(Site.Root, "run/weixin-mass.log")));

        // t=1 deletes a text mass message.
        b.Get("/GARSANORCmsBack/WxMSDel.aspx?id=" + id + "&t=1");
        Assert.Contains("alert('删除成功！')", b.Html);
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_WxMassSend where id=@p0", id));

        b.Get("/GARSANORCmsBack/WxMassSend.aspx");
        b.PostBack(new Dictionary<string, string> { { "keyN", title + "2" }, { "SelType", "文本" }, { "BtnSave", "添加" } });
        id = Site.Scalar("select id from QH_WxMassSend where title=@p0", title + "2");
        // The checkbox is found by a name ending in "checkbox" followed by an input whose value is
        // the message id; posting it as on with ButtondeleteSV deletes that message.
        string box = Regex.Match(b.Html, "name=\"([^\"]*checkbox)\"[^>]*/><input [^>]*value=\"" + id + "\"").Groups[1].Value;
        b.PostBack(new Dictionary<string, string> { { box, "on" }, { "ButtondeleteSV", "删除所选" } });
        Assert.Contains("alert('删除成功！')", b.Html);
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_WxMassSend where id=@p0", id));
    }
}
