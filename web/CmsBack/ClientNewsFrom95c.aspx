<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.ClientNewsFrom95c" %>
