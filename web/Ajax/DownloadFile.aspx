<%@ Page Language="C#" Inherits="DownloadFile" %>
