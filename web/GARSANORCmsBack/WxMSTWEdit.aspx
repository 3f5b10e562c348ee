<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WxMSTWEdit" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>修改群发图文项</title></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
    <p>类型：<asp:Label ID="Type" runat="server" /> <input type="checkbox" id="EffN" runat="server" />有效
        <input type="checkbox" id="Cvr" runat="server" />正文显示封面 排序：<asp:TextBox ID="order1" runat="server" /></p>
    <p>标题：<asp:TextBox ID="title" runat="server" /></p>
    <p>图片：<asp:Image ID="HeadPhoto" runat="server" Width="120" /> <input type="text" id="PicUrl" runat="server" /> <input type="file" id="myFile" runat="server" /></p>
    <p>链接：<asp:TextBox ID="Url" runat="server" /></p>
    <p>摘要：<input type="text" id="Descrpt" runat="server" /></p>
    <table><tr id="Content" runat="server"><td>正文：</td><td><textarea id="TxtContent" runat="server" rows="12" cols="60"></textarea></td></tr></table>
    <asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
    <asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="BtnReset_Click" />
    <asp:Button ID="BtnGenCode" runat="server" Text="返回" OnClientClick="history.back();return false;" />
</form>
</body>
</html>
