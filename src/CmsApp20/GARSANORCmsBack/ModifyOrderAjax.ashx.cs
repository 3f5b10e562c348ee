/*
 * Sets the Order1 sort value of one row in the news, product, download or image table for an AJAX
 * call. It replies in plain text: 1 on success, a message otherwise. IRequiresSessionState gives
 * the handler the session that the login check reads.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Services;

namespace CmsApp20.GARSANORCmsBack
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class ModifyOrderAjax : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            BLL1.BLL Bll1 = new BLL1.BLL();
            if (!Commen1.IsLoggedIn(context.Session, Bll1.DAL1))
            {
                context.Response.Write("请先登录。");
                return;
            }
            string strColumnID = context.Request.QueryString["Type"];
            string strID = context.Request.QueryString["id"];
            string strOrder = context.Request.QueryString["Order1"];
            if (string.IsNullOrEmpty(strColumnID) || string.IsNullOrEmpty(strID) || string.IsNullOrEmpty(strOrder))
            {
                context.Response.Write("参数错误。");
                return;
            }

            string strDtlTb = "";
            // Type selects the table: 2 news, 3 product, 4 download, 5 image. Any other value
            // leaves strDtlTb empty and is rejected.
            switch (strColumnID)
            {
                case "2":
                    strDtlTb = "QH_News";
                    break;
                case "3":
                    strDtlTb = "QH_Product";
                    break;
                case "4":
                    strDtlTb = "QH_Download";
                    break;
                case "5":
                    strDtlTb = "QH_Img";
                    break;
            }
            if (strDtlTb == "")
            {
                context.Response.Write("参数错误。");
                return;
            }

            int iID, iOrder;
            // Both values must parse as integers, so only numbers are concatenated into the
            // update.
            if (!int.TryParse(strID, out iID) || !int.TryParse(strOrder, out iOrder))
            {
                context.Response.Write("参数错误。");
                return;
            }

            // Exactly one affected row counts as success; an id with no row gives 0 and an error
            // message.
            int iRtn = Bll1.DAL1.ExecuteNonQuery("update " + strDtlTb + " set Order1=" + iOrder + " where id=" + iID);
            if (iRtn != 1)
            {
                context.Response.Write("修改id为" + strID + "的排序错误。");
                return;
            }

            context.Response.Write("1");
        }

        public bool IsReusable
        {
            get
            {
                // Returning false makes ASP.NET create a new handler instance for each request.
                return false;
            }
        }
    }
}
