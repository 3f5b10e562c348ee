/*
 * Receives an image posted from a page that hosts this one in a frame, and replies only with
 * script aimed at the parent. After the login check, the Num query value selects the posted field
 * "File{Num}", the previous-image field "ImgUrl{Num}" and the parent's elements "UpWt", "UOk" and
 * "File" with that suffix. Each reply hides the parent's UpWt element, then either alerts or
 * stores the new URL; most replies also rebuild the parent's file input through outerHTML. The
 * upload is saved under a millisecond timestamp name with "Or" before the extension, then handed
 * with the plain name to AddWaterMark. Finally the previous image is deleted if it lies in the
 * upload folder.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

namespace CmsApp
{ 
    /// <summary>
    /// UpImg 的摘要说明
    /// </summary>
    public class UpImg : System.Web.UI.Page
    {
        /// <summary>
        /// One instance serves the login check, the size limit and the watermark call for this
        /// request.
        /// </summary>
        private BLL1.BLL Bll1 = new BLL1.BLL(2);

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
            {
                return;
            }

            if (!IsPostBack)
            {
                // The value is escaped for JavaScript because it is spliced into every script
                // string written below.
                string sNum = Request.QueryString["Num"] == null ? "" : HttpUtility.JavaScriptStringEncode(Request.QueryString["Num"]);

                if (sNum == "")
                {
                   Response.Write("<script>window.parent.$('UpWt" + sNum + "').style.display=\"none\";alert('参数不对！');</script>");
                    return;
                }

                HttpPostedFile hpFile = Request.Files["File" + sNum];
                if (hpFile == null || hpFile.ContentLength == 0)
                {
                    Response.Write("<script>window.parent.$('UpWt" + sNum + "').style.display=\"none\";alert('上传文件不存在！');var file=window.parent.$('File" + sNum + "');file.outerHTML=file.outerHTML;</script>");
                    return;
                }

                string strSize = "";
                // GetPicSize returns the limit compared against ContentLength, which is in bytes,
                // and fills strSize with the text shown in the alert.
                if (hpFile.ContentLength > Bll1.GetPicSize(ref strSize))
                {
                    Response.Write("<script>window.parent.$('UpWt" + sNum + "').style.display=\"none\";alert('对不起，上传图片大小不能大于" + strSize + "');var file=window.parent.$('File" + sNum + "');file.outerHTML=file.outerHTML;</script>");
                    return;
                }


                string sFileName = hpFile.FileName;
                // The extension is the text after the last dot, upper-cased; for example,
                // "photo.Jpg" gives "JPG". With no dot, LastIndexOf returns -1, so the whole name
                // is tested and normally rejected.
                string sExt = sFileName.Substring(sFileName.LastIndexOf(".") + 1).ToUpper();
                if (sExt != "JPG" && sExt != "BMP" && sExt != "GIF" && sExt != "PNG")
                {
                    Response.Write("<script>window.parent.$('UpWt" + sNum + "').style.display=\"none\";alert('对不起，请上传图片文件');var file=window.parent.$('File" + sNum + "');file.outerHTML=file.outerHTML;</script>");
                    return;
                }



                string sImgUrl = "../../upload/";
                // The format "yyyyMMddHHmmssfff" yields 17 digits, so the name is the current time
                // down to milliseconds.
                string sUrl = sImgUrl + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + sExt;
                // "Or" goes before the last dot, so "N.JPG" becomes "NOr.JPG". The raw upload is
                // saved under that name, and sUrl (without "Or") is the second path passed to
                // AddWaterMark.
                string imgurl = sUrl.Insert(sUrl.LastIndexOf('.'), "Or");

                bool bCK = true;
                try
                {

                    string sDirctory = Server.MapPath(imgurl);

                    hpFile.SaveAs(sDirctory);

                    Bll1.AddWaterMark(sDirctory, sUrl, "0", true);

                    // The old image is removed only after the new one is saved and processed, so a
                    // failure above leaves it in place.
                    string simgurl = Request.Form["ImgUrl" + sNum];
                    if (!string.IsNullOrEmpty(simgurl))
                    {
                        // The same "../" to "../../" rewrite as DelImg, since ImgUrl holds the
                        // one-level-up form written back below.
                        string sFile = Server.MapPath(simgurl.Replace("../", "../../"));
                        if (IsInUploadFolder(sFile) && System.IO.File.Exists(sFile))
                        {
                            System.IO.File.Delete(sFile);
                        }
                    }
                }
                catch (Exception gg1)
                {
                    // A failure in saving, watermarking or deleting the old file ends in the
                    // generic failure alert; the details go only to the error log.
                    bCK = false;
                     SystemError.CreateErrorLog("上传图片错误：" + gg1.ToString());
                }


                if (bCK)
                {
                 

                    // Every "../" is stripped and a single one is prefixed, so
                    // "../../upload/N.JPG" is stored in the parent's ImgUrl field as
                    // "../upload/N.JPG".
                    Response.Write("<script>window.parent.$('UpWt" + sNum + "').style.display=\"none\";window.parent.$('ImgUrl" + sNum + "').value='../" + sUrl.Replace("../", "") + "';window.parent.$('UOk" + sNum + "').innerText=\"完成！\";var file=window.parent.$('File" + sNum + "');file.outerHTML=file.outerHTML; </script>");
                }
                else
                {
                    Response.Write("<script>window.parent.$('UpWt" + sNum + "').style.display=\"none\";alert('上传图片失败！');var file=window.parent.$('File" + sNum + "');file.outerHTML=file.outerHTML; </script>");
                }
            }
        }

        private bool IsInUploadFolder(string sFile)
        {
            // Same containment test as DelImg: the full path must start with the upload folder
            // plus a trailing separator, compared ignoring case.
            string sBase = Path.GetFullPath(Server.MapPath("../../upload/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(sFile).StartsWith(sBase, StringComparison.OrdinalIgnoreCase);
        }




    }
}
