/*
 * Side-menu page whose load only runs Commen1.JudgeLogin with a new BLL's DAL1; on failure the
 * return ends Page_Load, and nothing else happens either way.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BLL1;

namespace CmsApp20.CmsBack
{
    public class Left_MobileManage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            BLL1.BLL Bll1 = new BLL1.BLL();
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
            {
                return;
            }
        }
    }
}
