<%@ Page Language="C#" Inherits="CmsApp.CmsBack.NewsManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>新闻管理</title></head>
<body>
<form id="form1" runat="server">
    <a href="QH_AddNews.aspx?ColumnID=<%= strClmnID %><%= strBackUrl %>">添加新闻</a>
    <table>
        <tr><th></th><th>标题</th><th>点击</th><th>修改日期</th><th></th></tr>
        <asp:Repeater ID="RepeaterNews" runat="server"><ItemTemplate>
        <tr>
            <td><input type="checkbox" id="checkbox" runat="server" /><input type="hidden" id="SelectedID" runat="server" value='<%# Eval("id") %>' /></td>
            <td><%# Eval("Title") %></td><td><%# Eval("hits") %></td><td><%# Eval("ModyDate", "{0:yyyy-MM-dd}") %></td>
            <td><a href="ModifyNews.aspx?id=<%# Eval("id") %>&ColumnID=<%# Eval("ColumnID") %><%= strBackUrl %>&<%= strRandom %>">编辑</a></td>
        </tr>
        </ItemTemplate></asp:Repeater>
    </table>
    <asp:Button ID="Button1" runat="server" Text="删除" OnClick="ButtondeleteSV_Clicked" OnClientClick="return confirm('确定删除选中的信息？');" />
</form>
</body>
</html>
