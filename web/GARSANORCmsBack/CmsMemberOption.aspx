<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.CmsMemberOption" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>会员选项</title></head>
<body>
<form id="form1" runat="server">
    <p>会员注册：<input type="radio" id="On" name="RegistOpen" value="1" runat="server" />开启 <input type="radio" id="Off" name="RegistOpen" value="0" runat="server" />关闭</p>
    <p>禁止注册的会员名（以逗号分隔）：<textarea id="BanRegist" runat="server"></textarea></p>
    <p>同一IP再次注册间隔（分钟）：<input type="text" id="rfTime" runat="server" /></p>
    <p>防注册机随机码：<input type="text" id="PreventCode" runat="server" /></p>
    <p>会员购买：<input type="radio" id="ROn" name="BuyOpen" value="1" runat="server" />开启 <input type="radio" id="ROff" name="BuyOpen" value="0" runat="server" />关闭</p>
    <p>免登录订购：<input type="radio" id="OOn" name="OrderOpen" value="1" runat="server" />开启 <input type="radio" id="OOff" name="OrderOpen" value="0" runat="server" />关闭</p>
    <asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
    <asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="BtnReset_Click" />
</form>
</body>
</html>
