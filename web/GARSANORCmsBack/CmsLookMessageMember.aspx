<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.CmsLookMessageMember" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>查看会员留言</title></head>
<body>
<form id="form1" runat="server">
    <p>会员：<%= strName %>　时间：<%= strAddDate %></p>
    <p>标题：<%= strTitle %></p>
    <p>内容：<%= strInfo %></p>
    <p>回复：<textarea id="TAReply" runat="server"></textarea></p>
    <asp:Button ID="BtnSave" runat="server" Text="回复" OnClick="BtnSave_Click" />
    <asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="BtnReset_Click" />
    <asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
</form>
</body>
</html>
