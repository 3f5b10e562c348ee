/*
 * Sends a QH_DownLoad file chosen by the id query value. GetFileName reads DownloadUrl and hits
 * and keeps hits plus one in nNumber, and http or https addresses are redirected to. A file found
 * on disk has its count saved and is then either redirected to for ZIP, DOC, DOCX, RAR and XLS, or
 * streamed as an attachment. The stored path is mapped relative to this page as given.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BLL1;

/// <summary>
/// 下载大软件
/// </summary>
public partial class DownloadFile : System.Web.UI.Page
{
    /// <summary>
    /// Set by GetFileName and written by SetDownloadCount, so the lookup must come first.
    /// </summary>
    private int nNumber;
    BLL1.BLL Bll1 = new BLL1.BLL();
    protected void Page_Load(object sender, EventArgs e)
    {
        string strID = Request.QueryString["id"];
        if (string.IsNullOrEmpty(strID))
        {
            Response.Write("<script>alert('下载文件id号为空！');history.back();</script>");
            return;
        }
        string filename = GetFileName(strID);
        if (string.IsNullOrEmpty(filename))
        {
            Response.Write("<script>alert('没有此下载文件！');history.back();</script>");
            return;
        }
        if (filename.Contains("http://") || filename.Contains("https://"))
        {
            Response.Redirect(filename);
            return ;
        }
        string strFile = Server.MapPath(filename);
        string filename2 = filename;
        if (System.IO.File.Exists(strFile))
        {
            SetDownloadCount(strID);
            string strType = filename.Substring(filename.LastIndexOf(".") + 1).ToUpper();
            if (strType == "ZIP" || strType == "DOC" || strType == "DOCX" || strType == "RAR" || strType == "XLS")
            {
                Response.Redirect(filename2);
                return;
            }

            System.IO.FileInfo info = new System.IO.FileInfo(strFile);
            Response.Clear(); //清除buffer缓存中的内容输出：
            Response.ClearHeaders();
            Response.Buffer = false;
            Response.ContentEncoding = System.Text.Encoding.GetEncoding("UTF-8");
            Response.AddHeader("Content-Disposition", "attachment; filename=" + Server.UrlEncode(info.Name));
            Response.ContentType = "application/octet-stream";
            Response.TransmitFile(info.FullName);
            Response.Flush();
        }
        else
        {
            Response.Write("<script>alert('文件不存在！');history.back();</script>");
        }
    }

    private string GetFileName(string strID)
    {
        string str = "";
        string[] str2 = Bll1.DAL1.ReadDataReaderStringArray("select DownloadUrl,hits from QH_DownLoad where id=@id", 2, new System.Data.OleDb.OleDbParameter("@id", strID.Trim()));
        str = str2[0];
        // Null or blank hits counts as 0.
        str2[1] = (str2[1] == null || str2[1].Trim() == "") ? "0" : str2[1];
        nNumber = int.Parse(str2[1])+ 1;
        return str;
    }

    private void SetDownloadCount(string strID2)
    {
        if (strID2 == "")
        {
            SystemError.CreateErrorLog("未能读取下载文件ID！");
            return;
        }
        // The id may carry surrounding spaces, which Trim removes before the update. An empty id
        // is logged and skipped, and a non-numeric one is skipped without logging.
        if (!Regex.IsMatch(strID2, "^\\s*\\d+\\s*$"))
            return;
        Bll1.DAL1.ExecuteNonQuery("Update QH_DownLoad Set hits='" + nNumber.ToString() + "' where id=" + strID2.Trim());
    }

}
