<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.MultiLLangManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>语言版本管理</title></head>
<body>
<p><a href="MultiLLangAdd.aspx">添加语言版本</a></p>
<table>
    <tr><th>语言名称</th><th>目录</th><th>标识</th><th></th></tr>
    <asp:Repeater ID="RptLang" runat="server">
        <ItemTemplate>
            <tr><td><%# Eval("Lang") %></td><td><%# Eval("Dir") %></td><td><%# Eval("IDMark") %></td>
                <td><a href='MultiLLangModify.aspx?id=<%# Eval("id") %>'>修改</a>
                    <a href='MultiLLangDel.aspx?id=<%# Eval("id") %>' onclick="return confirm('确认删除?')">删除</a></td></tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
</body>
</html>
