<%@ Page Language="C#" Inherits="CmsApp.CmsBack.column" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>栏目管理</title></head>
<body>
    <%= strTree %>
</body>
</html>
