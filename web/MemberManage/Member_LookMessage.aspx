<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.Member_LookMessage" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Left" Src="MemberLeft.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>查看留言-<%= strTitle %></title></head>
<body>
<uc:Top ID="Top1" runat="server" />
<uc:Left ID="Left1" runat="server" />
<p>会员 <%= strUserName %></p>
<p>留言人：<%= strName %></p>
<p>标题：<%= strTitle1 %></p>
<p>内容：<%= strInfo %></p>
<p>回复：<%= strReply %></p>
</body>
</html>
