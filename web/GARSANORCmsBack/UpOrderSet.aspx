<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.UpOrderSet" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>云订货设置</title></head>
<body>
<form id="form1" runat="server">
    <p>订单转发：<input type="radio" id="DD_Open" name="DD_Open" value="True" runat="server" />开启
        <input type="radio" id="DD_Close" name="DD_Open" value="False" runat="server" />关闭
        <asp:Button ID="BtnOpen" runat="server" Text="确定" OnClick="BtnOpen_Click" /></p>
    <div id="set" runat="server">
        <p>AppId：<input type="text" id="DDTransID" runat="server" /></p>
        <p>密钥：<input type="text" id="DDTransKey" runat="server" /></p>
        <p>云订货Url：<input type="text" id="DDTransUrl" runat="server" /></p>
        <asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
    </div>
</form>
</body>
</html>
