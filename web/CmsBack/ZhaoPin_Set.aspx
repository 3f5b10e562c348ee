<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.ZhaoPin_Set" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>招聘设置</title></head>
<body>
<form id="form1" runat="server">
    <p>隐藏过期招聘：<input type="radio" id="On" name="EXOpen" value="1" runat="server" />是 <input type="radio" id="Off" name="EXOpen" value="0" runat="server" />否</p>
    <p>过期提示文字：<textarea id="RepChar" runat="server" rows="3" cols="60"></textarea></p>
    <asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
    <asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="BtnReset_Click" />
    <asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
</form>
</body>
</html>
