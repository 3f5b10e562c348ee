/*
 * The PC templates (TemplateDetail returns here): each links to TemplateDetail with the id of the template
 * in use. TemplateShowMobile lists the mobile ones.
 */
using System;
using System.Web.UI.WebControls;

namespace CmsApp20.CmsBack
{
    public class TemplateShow : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        protected string strUsedID;
        protected Repeater RepeaterTemplate;
        protected virtual string IsMobile { get { return "false"; } }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
            strUsedID = Convert.ToString(Bll1.DAL1.ExecuteScalar("select id from TemplateInfo where IsUsed=true and IsMobile=" + IsMobile));
            RepeaterTemplate.DataSource = Bll1.GetDataTable("select id,TemplateName,TemplatePath,Abstract from TemplateInfo where IsMobile=" + IsMobile + " order by id asc");
            RepeaterTemplate.DataBind();
        }
    }
}
