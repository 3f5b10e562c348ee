/*
 * Lists the banners of QH_BannerImg with the links to add, modify and delete one; QH_AddBanner,
 * QH_ModifyBanner and QH_DelBanner come back here.
 */
using System;
using System.Web.UI.WebControls;

namespace CmsApp20.CmsBack
{
    public class QH_BannerManage : System.Web.UI.Page
    {
        protected Repeater RptBanner;

        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
            RptBanner.DataSource = Bll1.GetDataTable("select id,Title,ImgUrl,flashUrl,no_order from QH_BannerImg order by CLNG(no_order) asc,id asc");
            RptBanner.DataBind();
        }
    }
}
