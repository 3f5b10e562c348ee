/*
 * Completes site setup. On first load it copies the site-info row into the form and shows the
 * running assembly version. On save it may rename the admin directory, then inserts an
 * administrator account and updates the site-info row. It then deletes the install folder and the
 * static index, regenerates the home page from the active template, sends the browser to the new
 * admin login and reports the install. ViewState carries the row id and the stored admin directory
 * from the load to the save postback. A failed database step moves the directory back, and a
 * failed site update also removes the inserted account.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

namespace CmsApp20.install
{
    public partial class Install : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        protected string strIP;
        /// <summary>
        /// Stays "0.0" unless a site-info row is found on load.
        /// </summary>
        protected string strVersion = "0.0";

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                GetSiteInfoContents();
            }
        }

        /// <summary>
        /// 读取首页信息数据
        /// </summary>
        private void GetSiteInfoContents()
        {

            // The array holds 16 slots in select order. A non-null Version in slot 15 is taken to
            // mean that a row exists.
            string[] str = Bll1.DAL1.ReadDataReaderStringArray("select top 1 id,SiteTitle,SiteDescription,SiteKeyword,CopyrightInfo,Tel,ICPBackup,Fax,Mobile,Email,Contact,AdminDir,TMShowType,Author,CompanyName, Version from QH_SiteInfo ", 16);


            if (str[15] != null)//有记录
            {
                SiteTitle.Value = str[1];
                SiteDescription.Value = str[2];
                SiteKeyword.Value = str[3];
                // Both id and the full stored directory are kept for the save postback. There the
                // UPDATE's WHERE clause and the rename comparison depend on them.
                this.ViewState["id"] = str[0];
                CopyrightInfo.Value = str[4];
                Tel.Value = str[5];
                ICPBackup.Value = str[6];
                Mobile.Value = str[8];
                Email.Value = str[9];
                Contact.Value = str[10];
                this.ViewState["AdminDir"] = str[11];
                // Strips the eight-character prefix that BtnSave_Click prepends, so the box shows
                // only the user's part. The stored value must therefore be at least eight
                // characters long.
                AdminDir.Value = str[11].Substring(8);
                // The selector is always reset to "0", whatever is stored in slot 12.
                TMShowType.Value = "0";
                Author.Value = str[13];
                CompanyName.Value = str[14];

                this.strVersion = LbVersion.Text = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            }
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // Both sides are lower-cased, so a change that only affects letter case does not count
            // as a rename.
            string DirNew = ("GARSANOR" + AdminDir.Value.Trim()).ToLower();
            string DirOld = ((string)this.ViewState["AdminDir"]).Trim().ToLower();
            if (DirNew != DirOld)//后台管理目录改变
            {
                string sourcePath, destPath;
                // Here sourcePath is the new location and destPath is the existing old directory.
                // The move goes from destPath to sourcePath, so the old directory must exist and
                // the new one must not.
                sourcePath = Server.MapPath("~/" + DirNew);
                destPath = Server.MapPath("~/" + DirOld);
                if (!Directory.Exists(destPath))
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "noexist", "<script>alert('原后台管理目录不存在！');window .onload =function(){Show(3);};</script>");
                    return;
                }
                if (Directory.Exists(sourcePath))//如果目标存在 
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "exist", "<script>alert('要改的后台管理目录已存在！请重新命名！');window .onload =function(){Show(3);};</script>");
                    return;
                }
                // Each catch shows an alert and returns before any database write, so a failed
                // move leaves both the directory and the data untouched.
                try
                {
                    //移动文件夹
                    Directory.Move(destPath, sourcePath);
                }
                catch (ArgumentNullException)
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "emp", "<script>alert('目录名为空！');window .onload =function(){Show(3);};</script>");
                    return;
                }
                catch (System.Security.SecurityException)
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "right", "<script>alert('当前用户没有更改目录的权限！');window .onload =function(){Show(3);};</script>");
                    return;
                }
                catch (ArgumentException)
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "emplu", "<script>alert('路径为空字符串，或仅为空格，或包含非法字符！');window .onload =function(){Show(3);};</script>");
                    return;
                }
                catch (IOException ex)
                {
                    // Colons, apostrophes and backslashes are swapped for other characters before
                    // the message is placed inside the alert's single-quoted string. The full
                    // exception goes to the error log.
                    string input = ex.Message.Replace(":", "：");
                    input = input.Replace("'", "’");
                    input = input.Replace("\\", "/");
                    SystemError.CreateErrorLog("修改后台管理目录错误： "+ex.ToString());

                    ClientScript.RegisterStartupScript(this.GetType(), "keyword", "<script>alert('"+ input +"请重起IIS，再试一次！');window .onload =function(){Show(3);};</script>");
                    return;
                }
            }


            // The password is stored as its MD5 hash. Anything other than one inserted row moves
            // the directory back, so the file system again matches the unchanged AdminDir column.
            if (Bll1.DAL1.ExecuteNonQuery("insert into admin([admin],pwd) values(@admin,@pwd)", new System.Data.OleDb.OleDbParameter("@admin", Adminuser.Value.Trim())
                    , new System.Data.OleDb.OleDbParameter("@pwd", System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(PWord.Value.Trim(), "MD5"))) != 1)
            {
                if (DirNew != DirOld) Directory.Move(Server.MapPath("~/" + DirNew), Server.MapPath("~/" + DirOld));
                Response.Write("<script>alert('安装失败，请检查文件目录权限是否可写！\\n');</script>");
                return;
            }

            // OleDb binds parameters by position, not by name, so the order of the arguments below
            // must follow the placeholders in the SQL text. The row id is concatenated in from
            // ViewState.
            if (Bll1.DAL1.ExecuteNonQuery("Update QH_SiteInfo Set SiteTitle=@SiteTitle, SiteDescription=@SiteDescription,SiteKeyword=@SiteKeyword,CopyrightInfo=@CopyrightInfo,ICPBackup=@ICPBackup,Tel=@Tel"
                + ",Mobile=@Mobile,Email=@Email,Contact=@Contact,AdminDir=@AdminDir,TMShowType=@TMShowType"
                + ",Author=@Author,CompanyName=@CompanyName where id=" + (string)this.ViewState["id"]
                , new System.Data.OleDb.OleDbParameter("@SiteTitle", SiteTitle.Value.Trim())
                , new System.Data.OleDb.OleDbParameter("@SiteDescription", SiteDescription.Value.Trim())
                , new System.Data.OleDb.OleDbParameter("@SiteKeyword", SiteKeyword.Value.Trim())
                , new System.Data.OleDb.OleDbParameter("@CopyrightInfo", CopyrightInfo.Value.Trim())
                , new System.Data.OleDb.OleDbParameter("@ICPBackup", ICPBackup.Value.Trim())
                , new System.Data.OleDb.OleDbParameter("@Tel", Tel.Value.Trim())
                , new System.Data.OleDb.OleDbParameter("@Mobile", Mobile.Value.Trim())
                , new System.Data.OleDb.OleDbParameter("@Email", Email.Value.Trim())
                , new System.Data.OleDb.OleDbParameter("@Contact", Contact.Value.Trim())
                , new System.Data.OleDb.OleDbParameter("@AdminDir", "GARSANOR" + AdminDir.Value.Trim())
                , new System.Data.OleDb.OleDbParameter("@TMShowType", TMShowType.Value.Trim())
                , new System.Data.OleDb.OleDbParameter("@Author", Author.Value.Trim())
                , new System.Data.OleDb.OleDbParameter("@CompanyName", CompanyName.Value.Trim())) != 1)
            {
                // Rollback deletes the account just inserted, matching the same name and the same
                // hash, and then restores the directory.
                Bll1.DAL1.ExecuteNonQuery("delete from admin where [admin]=@admin and pwd=@pwd", new System.Data.OleDb.OleDbParameter("@admin", Adminuser.Value.Trim())
                    , new System.Data.OleDb.OleDbParameter("@pwd", System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(PWord.Value.Trim(), "MD5")));
                if (DirNew != DirOld) Directory.Move(Server.MapPath("~/" + DirNew), Server.MapPath("~/" + DirOld));
                Response.Write("<script>alert('安装失败，请检查文件目录权限是否可写！\\n');window .onload =function(){Show(3);};</script>");
                return;
            }

            //删除安装目录
            string physicalPath;
            physicalPath = Server.MapPath("."); // the install folder ("" maps to the site root on Mono)
            // The recursive delete removes this page's own folder. It runs only after both
            // database writes have succeeded.
            if (Directory.Exists(physicalPath))
            {
                Directory.Delete(physicalPath, true);
            }
            // The static index is removed before the home page is regenerated from the template.
            string physicalPathIndex = Server.MapPath("../index.htm");
            if (File.Exists(physicalPathIndex))
            {
                File.Delete(physicalPathIndex);
            }
            //生成首页
            string strTemplatePath = System.Convert.ToString(Bll1.DAL1.ExecuteScalar("select TemplatePath from TemplateInfo where IsUsed=true and IsMobile=false"));
            string homePath = Server.MapPath("..\\template\\") + strTemplatePath + "/Module_home.aspx";
            if (System.IO.File.Exists(homePath))//模版存在，生成首页
            {
                TProcess.CreateStatic CreateStatic1 = new TProcess.CreateStatic(Request.Url.AbsoluteUri);
                CreateStatic1.CreateHome(homePath, "");
            }

            // The redirect target is built from DirNew, the lower-cased prefixed directory name.
            Response.Write("<script>alert('安装成功，系统将自动转向网站后台目录！\\n');window.location='../" + DirNew + "/Admin_Login.Aspx';</script>");

            //安装统计
            System.Net.WebClient wc = new System.Net.WebClient();
            // The report request carries the version label. Any exception is swallowed, so the
            // outcome shown to the user does not depend on it.
            try
            {
                byte[] buff = wc.DownloadData("http://stats.example/AjaxInsStat.ashx?IP=127.0.0.1&Ver=" + LbVersion.Text);
            }
            catch(Exception) { }
        }
    }

}
