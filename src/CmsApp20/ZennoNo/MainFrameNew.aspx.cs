/*
 * Admin frame page: once the login check passes, the first load points the topFrame element at
 * topframe.aspx.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BLL1;
using CmsApp;

namespace CmsApp20.ZennoNo
{
    public partial class MainFrameNew : System.Web.UI.Page
    {
        BLL Bll1 = new BLL();//业务层

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
            {
                return;
            }
            if (!this.IsPostBack)
            {
                // Set only on first load; HTML control attributes are kept in view state, so
                // postbacks keep the src.
                this.topFrame.Attributes.Add("src", "topframe.aspx");


            }
        }
    }
}
