/*
 * Loads and saves the single recruitment-settings row (id 1), which holds an on/off expiration
 * flag shown as two radio buttons and a text value shown in a textarea. Page_Load runs the login
 * check first and fills the form only on the first request. Save posts both values back by
 * parameter name and redirects to the listing page when it succeeds, and Reset reloads the stored
 * row over any edits.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace CmsApp20.CmsBack
{
    public partial class ZhaoPin_Set : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Nothing else on the page runs unless the login check passes.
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
            DataTable dt = Bll1.GetDataTable("select * from QH_ZhaoPinSet where id=1");
            // A missing table or an empty result leaves the controls at their markup defaults.
            if (dt == null)
            {
                return;
            }
            if (dt.Rows.Count == 0)
            {
                return;
            }

            // The column must hold a non-null boolean for this cast. Off is always set to the
            // opposite, so exactly one radio shows as checked.
            this.On.Checked = (bool)dt.Rows[0]["ExpirationOpen"];
            this.Off.Checked = !this.On.Checked;
            this.RepChar.Value=dt.Rows[0]["RepChar"].ToString();
        }
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // The value comes from the raw form post under the radio group's name. When neither
            // radio is checked, that key is absent and "0" is stored.
            string expirationopen = Request.Form["EXOpen"];
            expirationopen = expirationopen == null ? "0" : expirationopen;

            // The names in this list must match colValue position for position and match the @
            // placeholders in the SQL. The id is fixed at "1".
            string colName = "ExpirationOpen,RepChar,id";
            string[] colValue = { expirationopen, this.RepChar.Value.Trim(), "1" };
            string sql = "UPDATE QH_ZhaoPinSet SET ExpirationOpen=@ExpirationOpen,RepChar=@RepChar WHERE ID=@id";

            int RetVal = Bll1.UpdateTable(sql, colName, colValue);
            // Success means exactly one row was updated.
            if (RetVal == 1)
            {
                Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>alert('招聘设置修改成功！');location='ZhaoPinManage.aspx';</script>");
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
            }
        }
        protected void Button1_Click(object sender, EventArgs e)
        {
            string url = "ZhaoPinManage.aspx";
            Server.Transfer(url);
        }
        protected void BtnReset_Click(object sender, EventArgs e)
        {
            this.DataToBind();
        }

    }
}
