<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.QH_AdvertiseManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>广告管理</title></head>
<body>
<p><a href="QH_AddAdvertise.aspx">添加广告</a></p>
<table>
    <tr><th>序号</th><th>标题</th><th>链接地址</th></tr>
    <asp:Repeater ID="RptAd" runat="server">
        <ItemTemplate>
            <tr><td><%# Eval("order") %></td><td><%# Eval("title") %></td><td><%# Eval("linkUrl") %></td></tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
</body>
</html>
