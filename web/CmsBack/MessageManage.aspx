<%@ Page Language="C#" Inherits="CmsApp.CmsBack.MessageManage" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>留言管理</title></head>
<body>
<form id="form1" runat="server">
    <asp:DropDownList ID="DDLFps" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDLFps_SelectedIndexChanged">
        <asp:ListItem>全部留言</asp:ListItem><asp:ListItem>未回复</asp:ListItem><asp:ListItem>已回复</asp:ListItem><asp:ListItem>未读</asp:ListItem><asp:ListItem>已读</asp:ListItem>
    </asp:DropDownList>
    <asp:Button ID="BtnClr" runat="server" Text="清空" OnClick="BtnClr_Click" OnClientClick="return confirm('确认清空?')" />
    <table>
        <tr><th></th><th>标题</th><th>姓名</th><th>时间</th><th>已读</th><th>权限</th><th></th></tr>
        <asp:Repeater ID="RepeaterNews" runat="server">
            <ItemTemplate>
                <tr>
                    <td><input type="checkbox" id="checkbox" runat="server" /><input type="hidden" id="SelectedID" runat="server" value='<%# Eval("id") %>' /></td>
                    <td><a href='QH_LookMessage.aspx?id=<%# Eval("id") %><%= strBackUrl %>&amp;Page=<%= strPage %>&amp;Sel=<%= strSel %>'><%# Eval("title") %></a></td>
                    <td><%# Eval("Name") %></td>
                    <td><%# Eval("AddDate1") %></td>
                    <td><%# Eval("readok") %></td>
                    <td><%# Eval("Access") %></td>
                    <td><a href='QH_DelMessage.aspx?id=<%# Eval("id") %><%= strBackUrl %>&amp;Page=<%= strPage %>&amp;Sel=<%= strSel %>' onclick="return confirm('确认删除?')">删除</a></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <asp:CheckBox ID="Checkbox1" runat="server" Text="全选" AutoPostBack="true" OnCheckedChanged="CheckboxslctallSV_CheckedChanged" />
    <asp:Button ID="Button1" runat="server" Text="删除所选" OnClick="ButtondeleteSV_Clicked" />
    每页<asp:DropDownList ID="DDLPage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDLPage_SelectedIndexChanged" />
    共<asp:Label ID="lblRecordCount" runat="server" />条 第<asp:Label ID="lblCurrentPage" runat="server" />/<asp:Label ID="lblPageCount" runat="server" />页
    <asp:LinkButton ID="lbnPrevPage" runat="server" CommandName="prev" OnCommand="Page_OnClick" Text="上一页" />
    <asp:LinkButton ID="lbnNextPage" runat="server" CommandName="next" OnCommand="Page_OnClick" Text="下一页" />
    <asp:DropDownList ID="DropDownListPage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownListPage_SelectedIndexChanged" />
</form>
</body>
</html>
