<%@ Page Language="C#" Inherits="CmsApp20.ZennoNo.MainFrameNew" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>网站管理后台</title></head>
<frameset rows="60,*">
    <frame id="topFrame" name="topFrame" runat="server" scrolling="no" />
    <frameset cols="190,*">
        <%-- topframe.aspx in the content manager opens the back office with one of its menus (?left=) --%>
        <frame name="leftFrame" src="<%= Request.QueryString["left"] == "../CmsBack/Left_Statistics.aspx" || Request.QueryString["left"] == "../GARSANORCmsBack/Left_WebAppManage.aspx" ? Request.QueryString["left"] : "UserManage_Left.aspx" %>" />
        <frame name="mainFrame" src="../CmsBack/ClientNewsFrom95c.aspx" />
    </frameset>
</frameset>
</html>
