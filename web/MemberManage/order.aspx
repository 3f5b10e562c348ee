<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.order" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Left" Src="MemberLeft.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>提交订单-<%= strTitle %></title></head>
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
            <asp:BoundColumn DataField="basket_count" HeaderText="数量" ReadOnly="true" />
            <asp:BoundColumn DataField="TotalPrice" HeaderText="小计" ReadOnly="true" DataFormatString="¥{0:0.00}" />
            <asp:ButtonColumn CommandName="Delete" Text="删除" />
        </Columns>
    </asp:DataGrid>
    <p>商品数量：<asp:Literal ID="ProductNum" runat="server" /> 合计：<asp:Literal ID="TotalPrice" runat="server" /></p>
    <h3>订购人</h3>
    <p>姓名：<input type="text" id="UserName1" runat="server" /><asp:Label ID="LabelUserName" runat="server" /></p>
    <p>电话：<input type="text" id="Phone1" runat="server" /><asp:Label ID="Label1" runat="server" /></p>
    <p>手机：<input type="text" id="Mobile1" runat="server" /><asp:Label ID="Label2" runat="server" /></p>
    <p>Email：<input type="text" id="Email1" runat="server" /><asp:Label ID="LabelEmail" runat="server" /></p>
    <p>地址：<input type="text" id="AddOrder" runat="server" /><asp:Label ID="Label3" runat="server" /></p>
    <p>邮编：<input type="text" id="Postcode1" runat="server" /><asp:Label ID="Label4" runat="server" /></p>
    <asp:Button ID="ButtonCopy" runat="server" Text="收货人同订购人" OnClick="ButtonCopy_Click" />
    <h3>收货人</h3>
    <p>姓名：<input type="text" id="Receiver1" runat="server" /><asp:Label ID="LabelReceiver" runat="server" /></p>
    <p>电话：<input type="text" id="Phone2" runat="server" /><asp:Label ID="LabelPhone" runat="server" /></p>
    <p>手机：<input type="text" id="Mobile2" runat="server" /><asp:Label ID="LabelMobile" runat="server" /></p>
    <p>Email：<input type="text" id="Email2" runat="server" /><asp:Label ID="Label5" runat="server" /></p>
    <p>地址：<input type="text" id="AddReceiver" runat="server" /><asp:Label ID="LabelAdd" runat="server" /></p>
    <p>邮编：<input type="text" id="Postcode2" runat="server" /><asp:Label ID="LabelPostcode" runat="server" /></p>
    <input type="hidden" id="HiddenCheckErr" runat="server" />
    <asp:HiddenField ID="HiddenBasket" runat="server" />
    <asp:HiddenField ID="HiddenSubNum" runat="server" />
    <asp:HiddenField ID="HiddenBasketEmpty" runat="server" Value="你没有选择任何商品！" />
    <asp:HiddenField ID="HiddenTotleCash" runat="server" />
    <asp:Button ID="Regist" runat="server" Text="提交订单" OnClick="Regist_Click" />
</form>
</body>
</html>
