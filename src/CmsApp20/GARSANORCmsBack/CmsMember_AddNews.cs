/*
 * Adds a member news article. The first load fills the add and update times with the current time
 * and the author from site info. The save inserts one Member_News row from the posted fields.
 * Title and hits are read straight from the posted form by name, not through server controls.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.OleDb;
using BLL1;

namespace CmsApp20.GARSANORCmsBack
{
    public class CmsMember_AddNews : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputText Author;
        protected System.Web.UI.HtmlControls.HtmlInputText addtime;
        protected System.Web.UI.HtmlControls.HtmlInputText updatetime;
        protected System.Web.UI.HtmlControls.HtmlTableRow Content;
        protected System.Web.UI.HtmlControls.HtmlTextArea TxtContent;
        protected System.Web.UI.WebControls.Button BtnSave;
        private BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;


            if (!IsPostBack)
            {
                // The format is 24-hour yyyy-MM-dd HH:mm:ss, so 2:05 pm is written as 14:05:00.
                // Both fields start with the same value.
                addtime.Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                updatetime.Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // Convert.ToString turns a null or DBNull result into an empty string, so a
                // missing site row leaves the author box blank.
                Author.Value = Convert.ToString(Bll1.DAL1.ExecuteScalar("select Author from QH_SiteInfo where id=1"));
            }

        }

        protected void BtnSave_Click(object sender, System.EventArgs e)
        {



            // Any exception here is logged and reported with an alert; this includes Trim throwing
            // when a named field was not posted.
            try
            {
                string strSql;

                string strArray;
                strArray = "Title,Content,AddDate,ModyDate,Author,hits";

                string[] strArray2;
                // Content is not trimmed. Its &lt; and &gt; entities become angle brackets and the
                // &#39; entity becomes an apostrophe, so "&lt;p&gt;" is stored as "<p>".
                strArray2 = new string[] {Request.Form["title"].Trim(),
                    TxtContent.Value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&#39;", "'"),
                    Request.Form["addtime"].Trim(),
                    Request.Form["updatetime"].Trim(),
                    Request.Form["Author"].Trim(),
                    Request.Form["hits"].Trim() };

                strSql = "insert into Member_News(Title,Content,AddDate,ModyDate,Author,hits) values(@Title,@Content,@AddDate,@ModyDate,@Author,@hits)";


                //InsertTable
                if (Bll1.UpdateTable(strSql, strArray, strArray2) == 1)
                {
                    // Only a return of 1 counts as success, after which the browser goes to the
                    // news list.
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "InsertOk", "<script>alert('添加成功！');location ='CmsMemberNews.aspx?';</script>");
                }

                else
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "InsertFail", "<script>alert('添加失败！');</script>");

                }

            }
            catch (Exception ex)
            {
                SystemError.CreateErrorLog("添加新闻数据库记录错误：" + ex.ToString());
                // Response.Write puts the alert straight into the response instead of using the
                // startup script registry used above.
                Response.Write("<script>alert('添加新闻错误！');</script>");
            }
        }

    }
}
