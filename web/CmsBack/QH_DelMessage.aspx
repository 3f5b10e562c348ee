<%@ Page Language="C#" Inherits="CmsApp.CmsBack.QH_DelMessage" %>
