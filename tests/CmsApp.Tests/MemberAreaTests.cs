// The member area and shop of /MemberManage/: registration with the captcha, login at Landing.aspx, profile, password,
// members-only news, messages, products, cart, orders, payment through the TenPay and ChinaBank gateway stand-ins, and the
// visitor's cookie cart with checkout at orders.aspx.
extern alias cms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;
using ValidateCode = cms::CmsApp20.MemberManage.ValidateCode;

/// <summary>
/// The tests act as an anonymous visitor, as a member (made by Member: registered, profile
/// completed, logged in), or as a payment gateway posting back. Data is made either through the
/// pages or directly with Site.Scalar. Site settings that a test switches on are switched off again
/// in finally blocks.
/// </summary>
public class MemberAreaTests
{
    /// <summary>
    /// Every member registered here gets this password.
    /// </summary>
    const string Pwd = "secret_1";
    /// <summary>
    /// The merchant key written into PayOnlineSet for both gateways. Paid and ChinabankPaid sign
    /// with it, and a notification signed with any other string must be refused.
    /// </summary>
    const string PayKey = "8934e7d15453e97507ef794cf7b0519d";

    // The captcha as a visitor reads it off the image: each digit is the one whose drawing matches it best.
    static string Captcha(Browser b)
    {
        // The image is fetched by the same browser that later posts the form.
        byte[] image = b.GetBytes("/MemberManage/ValidateCode.aspx");
        string code = "";
        for (int i = 0; i < 4; i++)
            code += Enumerable.Range(0, 10).OrderBy(d => ValidateCode.Image("0000".Remove(i, 1).Insert(i, d.ToString()))
                .Where((x, j) => x != image[j]).Count()).First();
        return code;
    }

    static Browser Register(string name, string code = null)
    {
        var b = new Browser();
        b.Get("/MemberManage/Member_Registration.aspx");
        // The image is read even when a code is given, so the page has issued a code to compare
        // the posted one against.
        string shown = Captcha(b);
        code = code ?? shown;
        // PreventCodeIn is posted empty, which passes only while MemberOption has no anti-spam
        // code set.
        b.PostBack(new Dictionary<string, string> { { "UserName1", name }, { "Password1", Pwd }, { "PwdConfirm1", Pwd },
            { "PreventCodeIn", "" }, { "CheckCode", code }, { "Regist", "注册" } });
        return b;
    }

    static Browser Login(string name, string pwd)
    {
        // A new browser each time, so a failed login is never hidden by an earlier session.
        // Success is shown by ending on Member_News.aspx; failure leaves the browser on
        // Landing.aspx.
        var b = new Browser();
        b.Get("/MemberManage/Landing.aspx");
        b.PostBack(new Dictionary<string, string> { { "UserName1", name }, { "Password1", pwd }, { "BtnLogin", "登录" } });
        return b;
    }

    // A member registered, with his profile completed, logged in.
    static Browser Member(out string name)
    {
        name = "m" + Guid.NewGuid().ToString("N").Substring(0, 10);
        var b = Register(name);
        // The profile form needs its own captcha, which is read again after this GET.
        b.Get("/MemberManage/RegistrationAll.aspx");
        b.PostBack(new Dictionary<string, string> { { "Question1", "q" }, { "Answer1", "a" }, { "Sex", "1" }, { "Email1", name + "@example.com" },
            { "Add1", "长江路1号" }, { "Receiver1", "张三丰" }, { "Postcode1", "200000" }, { "Phone1", "021-5555666" },
            { "Mobile1", "13800138000" }, { "CheckCode", Captcha(b) }, { "Regist", "提交" } });
        // The browser returned is a new one that holds only the login session.
        return Login(name, Pwd);
    }

    static string Product(string title, string price)
    {
        // Uses the new row's id from last_insert_rowid(). The price is passed as text.
        return Site.Scalar("insert into QH_Product(ColumnID,Title,Price) values('8',@p0,@p1); select last_insert_rowid()", title, price).ToString();
    }

