<%@ Page Language="C#" Inherits="CmsApp20.install.Install" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>网站安装</title>
<script>function Show(n) { location.hash = 'step' + n; }</script>
</head>
<body>
<form id="Form1" runat="server">
    <p>版本：<asp:Label ID="LbVersion" runat="server" /> <%= strVersion %> <%= strIP %></p>
    <h3 id="step1">管理员</h3>
    <p>管理员名：<input type="text" id="Adminuser" runat="server" /></p>
    <p>密码：<input type="password" id="PWord" runat="server" /></p>
    <p>确认密码：<input type="password" id="PWordRe" runat="server" /></p>
    <h3 id="step2">网站信息</h3>
    <p>网站标题：<input type="text" id="SiteTitle" runat="server" /></p>
    <p>网站描述：<input type="text" id="SiteDescription" runat="server" /></p>
    <p>关键词：<input type="text" id="SiteKeyword" runat="server" /></p>
    <p>版权信息：<input type="text" id="CopyrightInfo" runat="server" /></p>
    <p>备案号：<input type="text" id="ICPBackup" runat="server" /></p>
    <p>电话：<input type="text" id="Tel" runat="server" /></p>
    <p>手机：<input type="text" id="Mobile" runat="server" /></p>
    <p>联系人：<input type="text" id="Contact" runat="server" /></p>
    <p>邮箱：<input type="text" id="Email" runat="server" /></p>
    <p>作者：<input type="text" id="Author" runat="server" /></p>
    <p>公司名称：<input type="text" id="CompanyName" runat="server" /></p>
    <h3 id="step3">后台</h3>
    <p>后台目录：GARSANOR<input type="text" id="AdminDir" runat="server" /></p>
    <p>模板显示：<select id="TMShowType" runat="server"><option value="0">0</option><option value="1">1</option></select></p>
    <input type="submit" id="NBtn3" runat="server" value="安装" onserverclick="BtnSave_Click" />
</form>
</body>
</html>
