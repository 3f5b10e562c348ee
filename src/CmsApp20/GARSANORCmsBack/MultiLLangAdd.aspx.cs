/*
 * Adds a language-version record to QH_MultiLLang from an admin form. BtnSubmit_Click first checks
 * the directory name and may save an uploaded logo image under ../upload/. It then loads every
 * existing row through ReadBigClass into dsBig and rejects the entry if its language, directory or
 * identifier is already used. Otherwise it inserts the row and sends the browser to the manage
 * page through a startup script. Page_Load calls the login check on every request.
 */
using System;
using System.Data.OleDb;
using System.IO;
using System.Web;

using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Web.UI.HtmlControls;

namespace CmsApp20.GARSANORCmsBack
{
    public class MultiLLangAdd : System.Web.UI.Page
    {
        /// <summary>
        /// Business-layer object created with each page instance; its DAL1 member serves both the
        /// login check and the direct queries below.
        /// </summary>
        private BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// Filled by ReadBigClass and read only by the duplicate loop in BtnSubmit_Click, so it
        /// must be loaded before that loop runs.
        /// </summary>
        private System.Data.DataSet dsBig;
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected TextBox IDMark;
        protected RequiredFieldValidator RequiredFieldValidator3;
        protected TextBox TagsName;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox TbLink;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected HtmlInputFile myFile;
        protected Button BtnSave;
        protected Button Button1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The result only decides whether the method returns early; Page_Load does nothing
            // else in either case.
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
                return;
        }

        protected void BtnSubmit_Click(object sender, System.EventArgs e)
        {
            //限制目录名
            if (!System.Text.RegularExpressions.Regex.IsMatch(TbLink.Text.Trim(),"^\\/$|^\\w+$"))
            {
                // The pattern accepts either exactly "/" or one or more word characters, so "en"
                // or "en_us" pass, while "en-us" or "a/b" show this alert and stop the handler.
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "DirErr", "<script>alert('请正确填写目录名（“/”或字母数字下划线）');</script>");
                return;
            }
            string LogoUrl;
            // Value posted from a form field named LogoUrl; it is stored as ImgUrl unchanged when
            // no new file is uploaded.
            LogoUrl = Request.Form["LogoUrl"].Trim();
            //开始保存图片
            {
                string imgShortName = myFile.Value;
                HttpPostedFile imgFile = myFile.PostedFile;
                int ImgLength = imgFile.ContentLength;
                // A zero length means no file was chosen, so the upload block is skipped and the
                // posted LogoUrl stays.
                if (ImgLength != 0)
                {
                    // The upload folder is created on demand before any file is written to it.
                    string dir = Server.MapPath("../upload/");
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    // Takes the text after the last dot and upper-cases it, so "logo.Png" gives
                    // "PNG". A name with no dot makes LastIndexOf return -1, so the whole name is
                    // taken and passes only if it equals one of the four accepted names.
                    string extendName = imgShortName.Substring(imgShortName.LastIndexOf(".") + 1).ToUpper();//扩展名
                    if (extendName == "JPG" || extendName == "BMP" || extendName == "GIF" || extendName == "PNG")//判断扩展名是不是图片格式
                    {
                        string strSize = "";
                        // GetPicSize returns the limit that the byte count is compared against and
                        // fills strSize with the text shown in the alert.
                        if (ImgLength > Bll1.GetPicSize(ref strSize))
                        {
                            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "2big", "<script>alert('对不起，栏目图片大小不能大于" + strSize +"');</script>");
                            return;
                        }
                        //将以当前时间为文件名，可避免重名
                        LogoUrl = "../upload/" + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + extendName;
                        // The file name is the current time to the millisecond (yyyyMMddHHmmssfff)
                        // plus the extension. The relative URL goes to the database, and its
                        // mapped physical path receives the file.
                        imgFile.SaveAs(Server.MapPath(LogoUrl));
                    }
                    else
                    {
                        // Written straight into the response instead of being registered as a
                        // startup script; the insert is skipped.
                        Response.Write("<script>alert('对不起，请选择正确的图片！');</script>");
                        return;
                    }
                }
            }



            try
            {
                string Lang = TagsName.Text.Trim();
                // Reloads all rows in id order so the checks see the table as it is now.
                ReadBigClass();
                for (int i = 0; i < dsBig.Tables[0].Rows.Count; i++)
                {
                    // Each row is tested for Lang, then Dir, then IDMark, with both sides trimmed.
                    // The first match in any row shows its alert and ends the handler without
                    // inserting.
                    if (dsBig.Tables[0].Rows[i]["Lang"].ToString().Trim() == Lang)
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveOk", "<script>alert('添加的语言版本已存在！');//window.location.href=Document.URL;</script>");
                        return;
                    }
                    if (dsBig.Tables[0].Rows[i]["Dir"].ToString().Trim() == TbLink.Text.Trim())
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveOk", "<script>alert('其它语言版本已使用此目录！');//window.location.href=Document.URL;</script>");
                        return;
                    }
                    if (dsBig.Tables[0].Rows[i]["IDMark"].ToString().Trim() == IDMark.Text.Trim())
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveOk", "<script>alert('其它语言版本已使用此标识！');//window.location.href=Document.URL;</script>");
                        return;
                    }
                }
                // The field names pair by position with sValues, four for four, matching the four
                // parameters in the insert.
                string sFealds = "Lang,Dir,IDMark,ImgUrl";
                string[] sValues = new string[]
                {
                    Lang,TbLink.Text.Trim(),IDMark.Text.Trim(),LogoUrl
                };
                string updsql = "insert into QH_MultiLLang(Lang,Dir,IDMark,ImgUrl) values(@Lang,@Dir,@IDMark,@ImgUrl)";
                // Success means exactly one affected row; any other count shows the failure alert,
                // and both branches redirect to the manage page.
                if (1 == Bll1.UpdateTable(updsql, sFealds, sValues))
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveOk", "<script>alert('添加成功！');window.location.href='MultiLLangManage.aspx';</script>");
                }
                else
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveFail", "<script>alert('添加失败！');window.location.href='MultiLLangManage.aspx';</script>");
                }
            }
            catch (Exception er)
            {
                // Any exception is written to the error log, and the request is transferred to the
                // manage page.
                SystemError.CreateErrorLog("添加语言版本错误： " + er.ToString());
                {
                    Server.Transfer("MultiLLangManage.aspx");
                }
                return;
            }
        }

        protected void Btncancel_Click(object sender, System.EventArgs e)
        {
            {
                Server.Transfer("MultiLLangManage.aspx");
            }
        }

        protected void Btnreset_Click(object sender, System.EventArgs e)
        {

            // Only the language and directory boxes are cleared; IDMark keeps its text.
            TagsName.Text = "";
            TbLink.Text = "";

        }

        //选取大类
        private void ReadBigClass()
        {
            // Selects every column of every row, and the result replaces dsBig.
            dsBig = Bll1.DAL1.GetDataSet("select * from QH_MultiLLang Order by id asc");
        }

    }
}
