<%@ Page Language="C#" Inherits="QH_TagsType" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>标签管理</title></head>
<body>
<p><a href="QH_TagsAdd.aspx?Mdl=<%= strMdl %>">添加</a></p>
<table>
    <tr><th>名称</th><th></th></tr>
    <asp:Repeater ID="RptTags" runat="server">
        <ItemTemplate>
            <tr><td><%# Eval("TagsName") %></td>
                <td><a href='QH_TagsModify.aspx?id=<%# Eval("id") %>'>修改</a>
                    <a href='QH_TagsDel.aspx?id=<%# Eval("id") %>&amp;Mdl=<%= strMdl %>' onclick="return confirm('确认删除?')">删除</a></td></tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
</body>
</html>
