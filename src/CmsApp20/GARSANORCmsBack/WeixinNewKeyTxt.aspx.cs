/*
 * Builds a plain-text auto-reply page for a keyword. The first request shows the keyword and
 * on/off flag taken from the query string. On save, a key that already exists is rejected;
 * otherwise one QH_WeixinAuto row with Type '0' is inserted, holding the textarea content and the
 * flag, and the browser is redirected on success.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CmsApp20.GARSANORCmsBack
{
public class WeixinNewKeyTxt : System.Web.UI.Page
{
    BLL1.BLL Bll1 = new BLL1.BLL();
    protected HtmlHead Head1;
    protected HtmlForm form1;
    protected Label LblKey;
    protected HtmlInputCheckBox EffN;
    protected HtmlTextArea Tmplt;
    protected HtmlGenericControl Btn;
    protected Button BtnSave;
    protected HiddenField HdnHas;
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
        LblKey.Text = HttpUtility.HtmlEncode(Request.QueryString["K"]);
        // The box is checked only when C is exactly "true".
        EffN.Checked = Request.QueryString["C"] == "true"? true: false;
    }
    protected void BtnSave_Click(object sender, EventArgs e)
    {
        ///校验关键字重复
        if (Bll1.DAL1.ExecuteReader("select count(id) as co from QH_WeixinAuto where [key]='" + HttpUtility.HtmlDecode(LblKey.Text).Replace("'", "''") + "'") > 0)
        {
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "repeate", "<script>alert('关键字已重复！');</script>");
            return;
        }
        // Only &lt; and &gt; are turned back into angle brackets; all other text is stored as
        // typed.
        string Content = Tmplt.Value.Replace("&lt;", "<").Replace("&gt;", ">");
        string sql = "insert into QH_WeixinAuto(AutoType,Type,[key],[text],KeyEff) values('0','0','" + HttpUtility.HtmlDecode(LblKey.Text).Replace("'", "''")
            + "','" + Content.Replace("'", "''")
            + "','" + (EffN.Checked ? 1 : 0) + "')";
        // The save succeeds only when exactly one row is inserted. The label and checkbox are
        // rebound after either outcome.
        if (Bll1.DAL1.ExecuteNonQuery(sql) == 1)
        {
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>alert('保存成功！');location='WeixinBackAuto.aspx';</script>");
        }
        else
        {
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('保存失败！');</script>");
        }
        DataToBind();
    }
}
}
