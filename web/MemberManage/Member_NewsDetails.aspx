<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.Member_NewsDetails" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Left" Src="MemberLeft.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%= strNewsTitle %>-<%= strTitle %></title></head>
<body>
<uc:Top ID="Top1" runat="server" />
<uc:Left ID="Left1" runat="server" />
<p>会员 <%= strUserName %></p>
<h1><%= strNewsTitle %></h1>
<p>作者：<%= strAuthor %> 日期：<%= strDate %></p>
<div><%= strContent %></div>
</body>
</html>
