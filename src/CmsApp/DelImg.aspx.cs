/*
 * On first load, after the login check passes, deletes the single file named by the FName query
 * value. The path is mapped one folder deeper, and the file is removed only if it exists and
 * resolves inside the upload folder.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing; // 画图

namespace CmsApp
{ 
    /// <summary>
    /// DelImg 的摘要说明
    /// </summary>
    public class DelImg : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BLL1.BLL sBll = new BLL1.BLL();

                if (!Commen1.JudgeLogin(Page, sBll.DAL1))
                {
                    return;
                }

                string strFileName = Request.QueryString["FName"] == null ? "" : Request.QueryString["FName"];
                if (strFileName == "") return;

                // Each "../" becomes "../../", so a client-side path like "../upload/a.jpg" is
                // mapped as "../../upload/a.jpg" from this page's location.
                string sFile = Server.MapPath(strFileName.Replace("../", "../../"));
                if (IsInUploadFolder(sFile) && System.IO.File.Exists(sFile))
                {
                    System.IO.File.Delete(sFile);
                }
            }
        }

        private bool IsInUploadFolder(string sFile)
        {
            // The base path is forced to end in exactly one separator, so a sibling folder such as
            // "upload2" fails the prefix test. GetFullPath resolves ".." segments on both sides
            // before the comparison.
            string sBase = System.IO.Path.GetFullPath(Server.MapPath("../../upload/")).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            return System.IO.Path.GetFullPath(sFile).StartsWith(sBase, StringComparison.OrdinalIgnoreCase);
        }
    }
}
