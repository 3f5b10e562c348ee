<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.Member_Message" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Left" Src="MemberLeft.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>我的留言-<%= strTitle %></title></head>
<body>
<uc:Top ID="Top1" runat="server" />
<uc:Left ID="Left1" runat="server" />
<form id="form2" runat="server">
    <p>会员 <%= strUserName %></p>
    <table>
        <tr><th>标题</th><th>时间</th><th>已回复</th></tr>
        <asp:Repeater ID="RepeaterNews" runat="server">
            <ItemTemplate><tr><td><a href="Member_LookMessage.aspx?id=<%# Eval("id") %>"><%# Eval("title") %></a></td><td><%# Eval("AddDate1") %></td><td><%# Eval("Reply1") %></td></tr></ItemTemplate>
        </asp:Repeater>
    </table>
    <p>共 <asp:Label ID="lblRecordCount" runat="server" /> 条 第 <asp:Label ID="lblCurrentPage" runat="server" />/<asp:Label ID="lblPageCount" runat="server" /> 页
        <asp:LinkButton ID="lbnPrevPage" runat="server" CommandName="prev" OnCommand="Page_OnClick" Text="上一页" />
        <asp:LinkButton ID="lbnNextPage" runat="server" CommandName="next" OnCommand="Page_OnClick" Text="下一页" />
        <asp:DropDownList ID="DropDownListPage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownListPage_SelectedIndexChanged" /></p>
</form>
</body>
</html>
