<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.CmsMemberMessage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员留言</title></head>
<body>
<p><a href="CmsMemberMessageSet.aspx">会员留言设置</a></p>
<table>
    <tr><th>标题</th><th>会员</th><th>时间</th><th>回复</th><th></th></tr>
    <asp:Repeater ID="RepeaterNews" runat="server">
        <ItemTemplate>
            <tr>
                <td><a href='CmsLookMessageMember.aspx?id=<%# Eval("id") %>'><%# Server.HtmlEncode(Eval("title").ToString()) %></a></td>
                <td><%# Server.HtmlEncode(Eval("Name").ToString()) %></td>
                <td><%# Eval("AddDate", "{0:yyyy-MM-dd HH:mm:ss}") %></td>
                <td><%# Eval("Reply").ToString() == "" ? "未回复" : "已回复" %></td>
                <td><a href='CmsDelMessageMember.aspx?id=<%# Eval("id") %>' onclick="return confirm('确认删除?')">删除</a></td>
            </tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
</body>
</html>
