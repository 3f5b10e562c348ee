<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.MultiLLangDel" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>删除语言版本</title></head>
<body><form id="form1" runat="server"></form></body>
</html>
