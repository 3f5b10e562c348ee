/*
 * Edits the reply of one WeChat menu item, the QH_WeixinMenu row named by the query id. DataToBind
 * fills the form on the first load and again after each save, using WeixinMenuAjax.GetMenuType to
 * find the type and content. BtnSave_Click writes the chosen type back; for image-text replies it
 * takes the content from WeixinMenuAjax.GetTuwenTemp instead of the text box.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CmsApp20.GARSANORCmsBack
{
    /// <summary>
    /// 编辑一个菜单项的回复：无、链接、文本或图文（图文的项与 WeixinFuwuSet 一样先存入 QH_WeixinTemp）
    /// </summary>
    public class WeixinMenuEdit : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Label LblName;
        protected Label LblAction;
        protected HtmlSelect Type;
        protected HtmlInputText Content;
        protected Button BtnSave;

        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
                return;

            if (!IsPostBack)
            {
                DataToBind();
            }
        }

        void DataToBind()
        {
            DataTable dt = Bll1.GetDataTable("select * from QH_WeixinMenu where id=@id", new OleDbParameter("@id", Request.QueryString["id"]));
            // A missing row disables saving, so no update runs for an unknown id.
            if (dt == null || dt.Rows.Count == 0) { LblAction.Text = "菜单不存在。"; BtnSave.Enabled = false; return; }

            string strContent;
            Type.Value = WeixinMenuAjax.GetMenuType(dt.Rows[0], out strContent);
            LblName.Text = HttpUtility.HtmlEncode(dt.Rows[0]["title"].ToString());
            LblAction.Text = Type.Items.FindByValue(Type.Value).Text + "：" + HttpUtility.HtmlEncode(strContent);
            // For image-text (type "3") the box stays empty, because that content comes from the
            // temp table and not from the text box.
            Content.Value = Type.Value == "3" ? "" : strContent;
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            string strID = Request.QueryString["id"];
            string type = Type.Value;
            string strContent = Content.Value;
            if (type == "3")
            {
                strContent = WeixinMenuAjax.GetTuwenTemp(Bll1);
                if (strContent == "") { type = "0"; }//如果需要回复图文，但是用户没选取，则按无处理
            }

            string strKey = Convert.ToString(Bll1.DAL1.ExecuteScalar("select clickKey from QH_WeixinMenu where id=@id", new OleDbParameter("@id", strID)));
            // An existing clickKey is kept; otherwise a new one is made with a six-digit suffix
            // from 100000 to 999999.
            if (strKey == "") { strKey = "VK_GARSANOR_" + new Random().Next(100000, 999999); }

            // The array is indexed by type minus one: "1" stores a link, "2" stores text and "3"
            // stores image-text. For example, type "2" gives index 1, which sets clickType='1' and
            // clickText.
            string[] strSet = { "type='2',viewUrl=@content", "type='1',clickType='1',clickText=@content", "type='1',clickType='2',clickTuwen=@content" };
            // Type "0" changes only the type and leaves the stored content and key. The parameters
            // are added in SQL order because OleDb binds them by position.
            int intN = type == "0"
                ? Bll1.DAL1.ExecuteNonQuery("update QH_WeixinMenu set type='0' where id=@id", new OleDbParameter("@id", strID))
                : Bll1.DAL1.ExecuteNonQuery("update QH_WeixinMenu set " + strSet[int.Parse(type) - 1] + ",clickKey=@clickKey where id=@id",
                    new OleDbParameter("@content", strContent), new OleDbParameter("@clickKey", strKey), new OleDbParameter("@id", strID));

            // Success means exactly one row was updated.
            Page.ClientScript.RegisterStartupScript(Page.GetType(), "Save", intN == 1 ? "<script>alert('保存成功！');</script>" : "<script>alert('保存失败！');</script>");
            DataToBind();
        }
    }
}
