<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.TMCreateMsg_Mobile" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>生成手机留言页</title></head>
<body>
<form id="form1" runat="server">
    <asp:Button ID="Btn1" runat="server" Text="生成手机留言页" OnClick="Btn1_Click" />
    <div id="Msg" runat="server"></div>
</form>
</body>
</html>
