<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.UpForm.UpMblImg" %>
