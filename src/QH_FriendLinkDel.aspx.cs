/*
 * Deletes one friend link after the login check. It validates the id, removes the logo file named
 * by the row's LogoUrl, then deletes the row and reports the outcome in an alert.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;

public partial class Admin_QH_FriendLinkDel : System.Web.UI.Page
{
    BLL1.BLL Bll1 = new BLL1.BLL();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))//验证登录
        {
            return;
        }
        try
        {
            string id = Request.QueryString["id"];
            int idValue;
            // A missing or non-numeric id alerts an error and returns to the manage page before
            // any file or row is touched.
            if (string.IsNullOrEmpty(id) || !int.TryParse(id, out idValue))
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "changto1err", "<script language=javascript>alert('读取ID错误！');window.location.href='QH_FriendLinkManage.aspx'</script>");

                return;

            }

            string url = Bll1.ReadDataReader("select LogoUrl from QH_FriendLinks where id=" + idValue);
            // The file goes first because once the row is deleted its LogoUrl can no longer be
            // read. Empty and "<NULL>" values are skipped.
            if (url != "" && url != "<NULL>")
            {
                string serverurl = Server.MapPath(url);

                if (System.IO.File.Exists(serverurl))
                {
                    System.IO.File.Delete(serverurl);
                }
            }


            OleDbParameter[] parameters = {
					new OleDbParameter("@ID", id)};
            Bll1.DAL1.ExecuteNonQuery("DELETE from QH_FriendLinks where id=@ID",parameters);

            Response.Write("<script>alert('数据删除成功');window.location.href='QH_FriendLinkManage.aspx'</script>");
        }
        catch (Exception error)
        {
            // Any exception, including one from the file delete, is logged in full and alerted
            // without a redirect. A failed file delete therefore leaves the row in place.
            SystemError.CreateErrorLog("删除友情链接错误： " + error.ToString());

            Response.Write("<script>alert('数据删除失败，请查看错误日志！');</script>");
        }
    }

 
}
