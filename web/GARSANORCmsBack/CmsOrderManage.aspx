<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.CmsOrderManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>订单管理</title></head>
<body>
<table>
    <tr><th>订单号</th><th>下单人</th><th>时间</th><th>金额</th><th></th></tr>
    <asp:Repeater ID="RepeaterNews" runat="server">
        <ItemTemplate>
            <tr>
                <td><a href='CmsOrderDetailsNew.aspx?sub_num=<%# Server.UrlEncode(Eval("sub_number").ToString()) %>'><%# Server.HtmlEncode(Eval("sub_number").ToString()) %></a></td>
                <td><%# Server.HtmlEncode(Eval("sub_name").ToString()) %></td>
                <td><%# Eval("sub_date", "{0:yyyy-MM-dd HH:mm:ss}") %></td>
                <td><%# Eval("sub_TotleCash") %></td>
                <td><a href='CmsOrderDetailsNew.aspx?sub_num=<%# Server.UrlEncode(Eval("sub_number").ToString()) %>'>查看</a> <a href='CmsOrderDetails.aspx?sub_num=<%# Server.UrlEncode(Eval("sub_number").ToString()) %>'>修改</a></td>
            </tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
</body>
</html>
