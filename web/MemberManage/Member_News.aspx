<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.Member_News" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Left" Src="MemberLeft.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员新闻-<%= strTitle %></title></head>
<body>
<uc:Top ID="Top1" runat="server" />
<uc:Left ID="Left1" runat="server" />
<p>会员 <%= strUserName %></p>
<ul>
<asp:Repeater ID="rp_news" runat="server">
    <ItemTemplate><li><a href="Member_NewsDetails.aspx?id=<%# Eval("id") %>"><%# Eval("title") %></a> <%# Eval("AddDate") %></li></ItemTemplate>
</asp:Repeater>
</ul>
</body>
</html>
