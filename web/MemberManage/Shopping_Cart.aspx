<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.Shopping_Cart" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Left" Src="MemberLeft.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>购物车-<%= strTitle %></title></head>
<body>
<uc:Top ID="Top1" runat="server" />
<uc:Left ID="Left1" runat="server" />
<form id="form2" runat="server">
    <p>会员：<asp:Literal ID="LUserName" runat="server" /></p>
    <asp:DataGrid ID="GgGrid" runat="server" AutoGenerateColumns="false" ShowFooter="true" OnItemCreated="DataGrid_ItemCreated"
        OnDeleteCommand="GgGrid_DeleteCommand" OnItemDataBound="GgGrid_ItemDataBound" OnEditCommand="GgGrid_EditCommand"
        OnCancelCommand="GgGrid_CancelCommand" OnUpdateCommand="GgGrid_UpdateCommand" OnPageIndexChanged="GgGrid_PageIndexChanged">
        <Columns>
            <asp:BoundColumn DataField="prdt_name" HeaderText="商品" ReadOnly="true" />
            <asp:BoundColumn DataField="prdt_price" HeaderText="单价" ReadOnly="true" DataFormatString="¥{0:0.00}" />
            <asp:BoundColumn DataField="basket_count" HeaderText="数量" />
            <asp:BoundColumn DataField="TotalPrice" HeaderText="小计" ReadOnly="true" DataFormatString="¥{0:0.00}" />
            <asp:TemplateColumn HeaderText="修改">
                <ItemTemplate><asp:LinkButton ID="modify" runat="server" CommandName="Edit" Text="修改数量" /></ItemTemplate>
                <EditItemTemplate><asp:LinkButton ID="update" runat="server" CommandName="Update" Text="确定" /> <asp:LinkButton ID="cancel" runat="server" CommandName="Cancel" Text="取消" /></EditItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" />
        </Columns>
    </asp:DataGrid>
    <p>商品数量：<asp:Literal ID="ProductNum" runat="server" /> 合计：<asp:Literal ID="TotalPrice" runat="server" /></p>
    <asp:Button ID="continueShop" runat="server" Text="继续购物" OnClick="continueShop_Click" />
    <asp:Button ID="settlement" runat="server" Text="结算" OnClick="settlement_Click" />
</form>
</body>
</html>
