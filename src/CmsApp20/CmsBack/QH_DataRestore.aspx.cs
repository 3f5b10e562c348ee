/*
 * Lists the .mdb backup files found in ../DBBAK/ and lets a logged-in user act on one row: copy it
 * over the live database file named by the dbPath app setting under ../App_Data/, delete it, or
 * download it. Page_Load binds the list only on the first request. Each repeater command rebuilds
 * the file path from the row's sFName text and, except for a download, rebinds the list afterwards
 * so a deleted file drops out at once.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.IO;

namespace CmsApp20.CmsBack
{
    public class QH_DataRestore : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Repeater RPT_FInfo;

        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {
            // A failed login check ends Page_Load before any file listing is read.
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
            if (!IsPostBack)
            {
                RPTDataTOBind();
            }
        }

        private void RPTDataTOBind()
        {
            List<sctFileInfo> FInfo = new List<sctFileInfo>();
            List<sctFileInfo> tmpInfo = new List<sctFileInfo>();
            
            DirectoryInfo di = new DirectoryInfo(Server.MapPath("../DBBAK/"));
            // A missing backup folder returns before DataBind, so nothing is listed and no error
            // is raised.
            if (!di.Exists) return;

            FileInfo[] Fi = Array.FindAll(di.GetFiles("*", SearchOption.TopDirectoryOnly), f => f.Extension.Equals(".mdb", StringComparison.OrdinalIgnoreCase)); // *.mdb in any case, as on Windows

            foreach (FileInfo fi in Fi)
            {
                sctFileInfo fileinfo = new sctFileInfo(fi.Name, BLL1.CompressAcDb.CountSize(fi.Length), fi.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                tmpInfo.Add(fileinfo);
            }
            // Copies tmpInfo back to front, so a GetFiles order of a, b, c is bound as c, b, a.
            for (int i = tmpInfo.Count; i > 0; i--)
            {
                FInfo.Add(tmpInfo[i - 1]);
            }
            RPT_FInfo.DataSource = FInfo;
            RPT_FInfo.DataBind();
        }

        protected void RPT_FInfo_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            // The file name is taken from the sFName element's text in the clicked row, so the
            // repeater template must render the exact file name there.
            HtmlContainerControl sFName = (HtmlContainerControl)e.Item.FindControl("sFName");
            string strFileName = Server.MapPath("../DBBAK/" + sFName.InnerText);
            bool bOK;
            FileInfo fi;
            switch (e.CommandName)
            {
                case "Cover":
                    bOK = true;
                    try
                    {
                        // Overwrite is true, so an existing live database file is replaced; a
                        // failure is logged and reported by alert instead of being thrown.
                        File.Copy(strFileName, Server.MapPath("../App_Data/" + System.Configuration.ConfigurationManager.AppSettings["dbPath"]), true);
                    }
                    catch (Exception ee)
                    {
                        bOK = false;
                        SystemError.CreateErrorLog("覆盖数据库错误： " + ee.ToString());
                    }
                    if (bOK)
                    {
                        ClientScript.RegisterStartupScript(this.GetType(), "COK", "<script>alert('覆盖数据库成功')</script>");
                    }
                    else
                    {
                        ClientScript.RegisterStartupScript(this.GetType(), "CNotOK", "<script>alert('覆盖数据库失败')</script>");
                    }
                    break;
                case "Del":
                    try
                    {
                        // A file that is already gone is skipped, and errors are only logged, so
                        // the user gets no alert either way; the rebind after the switch shows the
                        // result.
                        if (File.Exists(strFileName))
                        {
                            File.Delete(strFileName);
                        }
                    }
                    catch (Exception ee)
                    {
                        SystemError.CreateErrorLog("删除数据库文件错误： " + ee.ToString());
                    }
                    break;
                case "Dload":
                    fi = new FileInfo(strFileName);
                    Response.Clear();
                    Response.ClearHeaders();
                    // With buffering off, TransmitFile streams the file from disk; the name is
                    // URL-encoded so non-ASCII names survive the header.
                    Response.Buffer = false;
                    Response.ContentEncoding = System.Text.Encoding.GetEncoding("UTF-8");
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + Server.UrlEncode(fi.Name));
                    Response.AddHeader("Content-length", fi.Length.ToString());
                    Response.ContentType = "application/octet-stream";
                    Response.TransmitFile(fi.FullName);
                    Response.Flush();
                    Response.Close();
                    // Response.End stops the request, so the rebind after the switch does not run
                    // for a download.
                    Response.End();
                    break;
            }
            RPTDataTOBind();
        }

        #region //自定义
        /// <summary>
        /// One repeater row: the file name, the size text from CompressAcDb.CountSize and the last
        /// write time as yyyy-MM-dd HH:mm:ss.
        /// </summary>
        protected struct sctFileInfo
        {
            public string FileName;
            public string FileSize;
            public string FileTime;
            public sctFileInfo(string sN, string sS, string sT)
            {
                FileName = sN;
                FileSize = sS;
                FileTime = sT;
            }
        }
        #endregion
    }
}