    // The member's cart (with the product, if one is given) checked out at order.aspx; gives the order number.
    static string Order(Browser b, string productId)
    {
        // Opening Shopping_Cart.aspx with an id puts that product into the member's cart.
        if (productId != null) b.Get("/MemberManage/Shopping_Cart.aspx?id=" + productId);
        b.Get("/MemberManage/order.aspx");
        b.PostBack(new Dictionary<string, string> { { "UserName1", "张三丰" }, { "Phone1", "021-5555666" }, { "AddOrder", "长江路1号" },
            { "Receiver1", "李四光" }, { "Phone2", "021-7777888" }, { "AddReceiver", "黄河路2号" }, { "Regist", "提交订单" } });
        // The number is taken from the first sub_num= link on the result page, and is "" when
        // there is none.
        return Regex.Match(b.Html, @"sub_num=(\d+)").Groups[1].Value;
    }

    [Fact]
    public void VisitorRegistersCompletesProfileAndLogsIn()
    {
        string name;
        var b = Member(out name);
        Assert.EndsWith("/MemberManage/Member_News.aspx", b.Url);
        Assert.DoesNotContain("请先登陆", b.Html);
        Assert.Equal("张三丰", Site.Scalar("select Receiver from MemberUser where UserName=@p0", name));
        // Sex is stored and read back as the text "1".
        Assert.Equal("1", Site.Scalar("select Sex from MemberUser where UserName=@p0", name));
    }

    [Fact]
    public void WrongCaptchaIsRefusedThoughTheNamePassedItsCheck()
    {
        string name = "w" + Guid.NewGuid().ToString("N").Substring(0, 10);
        var c = new Browser();
        c.Get("/MemberManage/Member_Registration.aspx");
        // CheckName only reports that the name is free; it does not reserve the name, so Register
        // can still fail for it.
        c.PostBack(new Dictionary<string, string> { { "UserName1", name }, { "CheckName", "检测会员名" } });
        Assert.Contains("alert('可以注册')", c.Html);
        // "abcd" is made of letters, while Captcha reads the code as digits, so the code can't
        // match.
        var b = Register(name, "abcd");
        Assert.Contains("alert('验证码不正确！')", b.Html);
        Assert.Equal(0, Convert.ToInt32(Site.Scalar("select count(*) from MemberUser where UserName=@p0", name)));
    }

    [Fact]
    public void MemberEditsProfile()
    {
        string name;
        var b = Member(out name);
        b.Get("/MemberManage/Member_ModifyInfo.aspx");
        Assert.Contains("value=\"张三丰\"", b.Html);
        b.PostBack(new Dictionary<string, string> { { "UserName1", name }, { "Sex", "2" }, { "Email1", "new@example.com" }, { "HomePage1", "http://" },
            { "CompanyName1", "示例公司" }, { "Add1", "珠江路3号" }, { "Receiver1", "王五" }, { "Postcode1", "" }, { "Phone1", "" },
            { "Mobile1", "13900139000" }, { "Fax1", "" }, { "Regist", "修改" } });
        Assert.Contains("修改会员信息成功", b.Html);
        Assert.Equal("珠江路3号", Site.Scalar("select [Add] from MemberUser where UserName=@p0", name));
        Assert.Equal("2", Site.Scalar("select Sex from MemberUser where UserName=@p0", name));
    }

