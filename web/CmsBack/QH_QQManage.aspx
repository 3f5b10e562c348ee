<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.QH_QQManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>在线客服管理</title></head>
<body>
<table>
    <tr><th>排序</th><th>标题</th><th>号码</th><th></th></tr>
    <asp:Repeater ID="RptQQ" runat="server">
        <ItemTemplate>
            <tr><td><%# Eval("no_order") %></td><td><%# Eval("Title") %></td><td><%# Eval("QQNum") %></td>
                <td><a href='QH_QQModify.aspx?id=<%# Eval("id") %>'>修改</a></td></tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
</body>
</html>
