<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.CmsOrderDetails" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>订单详情</title></head>
<body>
<form id="form1" runat="server">
    <p>订单号：<%= sub_number %>　下单时间：<%= sub_date %>　会员：<%= sub_name %>　状态：<%= sub_State %></p>
    <p>订货人：<%= sub_from %>　地址：<%= sub_fromadds %>　邮编：<%= sub_frompost %>　邮件：<%= sub_frommail %>　电话：<%= sub_fromtel %></p>
    <p>收货人：<%= sub_to %>　地址：<%= sub_adds %>　邮编：<%= sub_post %>　邮件：<%= sub_mail %>　电话：<%= sub_tel %></p>
    <asp:DataGrid ID="GgGrid" runat="server" AutoGenerateColumns="false" ShowFooter="true"
        OnDeleteCommand="GgGrid_DeleteCommand" OnItemDataBound="GgGrid_ItemDataBound" OnEditCommand="GgGrid_EditCommand"
        OnCancelCommand="GgGrid_CancelCommand" OnUpdateCommand="GgGrid_UpdateCommand" OnPageIndexChanged="GgGrid_PageIndexChanged"
        OnItemCreated="DataGrid_ItemCreated">
        <Columns>
            <asp:BoundColumn DataField="prdt_name" HeaderText="商品" ReadOnly="true" />
            <asp:BoundColumn DataField="prdt_price" HeaderText="单价" DataFormatString="{0:c}" />
            <asp:BoundColumn DataField="basket_count" HeaderText="数量" />
            <asp:TemplateColumn HeaderText="修改">
                <ItemTemplate><asp:LinkButton ID="modify" runat="server" CommandName="Edit" Text="修改" /></ItemTemplate>
                <EditItemTemplate><asp:LinkButton runat="server" CommandName="Update" Text="更新" /> <asp:LinkButton runat="server" CommandName="Cancel" Text="取消" /></EditItemTemplate>
            </asp:TemplateColumn>
            <asp:BoundColumn DataField="TotalPrice" HeaderText="小计" ReadOnly="true" DataFormatString="{0:c}" />
            <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
        </Columns>
    </asp:DataGrid>
    <p>商品数量：<asp:Literal ID="ProductNum" runat="server" />　订单金额：<asp:Literal ID="TotalPrice" runat="server" /></p>
    <p>订单状态：<select id="SubState" runat="server">
        <option value="0">未处理</option><option value="2">已付款</option><option value="3">已发货</option><option value="1">已完成</option>
    </select> <asp:Button ID="Button1" runat="server" Text="修改状态" OnClick="ChangeState_Click" /></p>
    <p>回复：<textarea id="Reply" runat="server"></textarea> <asp:Button ID="Button2" runat="server" Text="保存回复" OnClick="Button2_Click" /></p>
    <asp:Button ID="ButtonDel" runat="server" Text="删除订单" OnClick="ButtonDel_Click" />
    <asp:Button ID="ButtonReturn" runat="server" Text="返回" OnClientClick="history.back();return false;" />
</form>
</body>
</html>
