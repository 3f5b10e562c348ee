// The member area and shop of /MemberManage/: registration with the captcha, login at Landing.aspx, profile, password,
// members-only news, messages, products, cart, orders, payment through the TenPay gateway stand-in, and the
// visitor's cookie cart with checkout at orders.aspx.
extern alias cms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using ValidateCode = cms::CmsApp20.MemberManage.ValidateCode;

public class MemberAreaTests
{
    const string Pwd = "secret_1";
    const string PayKey = "8934e7d15453e97507ef794cf7b0519d";

    // The captcha as a visitor reads it off the image: each digit is the one whose drawing matches it best.
    static string Captcha(Browser b)
    {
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
        code = code ?? Captcha(b);
        b.PostBack(new Dictionary<string, string> { { "UserName1", name }, { "Password1", Pwd }, { "PwdConfirm1", Pwd },
            { "PreventCodeIn", "" }, { "CheckCode", code }, { "Regist", "注册" } });
        return b;
    }

    static Browser Login(string name, string pwd)
    {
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
        b.Get("/MemberManage/RegistrationAll.aspx");
        b.PostBack(new Dictionary<string, string> { { "Question1", "q" }, { "Answer1", "a" }, { "Sex", "1" }, { "Email1", name + "@example.com" },
            { "Add1", "长江路1号" }, { "Receiver1", "张三丰" }, { "Postcode1", "200000" }, { "Phone1", "021-5555666" },
            { "Mobile1", "13800138000" }, { "CheckCode", Captcha(b) }, { "Regist", "提交" } });
        return Login(name, Pwd);
    }

    static string Product(string title, string price)
    {
        return Site.Scalar("insert into QH_Product(ColumnID,Title,Price) values('8',@p0,@p1); select last_insert_rowid()", title, price).ToString();
    }

    // The member's cart with the product, checked out at order.aspx; gives the order number.
    static string Order(Browser b, string productId)
    {
        b.Get("/MemberManage/Shopping_Cart.aspx?id=" + productId);
        b.Get("/MemberManage/order.aspx");
        b.PostBack(new Dictionary<string, string> { { "UserName1", "张三丰" }, { "Phone1", "021-5555666" }, { "AddOrder", "长江路1号" },
            { "Receiver1", "李四光" }, { "Phone2", "021-7777888" }, { "AddReceiver", "黄河路2号" }, { "Regist", "提交订单" } });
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
        Assert.Equal("1", Site.Scalar("select Sex from MemberUser where UserName=@p0", name));
    }
}
