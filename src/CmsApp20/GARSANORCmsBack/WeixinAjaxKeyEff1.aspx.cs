/*
 * Marks one keyword in QH_WeixinAuto as active or inactive, using query parameters C and K, and
 * replies with plain text.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BLL1;

namespace CmsApp20.GARSANORCmsBack
{
    public partial class WeixinAjaxKeyEff1 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            BLL bll = new BLL();
            if (!Commen1.JudgeLogin(this.Page, bll.DAL1))
            {
                return;
            }
            // Only the exact text "true" sets 1; anything else, including a missing C, sets 0.
            string eff = Request.QueryString["C"] == "true" ? "1" : "0";
            string key = Request.QueryString["K"];
            string safeKey = (key ?? "").Replace("'", "''");
            int count = bll.DAL1.ExecuteNonQuery("update QH_WeixinAuto set KeyEff='" + eff + "' where [key]='" + safeKey + "'");
            if (count > 0)
            {
                // Every row with that key is updated, and any positive count reports success with
                // the key echoed back.
                Response.Write("关键字" + key + "已设置为" + (eff == "1" ? "有效。" : "无效。"));
            }
            else
            {
                Response.Write("设置失败。");
            }

        }

    }
}
