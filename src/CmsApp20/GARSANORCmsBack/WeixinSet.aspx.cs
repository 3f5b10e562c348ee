/*
 * Shows and saves the WeChat switch and credentials in QH_WeixinSet. The first load reads one row
 * into the check box and text boxes, and the save button writes them back.
 */
using System;
using System.Data.OleDb;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CmsApp20.GARSANORCmsBack
{
    /// <summary>
    /// 微信开关和开发者凭据（QH_WeixinSet 的 WeixinOn、AppId、AppSecret）
    /// </summary>
    public class WeixinSet : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected HtmlInputCheckBox WeixinOn;
        protected HtmlInputText AppId;
        protected HtmlInputText AppSecret;
        protected Button BtnSave;

        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
                return;

            if (!IsPostBack)
            {
                // The three fields come back as text, so the boolean WeixinOn is checked against
                // "True".
                string[] str = Bll1.DAL1.ReadDataReaderStringArray("select top 1 WeixinOn,AppId,AppSecret from QH_WeixinSet", 3);
                WeixinOn.Checked = str[0] == "True";
                AppId.Value = str[1];
                AppSecret.Value = str[2];
            }
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // There is no where clause, so every row of QH_WeixinSet is updated. The values are
            // trimmed, and the parameters follow SQL order because OleDb binds them by position.
            int nR = Bll1.DAL1.ExecuteNonQuery("update QH_WeixinSet set WeixinOn=@WeixinOn,AppId=@AppId,AppSecret=@AppSecret",
                new OleDbParameter("@WeixinOn", WeixinOn.Checked), new OleDbParameter("@AppId", AppId.Value.Trim()), new OleDbParameter("@AppSecret", AppSecret.Value.Trim()));
            Page.ClientScript.RegisterStartupScript(Page.GetType(), "Save", nR > 0 ? "<script>alert('修改成功！');</script>" : "<script>alert('修改失败！');</script>");
        }
    }
}
