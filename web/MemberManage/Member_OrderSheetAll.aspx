<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.Member_OrderSheetAll" AutoEventWireup="false" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Left" Src="MemberLeft.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>我的订单-<%= strTitle %></title></head>
<body>
<uc:Top ID="Top1" runat="server" />
<uc:Left ID="Left1" runat="server" />
<form id="form2" runat="server">
    <p>会员 <%= strUserName %>：<%= strOrderType %>
        <a href="Member_OrderSheetAll.aspx">所有订单</a> <a href="Member_OrderSheetAll.aspx?State=0">未处理</a> <a href="Member_OrderSheetAll.aspx?State=1">已完成</a>
        <a href="Member_OrderSheetAll.aspx?State=2">已付款</a> <a href="Member_OrderSheetAll.aspx?State=3">已发货</a></p>
    <asp:DataGrid ID="GgGrid" runat="server" AutoGenerateColumns="false" ShowFooter="true" AllowPaging="true" PageSize="10" PagerStyle-Visible="false"
        OnDeleteCommand="GgGrid_DeleteCommand" OnItemCommand="GgGrid_ItemCommand" OnItemDataBound="GgGrid_ItemDataBound" OnPageIndexChanged="GgGrid_PageIndexChanged">
        <Columns>
            <asp:TemplateColumn HeaderText="选择">
                <ItemTemplate><asp:CheckBox ID="chkdeletornot" runat="server" /><input type="hidden" id="SelectedID" runat="server" value='<%# Eval("sub_id") %>' /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="订单号">
                <ItemTemplate><a href="Member_OrderDetails.aspx?sub_num=<%# Eval("sub_number") %>"><%# Eval("sub_number") %></a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:BoundColumn DataField="sub_date" HeaderText="下单时间" />
            <asp:BoundColumn DataField="sub_State" HeaderText="状态" />
            <asp:ButtonColumn CommandName="Delete" Text="删除" />
        </Columns>
    </asp:DataGrid>
    <asp:CheckBox ID="Checkboxslctall" runat="server" Text="全选" AutoPostBack="true" OnCheckedChanged="Checkboxslctall_CheckedChanged" />
    <asp:Button ID="Buttondelete" runat="server" Text="删除所选" OnClick="Buttondelete_Clicked" OnClientClick="return confirm('确定删除所选订单吗？')" />
    <p>第 <asp:Literal ID="LtlPageIndex" runat="server" />/<asp:Literal ID="LtlPageCount" runat="server" /> 页，每页 <asp:Literal ID="LtlPageSize" runat="server" /> 条，共 <asp:Literal ID="LtlRecordCount" runat="server" /> 条
        <asp:LinkButton ID="LBtnFirst" runat="server" CommandName="First" Text="首页" />
        <asp:LinkButton ID="LBtnPrev" runat="server" CommandName="Prev" Text="上一页" />
        <asp:LinkButton ID="LBtnNext" runat="server" CommandName="Next" Text="下一页" />
        <asp:LinkButton ID="LBtnLast" runat="server" CommandName="Last" Text="末页" /></p>
</form>
</body>
</html>
