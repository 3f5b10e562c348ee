<%@ WebHandler Language="C#" Class="CmsApp20.GARSANORCmsBack.ModifyOrderAjax" %>
