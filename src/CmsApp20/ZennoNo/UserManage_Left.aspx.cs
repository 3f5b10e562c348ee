/*
 * Runs only the login check on load and ignores its result, so the page renders unless JudgeLogin
 * itself ends the response.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BLL1;

namespace CmsApp20.ZennoNo
{
    public partial class UserManage_Left : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            BLL b = new BLL();
            Commen1.JudgeLogin(Page, b.DAL1);
        }
    }
}
