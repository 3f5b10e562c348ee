/*
 * Loads one Member_News row into an edit form and saves it back. On the first request Page_Load
 * keeps the query-string id in ViewState, and both DataToBind and BtnSave_Click read it from
 * there. The save takes most values straight from the posted form fields by name rather than from
 * the controls. The modify time saved is the value DataToBind put into updatetime, which is the
 * time the form was loaded.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace CmsApp20.GARSANORCmsBack
{
    public class CmsMember_ModifyNews : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputText title;
        protected System.Web.UI.HtmlControls.HtmlInputText Author;
        protected System.Web.UI.HtmlControls.HtmlInputText hits;
        protected System.Web.UI.HtmlControls.HtmlInputText addtime;
        protected System.Web.UI.HtmlControls.HtmlInputText updatetime;
        protected System.Web.UI.HtmlControls.HtmlTableRow Content;
        protected System.Web.UI.HtmlControls.HtmlTextArea TxtContent;
        protected System.Web.UI.WebControls.Button BtnSave;
        protected System.Web.UI.WebControls.Button BtnReset;

        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            //验证用户是否合法 
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
                return;

            if (!IsPostBack)
            {
                // Without an id nothing is stored in ViewState and the form stays empty.
                if (Request.QueryString["id"] == null)
                    return;
                this.ViewState["id"] = Request.QueryString["id"].ToString();
                DataToBind();
            }
        }

        private void DataToBind()
        {
            int iId;
            // The id is parsed as an integer before it is concatenated into the query. A
            // non-numeric id leaves the form empty.
            if (!int.TryParse((string)this.ViewState["id"], out iId))
                return;
            DataTable dt = Bll1.GetDataTable("select Title,Content,AddDate,ModyDate,Author,hits from Member_News where id=" + iId);
            // A null table or no matching row also leaves the fields as they are.
            if (dt == null)
                return;
            if (dt.Rows.Count == 0)
                return;

            title.Value = dt.Rows[0]["Title"].ToString();
            Author.Value = dt.Rows[0]["Author"].ToString();
            hits.Value = dt.Rows[0]["hits"].ToString();
            // A null AddDate converts to an empty string, in which case the current time is shown.
            // Otherwise the stored date is formatted down to the second.
            addtime.Value = dt.Rows[0]["AddDate"].ToString() == "" ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") : ((DateTime)dt.Rows[0]["AddDate"]).ToString("yyyy-MM-dd HH:mm:ss");
            // The modify time is reset to now on every load or reset and is never read from
            // ModyDate.
            updatetime.Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The column is selected as Content. This lower-case lookup still finds it because
            // DataTable falls back to a case-insensitive column-name match.
            TxtContent.Value = dt.Rows[0]["content"].ToString();
        }

        protected void BtnSave_Click(object sender, System.EventArgs e)
        {
            // Field names, values and placeholders share one order, with id last for the WHERE
            // clause.
            string sFields = "Title,Content,AddDate,ModyDate,Author,hits,id";
            // Content has &lt;, &gt; and &#39; turned back into <, > and ' before saving. The
            // other values come from Request.Form by control name and are trimmed.
            string[] sValues ={
                              Request.Form["title"].Trim()
                              ,TxtContent.Value.Replace("&lt;","<").Replace("&gt;",">").Replace("&#39;","'")
                              ,Request.Form["addtime"].Trim()                              
                              ,Request.Form["updatetime"].Trim()
                              ,Request.Form["Author"].Trim()
                              ,Request.Form["hits"].Trim()
                              ,(string)this.ViewState["id"]
                          };

            string sqlstr = @"UPDATE Member_News SET Title=@Title,Content=@Content ,AddDate=@AddDate,ModyDate=@ModyDate,Author=@Author,hits=@hits WHERE ID=@id";

            // On one updated row the script alerts and sends the browser to the news list.
            // Otherwise it only shows the failure alert.
            if (Bll1.UpdateTable(sqlstr, sFields, sValues) == 1)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "InsertOk", "<script>alert('修改成功！');location ='CmsMemberNews.aspx?';</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "InsertFail", "<script>alert('修改失败！');</script>");
            }
        }

        protected void BtnReset_Click(object sender, System.EventArgs e)
        {
            // Reloads the stored values and refreshes the modify time to now.
            DataToBind();
        }
    }
}