    [Fact]
    public void MemberKeepsHisNameWhenHeEditsHisProfile()
    {
        string name, other = "o" + Guid.NewGuid().ToString("N").Substring(0, 10);
        // A second member with the name the form will try to take.
        Site.Scalar("insert into MemberUser([UserName],[Password]) values(@p0,'x')", other);
        var b = Member(out name);
        b.Get("/MemberManage/Member_ModifyInfo.aspx");
        b.PostBack(new Dictionary<string, string> { { "UserName1", other }, { "Email1", "" }, { "HomePage1", "http://" }, { "CompanyName1", "" },
            { "Add1", "" }, { "Receiver1", "王五" }, { "Postcode1", "" }, { "Phone1", "" }, { "Mobile1", "" }, { "Fax1", "" }, { "Regist", "修改" } });
        Assert.Contains("alert('修改会员信息成功！')", b.Html);
        Assert.Equal("王五", Site.Scalar("select Receiver from MemberUser where UserName=@p0", name));
        // The other member's row is left alone; the name still appears exactly once.
        Assert.Equal(1, Convert.ToInt32(Site.Scalar("select count(*) from MemberUser where UserName=@p0", other)));
    }

    [Fact]
    public void MemberChangesPasswordGivingTheOldOne()
    {
        string name;
        var b = Member(out name);
        b.Get("/MemberManage/Member_ModifyPsw.aspx");
        // The first post gives a wrong old password. The same fields are then posted again with
        // only the old password corrected.
        var fields = new Dictionary<string, string> { { "OldPasswordIn", "wrong_1" }, { "NewPassword", "newpass_2" }, { "NewPwdConfirm", "newpass_2" }, { "Regist", "修改" } };
        b.PostBack(fields);
        Assert.Contains("输入的原密码不对", b.Html);
        fields["OldPasswordIn"] = Pwd;
        b.PostBack(fields);
        Assert.Contains("修改密码成功", b.Html);
        // After the change the old password fails and the login stays on Landing.aspx, while the
        // new one reaches the news page.
        Assert.EndsWith("/MemberManage/Landing.aspx", Login(name, Pwd).Url);
        Assert.EndsWith("/MemberManage/Member_News.aspx", Login(name, "newpass_2").Url);
    }

    [Fact]
    public void MemberReadsMembersOnlyNews()
    {
        string title = "会员新闻" + Guid.NewGuid().ToString("N").Substring(0, 6);
        // Inserted with hits 0, so a single view of the details page must raise it to exactly 1.
        string id = Site.Scalar("insert into Member_News(Title,Content,AddDate,ModyDate,Author,hits) values(@p0,'只给会员看的内容',@p1,@p1,'管理员',0); select last_insert_rowid()",
            title, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).ToString();
        // An anonymous visitor gets a script that sends them to Landing.aspx, not the list.
        Assert.Contains("location='Landing.aspx'", new Browser().Get("/MemberManage/Member_News.aspx"));
        string name;
        var b = Member(out name);
        b.Get("/MemberManage/Member_News.aspx");
        Assert.Contains("Member_NewsDetails.aspx?id=" + id + "\">" + title, b.Html);
        b.Get("/MemberManage/Member_NewsDetails.aspx?id=" + id);
        Assert.Contains("只给会员看的内容", b.Html);
        Assert.Equal(1, Convert.ToInt32(Site.Scalar("select hits from Member_News where id=@p0", id)));
    }

    [Fact]
    public void MemberSendsMessageAndReadsTheReply()
    {
        string name;
        var b = Member(out name);
        b.Get("/MemberManage/Member_OnlineMessage.aspx");
        b.PostBack(new Dictionary<string, string> { { "title", "发货时间" }, { "Content", "什么时候发货？" }, { "CheckCode", Captcha(b) }, { "Button1", "提交留言" } });
        Assert.Contains("留言成功", b.Html);
        string id = Site.Scalar("select id from QH_MessageMember where Name=@p0", name).ToString();
        // The reply is written directly. The list then shows 是 in its replied column, and the look
        // page shows the reply text.
        Site.Scalar("update QH_MessageMember set Reply='明天发货' where id=@p0", id);
        b.Get("/MemberManage/Member_Message.aspx");
        Assert.Contains("Member_LookMessage.aspx?id=" + id + "\">发货时间", b.Html);
        Assert.Contains("<td>是</td>", b.Html);
        b.Get("/MemberManage/Member_LookMessage.aspx?id=" + id);
        Assert.Contains("明天发货", b.Html);
    }

