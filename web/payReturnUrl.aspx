<%@ Page Language="C#" Inherits="payReturnUrl" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>财付通支付结果</title></head>
<body>
<form id="form2" runat="server">
    <input type="hidden" id="HiddenFieldOID" runat="server" />
    <input type="hidden" id="HiddenFieldMessage" runat="server" />
    <p><a href="MemberManage/Member_OrderSheetAll.aspx">我的订单</a></p>
</form>
</body>
</html>
