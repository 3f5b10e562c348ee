/*
 * Lets a logged-in user edit one column's SEO fields, images, brief intro, template name and
 * content for desktop and mobile, then saves them to QH_Column. Page_Load keeps the query-string
 * id in ViewState and calls DataToBind, which fills the form and stores the old template name,
 * module and image paths in ViewState. BtnSave_Click reads those stored values to replace uploaded
 * images, runs the parameterised update and regenerates the static intro page. It then calls
 * CreateTFile to copy or remove a template file when the name changed, and finally rebinds so
 * ViewState matches the saved row.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

namespace CmsApp.CmsBack
{
    public class SingleManage : System.Web.UI.Page
    {
        /// <summary>
        /// Business-layer facade used for all queries and helpers here; its DAL1 property is passed
        /// to the login check and used for raw readers.
        /// </summary>
        BLL1.BLL Bll1 = new BLL1.BLL();
        protected string strName;
        /// <summary>
        /// Active desktop template folder, set in BtnSave_Click after a successful update;
        /// CreateTFile reads it, so it is only valid when called after that point.
        /// </summary>
        string strPath;

        protected HtmlForm form1;
        protected HtmlInputText ctitle;
        protected HtmlInputText keywords;
        protected HtmlTextArea description;
        protected HtmlInputText TemplateName;
        protected HtmlInputText filename;
        protected HtmlInputText columnimg;
        protected HtmlInputFile upload1;
        protected HtmlTextArea BriefIntro;
        protected HtmlInputText columnimg2;
        protected HtmlInputFile upload2;
        protected HtmlTableRow Content;
        protected HtmlTextArea TxtContent;
        protected HtmlTableRow MobileTr;
        protected HtmlTableRow ContentMbl;
        protected HtmlTextArea TxtContentMbl;
        protected Button BtnSave;

        protected void Page_Load(object sender, EventArgs e)
        {
            // When the login check fails the page does nothing more, so no data is bound.
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
            {
                return;
            }
            if (!IsPostBack)
            {
                if (Request.QueryString["id"] == null)
                {
                    return;
                }
                // The id is kept in ViewState so the save postback uses the id from the first
                // request, even if the posted URL differs.
                ViewState["id"] = Request.QueryString["id"].ToString();
                DataToBind();
            }
        }
        private void DataToBind()
        {
            int id;
            // Parsing to int means only a number reaches the concatenated SQL below; a missing or
            // non-numeric id leaves the form empty.
            if (!int.TryParse((string)ViewState["id"], out id))
            {
                return;
            }
            //查询模块表，得到栏目数据
            System.Data.DataTable dt = Bll1.GetDataTable("select ColumnName,order1,Nav,[Module],TemplateName,fileName,NewWin,ListOrder,IsShow,Access,ctitle,KeyW,Description,C_img,content,DspPrice,BriefIntro,ImageUrl,ContentMobile from QH_Column where id=" + id);
            if (dt == null)
            {
                return;
            }
            if (dt.Rows.Count == 0)
            {
                return;
            }
            strName = dt.Rows[0]["ColumnName"].ToString();//当前栏目名称        
            // Module is kept for CreateTFile, which uses it to find the source template file.
            ViewState["Module"] = dt.Rows[0]["Module"].ToString();
            //编辑信息
            ctitle.Value = dt.Rows[0]["ctitle"].ToString();
            keywords.Value = dt.Rows[0]["KeyW"].ToString();
            description.Value = dt.Rows[0]["Description"].ToString();
            // The loaded template name is kept as OldTmplt; BtnSave_Click compares the submitted
            // name with it to decide whether a template file must be created, and CreateTFile
            // deletes the file with this name.
            ViewState["OldTmplt"] = TemplateName.Value = dt.Rows[0]["TemplateName"].ToString();
            filename.Value = dt.Rows[0]["fileName"].ToString();

            // The stored image paths let a later upload delete the file it replaces.
            ViewState["ImgUrl"] = columnimg.Value = dt.Rows[0]["C_img"].ToString();
            ViewState["ImgUrl2"] = columnimg2.Value = dt.Rows[0]["ImageUrl"].ToString();

            BriefIntro.Value = dt.Rows[0]["BriefIntro"].ToString();
            TxtContent.Value = dt.Rows[0]["content"].ToString();
            TxtContentMbl.Value = dt.Rows[0]["ContentMobile"].ToString();
            // The mobile content row is hidden when the site-wide MobileOn flag is false.
            if (!Convert.ToBoolean(Bll1.ExecuteScalar("select top 1 MobileOn from QH_SiteInfo")))
            {
                MobileTr.Style["display"] = "none";
            }
        }
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            //检查新模板名是否重复
            bool isRepeat = false;
            string Tname = TemplateName.Value.Trim();
            // The duplicate scan only runs when the name is non-empty and differs from the loaded
            // one. A match does not stop the database update; it only prevents CreateTFile from
            // running.
            if (Tname != "" && Tname != (string)ViewState["OldTmplt"])
            {
                ArrayList al = Bll1.DAL1.ReadDataReaderAL("select TemplateName from QH_Column ");
                // Exact, case-sensitive comparison against every TemplateName in the table.
                foreach (string str in al)
                {
                    if (str == Tname)
                    {
                        isRepeat = true;
                    }
                }
            }
            //绑定数据到数据表
            //栏目图片
            string strImgUrl = columnimg.Value;
            string upFilePath = upload1.Value;
            HttpPostedFile upFile = upload1.PostedFile;
            // Zero length means no file was chosen, so the existing path in the text box is saved
            // unchanged.
            int len = upFile.ContentLength;
            if (len != 0)
            {
                // ---------存储路径----------
                string strFilePath = Server.MapPath("../upload/"); //路径
                if (!Directory.Exists(strFilePath))
                {
                    Directory.CreateDirectory(strFilePath);
                }
                // The extension is the text after the last dot, upper-cased, for example
                // "photo.jpg" gives "JPG". With no dot, LastIndexOf returns -1 and the whole path
                // is compared, which fails the check.
                string str = upFilePath.Substring(upFilePath.LastIndexOf(".") + 1).ToUpper();
                if (str == "JPG" || str == "BMP" || str == "GIF" || str == "PNG")
                {
                    string tmpSize = "";
                    // GetPicSize returns the byte limit and fills tmpSize with the text shown in
                    // the alert. The size is checked before the old image is deleted, so a
                    // rejected upload keeps the old file.
                    if (len > Bll1.GetPicSize(ref tmpSize))
                    {
                        Response.Write("<script>alert('对不起，栏目图片大小不能大于" + tmpSize + "');</script>");
                        // Returning here skips the database update entirely.
                        return;
                    }

                    string picurl = (string)ViewState["ImgUrl"];
                    if (picurl != "")
                    {
                        string filepath = Server.MapPath(picurl);
                        if (File.Exists(filepath))
                            File.Delete(filepath);
                    }
                    // The new file name is a timestamp down to milliseconds plus the extension,
                    // stored as a relative path in the column.
                    strImgUrl = "../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + str;
                    upFile.SaveAs(Server.MapPath(strImgUrl));
                }
                else
                {
                    Response.Write("<script>alert('对不起，请选择正确的栏目图片！');</script>");
                    return;
                }
            }

            //栏目图片2
            string strImgUrl2 = columnimg2.Value;
            // The second image goes through the same steps as the first, using ImgUrl2 to find the
            // old file.
            upFilePath = upload2.Value;
            upFile = upload2.PostedFile;
            len = upFile.ContentLength;
            if (len != 0)
            {
                // ---------存储路径----------
                string strFilePath = Server.MapPath("../upload/"); //路径
                if (!Directory.Exists(strFilePath))
                {
                    Directory.CreateDirectory(strFilePath);
                }
                string str = upFilePath.Substring(upFilePath.LastIndexOf(".") + 1).ToUpper();
                if (str == "JPG" || str == "BMP" || str == "GIF" || str == "PNG")
                {
                    string tmpSize = "";
                    if (len > Bll1.GetPicSize(ref tmpSize))
                    {
                        Response.Write("<script>alert('对不起，栏目图片大小不能大于" + tmpSize + "');</script>");
                        return;
                    }

                    string picurl = (string)ViewState["ImgUrl2"];
                    if (picurl != "")
                    {
                        string filepath = Server.MapPath(picurl);
                        if (File.Exists(filepath))
                            File.Delete(filepath);
                    }
                    strImgUrl2 = "../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + str;
                    upFile.SaveAs(Server.MapPath(strImgUrl2));
                }
                else
                {
                    Response.Write("<script>alert('对不起，请选择正确的栏目图片！');</script>");
                    return;
                }
            }
            
            //执行数据库更新
            string pName = "TemplateName,fileName,ctitle,KeyW,Description,content,C_img,BriefIntro,ImageUrl,ContentMobile,id";
            string[] pValue = { TemplateName.Value, filename.Value, ctitle.Value, keywords.Value,
                                description.Value, TxtContent.Value.Replace("&lt;", "<")
                                .Replace("&gt;", ">").Replace("&#39;", "'"), 
                                strImgUrl, Request.Form["BriefIntro"].Trim().Replace("&lt;", "<").Replace("&gt;", ">"),
                                strImgUrl2, TxtContentMbl.Value.Replace("&lt;", "<")
                                .Replace("&gt;", ">").Replace("&#39;", "'"),
                                (string)ViewState["id"] };
            //执行Sql语句操作              
            string UpDateScript = "UPDATE QH_Column SET TemplateName=@TemplateName,fileName=@fileName,ctitle=@ctitle,KeyW=@KeyW,Description=@Description,content=@content,C_img=@C_img,BriefIntro=@BriefIntro,ImageUrl=@ImageUrl,ContentMobile=@ContentMobile WHERE ID=@id";
            // Success means exactly one row was updated.
            if (Bll1.UpdateTable(UpDateScript, pName, pValue) == 1)
            {
                // The path of the template marked used and not mobile; it sets strPath, which
                // CreateTFile needs.
                strPath = Convert.ToString(Bll1.DAL1.ExecuteScalar("select TemplatePath from TemplateInfo where IsUsed=True and IsMobile=False"));
                //生成简介页面，简介页面固定
                string file =  Server.MapPath("..\\template\\") + strPath + "/Module_JianJie.aspx";
                // The intro page is regenerated from Module_JianJie.aspx in the active template
                // only when that file exists.
                if (File.Exists(file))
                {
                    TProcess.CreateStatic Static1 = new TProcess.CreateStatic(this.Request.Url.AbsoluteUri);
                    Static1.CreateJianJie(file, "", "", new System.Collections.ArrayList(1) { (string)ViewState["id"] });
                }

                // An unchanged template name needs no file work. A new name gets CreateTFile
                // unless the duplicate scan found it.
                if (Tname == (string)ViewState["OldTmplt"])
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "saveOk", "<script>alert('修改成功！');window .parent .frames['menu-frame'].location='Left_ContentNew.aspx';</script>");
                }
                else
                {
                    if (!isRepeat)
                        CreateTFile();
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "saveOk", "<script>alert('修改成功！');window .parent .frames['menu-frame'].location='Left_ContentNew.aspx';</script>");
                }
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "saveFail", "<script>alert('修改失败！');</script>");
            }
            // Rebinding refreshes OldTmplt and the image paths in ViewState, so the next save
            // compares against what was just stored.
            DataToBind();
        }
        /// <summary>
        /// 生成模板文件
        /// </summary>
        private void CreateTFile()
        {
            //先创建文件目录
            string Path = Server.MapPath("..\\template\\" + strPath);
            // Reports the missing folder and returns without touching any file.
            if (!Directory.Exists(Path))
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "Dir", "<script>alert('模板路径/template/" + strPath + "不存在！');</script>");
                return;
            }
            //如果新名字为null则删除旧文件
            if (TemplateName.Value.Trim() == "")
            {
                // An empty new name means the old template file is deleted and nothing is created.
                string oldFilePath = Path + "/" + (string)ViewState["OldTmplt"];
                if (File.Exists(oldFilePath))
                {
                    File.Delete(oldFilePath);
                }
                return;
            }
            
            //如果新名字模板文件存在则退出
            if (File.Exists(Server.MapPath("..\\template\\" + strPath + "/" + TemplateName.Value.Trim())))
            {
                return;
            }
            //都不为空复制文件
            string strModeFileName = null;
            // Returns the source template file name for this module and fills strModeFileName with
            // a display name used in the messages below.
            string fileName = Bll1.GetTmpltFileName((string)ViewState["Module"], ref strModeFileName);
            string oldFilePath2 = Path + "/" + fileName;
            System.Text.Encoding objEncoding = System.Text.Encoding.UTF8;
            //如果没读到文件，放一个空模板文件上去
            if (!File.Exists(oldFilePath2))
            {
                //创建文件
                using (FileStream fs = File.Create(Server.MapPath("..\\template\\" + strPath + "/" + TemplateName.Value.Trim())))
                {
                    System.Text.UTF8Encoding temp = new System.Text.UTF8Encoding(true);
                    byte[] info = temp.GetBytes("由于" + strModeFileName + "模板文件/template/" + strPath + "/" + fileName + "不存在，此模板文件为新建空模板。");
                    fs.Write(info, 0, info.Length);
                }
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "File", "<script>alert('" + strModeFileName + "模板文件/template/" + strPath + "/" + fileName + "不存在！');</script>");
                return;
            }
            //读原模板文件，读到str中
            StreamReader objStreamReader = null;
            string str = null;
            try
            {
                objStreamReader = new StreamReader(oldFilePath2, objEncoding);
                str = objStreamReader.ReadToEnd();
            }
            catch (System.Exception e)
            {
                SystemError.CreateErrorLog("读模版错误： " + e.ToString());
            }
            finally
            {
                if (objStreamReader != null) objStreamReader.Close();
            }
            //读旧模板文件出错
            if (str == null)
            {
                Response.Write("<script language=javascript>window.alert('" + strModeFileName + "模板文件/template/" + strPath + "/" + fileName + "不存在！');</script>");
                return;
            }
            //新文件写到新目录
            bool isWriteOk = true;
            StreamWriter objStreamWriter = null;
            try
            {
                // The append flag is false, so an existing file at this path would be overwritten.
                objStreamWriter = new StreamWriter(Server.MapPath("..\\template\\" + strPath + "/" + TemplateName.Value.Trim()), false, objEncoding);
                objStreamWriter.Write(str);
                objStreamWriter.Flush();
            }
            catch (System.Exception e)
            {
                isWriteOk = false;
                SystemError.CreateErrorLog("写模板文件错误： " + e.ToString());
            }
            finally
            {
                if (objStreamWriter != null) objStreamWriter.Close();
            }

            // On a failed write the old template file is kept, so a template file still exists.
            if (!isWriteOk)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "C", "<script>alert('写模板文件错误,未能生成/template/" + strPath + "/" + TemplateName.Value.Trim() + "！');</script>");
                return;
            }

            //删除就模板文件
            string oldFilePath1 = Path + "/" + (string)ViewState["OldTmplt"];
            if (File.Exists(oldFilePath1))
            {
                File.Delete(oldFilePath1);
            }
        }
    }
}