    [Fact]
    public void MemberBuysTwoProductsAndSeesTheOrder()
    {
        string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
        string p1 = Product("茶杯" + tag, "12.50"), p2 = Product("茶壶" + tag, "30");
        string name;
        var b = Member(out name);
        b.Get("/MemberManage/Member_BuyProduct.aspx");
        // Posting DDL1 as __EVENTTARGET fires its change postback with value 6. The empty search
        // that follows lists the products, p2 among them.
        b.PostBack(new Dictionary<string, string> { { "__EVENTTARGET", "DDL1" }, { "DDL1", "6" } });
        b.PostBack(new Dictionary<string, string> { { "DDL1", "6" }, { "SearchText", "" }, { "BtnSearchText", "查找" } });
        Assert.Contains("Shopping_Cart.aspx?id=" + p2, b.Html);
        // Searching by p1's unique title must show p1 and leave out p2.
        b.PostBack(new Dictionary<string, string> { { "SearchText", "茶杯" + tag }, { "BtnSearchText", "查找" } });
        Assert.Contains("Shopping_Cart.aspx?id=" + p1, b.Html);
        Assert.DoesNotContain("Shopping_Cart.aspx?id=" + p2, b.Html);
        b.Get("/MemberManage/Shopping_Cart.aspx?id=" + p1);
        b.Get("/MemberManage/Shopping_Cart.aspx?id=" + p2);
        // The edit link of the first grid line, whose target ends in "modify". The matching save
        // target is the same string with "update".
        string edit = Regex.Match(b.Html, @"__doPostBack\(&#39;(GgGrid[^&]*modify)&#39;").Groups[1].Value;
        b.PostBack(new Dictionary<string, string> { { "__EVENTTARGET", edit } });
        // The count box of the line being edited still shows 1.
        string count = Regex.Match(b.Html, "type=\"text\" value=\"1\" name=\"(GgGrid[^\"]*)\"").Groups[1].Value;
        b.PostBack(new Dictionary<string, string> { { "__EVENTTARGET", edit.Replace("modify", "update") }, { count, "3" } });
        Assert.Equal(3, Convert.ToInt32(Site.Scalar("select basket_count from ShopCart_basket where UserName=@p0 and prdt_id=@p1", name, p1)));
        b.PostBack(new Dictionary<string, string> { { "settlement", "结算" } });
        Assert.EndsWith("/MemberManage/order.aspx", b.Url);
        string number = Order(b, null);
        // The total is 3×12.50 + 1×30 = 67.5, read back as the text "67.5".
        Assert.Equal("67.5", Site.Scalar("select sub_TotleCash from OrderSheet where sub_number=@p0 and sub_name=@p1", number, name).ToString());
        b.Get("/MemberManage/Member_OrderSheetAll.aspx");
        Assert.Contains("Member_OrderDetails.aspx?sub_num=" + number, b.Html);
        b.Get("/MemberManage/Member_OrderDetails.aspx?sub_num=" + number);
        Assert.Contains("茶壶" + tag, b.Html);
        Assert.Contains("李四光", b.Html);
    }

