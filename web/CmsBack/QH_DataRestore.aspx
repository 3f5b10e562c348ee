<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.QH_DataRestore" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>数据恢复</title>
<script>function $(id) { return document.getElementById(id); }</script>
</head>
<body>
<form action="UpForm/UpPdFile.aspx?Type=5" method="post" enctype="multipart/form-data" target="UpFrame">
    上传备份(.mdb)：<input type="file" id="MdbFile" name="MdbFile" />
    <input type="submit" value="上传" onclick="$('Wait5').style.display=''" />
    <span id="Wait5" style="display:none">上传中…</span><span id="Ok5"></span>
</form>
<iframe name="UpFrame" style="display:none"></iframe>
<form id="form1" runat="server">
    <table>
        <tr><th>文件</th><th>大小</th><th>时间</th><th></th></tr>
        <asp:Repeater ID="RPT_FInfo" runat="server" OnItemCommand="RPT_FInfo_ItemCommand">
            <ItemTemplate>
                <tr>
                    <td><span id="sFName" runat="server"><%# ((CmsApp20.CmsBack.QH_DataRestore.sctFileInfo)Container.DataItem).FileName %></span></td>
                    <td><%# ((CmsApp20.CmsBack.QH_DataRestore.sctFileInfo)Container.DataItem).FileSize %></td>
                    <td><%# ((CmsApp20.CmsBack.QH_DataRestore.sctFileInfo)Container.DataItem).FileTime %></td>
                    <td><asp:LinkButton ID="LBtnCover" runat="server" CommandName="Cover" Text="恢复" OnClientClick="return confirm('确认用此备份覆盖当前数据库?')" />
                        <asp:LinkButton ID="LBtnDel" runat="server" CommandName="Del" Text="删除" OnClientClick="return confirm('确认删除?')" />
                        <asp:LinkButton ID="LBtnDload" runat="server" CommandName="Dload" Text="下载" /></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
</form>
</body>
</html>
