// The admin side of members and orders in /GARSANORCmsBack/: members, registration rules and member options,
// member messages and their settings, members-only news, and orders. Members, messages and orders are inserted
// the way the member pages insert them (Member_Registration, Member_OnlineMessage, order/orders).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web.Security;
using Xunit;

/// <summary>
/// Each test drives the admin pages with the browser from Site.Admin() and checks both the page it
/// gets back and the rows read with Site.Scalar. Several tests write a shared settings row directly
/// at the end to undo what they posted.
/// </summary>
public class MemberAdminTests
{
    /// <summary>
    /// Every admin URL below is built by putting this folder in front of the page name.
    /// </summary>
    const string Dir = "/GARSANORCmsBack/";

    static string NewName()
    {
        return "m" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
    }

    static string Now()
    {
        // Text timestamp with a sortable layout, used for date columns and form fields; the
        // add-news test checks the page's own addtime box against this same pattern.
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    static object NewMember(string name)
    {
        // The password is stored as the MD5 hash of "pass123" made by FormsAuthentication, which
        // is the same form the reset-password test expects to find in the column.
        Site.Scalar("insert into MemberUser([UserName],[Password],RegDate,LoginIP) values(@p0,@p1,@p2,'127.0.0.1')",
            name, FormsAuthentication.HashPasswordForStoringInConfigFile("pass123", "MD5"), Now());
        // The profile fields are set by a second statement keyed on the name. Email gets the name
        // itself, and CompanyName is what the detail page must show back as an input value.
        Site.Scalar("update MemberUser set Phone='010-1111',Email=@p0,CompanyName='甲公司' where UserName=@p0", name);
        // Gives the generated key, which the tests then put into ID= query strings.
        return Site.Scalar("select UserID from MemberUser where UserName=@p0", name);
    }

    static object NewMessage(string title)
    {
        // The poster's Name is a fresh address that matches no member. The id is found again by
        // title, so callers must pass a title no other row has.
        Site.Scalar("insert into QH_MessageMember(Name,title,Info,ip,AddDate) values(@p0,@p1,'何时发货？','127.0.0.1',@p2)", NewName(), title, Now());
        return Site.Scalar("select id from QH_MessageMember where title=@p0", title);
    }

    // An order of two lines, as order.aspx and orders.aspx write OrderSheet and ShopCart_basket.
    static string NewOrder()
    {
        // A 12-hex-digit order number and a fresh buyer name. The name also fills sub_frommail and
        // sub_tomail.
        string num = Guid.NewGuid().ToString("N").Substring(0, 12), name = NewName();
        // sub_State starts at 0, and sub_TotleCash is 35, which matches the two lines below: 2×10
        // + 1×15.
        Site.Scalar("insert into OrderSheet(sub_name,sub_date,sub_number,sub_State,sub_from,sub_frommail,sub_fromtel,sub_frommobile,sub_fromadds,sub_frompost,"
            + "sub_to,sub_tomail,sub_totel,sub_tomobile,sub_toadds,sub_topost,sub_TotleCash,RndCode) values(@p0,@p1,@p2,0,'张三',@p0,'010-1111','13800000000','北京路1号','100000',"
            + "'李四',@p0,'010-2222','13900000000','上海路2号','200000',35,'ab12')", name, Now(), num);
        // Both lines are tied to the order only by sub_number. basket_date uses the default
        // DateTime.Now.ToString() format, not the format from Now().
        Site.Scalar("insert into ShopCart_basket(prdt_id,UserName,basket_count,basket_date,basket_check,prdt_name,prdt_price,sub_number) values(1,@p0,2,@p1,1,'茶杯',10,@p2)",
            name, DateTime.Now.ToString(), num);
        Site.Scalar("insert into ShopCart_basket(prdt_id,UserName,basket_count,basket_date,basket_check,prdt_name,prdt_price,sub_number) values(2,@p0,1,@p1,1,'茶壶',15,@p2)",
            name, DateTime.Now.ToString(), num);
        return num;
    }

    static Dictionary<string, string> F(params string[] kv)
    {
        var d = new Dictionary<string, string>();
        // Reads alternating name/value pairs: F("a","1","b","2") gives {a=1, b=2}. With an odd
        // count, kv[i + 1] goes past the end and throws. A repeated name keeps its last value.
        for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
        return d;
    }

    // The postback target of a grid link with the given text.
    static string Link(string html, string text)
    {
        // Accepts the postback target in either plain quotes or HTML-encoded &#39; quotes. The
        // text is put into the pattern as it is, so it must hold no regex metacharacters. When
        // nothing matches, the result is "", because a failed match has empty groups.
        return Regex.Match(html, "__doPostBack\\((?:'|&#39;)([^'&]+)(?:'|&#39;)[^>]*>" + text + "</a>").Groups[1].Value;
    }

    [Fact]
    public void AdminFindsAMemberInTheListThenViewsEditsAndLocksHim()
    {
        string name = NewName();
        object id = NewMember(name);
        var b = Site.Admin();
        b.Get(Dir + "CmsMemberManage.aspx");
        // The member list shows the name as a link to the detail page, carrying the numeric ID.
        Assert.Contains("<a href='CmsMemDetail.aspx?ID=" + id + "'>" + name + "</a>", b.Html);
        b.Get(Dir + "CmsMemDetail.aspx?ID=" + id);
        Assert.Contains(name, b.Html);
        Assert.Contains("value=\"甲公司\"", b.Html);
        // "on" is what a checked LockUser box posts. Fields that are not named keep the values the
        // page already rendered.
        b.PostBack(F("Phone", "021-9999", "Mobile", "13700000000", "LockUser", "on", "BtnSave", "保存"));
        Assert.Contains("alert('修改成功！')", b.Html);
        Assert.Equal("021-9999", Site.Scalar("select Phone from MemberUser where UserID=@p0", id));
        Assert.Equal(true, Site.Scalar("select LockUser from MemberUser where UserID=@p0", id));
        // After saving, the page renders again with the stored mobile number.
        Assert.Contains("value=\"13700000000\"", b.Html);
    }

    [Fact]
    public void AdminResetsAMembersPassword()
    {
        object id = NewMember(NewName());
        var b = Site.Admin();
        b.Get(Dir + "CmsMemDetail.aspx?ID=" + id);
        b.PostBack(F("BtnNewPW", "生成新密码"));
        // Reads exactly six non-'<' characters from the NewPassword element. If the page shows
        // another length, the match fails and pwd is "", which the next assert rejects.
        string pwd = Regex.Match(b.Html, "id=\"NewPassword\">([^<]{6})<").Groups[1].Value;
        Assert.NotEqual("", pwd);
        // Ties what is shown to what is stored: the column must hold the MD5 hash of the password
        // the page displayed.
        Assert.Equal(FormsAuthentication.HashPasswordForStoringInConfigFile(pwd, "MD5"), Site.Scalar("select [Password] from MemberUser where UserID=@p0", id));
    }

    [Fact]
    public void AdminChangesTheRequiredRegistrationFields()
    {
        var b = Site.Admin();
        b.Get(Dir + "CmsRegistOption.aspx");
        // Boxes left out of the post arrive unchecked. So Mobile becomes required here, and
        // PwdConfirm becomes optional.
        b.PostBack(F("CheckboxUserName", "on", "CheckboxPassword", "on", "CheckboxEmail", "on", "CheckboxMobile", "on", "BtnSave", "保存"));
        Assert.Contains("alert('数据设置成功')", b.Html);
        Assert.Equal(true, Site.Scalar("select Mobile from MemberEmptySet where UserID=1"));
        Assert.Equal(false, Site.Scalar("select PwdConfirm from MemberEmptySet where UserID=1"));
        // A required field shows a * inside its label span, while an optional one leaves the span
        // empty.
        Assert.Contains("id=\"LabelEmail\">*<", b.Html);
        Assert.Contains("id=\"LabelPwdConfirm\"></span>", b.Html);
        // Puts back the three columns this test changed.
        Site.Scalar("update MemberEmptySet set PwdConfirm=1,Email=0,Mobile=0 where UserID=1");
    }

    [Fact]
    public void AdminClosesAndOpensRegistrationAndTheRegistrationPageFollows()
    {
        var b = Site.Admin();
        b.Get(Dir + "CmsMemberOption.aspx");
        // RegistOpen "0" closes registration. A new Browser, with no admin login, then loads the
        // public page and must see the closed message.
        b.PostBack(F("RegistOpen", "0", "BuyOpen", "1", "OrderOpen", "0", "rfTime", "0", "PreventCode", "", "BanRegist", "", "BtnSave", "保存"));
        Assert.Contains("alert('修改成功！')", b.Html);
        Assert.Contains("注册功能已被关闭", new Browser().Get("/MemberManage/Member_Registration.aspx"));
        b.Get(Dir + "CmsMemberOption.aspx");
        // Opens registration again, this time with an anti-spam code and a banned name. The public
        // page must then show the code.
        b.PostBack(F("RegistOpen", "1", "BuyOpen", "1", "OrderOpen", "0", "rfTime", "0", "PreventCode", "Q7X2", "BanRegist", "admin", "BtnSave", "保存"));
        string reg = new Browser().Get("/MemberManage/Member_Registration.aspx");
        Assert.Equal("admin", Site.Scalar("select BanRegist from MemberOption"));
        // Clears the saved code and banned names before the remaining asserts, so the row is reset
        // even if one of them fails.
        Site.Scalar("update MemberOption set PreventCode='',BanRegist=''");
        Assert.DoesNotContain("注册功能已被关闭", reg);
        Assert.Contains(">Q7X2<", reg);
    }

    [Fact]
    public void AdminReadsAndRepliesToAMemberMessage()
    {
        string title = "留言" + Guid.NewGuid().ToString("N").Substring(0, 6);
        object id = NewMessage(title);
        var b = Site.Admin();
        b.Get(Dir + "CmsLookMessageMember.aspx?id=" + id);
        Assert.Contains(title, b.Html);
        Assert.Contains("何时发货？", b.Html);
        // The reply is saved through the look page's own form, which the test loaded just above.
        b.PostBack(F("TAReply", "明天发货。", "BtnSave", "回复"));
        Assert.Contains("alert('修改成功！')", b.Html);
        Assert.Equal("明天发货。", Site.Scalar("select Reply from QH_MessageMember where id=@p0", id));
    }

    [Fact]
    public void AdminDeletesAMemberMessage()
    {
        object id = NewMessage("删" + Guid.NewGuid().ToString("N").Substring(0, 6));
        var b = Site.Admin();
        // Only requesting the delete page with the id removes the row; no postback is needed. The
        // count comes back as a long, so the test compares it with 0L.
        b.Get(Dir + "CmsDelMessageMember.aspx?id=" + id);
        Assert.Equal(0L, Site.Scalar("select count(*) from QH_MessageMember where id=@p0", id));
    }

    [Fact]
    public void AdminChangesTheMemberMessageSettings()
    {
        var b = Site.Admin();
        b.Get(Dir + "CmsMemberMessageSet.aspx");
        // RepChar is a list of words separated by "|", and it is stored exactly as posted.
        b.PostBack(F("MOpen", "1", "RemindOpen", "1", "rfTime", "0", "RepChar", "坏|骗", "BtnSave", "保存"));
        Assert.Contains("alert('修改成功！')", b.Html);
        Assert.Equal("坏|骗", Site.Scalar("select RepChar from QH_MsgSetMember"));
        Assert.Equal(true, Site.Scalar("select RemindOpen from QH_MsgSetMember"));
        // Turns the reminder off again and empties the word list.
        Site.Scalar("update QH_MsgSetMember set RemindOpen=0,RepChar=''");
    }

    [Fact]
    public void AdminAddsAMembersOnlyNewsItem()
    {
        string title = "会员通知" + Guid.NewGuid().ToString("N").Substring(0, 6);
        var b = Site.Admin();
        b.Get(Dir + "CmsMember_AddNews.aspx");
        // The add page fills addtime in advance with a yyyy-MM-dd HH:mm:ss timestamp.
        Assert.Matches("id=\"addtime\"[^>]*value=\"\\d{4}-\\d\\d-\\d\\d \\d\\d:\\d\\d:\\d\\d\"", b.Html);
        // The content is posted HTML-encoded, the way an editor box sends it. The page stores it
        // decoded, so "<p>内容</p>" ends up in Content.
        b.PostBack(F("title", title, "hits", "3", "Author", "管理员", "addtime", Now(), "updatetime", Now(), "TxtContent", "&lt;p&gt;内容&lt;/p&gt;", "BtnSave", "保存"));
        Assert.Contains("alert('添加成功！')", b.Html);
        Assert.Equal("<p>内容</p>", Site.Scalar("select Content from Member_News where Title=@p0", title));
    }

    [Fact]
    public void AdminModifiesAMembersOnlyNewsItem()
    {
        string title = "旧标题" + Guid.NewGuid().ToString("N").Substring(0, 6);
        Site.Scalar("insert into Member_News(Title,Content,AddDate,ModyDate,Author,hits) values(@p0,'旧内容',@p1,@p1,'管理员',0)", title, Now());
        object id = Site.Scalar("select id from Member_News where Title=@p0", title);
        var b = Site.Admin();
        b.Get(Dir + "CmsMember_ModifyNews.aspx?id=" + id);
        Assert.Contains("value=\"" + title + "\"", b.Html);
        // The title changes with this post, so the row is looked up afterwards by the new title.
        b.PostBack(F("title", "新" + title, "Author", "管理员", "hits", "5", "addtime", Now(), "updatetime", Now(), "TxtContent", "新内容", "BtnSave", "保存"));
        Assert.Contains("alert('修改成功！')", b.Html);
        Assert.Equal("新内容", Site.Scalar("select Content from Member_News where Title=@p0", "新" + title));
    }

    [Fact]
    public void AdminDeletesAMembersOnlyNewsItem()
    {
        string title = "删除" + Guid.NewGuid().ToString("N").Substring(0, 6);
        Site.Scalar("insert into Member_News(Title,Content,AddDate,ModyDate,Author,hits) values(@p0,'内容',@p1,@p1,'管理员',0)", title, Now());
        object id = Site.Scalar("select id from Member_News where Title=@p0", title);
        Site.Admin().Get(Dir + "CmsMember_DelNews.aspx?id=" + id);
        Assert.Equal(0L, Site.Scalar("select count(*) from Member_News where id=@p0", id));
    }

    [Fact]
    public void AdminChangesAnOrderLineItsStateAndRepliesThenDeletesIt()
    {
        string num = NewOrder();
        var b = Site.Admin();
        b.Get(Dir + "CmsOrderDetails.aspx?sub_num=" + num);
        Assert.Contains("茶壶", b.Html);
        Assert.Contains("上海路2号", b.Html);
        // Clicking the grid's 修改 link puts the first line into edit mode. The inputs named GgGrid…
        // that appear are that line's price box, then its count box.
        b.PostBack(F("__EVENTTARGET", Link(b.Html, "修改")));
        var boxes = Regex.Matches(b.Html, "<input[^>]*name=\"(GgGrid[^\"]+)\"");
        // Posts the edited price and count with the target of the 更新 link, which saves the line.
        b.PostBack(F(boxes[0].Groups[1].Value, "8.5", boxes[1].Groups[1].Value, "4", "__EVENTTARGET", Link(b.Html, "更新")));
        Assert.Equal(4L, Site.Scalar("select basket_count from ShopCart_basket where sub_number=@p0 and prdt_name='茶杯'", num));
        Assert.Equal(8.5m, Site.Scalar("select prdt_price from ShopCart_basket where sub_number=@p0 and prdt_name='茶杯'", num));
        // The new order total is 4×8.5 + 1×15 = 49.00.
        Assert.Contains("49.00", b.Html);
        b.PostBack(F("SubState", "3", "Button1", "修改状态"));
        Assert.Contains("alert('修改成功。')", b.Html);
        Assert.Equal(3L, Site.Scalar("select sub_State from OrderSheet where sub_number=@p0", num));
        // State 3 is shown on the page as 已发货.
        Assert.Contains("已发货", b.Html);
        b.PostBack(F("Reply", "已寄出。", "Button2", "保存回复"));
        Assert.Equal("已寄出。", Site.Scalar("select Reply from OrderSheet where sub_number=@p0", num));
        b.PostBack(F("ButtonDel", "删除订单"));
        // Deleting the order also removes its basket lines, found by the same sub_number.
        Assert.Equal(0L, Site.Scalar("select count(*) from OrderSheet where sub_number=@p0", num));
        Assert.Equal(0L, Site.Scalar("select count(*) from ShopCart_basket where sub_number=@p0", num));
    }

    [Fact]
    public void OrderLineWithAPriceThatIsNoNumberIsRefused()
    {
        string num = NewOrder();
        var b = Site.Admin();
        b.Get(Dir + "CmsOrderDetails.aspx?sub_num=" + num);
        b.PostBack(F("__EVENTTARGET", Link(b.Html, "修改")));
        var boxes = Regex.Matches(b.Html, "<input[^>]*name=\"(GgGrid[^\"]+)\"");
        b.PostBack(F(boxes[0].Groups[1].Value, "十元", boxes[1].Groups[1].Value, "4", "__EVENTTARGET", Link(b.Html, "更新")));
        Assert.Contains("单价必须为数字！", b.Html);
        // A price that is not a number rejects the whole line: the count stays at 2, even though 4
        // was posted.
        Assert.Equal(2L, Site.Scalar("select basket_count from ShopCart_basket where sub_number=@p0 and prdt_name='茶杯'", num));
    }

    [Fact]
    public void AdminHandlesAnOrderOnTheNewOrderPage()
    {
        string num = NewOrder();
        var b = Site.Admin();
        b.Get(Dir + "CmsOrderDetailsNew.aspx?sub_num=" + num);
        Assert.Contains("13900000000", b.Html);
        // The hidden field HdnPInfo carries the order's product details, including the line names.
        Assert.Contains("茶杯", Regex.Match(b.Html, "id=\"HdnPInfo\"[^>]*value=\"([^\"]*)\"").Groups[1].Value);
        // The count is the sum of the two line counts: 2 + 1 = 3.
        Assert.Contains("商品数量：3", b.Html);
        b.PostBack(F("SubState", "2", "Button1", "修改状态"));
        Assert.Equal(2L, Site.Scalar("select sub_State from OrderSheet where sub_number=@p0", num));
        b.PostBack(F("Reply", "已收款。", "Button2", "保存回复"));
        Assert.Equal("已收款。", Site.Scalar("select Reply from OrderSheet where sub_number=@p0", num));
        b.PostBack(F("ButtonDel", "删除订单"));
        Assert.Equal(0L, Site.Scalar("select count(*) from OrderSheet where sub_number=@p0", num));
    }
}