    [Fact]
    public void MemberDropsARowAtCheckoutAndTheOrderStandsWhileTheCloudIsDown()
    {
        string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
        string name;
        var b = Member(out name);
        b.Get("/MemberManage/Shopping_Cart.aspx?id=" + Product("碗" + tag, "8"));
        b.Get("/MemberManage/Shopping_Cart.aspx?id=" + Product("碟" + tag, "3"));
        b.Get("/MemberManage/order.aspx");
        // Singleline lets .*? run across lines to the end of the 碟 row. The first postback link in
        // that row removes the line from the order.
        string row = Regex.Match(b.Html, "碟" + tag + "</td>.*?</tr>", RegexOptions.Singleline).Value;
        b.PostBack(new Dictionary<string, string> { { "__EVENTTARGET", Regex.Match(row, @"__doPostBack\(&#39;([^&]+)&#39;").Groups[1].Value } });
        Assert.DoesNotContain("碟" + tag, b.Html);
        Assert.Contains("碗" + tag, b.Html);
        // Keeps the old URL so the finally block can put it back.
        object url = Site.Scalar("select DDTransUrl from QH_SiteInfo");
        // Switches cloud ordering on and points it at a local port that the test expects to be
        // unreachable.
        Site.Scalar("update QH_SiteInfo set DDTransOn=1,DDTransKey='0123456789abcdef0123456789abcdef',DDTransID='1234',DDTransUrl='http://127.0.0.1:9' where id=1");
        try
        {
            string number = Order(b, null);
            Assert.Contains("提交定单成功", b.Html);
            // Only the 碗 line is left, so the total is 8.
            Assert.Equal("8", Site.Scalar("select sub_TotleCash from OrderSheet where sub_number=@p0 and sub_name=@p1", number, name).ToString());
            // After success the cart is empty, so a second submit is refused, and the member still
            // has exactly one order.
            b.PostBack(new Dictionary<string, string> { { "Regist", "提交订单" } });
            Assert.Contains("你没有选择任何商品！", b.Html);
            Assert.Equal(1L, Site.Scalar("select count(*) from OrderSheet where sub_name=@p0", name));
        }
        finally
        {
            Site.Scalar("update QH_SiteInfo set DDTransOn=0,DDTransUrl=@p0 where id=1", url);
        }
    }

    [Fact]
    public void VisitorsFirstProductIsInTheCart()
    {
        string title = "茶叶" + Guid.NewGuid().ToString("N").Substring(0, 6);
        var b = new Browser();
        b.Get("/MemberManage/ShoppingCart.aspx?id=" + Product(title, "20"));
        Assert.Contains(title, b.Html);
        // The first product a visitor adds shows up at once with count 1; the trailing space is
        // part of the expected text.
        Assert.Contains("商品数量：1 ", b.Html);
    }

    static string NewOrder(string name, string number, string date)
    {
        // A bare order row in state 0 with no lines, under a number the caller chooses.
        Site.Scalar("insert into OrderSheet(sub_name,sub_date,sub_number,sub_State) values(@p0,@p1,@p2,0)", name, date, number);
        return number;
    }

    [Fact]
    public void OrderShowsYuanAndAChineseDate()
    {
        string name;
        var b = Member(out name);
        string number = NewOrder(name, name + "x", "2026-12-18 13:05:06");
        Site.Scalar("insert into ShopCart_basket(prdt_id,UserName,basket_count,basket_check,prdt_name,prdt_price,sub_number) values(1,@p0,1,1,'茶叶',25,@p1)", name, number);
        b.Get("/MemberManage/Member_OrderDetails.aspx?sub_num=" + number);
        // The stored date, written with dashes, is shown with slashes.
        Assert.Contains("下单时间：2026/12/18 13:05:06", b.Html);
        // Accepts either form of the yuan sign, with two decimals: 1×25 shows as 25.00.
        Assert.Matches("合计：[¥￥]25\\.00", b.Html);
    }

