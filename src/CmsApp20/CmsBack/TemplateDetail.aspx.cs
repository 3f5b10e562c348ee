/*
 * Shows one TemplateInfo record chosen by the ID query value and lets the user apply it, go back,
 * or delete it. UsedID is the template currently in use. Viewing that same template disables the
 * delete button. The other handlers re-read both query values, and use ViewState for the folder
 * path and mobile flag. Each action ends with a redirect to the desktop or mobile template list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.OleDb;
using System.IO;

namespace CmsApp20.CmsBack
{
    public class TemplateDetail : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        protected string strImageUrl;
        protected string strName;
        protected string strDesigner;
        protected string strDate;
        protected string strAbstract;
        protected string strDetail;
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Button BtnApply;
        protected Button Button1;
        protected Button Button2;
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
            // Both IDs come from the query string on every request; an empty value leaves the
            // fields unbound.
            string strID = Request.QueryString["ID"].ToString();
            if (string.IsNullOrEmpty(strID))
            {
                return;
            }
            string strUsedID = Request.QueryString["UsedID"].ToString();
            if (string.IsNullOrEmpty(strUsedID))
            {
                return;
            }
            if (strID == strUsedID)
            {
                Button2.Enabled = false;
            }
            DataSet ds;
            try
            {
                ds = Bll1.DAL1.GetDataSet("select * from TemplateInfo where id=@id", new OleDbParameter("@id", strID.Trim()));
            }
            catch (Exception err)
            {
                SystemError.CreateErrorLog("读模板数据库记录错误：" + err.ToString());
                return;
            }
            int count = ds.Tables[0].Rows.Count;
            if (count == 0)
            {
                return;
            }
            // An extra text column holds the add date as yyyy-MM-dd; rows with an empty date keep
            // DBNull, which renders as an empty string.
            ds.Tables[0].Columns.Add(new DataColumn("AddDate1"));
            //时间添加一天，改变时间格式
            for (int i = 0; i < count; i++)
            {
                if (ds.Tables[0].Rows[i]["adddate"].ToString().Trim() != "")
                {
                    ds.Tables[0].Rows[i]["AddDate1"] = ((DateTime)ds.Tables[0].Rows[i]["adddate"]).ToString("yyyy-MM-dd");
                }
            }

            strImageUrl = ds.Tables[0].Rows[0]["ThumbImag"].ToString().Trim();
            strName = ds.Tables[0].Rows[0]["TemplateName"].ToString().Trim();
            strDesigner = ds.Tables[0].Rows[0]["Designer"].ToString().Trim();
            strDate = ds.Tables[0].Rows[0]["AddDate1"].ToString().Trim();
            strAbstract = ds.Tables[0].Rows[0]["Abstract"].ToString().Trim();
            strDetail = ds.Tables[0].Rows[0]["Detail"].ToString().Trim();
            // Folder path and mobile flag are kept for the postback handlers, which do not reload
            // the record.
            ViewState["TPath"] = ds.Tables[0].Rows[0]["TemplatePath"].ToString().Trim();
            ViewState["IsMobile"] = ds.Tables[0].Rows[0]["IsMobile"].ToString();
        }

        protected void BtnApply_Click(object sender, EventArgs e)
        {
            Random r = new Random();
            string strIsMobile = (string)ViewState["IsMobile"];
            // The random number makes each redirect URL different; IsMobile is compared with
            // "True", the string form of a boolean column value.
            string strUrl = strIsMobile == "True" ? "TemplateShowMobile.aspx?" + r.Next() : "TemplateShow.aspx?" + r.Next();
            string strID = Request.QueryString["ID"].ToString();
            if (string.IsNullOrEmpty(strID))
            {
                Response.Redirect(strUrl);
                return;
            }
            string strUsedID = Request.QueryString["UsedID"].ToString();
            if (string.IsNullOrEmpty(strUsedID))
            {
                Response.Redirect(strUrl);
                return;
            }
            //不是同一个模板
            if (strID != strUsedID)
            {
                //--更新之前使用的模板的使用状态
                ChangeTemplateUsedState(strID, "1");
                //--更新现在使用的模板的使用状态
                ChangeTemplateUsedState(strUsedID, "0");
            }
            Response.Redirect(strUrl);
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            string strIsMobile = (string)ViewState["IsMobile"];
            string strUrl = strIsMobile == "True" ? "TemplateShowMobile.aspx" : "TemplateShow.aspx";
            Response.Redirect(strUrl);
        }

        /// <summary>
        /// 更改模板的使用状态
        /// </summary>
        /// <param name="strID">模板ID</param>
        /// <param name="IsUsed">模板使用状态，1为启用，0为不用</param>
        private void ChangeTemplateUsedState(string strID, string IsUsed)
        {
            try
            {
                // The flag is joined into the SQL text and only the id is passed as a parameter.
                // Errors are logged and swallowed, so the caller redirects anyway.
                Bll1.DAL1.ExecuteNonQuery("Update TemplateInfo Set IsUsed=" + IsUsed + " where id=@id", new OleDbParameter("@id", strID));
            }
            catch (Exception err)
            {
                SystemError.CreateErrorLog("修改模板使用状态错误： " + err.ToString());
                return;
            }
        }

        protected void Button2_Click(object sender, EventArgs e)
        {
            //--------------删除在线更新的文件夹---------------
            string Path = Server.MapPath("..\\template\\" + (string)ViewState["TPath"]);
            if (Directory.Exists(Path))
            {
                Directory.Delete(Path, true);
            }
            //--------------删除在线更新下载的模板模板--------
            string strID = Request.QueryString["ID"].ToString();
            if (string.IsNullOrEmpty(strID))
            {
                return;
            }
            Bll1.DAL1.ExecuteNonQuery("delete from TemplateInfo where id=@id", new OleDbParameter("@id", strID.Trim()));
            Random r = new Random();
            // The redirect always goes to the desktop list, even for mobile templates.
            Response.Redirect("TemplateShow.aspx?" + r.Next());
        }
    }
}
