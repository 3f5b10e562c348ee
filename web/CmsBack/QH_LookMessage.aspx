<%@ Page Language="C#" Inherits="CmsApp.CmsBack.QH_LookMessage" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>查看留言</title>
<script>function add() {}</script>
</head>
<body>
<form id="form1" runat="server">
    <p>标题：<%: strTitle %></p>
    <p>姓名：<%: strName %>　身份：<%: strIdentity %></p>
    <p>电话：<%: strTel %>　手机：<%: strMobile %>　邮箱：<%: strEmail %>　联系方式：<%: strContact %></p>
    <p>时间：<%: strAddDate %></p>
    <p>内容：<%: strInfo %></p>
    <p>查看权限：<select id="access" runat="server"><option value="0">不限</option><option value="1">普通会员</option><option value="2">高级会员</option><option value="3">管理员</option></select></p>
    <p>回复：<textarea id="TAReply" runat="server" rows="5" cols="60"></textarea></p>
    <p><input type="checkbox" id="readok" value="1" runat="server" />已读</p>
    <asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
    <asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="BtnReset_Click" />
    <asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
</form>
</body>
</html>