    [Fact]
    public void MemberDeletesAnOrderThenSelectsAllAndDeletesTheRest()
    {
        string name;
        var b = Member(out name);
        foreach (string n in new[] { "a", "b", "c" }) NewOrder(name, name + n, "2026-01-01 08:00:00");
        b.Get("/MemberManage/Member_OrderDetails.aspx?sub_num=" + name + "a");
        b.PostBack(new Dictionary<string, string> { { "ButtonDel", "删除订单" } });
        Assert.Equal(0, Convert.ToInt32(Site.Scalar("select count(*) from OrderSheet where sub_number=@p0", name + "a")));
        b.Get("/MemberManage/Member_OrderSheetAll.aspx");
        // Posting Checkboxslctall as the target checks every row box. The test then collects the
        // names of the boxes the page rendered checked.
        b.PostBack(new Dictionary<string, string> { { "__EVENTTARGET", "Checkboxslctall" }, { "Checkboxslctall", "on" } });
        var f = new Dictionary<string, string> { { "Checkboxslctall", "on" }, { "Buttondelete", "删除所选" } };
        foreach (Match m in Regex.Matches(b.Html, "name=\"([^\"]*chkdeletornot)\" checked=\"checked\"")) f[m.Groups[1].Value] = "on";
        // 4 = the boxes of the two orders left, plus Checkboxslctall and Buttondelete.
        Assert.Equal(4, f.Count);
        b.PostBack(f);
        Assert.Equal(0, Convert.ToInt32(Site.Scalar("select count(*) from OrderSheet where sub_name=@p0", name)));
    }

    [Fact]
    public void MemberPagesThroughHisOrders()
    {
        string name;
        var b = Member(out name);
        // Eleven orders, numbered 10 to 20, each on its own day.
        for (int i = 10; i <= 20; i++) NewOrder(name, name + i, "2026-01-" + i + " 08:00:00");
        b.Get("/MemberManage/Member_OrderSheetAll.aspx");
        Assert.Contains("第 1/2 页", b.Html);
        // The list spans 2 pages and the oldest order is not on page 1. So it is sorted newest
        // first, with more than 5 and fewer than 11 orders per page.
        Assert.DoesNotContain("sub_num=" + name + "10", b.Html);
        b.PostBack(new Dictionary<string, string> { { "__EVENTTARGET", "LBtnNext" } });
        Assert.Contains("sub_num=" + name + "10", b.Html);
    }

    // TenPay and ChinaBank on, with the merchant's ids and key, as the admin sets them in Admin_OnlineCashSet; a member's order.
    static string PayableOrder(out Browser b)
    {
        // Removes every earlier gateway row, so the pages read only the one inserted below. The
        // key fills both gateways' secret columns, and the return URL points at the site root.
        Site.Scalar("delete from PayOnlineSet");
        Site.Scalar("insert into PayOnlineSet(pay_tenpay,pay_tenpayp,pay_url_tenpay,pay_tenpayo,pay_chinabankaccount,pay_chinabankpw,pay_chinabankon,OnlineOpen) "
            + "values('1900000109',@p0,@p1,1,'20000400',@p0,1,1)",
            PayKey, Browser.Root + "/payReturnUrl.aspx");
        string name;
        b = Member(out name);
        // Price 88, which the first gateway sees as 8800 in its smallest unit.
        return Order(b, Product("茶盘" + Guid.NewGuid().ToString("N").Substring(0, 6), "88"));
    }

    // MD5 of the UTF-8 text in upper-case hex, as the gateways sign.
    static string Md5(string text)
    {
        // BitConverter gives "D4-1D-…"; removing the dashes leaves "D41D…".
        return BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
    }

    // The gateway's notification of a paid order, signed as the gateway signs it: MD5 of the sorted parameters and the key.
    static Dictionary<string, string> Paid(string number, string key)
    {
        // Ordinal order puts the fields in this sequence: notify_id, out_trade_no, total_fee,
        // trade_mode, trade_state, transaction_id. That is the order they are joined in for
        // signing.
        var p = new SortedDictionary<string, string>(StringComparer.Ordinal) { { "notify_id", "n1" }, { "out_trade_no", number },
            { "transaction_id", "1900000109" + number }, { "total_fee", "8800" }, { "trade_state", "0" }, { "trade_mode", "1" } };
        // For example "notify_id=n1&out_trade_no=…&transaction_id=…&key=…". The sign itself is
        // added afterwards, so it is not part of the signed text.
        string signed = string.Join("&", p.Select(x => x.Key + "=" + x.Value)) + "&key=" + key;
        p["sign"] = Md5(signed);
        return new Dictionary<string, string>(p);
    }

