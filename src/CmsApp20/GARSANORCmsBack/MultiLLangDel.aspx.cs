/*
 * Deletes one language-version row named by the id query value, on the first request only. It
 * reads the row's ImgUrl and removes that image file when it resolves inside the upload folder. It
 * then deletes the row and redirects to the manage page through a startup script.
 */
using System;
using System.Data.OleDb;
using System.IO;

using System.Web.SessionState;
using System.Web.UI;

using System.Web.UI.HtmlControls;
using System.Web;


namespace CmsApp20.GARSANORCmsBack
{
    public class MultiLLangDel : System.Web.UI.Page
    {
        private BLL1.BLL Bll1 = new BLL1.BLL();
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
                return;
            if (!IsPostBack)
            {
                try
                {
                    // A missing id is treated the same as an empty one; both show the alert and
                    // send the browser back.
                    string userid = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
                    if (userid == "")
                    {
                        Response.Write("<script language=javascript>window.alert('参数不对，删除失败！');history.back();</script>");
                        return;
                    }
                    string sFealds = "id";
                    string[] sValues = new string[] { userid };
                    {
                        string theImg = Server.MapPath(Convert.ToString(Bll1.DAL1.ExecuteScalar("select ImgUrl from QH_MultiLLang  where id=@id", new OleDbParameter("@id", userid))));
                        // The trailing separator makes the prefix test match only the folder
                        // itself, so a sibling folder such as upload2 does not count as inside
                        // upload.
                        string sBase = Path.GetFullPath(Server.MapPath("../upload/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                        // The comparison ignores case, and a file that no longer exists is skipped
                        // without error.
                        if (Path.GetFullPath(theImg).StartsWith(sBase, StringComparison.OrdinalIgnoreCase) && File.Exists(theImg))
                        {
                            File.Delete(theImg);
                        }
                    }
                    string updsql = "delete from  QH_MultiLLang  where id=@id";
                    // Exactly one affected row counts as success.
                    if (1 == Bll1.UpdateTable(updsql, sFealds, sValues))
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveOk", "<script>alert('删除成功！');window.location.href='MultiLLangManage.aspx';</script>");
                    }
                    else
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveFail", "<script>alert('删除失败！');window.location.href='MultiLLangManage.aspx';</script>");
                    }
                }
                catch (Exception er)
                {
                    // Exceptions are only logged here; no alert or redirect is registered.
                    SystemError.CreateErrorLog("删除语言版本错误： " + er.ToString());
                }
            }
        }


    }
}
