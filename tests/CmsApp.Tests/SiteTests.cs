// The started site: nginx hands .aspx requests to ASP.NET under fastcgi-mono-server4.
using Xunit;

public class SiteTests
{
    [Fact]
    public void AspxRequestIsAnsweredByAspNet()
    {
        var b = new Browser();
        b.Get("/no-such-page.aspx");
        Assert.Equal(System.Net.HttpStatusCode.NotFound, b.Status);
        Assert.Contains("Powered by <a href=\"http://mono-project.com/\">Mono</a>", b.Html);
    }
}
