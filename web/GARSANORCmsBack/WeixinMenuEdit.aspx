<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinMenuEdit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>编辑菜单回复</title>
<script src="Weixin.js"></script></head>
<body onload="Send('ClearTemp', '', function () { })">
<form id="form1" runat="server">
    <p>菜单：<asp:Label ID="LblName" runat="server" />　现在：<asp:Label ID="LblAction" runat="server" /></p>
    <p><select id="Type" runat="server"><option value="0">无</option><option value="1">链接</option><option value="2">文本回复</option><option value="3">图文回复</option></select>
        链接或文本 <input type="text" id="Content" runat="server" /></p>
    <p>图文回复的项：排序 <input type="text" id="TOrder" size="3" /> 标题 <input type="text" id="TTitle" /> 描述 <input type="text" id="TDescrpt" />
        图片 <input type="text" id="TPicUrl" /> 链接 <input type="text" id="TUrl" /> <input type="button" value="加入" onclick="SaveTemp('SaveTemp')" />
        <input type="button" value="修改" onclick="SaveTemp('ModifyTemp&id=' + tid)" /></p>
    <p id="Temp"></p>
    <asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" /> <a href="WeixinFuwuMenu.aspx">返回</a>
</form>
</body>
</html>
