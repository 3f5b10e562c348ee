/*
 * Edits the auto-reply text in QH_WeixinAuto for the AutoType given in query parameter t.
 * DataToBind loads an existing text and sets HdnHas to "1". If no text exists, it builds a default
 * message from site info and the top-level mobile navigation columns. HdnHas survives the postback
 * and tells BtnSave_Click whether to update or insert. The save ends with a rebind, so after an
 * insert HdnHas becomes "1" and later saves update.
 */
using System;
using System.Web.UI;
using System.Text;
using BLL1;
using System.Data;

namespace CmsApp20.GARSANORCmsBack
{
    public partial class WeixinAuto : System.Web.UI.Page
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
            string Ttype = Request.QueryString["t"];

            // A null result is treated as no saved text for this type.
            object savedText = Bll1.DAL1.ExecuteScalar("select top 1 [text] from QH_WeixinAuto where AutoType='" + (Ttype ?? "").Replace("'", "''") + "'");
            if (savedText != null)
            {
                Tmplt.Value = Convert.ToString(savedText);
                HdnHas.Value = "1";
            }
            else
            {
                DataTable dTableNav = Bll1.GetDataTable("select id,ColumnName,ParentID,depth,order1,[Module],folder,fileName,outLink,IsShow,BriefIntro,NavMobile from QH_Column order by CLNG(Order1) asc, CLNG(ParentID) asc,CLNG(depth) asc,id asc");
                // Adds an integer "Order" column, because the Select below sorts by it.
                AddClmnOderInt(dTableNav);
                DataRow[] drowSub = null;
                // Only depth-0 columns with NavMobile 1 or 3 are listed.
                drowSub = dTableNav.Select(" depth='0' and (NavMobile='3' or NavMobile='1')", "order asc,id asc");
                String[] sInfo = Bll1.DAL1.ReadDataReaderStringArray("select top 1 SitePath,Tel, CompanyName from QH_SiteInfo", 3);
                // Index 2 is the company name and index 0 the site path, matching the select's
                // column order.
                string[] welcome = new String[5] { "欢迎关注", sInfo[2], "！我们将为您提供最优质的服务，更多信息请登陆官网！\n", sInfo[0], "\n " };
                string[] other = new String[5] { "感谢您对", sInfo[2], "的支持，我们将为您提供更便捷的服务，了解更多信息请登陆官网！\n", sInfo[0], "\n " };

                StringBuilder sbW = new StringBuilder(string.Concat(welcome));
                StringBuilder sbO = new StringBuilder(string.Concat(other));
                // Each column adds a line numbered from 1, so the first column "News" adds "\n 回复
                // 1 News".
                for (int i = 0; i < drowSub.Length; i++)
                {
                    sbW.AppendFormat("\n 回复 {0} {1}", i + 1, drowSub[i]["ColumnName"]);
                    sbO.AppendFormat("\n 回复 {0} {1}", i + 1, drowSub[i]["ColumnName"]);
                }
                // Type "1" gets the welcome variant; any other t, including a missing one, gets
                // the other.
                Tmplt.Value = Ttype == "1" ? sbW.ToString() : sbO.ToString();
            }

        }

        private void AddClmnOderInt(DataTable dTableClmn)
        {
            DataColumn dCnewCol = new DataColumn("Order");
            dCnewCol.DataType = System.Type.GetType("System.Int32");
            // The expression converts Order1 for each row, so "10" sorts after "9" instead of
            // before it as text would.
            dCnewCol.Expression = "Convert(Order1, 'System.Int32')";
            dTableClmn.Columns.Add(dCnewCol);
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            string cmdText;
            // The escaped angle brackets are turned back into < and >, and single quotes are
            // doubled for the SQL literal.
            string text = Tmplt.Value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("'", "''");
            string type = (Request.QueryString["t"] ?? "").Replace("'", "''");
            if (HdnHas.Value == "1")
            {
                cmdText = "update QH_WeixinAuto set [text]='" + text + "' where AutoType='" + type + "'";
            }
            else
            {
                // A new row always gets Type '0'.
                cmdText = "insert into QH_WeixinAuto(AutoType,Type,[text]) values('" + type + "','0','" + text + "')";
            }
            if (Bll1.DAL1.ExecuteNonQuery(cmdText) == 1)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>alert('修改成功！');</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
            }
            // Rebinding reloads the saved text and sets HdnHas from the current table state.
            DataToBind();
        }
    }
}
