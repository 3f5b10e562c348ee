/*
 * Page code-behind whose load handler does nothing, so only its markup renders.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace CmsApp20.GARSANORCmsBack
{
    public partial class WeixinGuest : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
