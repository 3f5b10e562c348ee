<%@ Page Language="C#" Inherits="CmsApp.DelImg" %>
<form id="form1" runat="server"></form>
