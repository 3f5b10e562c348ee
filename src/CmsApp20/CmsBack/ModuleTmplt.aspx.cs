/*
 * Lets a logged-in user view and edit one desktop template file as raw text. The Mdl query value
 * picks the file through GetTmpltFileName, and the folder comes from the TemplateInfo row marked
 * used and not mobile. DataToBind builds the breadcrumb string, stores the relative file path in
 * ViewState TPath and loads the file into the text area. BtnSave_Click and BtnCreateEmp_Click both
 * write to that ViewState path and then call DataToBind again. When the file is missing, a browser
 * confirm lets the user trigger BtnCreateEmp, which writes the skeleton from
 * SetNewTemplateContent.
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
    public partial class ModuleTmplt : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// Breadcrumb entries, one per template kind. The position of each entry is what
        /// GetFileOrder returns for its Mdl code, and the current kind's link is replaced with
        /// plain text before the entries are joined into strTemplate.
        /// </summary>
        private string[] astrTitle = { "<a href=\"ModuleTmplt.aspx?Mdl=0\">首页模板</a>",
                                     "<a href=\"ModuleTmplt.aspx?Mdl=1\" > - 简介模块模板</a>" ,
                                     "<a href=\"ModuleTmplt.aspx?Mdl=2\" > - 新闻模块模板</a>" ,
                                     "<a href=\"ModuleTmplt.aspx?Mdl=3\" > - 产品模块模板</a>",
                                     "<a href=\"ModuleTmplt.aspx?Mdl=4\" > - 下载模块模板</a>",
                                     "<a href=\"ModuleTmplt.aspx?Mdl=5\" > - 图片模块模板</a>" ,
                                     "<a href=\"ModuleTmplt.aspx?Mdl=6\" > - 留言模块模板</a>" ,
                                     "<a href=\"ModuleTmplt.aspx?Mdl=8\" > - 招聘模块模板</a>" ,
                                     "<a href=\"ModuleTmplt.aspx?Mdl=ND\" > - 新闻内容页模板</a>" ,
                                     "<a href=\"ModuleTmplt.aspx?Mdl=PD\" > - 产品内容页模板</a>" ,
                                     "<a href=\"ModuleTmplt.aspx?Mdl=DD\" > - 下载内容页模板</a>" ,
                                     "<a href=\"ModuleTmplt.aspx?Mdl=MD\" > - 图片内容页模板</a>" ,
                                     "<a href=\"TemplateMng.aspx?Mdl=NS\" > - 新闻搜索页模板</a>" ,
                                     "<a href=\"TemplateMng.aspx?Mdl=PS\" > - 产品搜索页模板</a>" ,
                                     "<a href=\"TemplateMng.aspx?Mdl=PI\" > - 产品价格区间页模板</a>" };

        /// <summary>
        /// These protected fields are set by DataToBind and can be read by the page's markup.
        /// </summary>
        protected string strMdlFName;
        protected string strMdl;
        protected string strPath;
        protected string strTemplate;

        protected void Page_Load(object sender, EventArgs e)
        {

            if (!Commen1.JudgeLogin(Page, Bll1.DAL1)) return;
            if (!IsPostBack) DataToBind();

        }


        private void DataToBind()
        {
            strMdl = (Request.QueryString["Mdl"] == null) ? "" : Request.QueryString["Mdl"];
            // A missing or empty Mdl stops here with only an alert, and no template is loaded.
            if (strMdl == "")
            {
                Response.Write("<script language=javascript>window.alert('参数错误！');</script>");
                return;
            }
            this.HMdl.Value = strMdl;

            string sModule = "";
            string sFileName = Bll1.GetTmpltFileName(strMdl, ref sModule);
            
            string sSpan = strMdl=="0" ? "" : " - " ;
            // For example Mdl=8 gives index 7, so entry 7 becomes plain text: a dash, the module
            // name and the suffix. Mdl=0 gets no dash. The array is a field of this page instance,
            // so the change lasts only for the current request.
            this.astrTitle[GetFileOrder(strMdl)] = sSpan + sModule + "模板";
            StringBuilder sbdTitle = new StringBuilder();
            foreach (string str in this.astrTitle)
            {
                sbdTitle.Append(str);
            }
            strTemplate = sbdTitle.ToString();

            // Convert.ToString turns a null scalar into an empty string, so with no matching row
            // the path reduces to the template root.
            strPath = Convert.ToString(Bll1.DAL1.ExecuteScalar("select TemplatePath from TemplateInfo where IsUsed=true and IsMobile=false"));
            // This is set before the existence checks, so the create-empty-file postback has a
            // target path even when the file is missing.
            ViewState["TPath"] = strPath + "/" + sFileName; //编辑模版保存路径
            strMdlFName = sModule + "模板：" + strPath + "\\" + sFileName;

            string sFDir = Server.MapPath("..\\template\\" + strPath);
            if (!System.IO.Directory.Exists(sFDir))
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "Dir", "<script>alert('模板路径/template/" + strPath + "不存在！');</script>");
                Response.Write("模板路径/template/" + strPath + "不存在！");
                // With no folder, the save area is hidden so nothing can be written.
                Btn.Style.Add("display", "none");
                return;
            }

            string sFile = sFDir + "/" + sFileName;
            if (!System.IO.File.Exists(sFile))
            {
                // If the user confirms, the script copies the relative path into HdnPath and
                // clicks the create button; otherwise it navigates back.
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "File", "<script>var con=confirm('" + sModule + "模板文件/template/" + strPath + "/" + sFileName + "不存在！是否生成空白模板？');if(con==true){$('HdnPath').value='" + strPath + "/" + sFileName + "';$('BtnCreateEmp').click();} else history.back();</script>");
                return;
            }
            Encoding encoding = System.Text.Encoding.UTF8;
            System.IO.StreamReader srReader = null;
            string strHtml = null;
            try
            {
                // Reads as UTF-8. A read error is logged and leaves strHtml null, which the check
                // below handles.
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
                // Overwrites the file (append is false) at the path ViewState holds from the first
                // load.
                strr = new System.IO.StreamWriter(Server.MapPath("..\\template\\" + (string)ViewState["TPath"]), false, encoding);
                // Turns &lt; and &gt; back into angle brackets and the sequence 1a2b3c4d;; into &#
                // before writing.
                string strrNew = Tmplt.Value.Replace("&lt;","<").Replace("&gt;",">").Replace("1a2b3c4d;;","&#");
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
            if (!bSucc)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "C", "<script>alert('写模板文件错误,未能修改/template/" + (string)ViewState["TPath"]  + "/"+ HttpUtility.JavaScriptStringEncode(Request.QueryString["File"]) + "！');</script>");
                // Rebinding after a failed write shows the content still on disk.
                DataToBind();
                return;
            }
            // Rebinding after success reads back what was written, so the text area shows the
            // stored file.
            DataToBind();
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "OK", "alert('修改成功！');", true);

        }

        /// <summary>
        /// Maps an Mdl code to its index in astrTitle. Code 8 maps to 7 because there is no entry
        /// for 7, and any unknown code falls back to 0, the first entry.
        /// </summary>
        private int GetFileOrder(string strMdl)
        {

            int iOrder = 0;
            switch (strMdl)
            {
                case "0":
                    iOrder = 0;
                    break;
                case "1":
                    iOrder = 1;
                    break;
                case "2":
                    iOrder = 2;
                    break;
                case "3":
                    iOrder = 3;
                    break;
                case "4":
                    iOrder = 4;
                    break;
                case "5":
                    iOrder = 5;
                    break;
                case "6":
                    iOrder = 6;
                    break;
                case "8":
                    iOrder = 7;
                    break;
                case "ND":
                    iOrder = 8;
                    break;
                case "PD":
                    iOrder = 9;
                    break;
                case "DD":
                    iOrder = 10;
                    break;
                case "MD":
                    iOrder = 11;
                    break;
                case "NS":
                    iOrder = 12;
                    break;
                case "PS":
                    iOrder = 13;
                    break;
                case "PI":
                    iOrder = 14;
                    break;
            }
            return iOrder;

        }

        protected void BtnCreateEmp_Click(object sender, EventArgs e)
        {
            Encoding encoding = System.Text.Encoding.UTF8;
            System.IO.StreamWriter strr = null;
            bool bSucc = true;
            try
            {
                // Writes the skeleton to the ViewState path, replacing any content; DataToBind
                // then finds the file and loads it.
                strr = new System.IO.StreamWriter(Server.MapPath("..\\template\\" + (string)ViewState["TPath"]), false, encoding);
                strr.Write(this.SetNewTemplateContent());
                strr.Flush();
            }
            catch (Exception ce)
            {
                bSucc = false;   
                SystemError.CreateErrorLog("生成新模板文件错误： " + ce.ToString());
            }
            finally
            {
                if (strr != null) strr.Close();
            }
            if (!bSucc)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "C", "<script>alert('写模板文件错误,未能生成/template/" + (string)ViewState["TPath"] + "！');</script>");
                return;
            }
            DataToBind();
        }

        /// <summary>
        /// Builds a UTF-8 XHTML page whose head and footer hold bracketed GALVEBEX placeholder
        /// tags, with an empty body area between them.
        /// </summary>
        private string SetNewTemplateContent()
        {
            StringBuilder sbdTemplate = new StringBuilder();
            sbdTemplate.Append("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\n");
            sbdTemplate.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\n");
            sbdTemplate.Append("<head>\n");
            sbdTemplate.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\n");
            sbdTemplate.Append("<title>[GALVEBEX:SiteTitle]</title>\n");
            sbdTemplate.Append("<meta content=\"[GALVEBEX:SiteDescription]\" name=\"description\"/>\n");
            sbdTemplate.Append("<meta content=\"[GALVEBEX:SiteKeyword]\" name=\"keywords\" />\n");
            sbdTemplate.Append("<link rel=\"icon\" type=\"image/x-icon\" href=\"[GALVEBEX:Favicon]\" />\n");
            sbdTemplate.Append("</head>\n");
            sbdTemplate.Append("<body>\n");
            sbdTemplate.Append("\n\n");//模板内容
            sbdTemplate.Append("[GALVEBEX:JSStatistic]\n[GALVEBEX:GARSANORLink]\n");
            sbdTemplate.Append("</body>\n");
            sbdTemplate.Append("</html>\n");
            return sbdTemplate.ToString();
        }
    }
}
