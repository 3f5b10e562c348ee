/*
 * Mobile version of the template editor. Mdl selects a file through GetTmpltFileName_mobile, the
 * folder comes from the TemplateInfo row marked used and mobile, and the file text is loaded into
 * the text area. The relative path is kept in ViewState TPath so BtnSave_Click overwrites the same
 * file on postback. A missing folder, a missing file or a failed read hides the save area, and no
 * blank file is offered.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text;

namespace CmsApp20.CmsBack
{
    public partial class ModuleTmplt_Mobile : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        protected string strMdlFName;
        protected string strMdl;
        protected string strPath;

        protected void Page_Load(object sender, EventArgs e)
        {

            if (!Commen1.JudgeLogin(Page, Bll1.DAL1)) return;
            if (!IsPostBack) DataToBind();

        }


        private void DataToBind()
        {
            strMdl = (Request.QueryString["Mdl"] == null) ? "" : Request.QueryString["Mdl"];
            // A missing or empty Mdl shows an alert and loads nothing.
            if (strMdl == "")
            {
                Response.Write("<script language=javascript>window.alert('参数错误！');</script>");
                return;
            }
            this.HMdl.Value = strMdl;

            string sModule = "";
            string sFileName = Bll1.GetTmpltFileName_mobile(strMdl, out sModule);

            // Convert.ToString gives an empty string when no mobile template row exists.
            strPath = Convert.ToString(Bll1.DAL1.ExecuteScalar("select TemplatePath from TemplateInfo where IsUsed=true and IsMobile=true"));
            // This is stored before the existence checks and is the only path the save handler
            // uses.
            ViewState["TPath"] = strPath + "/" + sFileName; //编辑模版保存路径
            strMdlFName = sModule + "模板：" + strPath + "/" + sFileName;

            string sFDir = Server.MapPath("..\\template\\" + strPath);
            if (!System.IO.Directory.Exists(sFDir))
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "Dir", "<script>alert('模板路径/template/" + strPath + "不存在！');</script>");
                Response.Write("模板路径/template/" + strPath + "不存在！");
                Btn.Style.Add("display", "none");
                return;
            }

            string sFile = sFDir + "/" + sFileName;
            if (!System.IO.File.Exists(sFile))
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "File", "<script>alert('" + sModule + "模板文件/template/" + strPath + "/" + sFileName + "不存在！');</script>");
                Response.Write(sModule + "模板文件/template/" + strPath + "/" + sFileName + "不存在！");
                Btn.Style.Add("display", "none");
                return;
            }
            Encoding encoding = System.Text.Encoding.UTF8;
            System.IO.StreamReader srReader = null;
            string strHtml = null;
            try
            {
                // Reads as UTF-8. A read error is logged and leaves strHtml null for the check
                // below.
                srReader = new System.IO.StreamReader(sFile, encoding);
                strHtml = srReader.ReadToEnd();
            }
            catch (Exception ce)
            {
                SystemError.CreateErrorLog("读自定义模版错误： " + ce.ToString());
            }
            finally
            {
                if (srReader != null)
                {
                    srReader.Close();
                }
            }

            if (strHtml == null)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "File", "<script>alert('未能读取" + sModule + "模板文件/template/" + strPath + "/" + sFileName + "！');</script>");
                Response.Write("未能读取" + sModule + "模板文件/template/" + strPath + "/" + sFileName + "！");
                Btn.Style.Add("display", "none");
                return;
            }

            Tmplt.Value = strHtml;

        }


        protected void BtnSave_Click(Object sender, EventArgs e)
        {
            Encoding encoding = System.Text.Encoding.UTF8;
            System.IO.StreamWriter strr = null;
            bool bSucc = true;
            try
            {
                // Overwrites rather than appends to the file.
                strr = new System.IO.StreamWriter(Server.MapPath("..\\template\\" + (string)ViewState["TPath"]), false, encoding);
                // Only &lt; and &gt; are turned back into angle brackets here.
                string strrNew = Tmplt.Value.Replace("&lt;", "<").Replace("&gt;", ">");
                strr.Write(strrNew);
                strr.Flush();
            }
            catch (Exception ce)
            {
                bSucc = false;
                SystemError.CreateErrorLog("写模板文件错误： " + ce.ToString());
            }
            finally
            {
                if (strr != null) strr.Close();
            }
            // A failed write returns without rebinding, so the text area keeps the posted text.
            if (!bSucc)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "C", "<script>alert('写模板文件错误,未能修改/template/" + (string)ViewState["TPath"] + "/" + HttpUtility.JavaScriptStringEncode(Request.QueryString["File"]) + "！');</script>");
                return;
            }
            // The success alert is registered first, and DataToBind then reloads the saved file.
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "OK", "alert('修改成功！');", true);
            DataToBind();

        }

    }
}
