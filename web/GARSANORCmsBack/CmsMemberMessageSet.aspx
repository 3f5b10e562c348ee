<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.CmsMemberMessageSet" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>会员留言设置</title></head>
<body>
<form id="form1" runat="server">
    <p>会员留言：<input type="radio" id="On" name="MOpen" value="1" runat="server" />开启 <input type="radio" id="Off" name="MOpen" value="0" runat="server" />关闭</p>
    <p>邮件提醒：<input type="radio" id="ROn" name="RemindOpen" value="1" runat="server" />开启 <input type="radio" id="ROff" name="RemindOpen" value="0" runat="server" />关闭</p>
    <p>留言间隔（秒）：<input type="text" id="rfTime" runat="server" /></p>
    <p>过滤字符（以|分隔）：<textarea id="RepChar" runat="server"></textarea></p>
    <asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
    <asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="BtnReset_Click" />
    <asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
</form>
</body>
</html>
