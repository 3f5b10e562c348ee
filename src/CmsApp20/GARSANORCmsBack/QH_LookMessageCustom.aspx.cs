/*
 * Shows one customer message, chosen by the "id" query value, and lets an administrator mark it
 * read, edit the reply and save. The id is stored in ViewState on the first request; DataToBind
 * and BtnSave_Click both read it back from there. The display strings are plain fields that do not
 * survive a postback, so every handler that ends with rendering calls DataToBind again to refill
 * them.
 */
namespace CmsApp20.GARSANORCmsBack
{
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using BLL1;

    public class QH_LookMessageCustom : Page
    {
        protected string strAddDate;
        protected string strBak1;
        protected string strBak2;
        protected string strContact;
        protected string strEmail;
        protected string strIdentity;
        protected string strInfo;
        protected string strMobile;
        protected string strName;
        protected string strSource;
        protected string strTel;
        protected string strTitle;
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlSelect access;
        protected HtmlTextArea TAReply;
        protected HtmlInputCheckBox readok;
        protected Button BtnSave;
        protected Button BtnReset;
        protected Button Button1;
        private BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Button1_Click(object sender, EventArgs e)
        {
            // Returns to the message list without saving.
            base.Response.Redirect("CustomMessageManage.aspx");
        }

        protected void BtnReset_Click(object sender, EventArgs e)
        {
            this.DataToBind();
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // The read flag comes from the raw form. An unchecked box posts nothing, giving "0"; a
            // checked one sends the input's value attribute unchanged.
            string str = base.Request.Form["readok"];
            str = (str == null) ? "0" : str;
            string fields = "readok,Reply,id";
            // The id comes from ViewState, not the query string. If the first request had no id,
            // this entry is null.
            string[] @value = new string[] { str, this.TAReply.Value.Trim(), (string)this.ViewState["id"] };
            string sqlString = "UPDATE QH_MessageCustom SET readok=@readok,Reply=@Reply WHERE ID=@id";
            if (Bll1.UpdateTable(sqlString, fields, @value) == 1)
            {
                base.Page.ClientScript.RegisterStartupScript(base.Page.GetType(), "UpdateOk", "<script>alert('修改成功！');</script>");
            }
            else
            {
                base.Page.ClientScript.RegisterStartupScript(base.Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
            }
            // Rebinding after either outcome refills the display fields and shows what is now
            // stored.
            this.DataToBind();
        }

        private void DataToBind()
        {
            int id;
            // A missing or non-numeric id skips binding entirely. The parsed integer is what gets
            // concatenated into the query text.
            if (!int.TryParse((string)this.ViewState["id"], out id))
            {
                return;
            }
            DataTable table = Bll1.GetDataTable("select * from QH_MessageCustom where id=" + id);
            if (table != null)
            {
                if (table.Rows.Count != 0)
                {
                    this.strName = table.Rows[0]["Name"].ToString();
                    this.readok.Checked = (bool)table.Rows[0]["readok"];
                    this.strTel = table.Rows[0]["Tel1"].ToString();
                    this.strEmail = table.Rows[0]["Email"].ToString();
                    this.strContact = table.Rows[0]["Contact"].ToString();
                    this.strInfo = table.Rows[0]["Info"].ToString();
                    // An empty AddDate, which is also what a database null gives after ToString,
                    // shows the current time instead. For example, a stored 5 Mar 2021 14:07
                    // renders "2021-03-05 14:07:00".
                    this.strAddDate = (table.Rows[0]["AddDate"].ToString() == "") ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") : ((DateTime)table.Rows[0]["AddDate"]).ToString("yyyy-MM-dd HH:mm:ss");
                    this.strIdentity = table.Rows[0]["Identity"].ToString();
                    this.strMobile = table.Rows[0]["Mobile"].ToString();
                    this.strTitle = table.Rows[0]["title"].ToString();
                    this.strSource = table.Rows[0]["source"].ToString();
                    this.strBak1 = table.Rows[0]["bak1"].ToString();
                    this.strBak2 = table.Rows[0]["bak2"].ToString();
                    string s = table.Rows[0]["Access"].ToString();
                    // An empty Access value selects the first option. Otherwise the stored number
                    // is the option index, so "2" selects the third option.
                    s = (s == "") ? "0" : s;
                    this.access.SelectedIndex = int.Parse(s);
                    this.TAReply.Value = table.Rows[0]["Reply"].ToString();
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Commen1.JudgeLogin(base.Page, Bll1.DAL1))
            {
                if (!base.IsPostBack)
                {
                    // Without an id nothing is stored in ViewState, so later DataToBind calls
                    // return at the parse check.
                    if (base.Request.QueryString["id"] == null)
                    {
                        return;
                    }
                    this.ViewState["id"] = base.Request.QueryString["id"].ToString();
                    this.DataToBind();
                }
            }
        }
    }
}
