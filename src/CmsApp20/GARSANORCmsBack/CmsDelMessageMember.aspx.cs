/*
 * Deletes one QH_MessageMember row named by the id query value after the login check, then
 * redirects to the member message list. A missing or non-integer id ends the request with no
 * delete.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CmsApp20.GARSANORCmsBack
{
    public partial class CmsDelMessageMember : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
                return;


            string sID = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
            if (sID == "")
                return;

            int nID;
            if (!int.TryParse(sID, out nID))
                return;

            // nID is an int, so only digits and an optional sign reach the SQL text.
            Bll1.Delete("delete from QH_MessageMember where id=" + nID);
            Response.Redirect("CmsMemberMessage.aspx");
        }
    }
}
