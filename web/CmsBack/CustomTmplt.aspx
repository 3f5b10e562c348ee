<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.CustomTmplt" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>自定义模板</title></head>
<body>
<form id="form1" runat="server">
    <p><%= strLM %>（<%= strMdlName %><%= strDetail %>）自定义模板：<%= HttpUtility.HtmlEncode(strFName) %></p>
    <textarea id="Tmplt" runat="server" rows="30" cols="120"></textarea>
    <div id="Btn" runat="server"><asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" /></div>
</form>
</body>
</html>
