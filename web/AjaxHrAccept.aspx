<%@ Page Language="C#" Inherits="AjaxHrAccept" %>
