/*
 * Edits the DDTrans settings in row 1 of QH_SiteInfo. On first load, DataToBind copies the four
 * stored values into the radio buttons, the hidden section and the text inputs. The save handler
 * validates the ID, key and URL with regular expressions before updating them. The open handler
 * writes only the on/off flag. Both handlers call DataToBind afterwards, so the form always shows
 * what the table now holds.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BLL1;

namespace CmsApp20.GARSANORCmsBack
{
    public partial class UpOrderSet : System.Web.UI.Page
    {
        BLL Bll1 = new BLL();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, this.Bll1.DAL1))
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

            // The indices 0 to 3 follow the column order in this select.
            String[] sr1 = this.Bll1.DAL1.ReadDataReaderStringArray("select top 1 DDTransOn,DDTransKey,DDTransID,DDTransUrl from QH_SiteInfo", 4);
            // Only the exact text "True" counts as on. Any other value, including empty, checks
            // Close and hides the settings block.
            if (sr1[0] == "True")
            {
                this.DD_Open.Checked = true;
                this.set.Style["display"] = "";
            }
            else
            {
                this.DD_Close.Checked = true;
                this.set.Style["display"] = "none";
            }
            this.DDTransKey.Value = sr1[1];
            this.DDTransID.Value = sr1[2];
            this.DDTransUrl.Value = sr1[3];
        }


        protected void BtnSave_Click(object sender, EventArgs e)
        {

            // The ID must be "12" followed by at least one digit, so "123" passes and "12" fails.
            if (!Regex.IsMatch(DDTransID.Value, "^12\\d+$"))
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "appid", "alert('AppId不合格式');", true);
                return;
            }

            // The key must be exactly 32 characters of lowercase letters or digits; an uppercase
            // letter fails.
            if (!Regex.IsMatch(DDTransKey.Value, "^[a-z0-9]{32}$"))
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "key", "alert('密钥不合格式');", true);
                return;
            }

            if (!Regex.IsMatch(DDTransUrl.Value, "^(?=^.{3,255}$)(http(s)?:\\/\\/)(www\\.)?[a-zA-Z0-9][-a-zA-Z0-9]{0,62}(\\.[a-zA-Z0-9][-a-zA-Z0-9]{0,62})+(:\\d+)?\\/?$"))
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "key", "alert('云订货Url不合格式');", true);
                return;
            }

            // The trailing slash is trimmed before storing. Only row id=1 is updated, so a count
            // of 1 means that row exists.
            int count = Bll1.DAL1.ExecuteNonQuery("update QH_SiteInfo set DDTransID='" + DDTransID.Value + "', DDTransKey='" + DDTransKey.Value + "', DDTransUrl='" + DDTransUrl.Value.TrimEnd('/') + "' where id=1 ");

            if (count == 1)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "ok", "<script>alert('设置成功！');</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "add1", "<script language=javascript> window.alert('设置失败！请检查是否含有非法字符。');</script>");
            }

            // Rebinding shows the stored values, which are still the old ones when the update
            // failed.
            DataToBind();
        }

        protected void BtnOpen_Click(object sender, EventArgs e)
        {
            // A missing field becomes an empty string, and single quotes are doubled for the SQL
            // literal.
            string transOn = (Request.Form["DD_Open"] ?? "").Replace("'", "''");
            Bll1.DAL1.ExecuteNonQuery("update QH_SiteInfo set DDTransOn='" + transOn + "' where id=1 ");

            DataToBind();
        }
    }
}
