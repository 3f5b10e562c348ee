/*
 * Deletes one related-link row, using the id from the query string, and does so only on the first
 * request. A missing or empty id shows an alert and sends the browser back. Otherwise the id goes
 * in as the @id parameter, and exactly one affected row counts as success; the success and failure
 * alerts both return to the management page, and exceptions are logged.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class QH_RelateLinkDel : System.Web.UI.Page
{
    BLL1.BLL Bll1 = new BLL1.BLL();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
        if (!IsPostBack)
        {
            try
            {
                // A missing id becomes an empty string, so both cases take the same branch.
                string id = Request.QueryString["id"] == null ? "" : Request.QueryString["id"].ToString();
                if (id == "")
                {
                    Response.Write("<script language=javascript>window.alert('参数不对，删除标签失败！');history.back();</script>");
                    return;
                }

                string str_Fileds = "id";
                string[] str_Value = { id };

                string str_Cmd = @"delete from  QH_RelatedLink  where id=@id";


                // Any count other than one, including zero for an id with no matching row, gives
                // the failure alert.
                if (Bll1.UpdateTable(str_Cmd, str_Fileds, str_Value) == 1)
                {

                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveOk", "<script>alert('删除成功！');window.location.href='QH_RelateLinkManage.aspx';</script>");
                }
                else
                {


                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveFail", "<script>alert('删除失败！');window.location.href='QH_RelateLinkManage.aspx';</script>");
                }
            }
            catch (Exception ef)
            {
                SystemError.CreateErrorLog("删除标签错误： " + ef.ToString());
            }
        }
    }
}
