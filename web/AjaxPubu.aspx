<%@ Page Language="C#" Inherits="CmsApp20.AjaxPubu" %>
