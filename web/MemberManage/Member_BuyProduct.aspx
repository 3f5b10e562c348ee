<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.Member_BuyProduct" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Left" Src="MemberLeft.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>产品订购-<%= strTitle %></title></head>
<body>
<uc:Top ID="Top1" runat="server" />
<uc:Left ID="Left1" runat="server" />
<form id="form2" runat="server">
    <p>会员 <%= strUserName %></p>
    <asp:HiddenField ID="HdnPtTop" runat="server" />
    <asp:HiddenField ID="HdnPtClmnID" runat="server" />
    <table>
        <tr><td>产品分类：<asp:DropDownList ID="DDL1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDL1_SelectedIndexChanged" />
            <asp:DropDownList ID="DDL2" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDL2_SelectedIndexChanged" />
            <asp:DropDownList ID="DDL3" runat="server" /></td></tr>
        <tr id="trTop2" runat="server"><td>二级分类：<asp:DropDownList ID="DDLTop21" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDLTop21_SelectedIndexChanged" />
            <asp:DropDownList ID="DDLTop22" runat="server" /></td></tr>
        <tr id="trTop3" runat="server"><td>三级分类：<asp:DropDownList ID="DDLTop3" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDLTop3_SelectedIndexChanged" /></td></tr>
        <tr><td>产品名称：<input type="text" id="SearchText" runat="server" />
            <asp:Button ID="BtnSearchText" runat="server" Text="查找" OnClick="BtnSearchIDOrText_Click" />
            <asp:Button ID="BtnSearchID" runat="server" Text="按分类查找" OnClick="BtnSearchID_Click" /></td></tr>
    </table>
    <div id="ProductList" runat="server">
        <p><%= strProductType %></p>
        <table>
            <asp:Repeater ID="RepeaterProduct" runat="server">
                <ItemTemplate><tr><td><%# Eval("title") %></td><td><%# Eval("price") %></td><td><a href="Shopping_Cart.aspx?id=<%# Eval("id") %>">购买</a></td></tr></ItemTemplate>
            </asp:Repeater>
        </table>
        <p>共 <asp:Label ID="lblRecordCount" runat="server" /> 件 第 <asp:Label ID="lblCurrentPage" runat="server" />/<asp:Label ID="lblPageCount" runat="server" /> 页
            <asp:LinkButton ID="lbnPrevPage" runat="server" CommandName="prev" OnCommand="Page_OnClick" Text="上一页" />
            <asp:LinkButton ID="lbnNextPage" runat="server" CommandName="next" OnCommand="Page_OnClick" Text="下一页" />
            <asp:DropDownList ID="DropDownListPage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownListPage_SelectedIndexChanged" /></p>
    </div>
</form>
</body>
</html>
