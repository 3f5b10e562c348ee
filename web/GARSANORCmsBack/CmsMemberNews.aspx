<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.CmsMemberNews" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员新闻</title></head>
<body>
<p><a href="CmsMember_AddNews.aspx">添加会员新闻</a></p>
<table>
    <tr><th>标题</th><th>作者</th><th>时间</th><th>点击</th><th></th></tr>
    <asp:Repeater ID="RepeaterNews" runat="server">
        <ItemTemplate>
            <tr>
                <td><a href='CmsMember_ModifyNews.aspx?id=<%# Eval("id") %>'><%# Server.HtmlEncode(Eval("Title").ToString()) %></a></td>
                <td><%# Server.HtmlEncode(Eval("Author").ToString()) %></td>
                <td><%# Eval("AddDate", "{0:yyyy-MM-dd HH:mm:ss}") %></td>
                <td><%# Eval("hits") %></td>
                <td><a href='CmsMember_ModifyNews.aspx?id=<%# Eval("id") %>'>修改</a> <a href='CmsMember_DelNews.aspx?id=<%# Eval("id") %>' onclick="return confirm('确认删除?')">删除</a></td>
            </tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
</body>
</html>