    [Fact]
    public void PaymentGoesToTheGatewaySignedAndStaysUnpaid()
    {
        Browser b;
        string number = PayableOrder(out b);
        b.Get("/MemberManage/Member_OrderDetails.aspx?sub_num=" + number);
        b.PostBack(new Dictionary<string, string> { { "BtnTenPay", "财付通支付" } });
        // The button sends the browser on to the gateway page. That page reports the order, the
        // amount, a correct signature and an unpaid state, and the order stays at state 0.
        Assert.StartsWith("http://127.0.0.1:8092/gateway/pay.htm?", b.Url);
        Assert.Contains("订单 " + number + "，金额 8800 分，签名正确，未支付", b.Html);
        Assert.Equal(0, Convert.ToInt32(Site.Scalar("select sub_State from OrderSheet where sub_number=@p0", number)));
    }

    [Fact]
    public void SignedPaidNotificationMarksTheOrderPaidAndABadlySignedOneDoesNot()
    {
        Browser b;
        string number = PayableOrder(out b);
        // Posted from an unrelated browser, like a gateway would. The wrong key leaves the state
        // at 0.
        new Browser().Post("/payReturnUrl.aspx", Paid(number, "not-the-key"));
        Assert.Equal(0, Convert.ToInt32(Site.Scalar("select sub_State from OrderSheet where sub_number=@p0", number)));
        var gateway = new Browser();
        gateway.Post("/payReturnUrl.aspx", Paid(number, PayKey));
        Assert.Contains("即时到帐付款成功", gateway.Html);
        // State 2 counts as paid, and the member's list filtered by State=2 shows the order.
        Assert.Equal(2, Convert.ToInt32(Site.Scalar("select sub_State from OrderSheet where sub_number=@p0", number)));
        b.Get("/MemberManage/Member_OrderSheetAll.aspx?State=2");
        Assert.Contains("Member_OrderDetails.aspx?sub_num=" + number, b.Html);
    }

    // ChinaBank's return of a paid order (status 20), signed as the gateway signs it: MD5 of oid, status, amount, currency and key.
    static Dictionary<string, string> ChinabankPaid(string number, string key)
    {
        // The oid is the order number plus "-ab12". The amount is 88 in yuan, unlike the 8800 used
        // by the other gateway. The signed text joins the fields with no separators.
        string oid = number + "-ab12";
        return new Dictionary<string, string> { { "v_oid", oid }, { "v_pstatus", "20" }, { "v_amount", "88" }, { "v_moneytype", "CNY" },
            { "v_md5str", Md5(oid + "20" + "88" + "CNY" + key) } };
    }

    [Fact]
    public void ChinabankPaymentGoesToTheGatewayAndReturnsUnpaid()
    {
        Browser b;
        string number = PayableOrder(out b);
        b.Get("/MemberManage/Member_OrderDetails.aspx?sub_num=" + number);
        // Submits the form named chinabank. The gateway then sends the browser back to
        // chinabank_Receive.aspx with a v_oid that starts with the order number.
        b.Submit("chinabank");
        Assert.StartsWith(Browser.Root + "/MemberManage/chinabank_Receive.aspx?v_oid=" + number + "-", b.Url);
        Assert.Contains("订单 " + number + " 未付款", b.Html);
        Assert.Equal(0, Convert.ToInt32(Site.Scalar("select sub_State from OrderSheet where sub_number=@p0", number)));
    }

