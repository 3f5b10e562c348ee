/*
 * Deletes one row from QH_Tags by the id in the query string, once the login check passes and the
 * Mdl query value is one of the accepted module codes. The page then shows a browser alert and
 * sends the browser back to QH_TagsType.aspx with the same Mdl value, so the list it came from is
 * shown again.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

public partial class QH_TagsDel : System.Web.UI.Page
{
    protected HtmlForm form1;

    private BLL1.BLL Bll1 = new BLL1.BLL();

    protected void Page_Load(object sender, System.EventArgs e)
    {
        // When the login check returns false, the page stops here and nothing is deleted.
        if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
        if (!IsPostBack)
        {
            try
            {
                string id = (Request.QueryString["id"] == null ? "" : Request.QueryString["id"]);
                string strMdl = Request.QueryString["Mdl"];
                Boolean DataIsOK = false;
                // DataIsOK set to true means the parameters are rejected; for example, Mdl=7, or
                // no Mdl at all, makes it true, and the page goes back in history.
                if (string.IsNullOrEmpty(strMdl))
                    DataIsOK = true;
                if ((strMdl != "2") && (strMdl != "3") && (strMdl != "4") &&
                    (strMdl != "5") && (strMdl != "20") && (strMdl != "21"))
                    DataIsOK = true;
                if ((id == "") || (DataIsOK))
                {
                    Response.Write("<script language=javascript>window.alert('参数不对，删除标签失败！');history.back();</script>");
                    return;
                }

                string FieldName = "id";
                string sql;
                string[] FieldValues = new string[1] { id };

                sql = "delete from  QH_Tags  where id=@id";
                // Only a count of exactly one affected row counts as success; zero rows, such as
                // an id already gone, takes the failure branch.
                if (Bll1.UpdateTable(sql, FieldName, FieldValues) == 1)
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "saveOk", "<script>alert('删除成功！');window.location.href='QH_TagsType.aspx?Mdl=" + strMdl + "';</script>");
                }
                else
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "saveFail", "<script>alert('删除失败！');window.location.href='QH_TagsType.aspx?Mdl=" + strMdl + "';</script>");
                }


            }
            catch(Exception ex)
            {
                // Errors are only logged, so the response carries no alert or redirect in that
                // case.
                SystemError.CreateErrorLog("删除标签错误： " + ex.ToString());
            }
        }
    }
}
