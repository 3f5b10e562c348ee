<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WxMassSend" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>微信群发消息</title></head>
<body>
<form id="form1" runat="server">
    <p>类型：<asp:DropDownList ID="DDLFps" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDLFps_SelectedIndexChanged">
            <asp:ListItem>全部</asp:ListItem><asp:ListItem>文本</asp:ListItem><asp:ListItem>图文</asp:ListItem></asp:DropDownList>
        状态：<asp:DropDownList ID="DDLdir" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDLFps_SelectedIndexChanged">
            <asp:ListItem>全部</asp:ListItem><asp:ListItem>未群发</asp:ListItem><asp:ListItem>已群发</asp:ListItem><asp:ListItem>已修改</asp:ListItem></asp:DropDownList></p>
    <table>
        <tr><th></th><th>标题</th><th>类型</th><th>状态</th><th>日期</th><th>操作</th></tr>
        <asp:Repeater ID="RepeaterNews" runat="server"><ItemTemplate>
        <tr><td><input type="checkbox" id="checkbox" runat="server" /><input type="hidden" id="SelectedID" runat="server" value='<%# Eval("id") %>' /></td>
            <td><%# HttpUtility.HtmlEncode(Eval("title").ToString()) %></td><td><%# Eval("type1") %></td><td><%# Eval("state1") %></td><td><%# Eval("date") %></td>
            <td><a href='<%# (Eval("type").ToString() == "0" ? "WxModiMSTxt" : "WxModiMSTW") + ".aspx?id=" + Eval("id") + "&title=" + HttpUtility.UrlEncode(Eval("title").ToString()) + "&state=" + Eval("state") + "&Page=" + strPage + "&Sel=" + strSel %>'>编辑</a>
                <a href='<%# "WxMSDel.aspx?id=" + Eval("id") + "&t=" + (Eval("type").ToString() == "0" ? "1" : "0") + "&Page=" + strPage + "&Sel=" + strSel %>' onclick="return confirm('确定删除？')">删除</a></td></tr>
        </ItemTemplate></asp:Repeater>
    </table>
    <p>共 <asp:Label ID="lblRecordCount" runat="server" /> 条，第 <asp:Label ID="lblCurrentPage" runat="server" />/<asp:Label ID="lblPageCount" runat="server" /> 页
        <asp:LinkButton ID="lbnPrevPage" runat="server" CommandName="prev" OnCommand="Page_OnClick">上一页</asp:LinkButton>
        <asp:LinkButton ID="lbnNextPage" runat="server" CommandName="next" OnCommand="Page_OnClick">下一页</asp:LinkButton>
        <asp:DropDownList ID="DropDownListPage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownListPage_SelectedIndexChanged" />
        每页 <asp:DropDownList ID="DDLPage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDLPage_SelectedIndexChanged" /></p>
    <p>新群发消息：<input type="text" id="keyN" runat="server" />
        <select id="SelType" runat="server"><option>图文</option><option>文本</option></select>
        <asp:Button ID="BtnSave" runat="server" Text="添加" OnClick="BtnSave_Click" /></p>
    <p><asp:Button ID="ButtondeleteSV" runat="server" Text="删除所选" OnClick="ButtondeleteSV_Clicked" OnClientClick="return confirm('确定删除选中的信息？');" /></p>
</form>
</body>
</html>
