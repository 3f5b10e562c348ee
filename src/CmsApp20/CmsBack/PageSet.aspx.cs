/*
 * Shows which layout modules a section uses, based on the id, idP and Mdl query values. Module 7
 * reveals only the Mdl7 block. Any other module reveals Mdl and preselects three dropdowns whose
 * options are read as modules 1 upward.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using OleDbHelper;

namespace CmsApp20.CmsBack
{
    public class PageSet : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl Mdl7;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Mdl;
        protected System.Web.UI.HtmlControls.HtmlSelect UpMdl;
        protected System.Web.UI.HtmlControls.HtmlSelect LeftMdl;
        protected System.Web.UI.HtmlControls.HtmlSelect RightMdl;
        private BLL1.BLL Bll1 = new BLL1.BLL();

        private string strID;//栏目ID
        private string strIDP;//父栏目ID
        private string strMdl;//栏目模型

        protected void Page_Load(object sender, EventArgs e)
        {

            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
            {
                return;
            }
            if (!IsPostBack)
            {
                DataToBind();
            }
        }


        private void DataToBind()
        {

            strID = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
            strIDP = Request.QueryString["idP"] == null ? "" : Request.QueryString["idP"];
            strMdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];

            // All three values are required. If any is missing, every control stays as the markup
            // set it.
            if (strID == "" || strIDP == "" || strMdl == "")
            {
                return;
            }

            if (strMdl == "7")
            {
                Mdl7.Style.Add("display", "");
                return;
            }

            Mdl.Style.Add("display", "");

            // Modules are 1-based, so the index is the module minus 1. For example, a top-level
            // section (idP "0") with Mdl "3" gets index 2 in Up and Left. Otherwise Up and Left
            // take the parent's Module column from QH_Column. int.Parse throws on a non-numeric
            // value.
            UpMdl.SelectedIndex = LeftMdl.SelectedIndex = strIDP == "0" ? int.Parse(strMdl) - 1 : Convert.ToInt32(Bll1.DAL1.ExecuteScalar("select [Module] from QH_Column where id=" + int.Parse(strIDP))) - 1;
            RightMdl.SelectedIndex = int.Parse(strMdl) - 1;

            // Shows the section's own module, for display only.
            RightMdl.Disabled = true;



        }
    }
}
