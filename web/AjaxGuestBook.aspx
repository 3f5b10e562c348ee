<%@ Page Language="C#" Inherits="AjaxGuestBook" %>
