<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.CmsDelMessageMember" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>删除会员留言</title></head>
<body><form id="form1" runat="server"></form></body>
</html>
