<%@ Page Language="C#" Inherits="CmsApp20.AjaxStatistics1" %>
