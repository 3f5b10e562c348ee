<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinAjaxKeyEff1" %>
