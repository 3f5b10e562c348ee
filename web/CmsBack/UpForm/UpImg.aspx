<%@ Page Language="C#" Inherits="CmsApp.UpImg" %>
