/*
 * Side-menu page that checks the login with its own OleDbHelper.DAL field passed straight to
 * Commen1.JudgeLogin, without a BLL; nothing else runs on load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BLL1;

namespace CmsApp20.GARSANORCmsBack
{
    public class Left_WebAppManage : System.Web.UI.Page
    {
        OleDbHelper.DAL DAL1 = new OleDbHelper.DAL();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, DAL1))
            {
                return;
            }
        }
    }
}
