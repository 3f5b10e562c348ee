<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.Member_OrderDetails" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Left" Src="MemberLeft.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>订单详情-<%= strTitle %></title></head>
<body>
<uc:Top ID="Top1" runat="server" />
<uc:Left ID="Left1" runat="server" />
<form id="form2" runat="server">
    <p>订单号：<%= sub_number %> 下单时间：<%= sub_date %> 会员：<%= sub_name %> 状态：<%= sub_State %></p>
    <asp:DataGrid ID="GgGrid" runat="server" AutoGenerateColumns="false" ShowFooter="true" OnItemCreated="DataGrid_ItemCreated"
        OnDeleteCommand="GgGrid_DeleteCommand" OnItemDataBound="GgGrid_ItemDataBound" OnEditCommand="GgGrid_EditCommand"
        OnCancelCommand="GgGrid_CancelCommand" OnUpdateCommand="GgGrid_UpdateCommand" OnPageIndexChanged="GgGrid_PageIndexChanged">
        <Columns>
            <asp:BoundColumn DataField="prdt_name" HeaderText="商品" ReadOnly="true" />
            <asp:BoundColumn DataField="prdt_price" HeaderText="单价" ReadOnly="true" DataFormatString="¥{0:0.00}" />
            <asp:BoundColumn DataField="basket_count" HeaderText="数量" />
            <asp:BoundColumn DataField="TotalPrice" HeaderText="小计" ReadOnly="true" DataFormatString="¥{0:0.00}" />
            <asp:EditCommandColumn EditText="修改数量" UpdateText="确定" CancelText="取消" />
            <asp:ButtonColumn CommandName="Delete" Text="删除" />
        </Columns>
    </asp:DataGrid>
    <p>商品数量：<asp:Literal ID="ProductNum" runat="server" /> 合计：<asp:Literal ID="TotalPrice" runat="server" /></p>
    <h3>订购人</h3>
    <p><%= sub_from %> 地址：<%= sub_fromadds %> 邮编：<%= sub_frompost %> Email：<%= sub_frommail %> 电话：<%= sub_fromtel %></p>
    <h3>收货人</h3>
    <p><%= sub_to %> 地址：<%= sub_adds %> 邮编：<%= sub_post %> Email：<%= sub_mail %> 电话：<%= sub_tel %></p>
    <p>回复：<%= Reply %></p>
    <asp:Button ID="ChangeState" runat="server" Text="刷新状态" OnClick="ChangeState_Click" />
    <asp:Button ID="ButtonDel" runat="server" Text="删除订单" OnClick="ButtonDel_Click" OnClientClick="return confirm('确定删除此订单吗？')" />
    <table>
        <tr id="pay" runat="server">
            <td id="tdTenpay" runat="server"><asp:Button ID="BtnTenPay" runat="server" Text="财付通支付" OnClick="BtnTenPay_Click" /></td>
            <td id="tdChinabank" runat="server"><input type="button" value="网银在线支付" onclick="document.getElementById('chinabank').submit()" /></td>
        </tr>
    </table>
</form>
<form id="chinabank" method="post" action="<%= System.Configuration.ConfigurationManager.AppSettings["ChinabankGateUrl"] ?? "https://pay3.chinabank.com.cn/PayGate" %>">
    <input type="hidden" name="v_mid" value="<%= v_mid %>" />
    <input type="hidden" name="v_oid" value="<%= v_oid %>" />
    <input type="hidden" name="v_amount" value="<%= v_amount %>" />
    <input type="hidden" name="v_moneytype" value="<%= v_moneytype %>" />
    <input type="hidden" name="v_url" value="<%= v_url %>" />
    <input type="hidden" name="v_md5info" value="<%= v_md5info %>" />
    <input type="hidden" name="v_rcvname" value="<%= v_rcvname %>" />
    <input type="hidden" name="v_rcvaddr" value="<%= v_rcvaddr %>" />
    <input type="hidden" name="v_rcvtel" value="<%= v_rcvtel %>" />
    <input type="hidden" name="v_rcvpost" value="<%= v_rcvpost %>" />
    <input type="hidden" name="v_rcvemail" value="<%= v_rcvemail %>" />
    <input type="hidden" name="v_rcvmobile" value="<%= v_rcvmobile %>" />
    <input type="hidden" name="v_ordername" value="<%= v_ordername %>" />
    <input type="hidden" name="v_orderaddr" value="<%= v_orderaddr %>" />
    <input type="hidden" name="v_ordertel" value="<%= v_ordertel %>" />
    <input type="hidden" name="v_orderpost" value="<%= v_orderpost %>" />
    <input type="hidden" name="v_orderemail" value="<%= v_orderemail %>" />
    <input type="hidden" name="v_ordermobile" value="<%= v_ordermobile %>" />
    <input type="hidden" name="remark1" value="<%= remark1 %>" />
    <input type="hidden" name="remark2" value="<%= remark2 %>" />
</form>
</body>
</html>
