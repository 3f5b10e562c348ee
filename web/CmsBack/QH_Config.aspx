<%@ Page Language="C#" Inherits="QH_Config" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>网站设置</title></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
    <input type="hidden" id="ConfigID" runat="server" />
    <p>网站标题：<input type="text" name="SiteTitle1" value="<%: SiteTitle %>" /></p>
    <p>网站描述：<input type="text" name="SiteDescription1" value="<%: SiteDescription %>" /></p>
    <p>关键词：<input type="text" name="SiteKeyword1" value="<%: SiteKeyword %>" /></p>
    <p>留言QQ：<input type="text" name="LiuyanQQNo1" value="<%: LiuyanQQNo %>" /></p>
    <p>在线QQ：<input type="text" name="ZaixianQQNo1" value="<%: ZaixianQQNo %>" /></p>
    <p>网站地址：<input type="text" name="SitePath1" value="<%: SitePath %>" /></p>
    <p>Logo：<img src="<%: strLogoUrl %>" alt="" /><input type="hidden" name="LogoUrl" value="<%: strLogoUrl %>" /><input type="file" id="myFile" runat="server" /></p>
    <p>版权信息：<input type="text" name="CopyrightInfo" value="<%: strCopyrightInfo %>" /></p>
    <p>电话：<input type="text" name="Tel" value="<%: strTel %>" /></p>
    <p>地址：<input type="text" name="Address" value="<%: strAddress %>" /></p>
    <p>备案号：<input type="text" name="ICPBackup" value="<%: strICPBackup %>" /></p>
    <p>传真：<input type="text" name="Fax" value="<%: strFax %>" /></p>
    <p>手机：<input type="text" name="Mobile" value="<%: strMobile %>" /></p>
    <p>邮箱：<input type="text" name="Email" value="<%: strEmail %>" /></p>
    <p>联系人：<input type="text" name="Contact" value="<%: strContact %>" /></p>
    <p>备用文字1：<input type="text" name="Bak1" value="<%: strBak1 %>" /></p>
    <p>备用文字2：<input type="text" name="Bak2" value="<%: strBak2 %>" /></p>
    <p>备用图片1：<input type="hidden" name="BakImg1" value="<%: strBakImg1 %>" /><input type="file" id="ImgFile1" runat="server" /></p>
    <p>备用图片2：<input type="hidden" name="BakImg2" value="<%: strBakImg2 %>" /><input type="file" id="ImgFile2" runat="server" /></p>
    <asp:Button ID="Button1" runat="server" Text="保存" OnClick="BtnSave_Click" />
</form>
</body>
</html>
