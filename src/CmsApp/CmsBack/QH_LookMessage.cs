/*
 * Shows one visitor message, chosen by the id query value, and lets staff set its read flag and
 * reply. Page_Load stores the id in ViewState on the first request. DataToBind reads that id and
 * fills the protected string fields, the read checkbox, the access list and the reply box.
 * BtnSave_Click writes readok and Reply back for that id. On success it sends the parent window's
 * Nav-frame to ContentManageNav.aspx, passing on the navigation values from this page's query
 * string. Button1 does the same redirect without saving, and BtnReset reloads the values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

namespace CmsApp.CmsBack
{
    public class QH_LookMessage : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// These fields are set only by DataToBind, so they stay null on any request that does not
        /// bind.
        /// </summary>
        protected string strName = null;
        protected string strTel = null;
        protected string strEmail = null;
        protected string strContact = null;
        protected string strInfo = null;
        protected string strAddDate = null;
        protected string strIdentity = null;
        protected string strMobile = null;
        protected string strTitle = null;

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlSelect access;
        protected HtmlTextArea TAReply;
        protected HtmlInputCheckBox readok;
        protected Button BtnSave;
        protected Button BtnReset;
        protected Button Button1;


        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1)) //judge has login
                return;
            if (!IsPostBack)
            {
                // Without an id, nothing is stored in ViewState and the form stays empty.
                if (Request.QueryString["id"] == null)
                    return;
                // The id is kept in ViewState so that DataToBind reads the same id when BtnReset
                // runs it on a postback.
                ViewState["id"] = Request.QueryString["id"].ToString();
                DataToBind();
            }
        }
        private void DataToBind()
        {
            int intId;
            // TryParse turns the id into a number before it goes into the SQL text. A non-numeric
            // id leaves the page empty.
            if (!int.TryParse((string)ViewState["id"], out intId))
                return;
            DataTable tbTemp = Bll1.GetDataTable("select * from QH_Message where id=" + intId);
            if (tbTemp == null)
                return;
            if (tbTemp.Rows.Count == 0)
                return;
            strName = (string)tbTemp.Rows[0]["Name"].ToString();

            // This is a direct cast, so a DBNull readok value throws an InvalidCastException.
            readok.Checked = (bool)tbTemp.Rows[0]["readok"];
            strTel = (string)tbTemp.Rows[0]["Tel1"].ToString();
            strEmail = (string)tbTemp.Rows[0]["Email"].ToString();
            strContact = (string)tbTemp.Rows[0]["Contact"].ToString();
            strInfo = (string)tbTemp.Rows[0]["Info"].ToString();
            // DBNull gives "" from ToString, so a missing date shows the current time in the same
            // yyyy-MM-dd HH:mm:ss format.
            strAddDate = tbTemp.Rows[0]["AddDate"].ToString() == "" ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") : ((DateTime)tbTemp.Rows[0]["AddDate"]).ToString("yyyy-MM-dd HH:mm:ss");
            strIdentity = (string)tbTemp.Rows[0]["Identity"].ToString();
            strMobile = (string)tbTemp.Rows[0]["Mobile"].ToString();
            strTitle = (string)tbTemp.Rows[0]["title"].ToString();
            // An empty Access value becomes "0". The number is then used as an option index, so
            // "2" selects the third option. It must be lower than the list's option count.
            string strAccess = tbTemp.Rows[0]["Access"].ToString(); strAccess = strAccess == "" ? "0" : strAccess;
            access.SelectedIndex = int.Parse(strAccess);
            TAReply.Value = (string)tbTemp.Rows[0]["Reply"].ToString();
        }
        protected void BtnSave_Click(object sender, EventArgs e)
        {

            // An unchecked checkbox is not posted, so null becomes "0". A checked box posts its
            // value attribute.
            string strReadok = Request.Form["readok"];
            strReadok = strReadok == null ? "0" : strReadok;

            // The names in strMember follow the positions in valueStr and the order of the SQL
            // placeholders: readok, Reply, id.
            string strMember = "readok,Reply,id";
            string[] valueStr = { strReadok, TAReply.Value.Trim(), (string)ViewState["id"] };
            string strSql = "UPDATE QH_Message SET readok=@readok,Reply=@Reply WHERE ID=@id";

            // Only exactly one reported row counts as success.
            if (1 == Bll1.UpdateTable(strSql, strMember, valueStr))
            {
                // Missing query values become empty strings, so the built address always carries
                // all six keys.
                string id1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
                string id2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
                string id3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
                string strMdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
                string strPage = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
                string strSel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];

                // The script sets the location of the frame named Nav-frame in the parent window.
                // Each value is passed through NavArg first.
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>/*document .body .style .backgroundColor = '#dddddd';  document.body.style.filter='alpha(opacity=20)';add();*/alert('修改成功！');" +
                    "window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + NavArg(id1) + "&id2=" + NavArg(id2) + "&id3=" + NavArg(id3) + "&Mdl=" + NavArg(strMdl) + "&Page=" + NavArg(strPage) + "&Sel=" + NavArg(strSel) + "';</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>document .body .style .backgroundColor = '#1e90ff';  document.body.style.filter='alpha(opacity=20)';add();alert('修改失败！');</script>");
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {

            string id1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
            string id2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
            string id3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
            string strMdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            string strPage = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            string strSel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];

            Response.Write("<script> " +
                       "window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + NavArg(id1) + "&id2=" + NavArg(id2) + "&id3=" + NavArg(id3) + "&Mdl=" + NavArg(strMdl) + "&Page=" + NavArg(strPage) + "&Sel=" + NavArg(strSel) + "';</script>");

        }

        private string NavArg(string value)
        {
            // URL-encoding comes first, so "a b&c" becomes "a+b%26c". JavaScript-encoding then
            // escapes anything left that could end the single-quoted literal.
            return HttpUtility.JavaScriptStringEncode(Server.UrlEncode(value));
        }

        protected void BtnReset_Click(object sender, EventArgs e)
        {
            // Reloads the stored values for the ViewState id, which discards edits in the reply
            // box and the checkbox.
            DataToBind();
        }
    }
}
