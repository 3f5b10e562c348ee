<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinGuest" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>微信关注者</title></head>
<body>
<form id="form1" runat="server">
    <div id="GuestList" runat="server">关注者列表</div>
</form>
</body>
</html>
