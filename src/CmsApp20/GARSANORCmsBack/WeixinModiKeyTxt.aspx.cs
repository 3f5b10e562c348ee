/*
 * Edits a text auto-reply keyword. DataToBind loads the reply text and KeyEff for query value K,
 * and keeps the loaded keyword in HdnOldKey. On save, a changed keyword is first checked for
 * duplicates; then keyword, text and KeyEff are written to the row found by the old keyword, and
 * the outcome is shown as an alert.
 */
namespace CmsApp20.GARSANORCmsBack
{
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using BLL1;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using OleDbHelper;
    using System.Data.OleDb;

    /// <summary>
    /// WeixinModiKeyTxt 的摘要说明
    /// </summary>
    public class WeixinModiKeyTxt : Page
    {
        private BLL Bll1 = new BLL();

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlInputText Key;
        protected HtmlInputCheckBox EffN;
        protected HtmlTextArea Tmplt;
        protected HtmlGenericControl Btn;
        protected Button BtnSave;
        protected HiddenField HdnHas;
        protected HtmlInputHidden HdnOldKey;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Commen1.JudgeLogin(this.Page, Bll1.DAL1) == false)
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
            // HdnOldKey keeps the keyword as loaded, so a save can still find the row after the
            // keyword input has been edited.
            HdnOldKey.Value = Key.Value = Request.QueryString["K"];
            string[] dArrFs = Bll1.DAL1.ReadDataReaderStringArray("select [text] ,KeyEff from QH_WeixinAuto where [key]=@key", 2, new OleDbParameter[] { new OleDbParameter("@key", HdnOldKey.Value) });

            // The second column is KeyEff; a "True" string checks the box.
            EffN.Checked = (dArrFs[1] == "True" ? 1 : 0) == 1;
            Tmplt.Value = dArrFs[0];

        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // The duplicate check runs only when the keyword was changed; a duplicate stops the
            // save.
            if (HdnOldKey.Value != Key.Value)
            {
                if (Bll1.DAL1.ExecuteReader("select count(id) as co from QH_WeixinAuto where [key]='"
                    + Key.Value.Replace("'", "''") + "'") > 0)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "repeate", "<script>alert('关键字已重复！');</script>");

                    return;
                }
            }

            string strFsql;
            // Turns &lt; and &gt; back into angle brackets before the text is stored.
            string strSubTmp = Tmplt.Value.Replace("&lt;", "<").Replace("&gt;", ">");
            strFsql = "update QH_WeixinAuto set [key]='" + Key.Value.Replace("'", "''") + "',[text]='" + strSubTmp.Replace("'", "''")
                + "',KeyEff='" + (EffN.Checked ? "1" : "0") + "' where [key]='" + HdnOldKey.Value.Replace("'", "''") + "'";
            int executed = Bll1.DAL1.ExecuteNonQuery(strFsql);

            // Success means exactly one row was updated; it then redirects to WeixinBackAuto.aspx.
            if (executed == 1)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>alert('保存成功！');location='WeixinBackAuto.aspx';</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('保存失败！');</script>");
            }
            // Reloads from query value K, not from the edited keyword.
            DataToBind();
        }

    }
}
