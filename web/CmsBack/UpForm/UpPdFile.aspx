<%@ Page Language="C#" Inherits="CmsApp.UpPdFile" %>
