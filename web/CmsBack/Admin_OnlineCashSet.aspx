<%@ Page Language="C#" Inherits="Admin_OnlineCashSet" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>在线支付设置</title>
<script>
function Open(on) {
    document.getElementById('SetDiv').style.display = on ? '' : 'none';
    document.getElementById('ButtonSubmit').disabled = false;
}
</script>
</head>
<body>
<form id="form1" runat="server">
    <p>在线支付：<input type="radio" id="Online_Open" name="Online_Open" value="1" runat="server" onclick="Open(true)" />开启
        <input type="radio" id="Online_Close" name="Online_Open" value="0" runat="server" onclick="Open(false)" />关闭</p>
    <div id="SetDiv" runat="server">
        <p>财付通：<input type="radio" id="tenpayOn" name="tenpay" value="1" runat="server" />开启
            <input type="radio" id="tenpayOff" name="tenpay" value="0" runat="server" />关闭</p>
        <p>商户号：<input type="text" id="tenpayAcount" runat="server" /></p>
        <p>密钥：<input type="text" id="tenpayPw" runat="server" /></p>
        <p>返回地址：<input type="text" id="pay_url_tenpay" runat="server" /></p>
        <p>网银在线：<input type="radio" id="chinaBankOn" name="chinaBank" value="1" runat="server" />开启
            <input type="radio" id="chinaBankOff" name="chinaBank" value="0" runat="server" />关闭</p>
        <p>商户号：<input type="text" id="chinaBankAcount" runat="server" /></p>
        <p>密钥：<input type="text" id="chinaBankPw" runat="server" /></p>
        <p>返回地址：<input type="text" id="pay_url" runat="server" /></p>
        <p>接收地址：<input type="text" id="ReceiveUrl" runat="server" /></p>
    </div>
    <asp:Button ID="ButtonSubmit" runat="server" Text="保存" OnClick="ButtonSubmit_Click" />
</form>
</body>
</html>
