<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinKeyTWEdit" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>修改图文项</title></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
    <p>类型：<asp:Label ID="Type" runat="server" /> <input type="checkbox" id="EffN" runat="server" />有效 排序：<asp:TextBox ID="order1" runat="server" /></p>
    <p>标题：<asp:TextBox ID="title" runat="server" /></p>
    <p>图片：<asp:Image ID="HeadPhoto" runat="server" Width="120" /> <input type="text" id="PicUrl" runat="server" /> <input type="file" id="myFile" runat="server" /></p>
    <p>链接：<asp:TextBox ID="Url" runat="server" /></p>
    <p>描述：<textarea id="Descrpt" runat="server" rows="4" cols="60"></textarea></p>
    <asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
    <asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="BtnReset_Click" />
    <asp:Button ID="BtnGenCode" runat="server" Text="返回" OnClientClick="history.back();return false;" />
</form>
</body>
</html>
