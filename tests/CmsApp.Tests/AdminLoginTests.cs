// The admin login at Admin_Login.aspx and the check (Commen1.JudgeLogin) that every admin page makes first.
using Xunit;

public class AdminLoginTests
{
    [Fact]
    public void AdminLogsInAndOpensTheBackOffice()
    {
        var b = Site.Admin();
        Assert.EndsWith("/ZennoNo/MainFrameNew.aspx", b.Url);
        Assert.Contains("src=\"topframe.aspx\"", b.Html);
        b.Get("/ZennoNo/MainFrameNew.aspx");
        Assert.Contains("src=\"topframe.aspx\"", b.Html);
    }

    [Fact]
    public void WrongPasswordIsRefused()
    {
        var b = Site.LoginAdmin(Site.CreateAdmin(), "wrong");
        Assert.EndsWith("/GARSANORCmsBack/Admin_Login.aspx", b.Url);
        Assert.Contains("alert('用户名或密码错误！')", b.Html);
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
}
