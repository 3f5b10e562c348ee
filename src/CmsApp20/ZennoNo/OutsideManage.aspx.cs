/*
 * Runs the back-office login check and nothing else. Its result is not tested, so the page carries
 * on either way.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BLL1;
namespace CmsApp20.ZennoNo
{
public class OutsideManage : System.Web.UI.Page
{
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected void Page_Load(object sender, EventArgs e)
    {

        BLL1.BLL Bll1 = new BLL1.BLL();
         Commen1.JudgeLogin(this.Page, Bll1.DAL1);

    }
}

}
