<%@ Page Language="C#" Inherits="QH_RelateLinkManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>相关链接管理</title></head>
<body>
<p><a href="QH_RelateLinkAdd.aspx">添加相关链接</a></p>
<table>
    <tr><th>链接文字</th><th>链接地址</th><th></th></tr>
    <asp:Repeater ID="RptLink" runat="server">
        <ItemTemplate>
            <tr><td><%# Eval("Tags") %></td><td><%# Eval("Link") %></td>
                <td><a href='QH_RelateLinkModify.aspx?id=<%# Eval("id") %>'>修改</a>
                    <a href='QH_RelateLinkDel.aspx?id=<%# Eval("id") %>' onclick="return confirm('确认删除?')">删除</a></td></tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
</body>
</html>
