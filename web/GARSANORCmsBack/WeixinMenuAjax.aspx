<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinMenuAjax" %>
