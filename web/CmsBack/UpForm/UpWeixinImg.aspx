<%@ Page Language="C#" Inherits="CmsApp.UpWeixinImg" %>
