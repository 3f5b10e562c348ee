/*
 * Lists the orders of OrderSheet, newest first, each linked by its sub_number to the order detail
 * pages; CmsOrderDetailsNew returns here after deleting an order.
 */
using System;

namespace CmsApp20.GARSANORCmsBack
{
    public class CmsOrderManage : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Repeater RepeaterNews;

        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;

            RepeaterNews.DataSource = Bll1.GetDataTable("select sub_number,sub_date,sub_name,sub_TotleCash from OrderSheet order by sub_id desc");
            RepeaterNews.DataBind();
        }
    }
}
