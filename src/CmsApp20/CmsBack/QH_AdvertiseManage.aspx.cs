/*
 * Lists the adverts of QH_Advertise with the link to add one; QH_AddAdvertise comes back here.
 */
using System;
using System.Web.UI.WebControls;

namespace CmsApp20.CmsBack
{
    public class QH_AdvertiseManage : System.Web.UI.Page
    {
        protected Repeater RptAd;

        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
            RptAd.DataSource = Bll1.GetDataTable("select id,[order],title,linkUrl from QH_Advertise order by CLNG([order]) asc,id asc");
            RptAd.DataBind();
        }
    }
}
