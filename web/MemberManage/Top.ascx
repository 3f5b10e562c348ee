<%@ Control Language="C#" Inherits="CmsApp20.MemberManage.Top" %>
<div class="member-top"><img src="<%= strLogoUrl %>" alt="" /> <%= strCompany %> 会员中心</div>
