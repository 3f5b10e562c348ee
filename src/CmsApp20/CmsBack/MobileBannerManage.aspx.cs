/*
 * Lists the mobile banners of QH_MobileBanner with the link to modify one; MobileModifyBanner comes
 * back here.
 */
using System;
using System.Web.UI.WebControls;

namespace CmsApp20.CmsBack
{
    public class MobileBannerManage : System.Web.UI.Page
    {
        protected Repeater RptBanner;

        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
            RptBanner.DataSource = Bll1.GetDataTable("select id,Title,ImgUrl,ImgLink,no_order from QH_MobileBanner order by CLNG(no_order) asc,id asc");
            RptBanner.DataBind();
        }
    }
}
