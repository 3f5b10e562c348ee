<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.ModuleTmplt" %>
<%-- ModuleTmplt links its search and price-range templates (Mdl=NS, PS, PI) here: the same editor. --%>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>模板管理</title>
<script>function $(id) { return document.getElementById(id); }</script>
</head>
<body>
<form id="form1" runat="server">
    <p><%= strTemplate %></p>
    <p><%= strMdlFName %></p>
    <textarea id="Tmplt" runat="server" rows="30" cols="120"></textarea>
    <div id="Btn" runat="server"><asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" /></div>
    <asp:HiddenField ID="HMdl" runat="server" />
    <asp:HiddenField ID="HdnPath" runat="server" />
    <asp:Button ID="BtnCreateEmp" runat="server" Text="生成空白模板" OnClick="BtnCreateEmp_Click" style="display:none" />
</form>
</body>
</html>
