<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.chinabank_Receive" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>网银在线支付结果</title></head>
<body>
    <p><%= strMessage %></p>
    <p><a href="Member_OrderSheetAll.aspx">我的订单</a></p>
</body>
</html>
