<%@ Page Language="C#" Inherits="CmsApp20.ZennoNo.OutsideManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>系统默认频道</title></head>
<body>
<form id="form1" runat="server"><p>本栏目为系统默认频道，内容由系统生成，不能在此添加内容。</p></form>
</body>
</html>
