/*
 * Custom fields of a module (QH_Parameter, Mdl 3, 4 or 5; ListEdit returns here): fields of the list types
 * (1 select, 3 check boxes, 4 radio buttons) link to ListEdit, which edits their options.
 */
using System;
using System.Data.OleDb;
using System.Web.UI.WebControls;

namespace CmsApp.CmsBack
{
    public class CustomField : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        protected string strMdl;
        protected Repeater RepeaterField;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
            strMdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            RepeaterField.DataSource = Bll1.GetDataTable("select id,name,type from QH_Parameter where [Module]=@Mdl order by CLNG(no_order) asc,id asc", new OleDbParameter("@Mdl", strMdl));
            RepeaterField.DataBind();
        }
    }
}
