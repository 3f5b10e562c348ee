<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.ModuleTmplt_Mobile" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>手机模板管理</title></head>
<body>
<form id="form1" runat="server">
    <p><a href="TemplateMng_Mobile.aspx?Mdl=<%= strMdl %>">返回</a> <%= strMdlFName %></p>
    <textarea id="Tmplt" runat="server" rows="30" cols="120"></textarea>
    <div id="Btn" runat="server"><asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" /></div>
    <asp:HiddenField ID="HMdl" runat="server" />
</form>
</body>
</html>
