<%@ Page Language="C#" Inherits="CmsApp20.Ajax.AjaxCheckIDMarkDir" %>
