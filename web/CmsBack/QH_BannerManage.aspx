<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.QH_BannerManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>横幅管理</title></head>
<body>
<p><a href="QH_AddBanner.aspx">添加横幅</a></p>
<table>
    <tr><th>排序</th><th>标题</th><th>文件</th><th></th></tr>
    <asp:Repeater ID="RptBanner" runat="server">
        <ItemTemplate>
            <tr><td><%# Eval("no_order") %></td><td><%# Eval("Title") %></td><td><%# Eval("ImgUrl") %><%# Eval("flashUrl") %></td>
                <td><a href='QH_ModifyBanner.aspx?id=<%# Eval("id") %>'>修改</a>
                    <a href='QH_DelBanner.aspx?id=<%# Eval("id") %>' onclick="return confirm('确认删除?')">删除</a></td></tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
</body>
</html>
