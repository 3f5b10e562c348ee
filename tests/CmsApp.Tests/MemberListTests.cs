// The pages the code sends the admin and the member back to: the lists of member messages, members-only news and
// orders in /GARSANORCmsBack/.
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// Each test creates its own rows with Uid-suffixed values, so rows left by earlier tests in the
/// shared database cannot satisfy or break the assertions.
/// </summary>
public class MemberListTests
{
    const string Dir = "/GARSANORCmsBack/";

    /// <summary>
    /// Uid takes the first 8 hex digits of a new Guid and is used for titles and order numbers that
    /// no other row carries.
    /// </summary>
    static string Uid()
    {
        return Guid.NewGuid().ToString("N").Substring(0, 8);
    }

    static string Now()
    {
        // Now returns local time as text in the form written into the AddDate and sub_date
        // columns.
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>
    /// F builds form fields from alternating name and value arguments, so F("a","1","b","2") gives
    /// a=1 and b=2; a repeated name keeps its last value.
    /// </summary>
    static Dictionary<string, string> F(params string[] kv)
    {
        var d = new Dictionary<string, string>();
        for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
        return d;
    }

    /// <summary>
    /// The insert and last_insert_rowid() run in one command, so the returned object is the id of
    /// the row just added, and it concatenates straight into the id query strings.
    /// </summary>
    static object NewMessage(string title)
    {
        return Site.Scalar("insert into QH_MessageMember(Name,title,Info,ip,AddDate) values('m1',@p0,'何时发货？','127.0.0.1',@p1); select last_insert_rowid()", title, Now());
    }

    /// <summary>
    /// Returns the order number rather than an id, because the order pages address orders by
    /// sub_num.
    /// </summary>
    static string NewOrder()
    {
        string num = Uid();
        Site.Scalar("insert into OrderSheet(sub_name,sub_date,sub_number,sub_State,sub_TotleCash) values('m1',@p0,@p1,0,35)", Now(), num);
        return num;
    }

    [Fact]
    public void DeletingAMemberMessageReturnsToTheListOfMessages()
    {
        string title = "留言" + Uid();
        // The test needs two messages: the deleted one must vanish from the list, while the kept
        // one must still show its look and delete links.
        object kept = NewMessage(title), gone = NewMessage("删" + Uid());
        var b = Site.Admin();
        b.Get(Dir + "CmsDelMessageMember.aspx?id=" + gone);
        Assert.EndsWith(Dir + "CmsMemberMessage.aspx", b.Url);
        Assert.Contains("CmsLookMessageMember.aspx?id=" + kept + "'>" + title + "</a>", b.Html);
        Assert.Contains("CmsDelMessageMember.aspx?id=" + kept + "'", b.Html);
        Assert.DoesNotContain("CmsDelMessageMember.aspx?id=" + gone + "'", b.Html);
    }

    [Fact]
    public void AnAddedMembersOnlyNewsItemIsListedWithItsLinks()
    {
        string title = "会员通知" + Uid();
        var b = Site.Admin();
        b.Get(Dir + "CmsMember_AddNews.aspx");
        b.PostBack(F("title", title, "hits", "0", "Author", "管理员", "addtime", Now(), "updatetime", Now(), "TxtContent", "内容", "BtnSave", "保存"));
        // The save answers with a script that sends the browser to the news list, so the test
        // requests that list itself next.
        Assert.Contains("location ='CmsMemberNews.aspx?'", b.Html);
        b.Get(Dir + "CmsMemberNews.aspx?");
        // The id is read from the database, since the save response does not carry it.
        object id = Site.Scalar("select id from Member_News where Title=@p0", title);
        Assert.Contains("CmsMember_ModifyNews.aspx?id=" + id + "'>" + title + "</a>", b.Html);
        Assert.Contains("CmsMember_DelNews.aspx?id=" + id + "'", b.Html);
    }

    [Fact]
    public void DeletingAnOrderReturnsToTheListOfOrders()
    {
        string kept = NewOrder(), gone = NewOrder();
        var b = Site.Admin();
        // Opening the details page first gives PostBack the form that ButtonDel is posted on.
        b.Get(Dir + "CmsOrderDetailsNew.aspx?sub_num=" + gone);
        b.PostBack(F("ButtonDel", "删除订单"));
        Assert.EndsWith(Dir + "CmsOrderManage.aspx", b.Url);
        Assert.Contains("CmsOrderDetailsNew.aspx?sub_num=" + kept + "'", b.Html);
        Assert.Contains("CmsOrderDetails.aspx?sub_num=" + kept + "'", b.Html);
        // gone is a unique 8-character number, so any occurrence of it in the list html would mean
        // the order is still listed.
        Assert.DoesNotContain(gone, b.Html);
    }
}
