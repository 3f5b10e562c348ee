<%@ WebHandler Language="C#" Class="CmsApp20.Ajax.JudgeAccessAjax" %>
