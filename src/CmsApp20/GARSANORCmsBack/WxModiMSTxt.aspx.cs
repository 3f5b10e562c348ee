/*
 * Edits the text of a text mass-send record and can send it through the WeChat mass-send API.
 * DataToBind loads the title from the query string and the content row linked by MID. HdnHas marks
 * whether that row exists, so BtnSave_Click knows whether to insert or update it. Saving may also
 * rename the QH_WxMassSend record and move state 1 to 2. BtnMS_Click gets an access token and
 * posts the textarea text to the sendall endpoint.
 */
namespace CmsApp20.GARSANORCmsBack
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Newtonsoft.Json;
    using BLL1;
    using System.Web.Services;
    using System.Data.OleDb;

    public class WxModiMSTxt : System.Web.UI.Page
    {
        protected string strPage, strSel;

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlInputText Key;
        protected HtmlInputCheckBox EffN;
        protected HtmlTextArea Tmplt;
        protected HtmlGenericControl Btn;
        protected Button BtnSave;
        protected Button BtnMS;
        protected HiddenField HdnHas;
        protected HtmlInputHidden HdnOldKey;

        private BLL Bll1 = new BLL();
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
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
            // HdnOldKey keeps the title as it was loaded, so that BtnSave_Click writes the title
            // only when the user has changed it.
            HdnOldKey.Value = Key.Value = Request.QueryString["title"];

            string sID = Request.QueryString["id"];
            string sState = Request.QueryString["state"];

            strPage = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            strSel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];
            string[] str = Bll1.DAL1.ReadDataReaderStringArray("select content from QH_WxMSContent where Mid=@id", 1,
                new OleDbParameter("@id", sID));
            // A null first value means there is no content row yet. HdnHas "0" makes the next save
            // insert one, and sending stays disabled until something is saved.
            if (str[0] == null)
            {
                BtnMS.Enabled = false;
                HdnHas.Value = "0";
            }
            else
            {
                Tmplt.Value = str[0];
            }
        }

        protected void BtnSave_Click(object sender, System.EventArgs e)
        {
            string sID = ToSqlId(Request.QueryString["id"]);
            string sState = Request.QueryString["state"];

            strPage = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            strSel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];
            string sqlstr = "";
            // There are four cases. A changed title with state 1 writes both the title and state
            // 2; a changed title alone writes only the title; state 1 alone writes state 2; and
            // otherwise no update runs here.
            if (HdnOldKey.Value != Key.Value.Trim())
            {
                if (sState == "1")
                {
                    sqlstr = "update QH_WxMassSend set title='" + ToSqlText(Key.Value.Trim()) +
                             "',state='2' where id=" + sID;

                    if (strSel != "")
                    {
                        // Sel keeps its first two characters and ends in 3, so "ab1" becomes
                        // "ab3", in step with the state change.
                        strSel = strSel.Substring(0, 2) + "3";
                    }
                }
                else
                {
                    sqlstr = "update QH_WxMassSend set title='" + ToSqlText(Key.Value.Trim()) + "' where id=" + sID;
                }
            }
            else
            {
                if (sState == "1")
                {
                    sqlstr = "update QH_WxMassSend set state='2' where id=" + sID;

                    if (strSel != "")
                    {
                        strSel = strSel.Substring(0, 2) + "3";
                    }
                }
            }

            if (sqlstr != "")
            {
                Bll1.DAL1.ExecuteNonQuery(sqlstr);
            }

            string tmp = Tmplt.Value.Replace("&lt;", "<").Replace("&gt;", ">");
            if (HdnHas.Value == "0")
            {
                // ToSqlText doubles quotes inside the literal, and sID is already an integer
                // literal from ToSqlId.
                sqlstr = "insert into QH_WxMSContent(MID,content) values(" + sID + ",'" +
                         ToSqlText(tmp) + "')";
            }
            else
            {
                sqlstr = "update QH_WxMSContent set content='" + ToSqlText(tmp) + "' where MID=" + sID;
            }

            // After a successful write the row exists, so HdnHas is cleared to make later saves
            // update it, and sending is enabled. On failure the form is reloaded from storage.
            if (Bll1.DAL1.ExecuteNonQuery(sqlstr) == 1)
            {
                HdnHas.Value = "";
                BtnMS.Enabled = true;
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>alert('保存成功！');</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('保存失败！');</script>");

                DataToBind();
            }
        }
        #region 群发按钮
        protected void BtnMS_Click(object sender, System.EventArgs e)
        {

            WxApi Api1 = new WxApi(Bll1);

            string sID = Request.QueryString["id"];
            string sState = Request.QueryString["state"];

            strPage = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            strSel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];

            string tmp = Api1.GetAccessToken();
            // A token response that contains "errcode" counts as failure, and its raw text is
            // written to the page.
            if (tmp.Contains("errcode"))
            {
                this.Page.ClientScript.RegisterStartupScript(GetType(), "access", "<script>alert('获取access_token错误，请检查开发者凭据中的 AppId 和 AppSecret是否正确，或重置开发者凭据！');</script>");
                Response.Write(tmp);
                return;
            }

            // The text sent is whatever is in the textarea now, with &lt; and &gt; turned back
            // into < and >, even if it has not been saved.
            string txt = Tmplt.Value.Replace("&lt;", "<").Replace("&gt;", ">");
            string result = Api1.PostUrl(WxApi.ApiHost + "/cgi-bin/message/mass/sendall?access_token=" +
                               tmp, Api1.CreateTextJson(txt));

            string errmsg = Api1.GetJsonValue(result, "errcode");

            // Only an errcode of "0" counts as success; any other value shows the whole response
            // in the alert.
            if (errmsg != "0")
            {
                this.Page.ClientScript.RegisterStartupScript(GetType(), "err", "<script>alert('群发失败：" + HttpUtility.JavaScriptStringEncode(result) + "');</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(GetType(), "OK", "<script>alert('群发成功!');</script>");
                if (strSel != "")
                {
                    // As in saving, Sel keeps its first two characters, but here it ends in 2.
                    strSel = strSel.Substring(0, 2) + "2";
                }
            }
        }
        #endregion

        /// <summary>
        /// Non-numeric or null ids become "0", so the concatenated SQL always gets an integer
        /// literal.
        /// </summary>
        private static string ToSqlId(string id)
        {
            int value;
            return int.TryParse(id, out value) ? value.ToString() : "0";
        }

        /// <summary>
        /// Doubles single quotes, so "it's" becomes "it''s", and null yields "".
        /// </summary>
        private static string ToSqlText(string text)
        {
            return text == null ? "" : text.Replace("'", "''");
        }
    }
}
