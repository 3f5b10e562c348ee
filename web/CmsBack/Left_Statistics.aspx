<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.Left_Statistics" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>流量统计</title></head>
<body>
<form id="f111" runat="server">
    <p>流量统计</p>
</form>
</body>
</html>
