/*
 * Handles an image file posted from a parent page for one QH_Column row, whose id comes from the
 * query string. It checks the login, then validates the id, the presence of the file, its size
 * against the limit from GetPicSize, and its extension. The file is saved under the upload folder
 * with a timestamp name. Any previous image named in the form field PicUrl{id} is deleted only if
 * it lies inside that folder and has an image extension. The new path is stored in Mbl_Img and
 * written back to the parent page. Most outcomes reply with a script that hides the parent's
 * UpWt{id} element and shows an alert or the new path.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BLL1;
using System.IO;


namespace CmsApp20.GARSANORCmsBack.UpForm
{
    public partial class UpMblImg : System.Web.UI.Page
    {

        BLL Bll1 = new BLL(2);
        protected void Page_Load(object sender, EventArgs e)
        {

            // When the login check fails, the handler stops without writing anything itself.
            if (!Commen1.JudgeLogin(this.Page, this.Bll1.DAL1))
            {
                return;
            }
            if (!IsPostBack)
            {

                // A missing id becomes empty, so the next check catches both an absent and an
                // empty parameter.
                string fileID = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
                if (fileID == "")
                {
                    // Here fileID is empty, so the selector resolves to plain 'UpWt'.
                    Response.Write("<script>window.parent.$('UpWt" + fileID + "').style.display=\"none\";alert('参数不对！');</script>");
                    return;
                }
                int columnId;
                // A non-numeric id such as "12a" gets only an alert, without hiding the parent's
                // progress element.
                if (!int.TryParse(fileID, out columnId))
                {
                    Response.Write("<script>alert('参数不对！');</script>");
                    return;
                }
                System.Web.HttpPostedFile file;
                // The form field name is "File" plus the id, so id 7 reads File7.
                file = Request.Files["File" + fileID];
                if (file.ContentLength == 0)
                {
                    // Reassigning outerHTML re-creates the file input, which clears the file the
                    // user had chosen.
                    Response.Write("<script>window.parent.$('UpWt" + fileID + "').style.display=\"none\";alert('上传文件不存在！');var file=window.parent.$('File" + fileID + "');" + "file.outerHTML=file.outerHTML;</script>");

                    return;
                }
                string picLimit = "";

                // The comparison uses the byte limit that GetPicSize returns, while picLimit
                // receives the text shown in the alert.
                if (file.ContentLength > this.Bll1.GetPicSize(ref picLimit))
                {
                    Response.Write("<script>window.parent.$('UpWt" + fileID + "').style.display=\"none\";alert('对不起，上传图片大小不能大于" + picLimit + "');var file=window.parent.$('File" + fileID + "');" + "file.outerHTML=file.outerHTML;</script>");
                    return;
                }
                string fileName = file.FileName;
                // The type is the text after the last dot, upper-cased, so "a.jpeg" gives "JPEG"
                // and is rejected. A name with no dot gives the whole name, because LastIndexOf
                // returns -1 and Substring(0) keeps everything.
                string type = fileName.Substring(fileName.LastIndexOf(".") + 1).ToUpper();

                if ((type != "JPG") && (type != "BMP") && (type != "GIF") && (type != "PNG"))
                {

                    Response.Write("<script>window.parent.$('UpWt" + fileID + "').style.display=\"none\";alert('对不起，请上传图片文件');var file=window.parent.$('File" + fileID + "');" + "file.outerHTML=file.outerHTML;</script>");

                    return;
                }
                string savepath;
                // The name is the current time down to milliseconds plus the upper-case type. The
                // path is relative to this page, two folders up.
                savepath = "../../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + type;
                bool flag = true;
                try
                {
                    file.SaveAs(Server.MapPath(savepath));
                    string oldPhoto = Request.Form["PicUrl" + fileID];
                    if (oldPhoto != "")
                    {
                        // Prefixing "../" restores the two-level path: "../upload/x.JPG" becomes
                        // "../../upload/x.JPG".
                        oldPhoto = Path.GetFullPath(Server.MapPath("../" + oldPhoto));
                        // The trailing separator keeps a sibling folder such as "upload2" from
                        // passing the StartsWith test.
                        string uploadDir = Path.GetFullPath(Server.MapPath("../../upload")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                        string oldType = Path.GetExtension(oldPhoto).ToUpper();
                        bool isUploadedImage = oldPhoto.StartsWith(uploadDir, StringComparison.OrdinalIgnoreCase)
                            && (oldType == ".JPG" || oldType == ".BMP" || oldType == ".GIF" || oldType == ".PNG");
                        if (isUploadedImage && System.IO.File.Exists(oldPhoto))
                        {
                            System.IO.File.Delete(oldPhoto);
                        }
                    }
                }
                catch (Exception er)
                {
                    // Any exception from the save or from the deletion lands here. The column then
                    // keeps its old Mbl_Img, even if the new file was already written.
                    flag = false;
                    SystemError.CreateErrorLog("上传图片错误：" + er.ToString() + "");
                }

                if (flag)
                {
                    // The path is shortened to one "../" before it is stored and sent to the
                    // parent page.
                    savepath = savepath.Replace("../../", "../");
                    this.Bll1.DAL1.ExecuteNonQuery("update QH_Column set Mbl_Img='" + savepath + "' where id=" + fileID + "");
                    // Writing the new path into PicUrl{id} means the next upload for this row
                    // deletes this file.
                    Response.Write("<script>window.parent.$('UpWt" + fileID + "').style.display=\"none\";window.parent.$('PicUrl" + fileID + "').value='" + savepath + "';var file=window.parent.$('File" + fileID + "');file.outerHTML=file.outerHTML; </script>");

                }
                else
                {
                    Response.Write("<script>window.parent.$('UpWt" + fileID + "').style.display=\"none\";alert('上传图片失败！');var file=window.parent.$('File" + fileID + "');file.outerHTML=file.outerHTML; </script>");

                }
                



            }
        }
    }
}
