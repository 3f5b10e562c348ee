<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.CmsMemberManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员管理</title></head>
<body>
<table>
    <tr><th>用户名</th><th>注册时间</th></tr>
    <asp:Repeater ID="RepeaterNews" runat="server">
        <ItemTemplate>
            <tr>
                <td><a href='CmsMemDetail.aspx?ID=<%# Eval("UserID") %>'><%# Server.HtmlEncode(Eval("UserName").ToString()) %></a></td>
                <td><%# Eval("RegDate", "{0:yyyy-MM-dd HH:mm:ss}") %></td>
            </tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
</body>
</html>
