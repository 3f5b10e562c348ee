/*
 * Shows one QH_MessageMember record and lets the reply be edited and saved. The id is checked as
 * an integer on first load and kept in ViewState, so the save and reset postbacks reuse it.
 * DataToBind fills the string fields and the reply box from the row. Save and reset both call it
 * again afterwards.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CmsApp20.GARSANORCmsBack
{
    public partial class CmsLookMessageMember : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// Set by DataToBind on each bind; as plain fields they last only for the current request.
        /// </summary>
        protected string strName;

        protected string strTel;

        protected string strEmail;

        protected string strContact;

        protected string strInfo;

        protected string strAddDate;

        protected string strIdentity;

        protected string strMobile;

        protected string strTitle;

        protected string strSource;

        protected string strBak1;

        protected string strBak2;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
                return;

            if (!IsPostBack)
            {
                if (Request.QueryString["id"] == null)
                    return;

                int nID;
                if (!int.TryParse(Request.QueryString["id"], out nID))
                    return;

                // If the id is missing or not an integer, this is never set, and no record loads.
                ViewState["id"] = Request.QueryString["id"].ToString();

                DataToBind();
            }
        }

        void DataToBind()
        {
            DataTable dt = Bll1.GetDataTable("select * from QH_MessageMember where id=" + (string)ViewState["id"]);
            if (dt == null)
                return;

            if (dt.Rows.Count == 0)
                return;

            strName = dt.Rows[0]["Name"].ToString();

            strInfo = dt.Rows[0]["Info"].ToString();

            // An empty AddDate shows the current time; otherwise it is formatted, for example
            // 2024-03-05 14:07:09.
            strAddDate = dt.Rows[0]["AddDate"].ToString() == "" ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") : ((DateTime)dt.Rows[0]["AddDate"]).ToString("yyyy-MM-dd HH:mm:ss");

            strTitle = dt.Rows[0]["title"].ToString();

            TAReply.Value=dt.Rows[0]["Reply"].ToString();


        }
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            string sFields = "Reply,id";
            // The reply is trimmed; the value order matches sFields.
            string[] bb = { TAReply.Value.Trim(),(string)ViewState["id"]};
            string sSql = "UPDATE QH_MessageMember SET Reply=@Reply WHERE ID=@id";

            // Success means exactly one row was updated.
            if (Bll1.UpdateTable(sSql, sFields, bb) == 1)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>alert('修改成功！');</script>");
            }
            else
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");

            // Re-reads the row so the fields and reply box show the stored values.
            DataToBind();
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            Response.Redirect("CmsMemberMessage.aspx");
        }

        protected void BtnReset_Click(object sender, EventArgs e)
        {
            // Discards unsaved edits by reloading the reply from the database.
            DataToBind();
        }
    }
}
