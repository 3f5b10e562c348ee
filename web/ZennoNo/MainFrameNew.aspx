<%@ Page Language="C#" Inherits="CmsApp20.ZennoNo.MainFrameNew" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>网站管理后台</title></head>
<frameset rows="60,*">
    <frame id="topFrame" name="topFrame" runat="server" scrolling="no" />
    <frameset cols="190,*">
        <frame name="leftFrame" src="UserManage_Left.aspx" />
        <frame name="mainFrame" src="../CmsBack/ClientNewsFrom95c.aspx" />
    </frameset>
</frameset>
</html>
