/*
 * Side-menu page with form f111; its load only checks the login through Commen1.JudgeLogin with a
 * new BLL's DAL1, and returns whatever the result.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using BLL1;

namespace CmsApp20.CmsBack
{
    public class Left_Statistics : System.Web.UI.Page
    {
        protected HtmlForm f111;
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
