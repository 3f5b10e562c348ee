/*
 * Edits the single message-board settings row (id 1 in QH_MsgSet) from a back-office page. A
 * visitor that passes the login check gets the form filled by DataToBind on the first request.
 * Reset re-reads the row and discards unsaved edits. Save writes every control back in one
 * parameterised UPDATE and, on success, reloads the parent frame named 'Nav-frame' with the
 * incoming navigation query values. The other button reloads that frame without saving.
 */
namespace CmsApp.CmsBack
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using BLL1;

    public class QH_MessageSet : Page
    {
        protected string strAddDate;
        protected string strContact;
        protected string strEmail;
        protected string strIdentity;
        protected string strInfo;
        protected string strName;
        protected string strTel;
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlInputRadioButton On;
        protected HtmlInputRadioButton Off;
        protected HtmlInputRadioButton ROn;
        protected HtmlInputRadioButton ROff;
        protected HtmlInputText rfTime;
        protected HtmlTextArea RepChar;
        protected HtmlInputCheckBox Dsp;
        protected HtmlInputText NameName;
        protected HtmlInputCheckBox FillName;
        protected HtmlInputCheckBox DspName;
        protected HtmlInputText TelName;
        protected HtmlInputCheckBox FillTel;
        protected HtmlInputCheckBox DspTel;
        protected HtmlInputText EmailName;
        protected HtmlInputCheckBox FillEmail;
        protected HtmlInputCheckBox DspEmail;
        protected HtmlInputText MobileName;
        protected HtmlInputCheckBox MobileFill;
        protected HtmlInputCheckBox DspMobile;
        protected HtmlInputText ContactName;
        protected HtmlInputCheckBox ContactFill;
        protected HtmlInputCheckBox DspContact;
        protected HtmlInputText TitleName;
        protected HtmlInputCheckBox TitlelFill;
        protected HtmlInputCheckBox DspTitle;
        protected HtmlInputText ContentName;
        protected HtmlInputCheckBox ContentFill;
        protected HtmlInputCheckBox DspContent;
        protected HtmlInputCheckBox CheckCode;
        protected Button BtnSave;
        protected Button BtnReset;
        protected Button Button1;
        /// <summary>
        /// One business-layer instance per page request; every query and update on this page goes
        /// through it.
        /// </summary>
        private BLL1.BLL Bll1 = new BLL1.BLL();

        /// <summary>
        /// Re-reads the stored row over the posted values. Label inputs whose stored text is blank
        /// keep what was posted, because DataToBind skips them.
        /// </summary>
        protected void BtnReset_Click(object sender, EventArgs e)
        {
            this.DataToBind();
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // The on/off choices are read from the raw posted form by name, not from the radio
            // controls. When nothing is posted under a name, the value becomes "0".
            string str = base.Request.Form["MOpen"];
            str = (str == null) ? "0" : str;
            string str2 = base.Request.Form["RemindOpen"];
            str2 = (str2 == null) ? "0" : str2;
            // The names here, the value array below and the @ parameters in the SQL must stay in
            // step. There are 28 of each, and the nth name pairs with the nth value (for example,
            // 5th Display ↔ Dsp). Inserting a column means adding it at the same position in both
            // lists.
            string fields = "MsgOpen,RemindOpen,rfTime,RepChar,Display,NameFill,TelFill,EmailFill,MobileFill,ContactFill,TitlelFill,CheckCode,ContentFill,DspName,DspTel,DspEmail,DspMobile,DspContact,DspTitle,DspContent,NameName,TelName,EmailName,MobileName,ContactName,TitleName,ContentName,id";
            // Checkboxes are stored as "1"/"0" strings; text inputs are trimmed. The last entry
            // pins id to "1", the same row DataToBind reads.
            string[] @value = new string[] { 
                str, str2, this.rfTime.Value.Trim(), this.RepChar.Value.Trim(), this.Dsp.Checked ? "1" : "0", this.FillName.Checked ? "1" : "0", this.FillTel.Checked ? "1" : "0", this.FillEmail.Checked ? "1" : "0", this.MobileFill.Checked ? "1" : "0", this.ContactFill.Checked ? "1" : "0", this.TitlelFill.Checked ? "1" : "0", this.CheckCode.Checked ? "1" : "0", this.ContentFill.Checked ? "1" : "0", this.DspName.Checked ? "1" : "0", this.DspTel.Checked ? "1" : "0", this.DspEmail.Checked ? "1" : "0", 
                this.DspMobile.Checked ? "1" : "0", this.DspContact.Checked ? "1" : "0", this.DspTitle.Checked ? "1" : "0", this.DspContent.Checked ? "1" : "0", this.NameName.Value.Trim(), this.TelName.Value.Trim(), this.EmailName.Value.Trim(), this.MobileName.Value.Trim(), this.ContactName.Value.Trim(), this.TitleName.Value.Trim(), this.ContentName.Value.Trim(), "1"
             };
            string sqlString = "UPDATE QH_MsgSet SET MsgOpen=@MsgOpen,RemindOpen=@RemindOpen,rfTime=@rfTime,RepChar=@RepChar,Display=@Display,NameFill=@NameFill,TelFill=@TelFill,EmailFill=@EmailFill,MobileFill=@MobileFill,ContactFill=@ContactFill,TitlelFill=@TitlelFill,CheckCode=@CheckCode,ContentFill=@ContentFill,DspName=@DspName,DspTel=@DspTel,DspEmail=@DspEmail,DspMobile=@DspMobile,DspContact=@DspContact,DspTitle=@DspTitle,DspContent=@DspContent,NameName=@NameName,TelName=@TelName,EmailName=@EmailName,MobileName=@MobileName,ContactName=@ContactName,TitleName=@TitleName,ContentName=@ContentName WHERE ID=@id";
            // Only a return of exactly 1 counts as success. Any other result, such as 0 when no
            // row has ID 1, falls to the failure alert.
            if (Bll1.UpdateTable(sqlString, fields, @value) == 1)
            {
                // Missing query values become empty strings so the rebuilt link always carries all
                // six keys. For example, a request without Sel yields "...&Sel=".
                string str3 = (base.Request.QueryString["id1"] == null) ? "" : base.Request.QueryString["id1"];
                string str4 = (base.Request.QueryString["id2"] == null) ? "" : base.Request.QueryString["id2"];
                string str5 = (base.Request.QueryString["id3"] == null) ? "" : base.Request.QueryString["id3"];
                string str6 = (base.Request.QueryString["Mdl"] == null) ? "" : base.Request.QueryString["Mdl"];
                string str7 = (base.Request.QueryString["Page"] == null) ? "" : base.Request.QueryString["Page"];
                string str8 = (base.Request.QueryString["Sel"] == null) ? "" : base.Request.QueryString["Sel"];
                // Each value is URL-encoded, so characters such as & or = in a value cannot split
                // into extra query keys.
                string navUrl = "ContentManageNav.aspx?id1=" + Server.UrlEncode(str3) + "&id2=" + Server.UrlEncode(str4) + "&id3=" + Server.UrlEncode(str5) + "&Mdl=" + Server.UrlEncode(str6) + "&Page=" + Server.UrlEncode(str7) + "&Sel=" + Server.UrlEncode(str8);
                // The URL is JavaScript-string-encoded because it sits inside a single-quoted
                // script literal; a quote in it would otherwise end the string. The script shows
                // the success alert first, then points the sibling 'Nav-frame' at the rebuilt
                // link.
                base.Page.ClientScript.RegisterStartupScript(base.Page.GetType(), "UpdateOk", "<script>/*document .body .style .backgroundColor = '#dddddd';  document.body.style.filter='alpha(opacity=20)';add();*/alert('修改成功！');window .parent .frames['Nav-frame'].location ='" + HttpUtility.JavaScriptStringEncode(navUrl) + "';</script>");
            }
            else
            {
                // On failure nothing is navigated; the page stays with the user's posted values
                // still in the controls.
                base.Page.ClientScript.RegisterStartupScript(base.Page.GetType(), "UpdateFail", "<script>/*document .body .style .backgroundColor = '#1e90ff';  document.body.style.filter='alpha(opacity=20)';add();*/alert('修改失败！');</script>");
            }
        }

        /// <summary>
        /// Builds the same navigation link as the save path but writes nothing to the database. The
        /// script is written straight into the response, ahead of the page markup, rather than
        /// registered as a startup script.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            string str = (base.Request.QueryString["id1"] == null) ? "" : base.Request.QueryString["id1"];
            string str2 = (base.Request.QueryString["id2"] == null) ? "" : base.Request.QueryString["id2"];
            string str3 = (base.Request.QueryString["id3"] == null) ? "" : base.Request.QueryString["id3"];
            string str4 = (base.Request.QueryString["Mdl"] == null) ? "" : base.Request.QueryString["Mdl"];
            string str5 = (base.Request.QueryString["Page"] == null) ? "" : base.Request.QueryString["Page"];
            string str6 = (base.Request.QueryString["Sel"] == null) ? "" : base.Request.QueryString["Sel"];
            string navUrl = "ContentManageNav.aspx?id1=" + Server.UrlEncode(str) + "&id2=" + Server.UrlEncode(str2) + "&id3=" + Server.UrlEncode(str3) + "&Mdl=" + Server.UrlEncode(str4) + "&Page=" + Server.UrlEncode(str5) + "&Sel=" + Server.UrlEncode(str6);
            base.Response.Write("<script> window .parent .frames['Nav-frame'].location ='" + HttpUtility.JavaScriptStringEncode(navUrl) + "';</script>");
        }

        /// <summary>
        /// Copies row id 1 into the controls; no row or a null table leaves the form as it is. Each
        /// flag column is cast straight to bool, so these columns are expected to hold non-null
        /// boolean values.
        /// </summary>
        private void DataToBind()
        {
            DataTable table = Bll1.GetDataTable("select * from QH_MsgSet where id=1");
            if (table != null)
            {
                if (table.Rows.Count != 0)
                {
                    this.On.Checked = (bool)table.Rows[0]["MsgOpen"];
                    // Each Off/ROff radio is set to the inverse of its partner, so exactly one of
                    // each pair is checked.
                    this.Off.Checked = !this.On.Checked;
                    this.ROn.Checked = (bool)table.Rows[0]["RemindOpen"];
                    this.ROff.Checked = !this.ROn.Checked;
                    this.rfTime.Value = table.Rows[0]["rfTime"].ToString();
                    this.RepChar.Value = table.Rows[0]["RepChar"].ToString();
                    this.Dsp.Checked = (bool)table.Rows[0]["Display"];
                    this.FillName.Checked = (bool)table.Rows[0]["NameFill"];
                    this.FillTel.Checked = (bool)table.Rows[0]["TelFill"];
                    this.FillEmail.Checked = (bool)table.Rows[0]["EmailFill"];
                    this.MobileFill.Checked = (bool)table.Rows[0]["MobileFill"];
                    this.ContactFill.Checked = (bool)table.Rows[0]["ContactFill"];
                    this.TitlelFill.Checked = (bool)table.Rows[0]["TitlelFill"];
                    this.ContentFill.Checked = (bool)table.Rows[0]["ContentFill"];
                    this.CheckCode.Checked = (bool)table.Rows[0]["CheckCode"];
                    this.DspName.Checked = (bool)table.Rows[0]["DspName"];
                    this.DspTel.Checked = (bool)table.Rows[0]["DspTel"];
                    this.DspEmail.Checked = (bool)table.Rows[0]["DspEmail"];
                    this.DspMobile.Checked = (bool)table.Rows[0]["DspMobile"];
                    this.DspContact.Checked = (bool)table.Rows[0]["DspContact"];
                    this.DspTitle.Checked = (bool)table.Rows[0]["DspTitle"];
                    this.DspContent.Checked = (bool)table.Rows[0]["DspContent"];
                    // A blank or whitespace-only label is not copied in. The input then keeps its
                    // existing value: the markup default on first load, or the posted text on
                    // reset.
                    if (table.Rows[0]["NameName"].ToString().Trim() != "")
                    {
                        this.NameName.Value = table.Rows[0]["NameName"].ToString().Trim();
                    }
                    if (table.Rows[0]["TelName"].ToString().Trim() != "")
                    {
                        this.TelName.Value = table.Rows[0]["TelName"].ToString().Trim();
                    }
                    if (table.Rows[0]["EmailName"].ToString().Trim() != "")
                    {
                        this.EmailName.Value = table.Rows[0]["EmailName"].ToString().Trim();
                    }
                    if (table.Rows[0]["MobileName"].ToString().Trim() != "")
                    {
                        this.MobileName.Value = table.Rows[0]["MobileName"].ToString().Trim();
                    }
                    if (table.Rows[0]["ContactName"].ToString().Trim() != "")
                    {
                        this.ContactName.Value = table.Rows[0]["ContactName"].ToString().Trim();
                    }
                    if (table.Rows[0]["TitleName"].ToString().Trim() != "")
                    {
                        this.TitleName.Value = table.Rows[0]["TitleName"].ToString().Trim();
                    }
                    if (table.Rows[0]["ContentName"].ToString().Trim() != "")
                    {
                        this.ContentName.Value = table.Rows[0]["ContentName"].ToString().Trim();
                    }
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Nothing is bound unless the login check passes.
            if (Commen1.JudgeLogin(base.Page, Bll1.DAL1))
            {
                // Binding only on the first request keeps the user's posted edits on postback, so
                // BtnSave_Click reads what was typed rather than the stored values.
                if (!base.IsPostBack)
                {
                    this.DataToBind();
                }
            }
        }
    }
}
