<%@ Page Language="C#" Inherits="CmsApp.CmsBack.PictureManage" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>图片管理</title>
<script src="Content.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <span id="add1" runat="server"><a href="QH_AddPicture.aspx?ColumnID=<%= strClmnID %><%= strBackUrl %>">添加图片</a></span>
    <asp:DropDownList ID="DDLOrder" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDLOrder_SelectedIndexChanged">
        <asp:ListItem>按推荐</asp:ListItem><asp:ListItem>按发布</asp:ListItem><asp:ListItem>按修改</asp:ListItem>
        <asp:ListItem>按点击</asp:ListItem><asp:ListItem>按时间</asp:ListItem><asp:ListItem>按顺序</asp:ListItem>
    </asp:DropDownList>
    列表：<asp:DropDownList ID="DDLDsp" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDLFps_SelectedIndexChanged" />
    首页：<asp:DropDownList ID="DDLFps" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDLFps_SelectedIndexChanged" />
    固顶：<asp:DropDownList ID="DDLTop" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDLFps_SelectedIndexChanged" />
    <input type="text" id="TSrch" runat="server" placeholder="请输入信息标题关键字" />
    <asp:Button ID="BSrch" runat="server" Text="搜索" OnClick="DDLFps_SelectedIndexChanged" />
    <asp:HiddenField ID="HdnShow" runat="server" />
    <table>
        <tr><th></th><th>标题</th><th>首页</th><th>固顶</th><th>权限</th><th>点击</th><th>修改日期</th><th>排序</th><th></th></tr>
        <asp:Repeater ID="RepeaterNews" runat="server"><ItemTemplate>
        <tr>
            <td><input type="checkbox" id="checkbox" runat="server" /><input type="hidden" id="SelectedID" runat="server" value='<%# Eval("id") %>' /></td>
            <td><%# Eval("Title") %></td><td><%# Eval("firstPageShow") %></td><td><%# Eval("TopShow") %></td><td><%# Eval("Access") %></td>
            <td><%# Eval("hits") %></td><td><%# Eval("ModyDate1") %></td>
            <td><input value='<%# Eval("Order1") %>' size="4" onchange="Order(5,<%# Eval("id") %>,this.value)" /></td>
            <td><a href="QH_ModifyPicture.aspx?id=<%# Eval("id") %>&ColumnID=<%# Eval("ColumnID") %><%= strBackUrl %>&Page=<%= strPage %>&Sel=<%= strSel %>&<%= strRandom %>">编辑</a></td>
        </tr>
        </ItemTemplate></asp:Repeater>
    </table>
    <asp:CheckBox ID="Checkbox1" runat="server" Text="全选" AutoPostBack="true" OnCheckedChanged="CheckboxslctallSV_CheckedChanged" />
    <asp:Button ID="Button1" runat="server" Text="删除" OnClick="ButtondeleteSV_Clicked" OnClientClick="return confirm('确定删除选中的信息？');" />
    移动到：<asp:DropDownList ID="DDL1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDL1_SelectedIndexChanged" />
    <asp:DropDownList ID="DDL2" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDL2_SelectedIndexChanged" />
    <asp:DropDownList ID="DDL3" runat="server" />
    <asp:Button ID="Bttn2" runat="server" Text="移动" OnClick="Bttn2_Click" />
    <p>共<asp:Label ID="lblRecordCount" runat="server" />条 第<asp:Label ID="lblCurrentPage" runat="server" />/<asp:Label ID="lblPageCount" runat="server" />页
    <asp:LinkButton ID="lbnPrevPage" runat="server" CommandName="prev" OnCommand="Page_OnClick">上一页</asp:LinkButton>
    <asp:LinkButton ID="lbnNextPage" runat="server" CommandName="next" OnCommand="Page_OnClick">下一页</asp:LinkButton>
    <asp:DropDownList ID="DropDownListPage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownListPage_SelectedIndexChanged" />
    每页<asp:DropDownList ID="DDLPage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDLPage_SelectedIndexChanged" /></p>
</form>
</body>
</html>
