/*
 * Backend page that loads a custom template file, chosen by query string, from the active desktop
 * template folder into a text area, and writes the edited text back. Page_Load checks the login,
 * and on the first request DataToBind validates the parameters, builds a breadcrumb label from the
 * column hierarchy, resolves the folder and reads the file. The folder name is kept in ViewState
 * so that BtnSave_Click can rebuild the path on postback. Both the read and the write pass through
 * IsInsideFolder before touching the disk, and after a save DataToBind runs again so the area
 * shows what is now stored.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data.SqlClient;

using System.IO;



namespace CmsApp20.CmsBack
{
    public partial class CustomTmplt : System.Web.UI.Page
    {
        protected string strFName;
        protected string strLM;
        protected string strPath;
        protected string strFNameR;
        protected string strMdlName;

        protected string strDepth;
        protected string strPID;

        protected string strDetail;

        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {
            //权限检查
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;

            // Binding only on the first request matters because Page_Load runs before the click
            // handler; rebinding on postback would overwrite the edited Tmplt value with the old
            // file contents before BtnSave_Click reads it.
            if (!IsPostBack)
            {
                DataToBind();
            }
        }

        #region 自定义方法
        private void DataToBind()
        {
            if (Request.QueryString["Dtl"] == "1")
            {
                strDetail="详细内容页";
            }
            strFNameR = Request.QueryString["File"] == null ? "" : Request.QueryString["File"];
            strMdlName = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            strLM = Request.QueryString["LM"] == null ? "" : Request.QueryString["LM"];
            strDepth = Request.QueryString["Depth"] == null ? "" : Request.QueryString["Depth"];
            strPID = Request.QueryString["PID"] == null ? "" : Request.QueryString["PID"];

            int intPID;
            // A missing parameter or a PID that is not an integer stops binding and hides the save
            // button, so no save can be posted for an unresolved file.
            if (strFNameR == "" || strLM == "" || strMdlName == "" || strDepth == "" || strPID == "" || !int.TryParse(strPID, out intPID))
            {
                Response.Write("<script language=javascript>window.alert('参数错误！');</script>");
                Btn.Style.Add("display", "none");
                return;

            }

            // Reads the path of the template row flagged as used and not mobile; the save handler
            // relies on this ViewState entry and does not repeat the query.
            ViewState["TPath"] = strPath =Convert.ToString( Bll1.DAL1.ExecuteScalar("select TemplatePath from TemplateInfo where IsUsed=true and IsMobile=false"));
            strFName = strPath + "\\" + strFNameR;
            strMdlName =Bll1.GetTmpltFileName( strMdlName);

            if (strDepth == "1")
            {
                // At depth 1 the PID column's name is prefixed: with parent "Home" and LM "News"
                // the label becomes "Home>>News".
                strLM =Convert.ToString( Bll1.DAL1.ExecuteScalar("select ColumnName from QH_Column where id=" + intPID)) + ">>" + strLM;
            }
            if (strDepth == "2")
            {
                // ColSNS[0] is the PID column's name and ColSNS[1] its ParentID, whose name is
                // looked up next, giving "Grandparent>>Parent>>LM".
                string[] ColSNS =Bll1.DAL1.ReadDataReaderStringArray("select ColumnName,ParentID from QH_Column where id=" + intPID, 2);
                strLM = Convert.ToString( Bll1.DAL1.ExecuteScalar("select ColumnName from QH_Column where id=" + ColSNS[1])) + ">>" + ColSNS[0] + ">>" + strLM;
            }


            string strTmpPath = Server.MapPath("..\\template\\" + strPath);
            if (!Directory.Exists(strTmpPath))
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "Dir", "<script>alert('模板路径/template/" + strPath + "不存在！');</script>");

                Response.Write("模板路径/template/" + strPath + "不存在！");
                Btn.Style.Add("display", "none");
                return;
            }

            string strFullName = strTmpPath + "/" + strFNameR;
            // Rejects names such as "../x.html" that resolve outside the template folder, as well
            // as files that do not exist.
            if (!IsInsideFolder(strTmpPath, strFullName) || !File.Exists(strFullName))
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "File", "<script>alert('自定义模板文件/template/" + strPath + "/" + HttpUtility.JavaScriptStringEncode(strFNameR) + "不存在！');</script>");

                Response.Write("自定义模板文件/template/" + strPath + "/" + HttpUtility.HtmlEncode(strFNameR) + "不存在！");
                Btn.Style.Add("display", "none");
                return;
            }
            System.Text.Encoding encoding = System.Text.Encoding.UTF8;
            StreamReader streamReader = null;
            // Stays null if opening or reading throws, which sends control to the unreadable-file
            // branch below instead of binding an empty template.
            string siteinfo = null;
            try
            {
                streamReader = new StreamReader(strFullName, encoding);
                siteinfo = streamReader.ReadToEnd();
            }
            catch (Exception ex)
            {
                SystemError.CreateErrorLog("读自定义模版错误： " + ex.ToString());

            }
            finally
            {
                if (streamReader != null) streamReader.Close();
            }

            if (siteinfo == null)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "File", "<script>alert('未能读取自定义模板文件/template/" + strPath + "/" + strFName + "！');</script>");

                Response.Write("未能读取自定义模板文件/template/" + strPath + "/" + strFName + "！");
                Btn.Style.Add("display", "none");
                return;
            }

            Tmplt.Value = siteinfo;

        }

        /// <summary>
        /// Resolves both paths to absolute form and requires the full path to start with the base
        /// folder, ignoring case; any exception from an invalid path yields false.
        /// </summary>
        private static bool IsInsideFolder(string strBase, string strFull)
        {
            try
            {
                // The trailing separator stops a sibling such as "t1x" from matching the base
                // "t1", since "C:\t\t1x\a" does not start with "C:\t\t1\".
                string strRoot = Path.GetFullPath(strBase).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return Path.GetFullPath(strFull).StartsWith(strRoot, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            System.Text.Encoding encoding = System.Text.Encoding.UTF8;
            StreamWriter streamWriter = null;
            bool blnStaticSite = true;
            try
            {
                string strTmpPath = Server.MapPath("..\\template\\" + ViewState["TPath"]);
                string strFullName = strTmpPath + "/" + Request.QueryString["File"];
                if (IsInsideFolder(strTmpPath, strFullName))
                {
                    streamWriter = new StreamWriter(strFullName, false, encoding);
                    // Turns encoded angle brackets back into literal "<" and ">" before saving, so
                    // a template stored with entities is written as markup; the file is
                    // overwritten, not appended to.
                    streamWriter.Write(Tmplt.Value.Replace("&lt;", "<").Replace("&gt;", ">"));
                    streamWriter.Flush();
                }
                else
                {
                    // A path outside the folder is treated like a write failure, so the same alert
                    // is shown and no file is written.
                    blnStaticSite = false;
                }
            }
            catch (Exception ex)
            {
                blnStaticSite = false;
                SystemError.CreateErrorLog("写模板文件错误： " + ex.ToString());
            }
            finally
            {
                if (streamWriter != null) streamWriter.Close();
            }


            if (!blnStaticSite)
                ClientScript.RegisterStartupScript(this.Page.GetType(), "C", "<script>alert('写模板文件错误,未能修改/template/" + ViewState["TPath"] + "/" + HttpUtility.JavaScriptStringEncode(Request.QueryString["File"]) + "！');</script>");

            // Reloads the file from disk into the text area and refreshes the breadcrumb and
            // ViewState, so on success the text area shows the saved contents.
            DataToBind();
            if (blnStaticSite)
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "OK", "alert('修改成功！');", true); 
        }

    }
}
