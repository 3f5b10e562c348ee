/*
 * Edits one language-version record in QH_MultiLLang, chosen by the id query value. On the first
 * request SetBigData fills the form and keeps the stored image URL in ViewState. BtnSubmit_Click
 * checks the directory, may save a replacement image, rejects values another row already uses, and
 * updates the row before deleting the old image. DeleteImg removes files only inside the upload
 * folder. It is used both to discard a new upload after a rejection and to remove the replaced
 * image after success.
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
    public class MultiLLangModify : System.Web.UI.Page
    {
        private BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// Loaded by ReadBigClass just before the duplicate loop reads it.
        /// </summary>
        private System.Data.DataSet dsBig;
        /// <summary>
        /// Set to the stored image URL by SetBigData; it is protected so the page markup can read
        /// it.
        /// </summary>
        protected string strLogoUrl = "";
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
        protected Button BtnReset;
        protected Button Button1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
                return;
            if (!IsPostBack)
            {
                // Skipped on postback so the user's edits are not overwritten before the click
                // handler reads them.
                SetBigData();
            }
        }

        protected void BtnSubmit_Click(object sender, System.EventArgs e)
        {
            //限制目录名
            if (!System.Text.RegularExpressions.Regex.IsMatch(TbLink.Text.Trim(), "^\\/$|^\\w+$"))
            {
                // Only "/" or one or more word characters pass, so "fr" is accepted and "fr-ca" is
                // rejected.
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "DirErr", "<script>alert('请正确填写目录名（“/”或字母数字下划线）');</script>");
                return;
            }
            string LogoUrl;
            // These physical paths are filled only when a new image is saved. One holds the old
            // file to delete after a successful update, the other the new file to delete if a
            // duplicate check rejects the edit.
            string strOldImgDel = "";
            string strNewImgPath = "";
            // The posted LogoUrl is written back unchanged when no new file is uploaded.
            LogoUrl = Request.Form["LogoUrl"].Trim();
            //开始保存图片
            {
                string imgShortName = myFile.Value;
                HttpPostedFile imgFile = myFile.PostedFile;
                int ImgLength = imgFile.ContentLength;
                if (ImgLength != 0)
                {
                    string dir = Server.MapPath("../upload/");
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    // Extension after the last dot, upper-cased, so "flag.gif" gives "GIF".
                    string extendName = imgShortName.Substring(imgShortName.LastIndexOf(".") + 1).ToUpper();//扩展名
                    if (extendName == "JPG" || extendName == "BMP" || extendName == "GIF" || extendName == "PNG")//判断扩展名是不是图片格式
                    {
                        string strSize = "";
                        if (ImgLength > Bll1.GetPicSize(ref strSize))
                        {
                            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "2big", "<script>alert('对不起，栏目图片大小不能大于" + strSize + "');</script>");
                            // Rejected paths reload the stored values, which replaces what the
                            // user typed.
                            SetBigData();
                            return;
                        }
                        // URL saved in ViewState by SetBigData when the page was first shown. It
                        // is mapped to a path here, but the file is deleted only after the update
                        // succeeds.
                        string strOldLogoUrl = (string)ViewState["LogoUrl"];
                        if (strOldLogoUrl != "")
                        {
                            //要删除
                            strOldImgDel = Server.MapPath(strOldLogoUrl);
                        }
                        //将以当前时间为文件名，可避免重名
                        LogoUrl = "../upload/" + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") +"."+extendName;
                        // The new name is the current time to the millisecond plus the extension.
                        // Its physical path is kept so the file can be removed if a later check
                        // fails.
                        strNewImgPath = Server.MapPath(LogoUrl);
                        imgFile.SaveAs(strNewImgPath);
                    }
                    else
                    {
                        Response.Write("<script>alert('对不起，请选择正确的图片！');</script>");
                        SetBigData();
                        return;
                    }
                }
            }


            try
            {
                // The id comes from the query string, so the update targets the same row that
                // SetBigData loaded.
                string id = Request.QueryString["ID"].ToString();
                string Lang = TagsName.Text.Trim();
                ReadBigClass();
                for (int i = 0; i < dsBig.Tables[0].Rows.Count; i++)
                {
                    // Each check skips the row being edited by comparing id text, so keeping the
                    // current Lang, Dir or IDMark is allowed. Stored values are compared as read,
                    // without trimming.
                    if (dsBig.Tables[0].Rows[i]["Lang"].ToString() == Lang
                        && (id != dsBig.Tables[0].Rows[i]["id"].ToString()))
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveOk", "<script>alert('添加的语言版本已存在！');//window.location.href=Document.URL;</script>");
                        // Discards the image just saved; with no upload the path is empty and
                        // DeleteImg does nothing.
                        DeleteImg(strNewImgPath);
                        return;
                    }
                    if (dsBig.Tables[0].Rows[i]["Dir"].ToString() == TbLink.Text.Trim()
                        && (id != dsBig.Tables[0].Rows[i]["id"].ToString()))
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveOk", "<script>alert('其它语言版本已使用此目录！');//window.location.href=Document.URL;</script>");
                        DeleteImg(strNewImgPath);
                        return;
                    }
                    if (dsBig.Tables[0].Rows[i]["IDMark"].ToString() == IDMark.Text.Trim()
                        && (id != dsBig.Tables[0].Rows[i]["id"].ToString()))
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveOk", "<script>alert('其它语言版本已使用此标识！');//window.location.href=Document.URL;</script>");
                        DeleteImg(strNewImgPath);
                        return;
                    }
                }
                // Five names pair by position with the five values, with the id last for the where
                // clause.
                string sFealds = "Lang,Dir,IDMark,ImgUrl,id";
                string[] sValues = new string[]
                {
                    Lang,TbLink.Text.Trim(),IDMark.Text.Trim(),LogoUrl,id
                };
                string updsql = "Update QH_MultiLLang Set Lang=@Tags, Dir=@Dir, IDMark=@IDMark, ImgUrl=@ImgUrl where id=@id";
                if (1 == Bll1.UpdateTable(updsql, sFealds, sValues))
                {
                    // The old image is removed only after exactly one row was updated; on any
                    // other count nothing is deleted.
                    DeleteImg(strOldImgDel);
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveOk", "<script>alert('修改成功！');window.location.href='MultiLLangManage.aspx';</script>");
                }
                else
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveFail", "<script>alert('修改失败！');window.location.href='MultiLLangManage.aspx';</script>");
                }
            }
            catch (Exception er)
            {
                // Exceptions are logged, and the request moves to the manage page.
                SystemError.CreateErrorLog("添加标签类别错误： " + er.ToString());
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
            // Reset reloads all three fields and the stored image URL from the database.
            SetBigData();
        }

        private void SetBigData()
        {
            // int.Parse makes a non-numeric id throw before the query runs. The call returns the
            // four columns as strings in select order.
            string[] gsRead = Bll1.DAL1.ReadDataReaderStringArray("select Lang,Dir,IDMark,ImgUrl from QH_MultiLLang where id=" + int.Parse(Request.QueryString["id"].ToString()), 4);
            TagsName.Text = gsRead[0];
            TbLink.Text = gsRead[1];
            IDMark.Text = gsRead[2];
            // ViewState carries the stored URL across postbacks for the replace-and-delete steps
            // in BtnSubmit_Click.
            ViewState["LogoUrl"] = strLogoUrl = gsRead[3];
        }


        //选取大类
        private void ReadBigClass()
        {
            dsBig = Bll1.DAL1.GetDataSet("select * from QH_MultiLLang Order by id asc");
        }

        private void DeleteImg(string path)
        {
            // The trailing separator keeps a sibling folder that shares the prefix from counting
            // as inside upload.
            string sBase = Path.GetFullPath(Server.MapPath("../upload/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // An empty path means there is nothing to delete and is skipped before GetFullPath,
            // which rejects empty strings; missing files are skipped as well.
            if (path != "" && Path.GetFullPath(path).StartsWith(sBase, StringComparison.OrdinalIgnoreCase) && File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
