/*
 * Edits one mobile banner record. On first load it reads the row whose id is in the query string
 * and fills the form. On save it may store a newly uploaded image, then updates the row and
 * deletes whichever image file the row no longer uses. The id and the loaded image URL are carried
 * in ViewState from the first request to the postbacks, so DataToBind must have run before
 * BtnSave_Click can work.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

namespace CmsApp20.CmsBack
{
    public partial class MobileModifyBanner : System.Web.UI.Page
    {
        
        BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// Holds the four columns read by DataToBind, in select order: title, image URL, link, sort
        /// order.
        /// </summary>
        string[] astrBnr;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1)) return;

            if (!IsPostBack)
            {
                if (Request.QueryString["id"] == null) return;
                // Every later step reads the id from ViewState rather than from the query string.
                ViewState["id"] = Request.QueryString["id"].ToString();
                DataToBind();
            }

        }

        private void DataToBind()
        {
            int iId;
            // A non-numeric id leaves the form empty, and parsing means only an integer is
            // concatenated into the SQL.
            if (!int.TryParse((string)ViewState["id"], out iId)) return;
            string strSql = "select Title,ImgUrl,ImgLink,no_order from QH_MobileBanner where id=" + iId;
            astrBnr = Bll1.DAL1.ReadDataReaderStringArray(strSql, 4);
            // A null sort-order column is treated as no row found, and the form stays empty.
            if (astrBnr[3] == null) return;
            this.title.Value = astrBnr[0];
            // The loaded URL is kept apart from the editable box so the save handler can tell
            // whether the image reference changed.
            ViewState["ImgUrl"] = this.ImgUrl.Value = astrBnr[1];
            this.img_link.Value = astrBnr[2];
            this.no_order.Value = astrBnr[3];
        }

        protected void BtnSave_Click(Object sender, EventArgs e)
        {
            
            string strTitle = "图片";
            string sAllowTyps = "JPG|BMP|GIF|PNG";
            string strImgUrl = this.ImgUrl.Value;
            string strPath = this.Img.Value;
            string sOldToDelete = null;
            System.Web.HttpPostedFile postFile = this.Img.PostedFile;
            int iLen = postFile.ContentLength;
            if (iLen != 0)//有上传新图片
            {
                string path = Server.MapPath("../upload/");
                if (!System.IO.Directory.Exists(path)) //判断是否存在
                {
                    System.IO.Directory.CreateDirectory(path);    //创建upload文件夹
                }

                // Takes the text after the last dot and upper-cases it, so photo.png gives PNG.
                // The pattern is unanchored, so it matches whenever the extension contains one of
                // the four names.
                string strExt = strPath.Substring(strPath.LastIndexOf(".") + 1).ToUpper();
                if (System.Text.RegularExpressions.Regex.IsMatch(strExt, sAllowTyps))
                {
                    string sPicSize = "";
                    // GetPicSize returns the limit compared against the upload's byte length and
                    // fills sPicSize with the text shown in the alert.
                    if (iLen > Bll1.GetPicSize(ref sPicSize))                      
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "2big", string.Format("<script>alert('对不起，上传{0}文件大小不能大于" + sPicSize + "');</script>", strTitle));
                        return;
                    }
                    string sOldPath = (string)ViewState["ImgUrl"];
                    if (sOldPath != "")
                    {
                        //更新成功后删除旧文件
                        sOldToDelete = sOldPath;
                    }

                    // The name is a 17-digit millisecond timestamp, then B and the extension.
                    // ViewState Url remembers it so the failure paths can delete it.
                    ViewState["Url"] = strImgUrl = "../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "B." + strExt;
                    postFile.SaveAs(Server.MapPath(strImgUrl));
                }
                else
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "FileExt", string.Format("<script>alert('对不起，请选择正确的{0}文件。');</script>", strTitle));
                    DataToBind();
                    return;
                }
            }
            else//没上传新图片
            {
                string sOldPath = (string)ViewState["ImgUrl"];
                // With no upload, an edited URL box means the row will point elsewhere, so the
                // previously loaded file is queued for deletion; an unchanged box keeps it.
                if (sOldPath != strImgUrl)
                {
                    sOldToDelete = sOldPath;
                }
            }

            //成功返回
            bool bDone = false;
            try
            {
                string strFeildEng = "Title,ImgUrl,ImgLink,no_order,id";
                string[] sParam = { Request.Form["title"].Trim(), strImgUrl, Request.Form["img_link"].Trim(), Request.Form["no_order"].Trim(), (string)ViewState["id"] };
                string sSql = "UPDATE QH_MobileBanner SET Title=@Title ,ImgUrl=@ImgUrl,ImgLink=@ImgLink,no_order=@no_order WHERE ID=@id";
                // Only exactly one affected row counts as success, and only then is the old file
                // removed.
                if (Bll1.UpdateTable(sSql, strFeildEng, sParam) == 1)
                {
                    try
                    {
                        if (sOldToDelete != null)
                        {
                            //删除旧文件
                            string sOldPathFile = Server.MapPath(sOldToDelete);
                            if (File.Exists(sOldPathFile)) File.Delete(sOldPathFile);
                        }
                        string strRtn = (Request.QueryString["Page"] == null) ? "" : Request.QueryString["Page"];
                        // Server.Transfer ends the request by throwing ThreadAbortException, which
                        // the next catch handles.
                        Server.Transfer("MobileBannerManage.aspx?Page=" + strRtn);
                    }
                    catch (System.Threading.ThreadAbortException)
                    {
                        // The runtime rethrows ThreadAbortException after this block, so bDone
                        // keeps the outer catch from deleting the new image and logging an error.
                        bDone = true;
                    }
                    catch (Exception ce)
                    {
                        bDone = true;
                        SystemError.CreateErrorLog("MobileBannerManage.aspx错误：" + ce.ToString());
                    }
                }
                else
                {
                    string sUrl = (string)ViewState["Url"];
                    if (!string.IsNullOrEmpty(sUrl))
                    {
                        //删除新文件
                        string sNewPathFile = Server.MapPath(sUrl);
                        if (File.Exists(sNewPathFile)) File.Delete(sNewPathFile);
                    }
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "InsertFail", "<script>alert('修改失败！');</script>");
                }
            }
            catch (Exception ce)
            {
                // Errors raised before the transfer arrive here with bDone false, and the new
                // upload, if any, is removed.
                if (!bDone)
                {
                    string sUrl = (string)ViewState["Url"];
                    if (!string.IsNullOrEmpty(sUrl))
                    {
                        //删除新文件
                        string sNewPathFile = Server.MapPath(sUrl);
                        if (File.Exists(sNewPathFile)) File.Delete(sNewPathFile);
                    }

                    SystemError.CreateErrorLog("修改banner数据库记录错误：" + ce.ToString());
                    Response.Write(string.Format("<script>alert('修改banner错误！');</script>", strTitle));
                }
            }
        }
        
        protected void BtnReset_Click(Object sender, EventArgs e)
        {
            // Reloading from the database discards unsaved edits in the form.
            DataToBind();
        }
        
        protected void Button1_Click(object sender, EventArgs e)
        {
            string strRtn = (Request.QueryString["Page"] == null) ? "" : Request.QueryString["Page"];
            // Returns to the list page, keeping its Page query value or passing an empty one when
            // it is absent.
            Server.Transfer("MobileBannerManage.aspx?Page=" + strRtn);
        }
    }
}
