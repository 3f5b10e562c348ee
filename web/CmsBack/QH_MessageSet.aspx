<%@ Page Language="C#" Inherits="CmsApp.CmsBack.QH_MessageSet" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>留言设置</title></head>
<body>
<form id="form1" runat="server">
    <p>留言：<input type="radio" id="On" name="MOpen" value="1" runat="server" />开启 <input type="radio" id="Off" name="MOpen" value="0" runat="server" />关闭</p>
    <p>邮件提醒：<input type="radio" id="ROn" name="RemindOpen" value="1" runat="server" />开启 <input type="radio" id="ROff" name="RemindOpen" value="0" runat="server" />关闭</p>
    <p>留言间隔（秒）：<input type="text" id="rfTime" runat="server" /></p>
    <p>过滤字符：<textarea id="RepChar" runat="server" rows="3" cols="60"></textarea></p>
    <p><input type="checkbox" id="Dsp" runat="server" />前台显示留言</p>
    <table>
        <tr><th>项目</th><th>名称</th><th>必填</th><th>显示</th></tr>
        <tr><td>姓名</td><td><input type="text" id="NameName" runat="server" /></td><td><input type="checkbox" id="FillName" runat="server" /></td><td><input type="checkbox" id="DspName" runat="server" /></td></tr>
        <tr><td>电话</td><td><input type="text" id="TelName" runat="server" /></td><td><input type="checkbox" id="FillTel" runat="server" /></td><td><input type="checkbox" id="DspTel" runat="server" /></td></tr>
        <tr><td>邮箱</td><td><input type="text" id="EmailName" runat="server" /></td><td><input type="checkbox" id="FillEmail" runat="server" /></td><td><input type="checkbox" id="DspEmail" runat="server" /></td></tr>
        <tr><td>手机</td><td><input type="text" id="MobileName" runat="server" /></td><td><input type="checkbox" id="MobileFill" runat="server" /></td><td><input type="checkbox" id="DspMobile" runat="server" /></td></tr>
        <tr><td>联系方式</td><td><input type="text" id="ContactName" runat="server" /></td><td><input type="checkbox" id="ContactFill" runat="server" /></td><td><input type="checkbox" id="DspContact" runat="server" /></td></tr>
        <tr><td>标题</td><td><input type="text" id="TitleName" runat="server" /></td><td><input type="checkbox" id="TitlelFill" runat="server" /></td><td><input type="checkbox" id="DspTitle" runat="server" /></td></tr>
        <tr><td>内容</td><td><input type="text" id="ContentName" runat="server" /></td><td><input type="checkbox" id="ContentFill" runat="server" /></td><td><input type="checkbox" id="DspContent" runat="server" /></td></tr>
    </table>
    <p><input type="checkbox" id="CheckCode" runat="server" />验证码</p>
    <asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
    <asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="BtnReset_Click" />
    <asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
</form>
</body>
</html>
