<%@ Page Language="C#" Inherits="CmsApp20.AjaxBannerClmn" %>
