<%@ Page Language="C#" Inherits="QH_FriendLinkManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>友情链接管理</title></head>
<body>
<p><a href="QH_AddFriendLink.aspx">添加友情链接</a></p>
<table>
    <tr><th>排序</th><th>网站名称</th><th>网站地址</th><th></th></tr>
    <asp:Repeater ID="RptLink" runat="server">
        <ItemTemplate>
            <tr><td><%# Eval("Order1") %></td><td><%# Eval("SiteName") %></td><td><%# Eval("SiteUrl") %></td>
                <td><a href='Admin_QH_FriendLinkModify.aspx?id=<%# Eval("id") %>'>修改</a>
                    <a href='QH_FriendLinkDel.aspx?id=<%# Eval("id") %>' onclick="return confirm('确认删除?')">删除</a></td></tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
</body>
</html>
