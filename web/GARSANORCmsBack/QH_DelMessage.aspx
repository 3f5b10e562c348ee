<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.QH_DelMessageCustom" %>
