<%@ Page Language="C#" Inherits="CmsApp.AjaxColumn" %>
