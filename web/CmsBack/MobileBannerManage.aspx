<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.MobileBannerManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>手机横幅管理</title></head>
<body>
<table>
    <tr><th>排序</th><th>标题</th><th>图片</th><th>链接</th><th></th></tr>
    <asp:Repeater ID="RptBanner" runat="server">
        <ItemTemplate>
            <tr><td><%# Eval("no_order") %></td><td><%# Eval("Title") %></td><td><%# Eval("ImgUrl") %></td><td><%# Eval("ImgLink") %></td>
                <td><a href='MobileModifyBanner.aspx?id=<%# Eval("id") %>'>修改</a></td></tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
</body>
</html>