    [Fact]
    public void BadlySignedChinabankReturnIsRefused()
    {
        Browser b;
        string number = PayableOrder(out b);
        b.Post("/MemberManage/chinabank_Receive.aspx", ChinabankPaid(number, "not-the-key"));
        Assert.Contains("认证签名失败", b.Html);
        Assert.Equal(0, Convert.ToInt32(Site.Scalar("select sub_State from OrderSheet where sub_number=@p0", number)));
    }

    [Fact]
    public void SignedPaidChinabankReturnMarksTheOrderPaid()
    {
        Browser b;
        string number = PayableOrder(out b);
        b.Post("/MemberManage/chinabank_Receive.aspx", ChinabankPaid(number, PayKey));
        Assert.Contains("订单 " + number + " 付款成功", b.Html);
        Assert.Equal(2, Convert.ToInt32(Site.Scalar("select sub_State from OrderSheet where sub_number=@p0", number)));
        b.Get("/MemberManage/Member_OrderDetails.aspx?sub_num=" + number);
        Assert.Contains("状态：已付款", b.Html);
        // Once the order is paid, the pay row is rendered hidden.
        Assert.Contains("<tr id=\"pay\" style=\"display:none;\">", b.Html);
    }

    [Fact]
    public void VisitorFillsACartAndChecksOutWithoutAccount()
    {
        string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
        string p1 = Product("花瓶" + tag, "20"), p2 = Product("花盆" + tag, "5");
        // Switches cloud ordering on with a key and id, and leaves the URL as it is.
        Site.Scalar("update QH_SiteInfo set DDTransOn=1,DDTransKey='0123456789abcdef0123456789abcdef',DDTransID='1234' where id=1");
        try
        {
            var b = new Browser();
            b.Get("/MemberManage/ShoppingCart.aspx?id=" + p1);
            b.Get("/MemberManage/ShoppingCart.aspx?id=" + p2);
            // p2 is added twice, so its count is 2 and the total is 20 + 2×5 = 30.
            b.Get("/MemberManage/ShoppingCart.aspx?id=" + p2);
            Assert.Contains("花瓶" + tag, b.Html);
            b.PostBack(new Dictionary<string, string> { { "settlement", "结算" } });
            Assert.EndsWith("/MemberManage/orders.aspx", b.Url);
            // The receiver address holds an apostrophe, which must reach the JSON sent for the
            // cloud order unchanged.
            b.PostBack(new Dictionary<string, string> { { "UserName1", "赵六先生" }, { "Mobile1", "13700137000" }, { "AddOrder", "淮河路4号" },
                { "Receiver1", "赵六先生" }, { "Phone2", "" }, { "AddReceiver", "St John's Rd 4" }, { "Regist", "提交订单" } });
            Assert.Contains("提交定单成功", b.Html);
            // The visitor has no account name to search by, so the order number is found through
            // the basket row of p2.
            string number = Site.Scalar("select sub_number from ShopCart_basket where prdt_id=@p0", p2).ToString();
            Assert.Equal("30", Site.Scalar("select sub_TotleCash from OrderSheet where sub_number=@p0", number).ToString());
            Assert.Equal(2, Convert.ToInt32(Site.Scalar("select basket_count from ShopCart_basket where prdt_id=@p0", p2)));
            Assert.Contains("云订货已收到订单" + number, b.Html);
            // The last log line is some text up to its first space, then the JSON that was sent.
            // Its Add field must equal the posted AddReceiver.
            string sent = File.ReadLines(Path.Combine(Site.Root, "run/uporder.log")).Last();
            Assert.Equal("St John's Rd 4", (string)JObject.Parse(sent.Substring(sent.IndexOf(' ') + 1))["Add"]);
            // The cart is empty after checkout, so a second submit is refused.
            b.PostBack(new Dictionary<string, string> { { "Regist", "提交订单" } });
            Assert.Contains("你没有选择任何商品！", b.Html);
        }
        finally
        {
            // Switches cloud ordering off again.
            Site.Scalar("update QH_SiteInfo set DDTransOn=0 where id=1");
        }
    }
}
