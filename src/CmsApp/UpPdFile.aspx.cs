/*
 * Takes one file posted from a parent window's form and answers with a script that updates that
 * parent. The Type query value picks one of seven upload kinds and the file input to read. Images
 * (1, 11) and thumbnails (3, 13) are size- and extension-checked, saved under a millisecond
 * timestamp name and passed through the BLL thumbnail and watermark calls. Attachments and
 * download files (2, 4) are checked against the site's extension list and saved under UpFile, and
 * Access files (5) go to DBBAK. For kinds 1, 11, 3, 13, 2 and 4, DeleteOldFile removes the file
 * the parent form pointed to before, and only after the new file has been saved. Each outcome is
 * reported by a script block that hides the parent's Wait element.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace CmsApp
{
    public partial class UpPdFile : System.Web.UI.Page
    {
        /// <summary>
        /// One BLL instance per page request, built with argument 2. It supplies the size limits,
        /// the thumbnail and watermark calls and the settings queries used below.
        /// </summary>
        BLL1.BLL Bll1 = new BLL1.BLL(2);
        /// <summary>
        /// Deletes a file that the parent form referenced before, but only when it resolves inside
        /// baseVirtualDir. A null or empty relPath does nothing.
        /// </summary>
        private void DeleteOldFile(string relPath, string baseVirtualDir)
        {
            if (string.IsNullOrEmpty(relPath))
            {
                return;
            }
            string baseDir = System.IO.Path.GetFullPath(this.Server.MapPath(baseVirtualDir));
            // A trailing separator makes the prefix test below match whole folder names, so
            // "upload" cannot match a sibling folder such as "upload2".
            if (!baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += System.IO.Path.DirectorySeparatorChar;
            }
            // The parent stores paths one level shallower than this page uses (see the success
            // scripts). For example, "../upload/a.JPG" becomes "../../upload/a.JPG" before it is
            // mapped.
            string URLPh = System.IO.Path.GetFullPath(this.Server.MapPath(relPath.Replace("../", "../../")));
            // Files outside baseDir or not on disk are skipped silently, so a stale or odd form
            // value never causes an error.
            if (URLPh.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(URLPh))
            {
                System.IO.File.Delete(URLPh);
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // When JudgeLogin returns false, nothing else on the page runs.
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
            {
                return;
            }
            // The upload is handled only when IsPostBack is false.
            if (!IsPostBack)
            {
                // A missing Type becomes "", which then fails the check below.
                string Id = Request.QueryString["Type"] == null ? "" : Request.QueryString["Type"];
                // Only these seven values go on. Because of this, later scripts can concatenate Id
                // without encoding. Here it is still arbitrary, so it is encoded.
                if (Id != "1" && Id != "2" && Id != "3" && Id != "4" && Id != "5" && Id != "11" && Id != "13")
                {
                    Response.Write("<script>window.parent.$('Wait" + HttpUtility.JavaScriptStringEncode(Id) + "').style.display=\"none\";alert('参数不对！');</script>");
                    return;
                }
                string TypeStr = "";
                string fName = "";
                // TypeStr ("P" or "I") is passed to ThumbImg and stays "" for kinds 2, 4 and 5.
                // fName is both the Request.Files key and the id of the parent's file input.
                switch (Id)
                {
                    case "1":
                        TypeStr = "P";
                        fName = "upload1";
                        break;
                    case "11":
                        TypeStr = "I";
                        fName = "upload1";
                        break;
                    case "2":
                        fName = "FileAnnex";
                        break;
                    case "3":
                        TypeStr = "P";
                        fName = "Thumb1";
                        break;
                    case "13":
                        TypeStr = "I";
                        fName = "Thumb1";
                        break;
                    case "4":
                        fName = "DLFile";
                        break;
                    case "5":
                        fName = "MdbFile";
                        break;
                }

                HttpPostedFile file = Request.Files[fName];
                // Setting outerHTML to itself rebuilds the parent's file input, which clears its
                // selected file so the user can choose again. Every error script below does the
                // same.
                if (file.ContentLength == 0)
                {
                    Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";alert('上传文件不存在！');var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML;</script>");
                    return;
                }
                if (Id == "1" || Id == "11")//上传图片
                {
                    string Mes = "";
                    // GetPicSize returns the byte limit and fills Mes with the text shown in the
                    // alert.
                    if (file.ContentLength > Bll1.GetPicSize(ref Mes))
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";alert('对不起，上传图片大小不能大于" + Mes + "');var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML;</script>");
                        return;
                    }
                    string FileName = file.FileName;
                    // The extension is the text after the last dot, upper-cased, so "photo.jpg"
                    // gives "JPG". A name with no dot makes LastIndexOf return -1, so the whole
                    // name is used and rejected.
                    string FileType = FileName.Substring(FileName.LastIndexOf(".") + 1).ToUpper();
                    if (FileType != "JPG" && FileType != "BMP" && FileType != "GIF" && FileType != "PNG")
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";alert('对不起，请上传图片文件');var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML;</script>");
                        return;
                    }
                    // Names come from the current time down to milliseconds. "T" and "Or" are
                    // inserted before the dot, so X.JPG gives XT.JPG for the thumbnail and XOr.JPG
                    // for the saved original.
                    string newPth = "../../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + FileType;
                    string NewThumbPth = newPth.Insert(newPth.LastIndexOf('.'), "T");
                    string NewOriImgPth = newPth.Insert(newPth.LastIndexOf('.'), "Or");
                    bool SaveFile = true;
                    bool thumbPtOff;
                    // Kind 1 reads thumbPtOff and kind 11 reads thumbImgOff. When the value is
                    // true, no thumbnail is made and the success script leaves Thumbimg alone.
                    if (Id == "1")
                    {
                        thumbPtOff = Convert.ToBoolean(Bll1.DAL1.ExecuteScalar("select top 1 thumbPtOff from QH_ImgSet"));
                    }
                    else
                    {
                        thumbPtOff = Convert.ToBoolean(Bll1.DAL1.ExecuteScalar("select top 1 thumbImgOff from QH_ImgSet"));
                    }
                    try
                    {
                        // The upload is first saved as the "Or" original. Both the thumbnail and
                        // the watermarked image are produced from that file, which this code does
                        // not remove.
                        string AbsPath = Server.MapPath(NewOriImgPth);
                        file.SaveAs(AbsPath);
                        string thumbWH = "";
                        string thumbHH = "";
                        // HdnTSize is split on 'x': "200x150" gives width "200" and height "150",
                        // and "200" gives width only with height "". A missing field throws here,
                        // and the catch turns that into a failed upload.
                        string[] tSizeAry = Request.Form["HdnTSize"].Split('x');
                        if (tSizeAry.Length < 2)
                        {
                            thumbWH = tSizeAry[0];
                        }
                        else
                        {
                            thumbWH = tSizeAry[0];
                            thumbHH = tSizeAry[1];
                        }
                        if (!thumbPtOff)
                        {
                            Bll1.ThumbImg(AbsPath, NewThumbPth, TypeStr, "0", false, thumbWH, thumbHH);
                        }
                        // In both branches the final image at newPth is written by AddWaterMark
                        // from the original.
                        if (TypeStr == "P")
                        {
                            Bll1.AddWaterMark(AbsPath, newPth, "0", true);
                        }
                        else
                        {
                            Bll1.AddWaterMark(AbsPath, newPth, "0", true);
                        }
                        // The old image and the old thumbnail named in the parent form are deleted
                        // only after the new files exist. The old thumbnail is deleted even when
                        // no new thumbnail was made.
                        string columnimg = Request.Form["columnimg"];
                        DeleteOldFile(columnimg, "../../upload/");
                        columnimg = Request.Form["Thumbimg"];
                        DeleteOldFile(columnimg, "../../upload/");
                    }
                    catch (Exception ex)
                    {
                        // Any exception from saving, resizing, watermarking or deleting ends as
                        // the failure script, and the details go to the error log.
                        SaveFile = false;
                        SystemError.CreateErrorLog("上传图片错误：" + ex.ToString());
                    }
                    if (SaveFile)
                    {
                        if (thumbPtOff)
                        {
                            // Every "../" is removed and a single "../" is put in front, so
                            // "../../upload/X.JPG" is stored as "../upload/X.JPG". DeleteOldFile
                            // converts that form back.
                            Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";window.parent.$('columnimg').value='../" + newPth.Replace("../", "") + "';window.parent.$('Ok" + Id + "').innerText=\"完成！\";var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML; </script>");
                        }
                        else
                        {
                            Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";window.parent.$('columnimg').value='../" + newPth.Replace("../", "") + "';window.parent.$('Thumbimg').value='../" + NewThumbPth.Replace("../", "") + "';window.parent.$('Ok" + Id + "').innerText=\"完成！\";var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML; </script>");
                        }
                    }
                    else
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";alert('上传图片失败！');var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML; </script>");
                        return;
                    }
                    return;
                }
                else if (Id == "3" || Id == "13")//上传缩略图
                {
                    string Mes = "";
                    if (file.ContentLength > Bll1.GetPicSize(ref Mes))
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";alert('对不起，上传图片大小不能大于" + Mes + "');var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML;</script>");
                        return;
                    }
                    string FileName = file.FileName;
                    string FileType = FileName.Substring(FileName.LastIndexOf(".") + 1).ToUpper();
                    if (FileType != "JPG" && FileType != "BMP" && FileType != "GIF" && FileType != "PNG")
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";alert('对不起，请上传图片文件');var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML;</script>");
                        return;
                    }
                    // A thumbnail's final name ends in "T." (XT.JPG), and the raw upload goes to
                    // XTTempPt.JPG. ThumbImg reads that temporary file and writes the final one,
                    // and the temporary file is not removed here.
                    string newPth = "../../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "T." + FileType;
                    string NewThumbPth = newPth.Insert(newPth.LastIndexOf('.'), "TempPt");
                    bool SaveFile = true;
                    try
                    {
                        string AbsPath = this.Server.MapPath(NewThumbPth);
                        file.SaveAs(AbsPath);
                        string thumbWH = "";
                        string thumbHH = "";
                        string[] tSizeAry = Request.Form["HdnTSize"].Split('x');
                        if (tSizeAry.Length < 2)
                        {
                            thumbWH = tSizeAry[0];
                        }
                        else
                        {
                            thumbWH = tSizeAry[0];
                            thumbHH = tSizeAry[1];
                        }
                        // Unlike kinds 1 and 11, the fifth argument is true and the output path is
                        // the final newPth.
                        Bll1.ThumbImg(AbsPath, newPth, TypeStr, "0", true, thumbWH, thumbHH);
                        // Only the parent's previous Thumbimg file is replaced here.
                        string columnimg = Request.Form["Thumbimg"];
                        DeleteOldFile(columnimg, "../../upload/");
                    }
                    catch (Exception ex)
                    {
                        SaveFile = false;
                        SystemError.CreateErrorLog("上传图片错误：" + ex.ToString());
                    }
                    if (SaveFile)
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";window.parent.$('Thumbimg').value='../" + newPth.Replace("../", "") + "';window.parent.$('Ok" + Id + "').innerText=\"完成！\";var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML; </script>");
                    }
                    else
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";alert('上传图片失败！');var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML; </script>");
                        return;
                    }
                    return;
                }
                else if (Id == "2")//上传附件
                {
                    string FileName = file.FileName;
                    string FileType = FileName.Substring(FileName.LastIndexOf(".") + 1).ToUpper();
                    // The allowed list is read from QH_SiteInfo.FileExt, upper-cased and tested
                    // with Contains against the extension. For kinds 2, 4 and 5 the type is
                    // checked before the size.
                    if (!Convert.ToString(Bll1.ExecuteScalar("select top 1 FileExt from QH_SiteInfo")).ToUpper().Contains(FileType))
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";alert('对不起，上传附件类型不符合设置的允许上传的文件格式。');var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML;</script>");
                        return;
                    }
                    string Mes = "";
                    // GetFileSize returns the attachment limit and fills Mes with its display
                    // text.
                    if (file.ContentLength > Bll1.GetFileSize(ref Mes))
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";alert('对不起，上传附件大小不能大于" + Mes + "');var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML;</script>");
                        return;
                    }
                    string fName1 = Server.MapPath("../../UpFile/");
                    // UpFile is created if missing. The image branches create no folder.
                    if (!System.IO.Directory.Exists(fName1)) System.IO.Directory.CreateDirectory(fName1);
                    string newPth = "../../UpFile/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + FileType;
                    bool SaveFile = true;
                    try
                    {
                        fName1 = Server.MapPath(newPth);
                        file.SaveAs(fName1);
                        string columnimg = Request.Form["Annex"];
                        // The parent's earlier Annex file is removed once the new attachment is
                        // saved.
                        DeleteOldFile(columnimg, "../../UpFile/");
                    }
                    catch (Exception ex)
                    {
                        SaveFile = false;
                        SystemError.CreateErrorLog("上传附件错误：" + ex.ToString());
                    }
                    if (SaveFile)
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";window.parent.$('Annex').value='../" + newPth.Replace("../", "") + "';window.parent.$('Ok" + Id + "').innerText=\"完成！\";var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML; </script>");
                    }
                    else
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";alert('上传附件失败！');var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML; </script>");
                        return;
                    }
                    return;
                }
                else if (Id == "4")//上传下载文件
                {
                    string FileName = file.FileName;
                    string FileType = FileName.Substring(FileName.LastIndexOf(".") + 1).ToUpper();
                    if (!Convert.ToString(Bll1.ExecuteScalar("select top 1 FileExt from QH_SiteInfo")).ToUpper().Contains(FileType))
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";alert('对不起，上传文件类型不符合设置的允许上传的文件格式。');var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML;</script>");
                        return;
                    }
                    string Mes = "";
                    if (file.ContentLength > Bll1.GetFileSize(ref Mes))
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";alert('对不起，上传文件大小不能大于" + Mes + "');var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML;</script>");
                        return;
                    }
                    // Mes is overwritten with a display size for the parent's FSize field. Under
                    // 1048576 bytes it is shown in K, so 5120 gives "5.00K". Otherwise it is shown
                    // in M, so 3145728 gives "3.00M".
                    int FileLen = file.ContentLength;
                    switch (FileLen < 1048576 ? 1 : 0)
                    {
                        case 1:
                            Mes = (FileLen / 1024f).ToString("#0.00K");
                            break;
                        case 0:
                            Mes = (FileLen / 1048576f).ToString("#0.00M");
                            break;
                    }
                    string fName1 = Server.MapPath("../../UpFile/");
                    if (!System.IO.Directory.Exists(fName1)) System.IO.Directory.CreateDirectory(fName1);
                    string newPth = "../../UpFile/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + FileType;
                    bool SaveFile = true;
                    try
                    {
                        fName1 = Server.MapPath(newPth);
                        file.SaveAs(fName1);
                        // The earlier Dload file is deleted only after the new file is saved.
                        string columnimg = Request.Form["Dload"];
                        DeleteOldFile(columnimg, "../../UpFile/");
                    }
                    catch (Exception ex)
                    {
                        SaveFile = false;
                        SystemError.CreateErrorLog("上传下载文件错误：" + ex.ToString());
                    }
                    if (SaveFile)
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";window.parent.$('Dload').value='../" + newPth.Replace("../", "") + "';window.parent.$('FSize').value='" + Mes + "';window.parent.$('Ok" + Id + "').innerText=\"完成！\";var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML; </script>");
                    }
                    else
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";alert('上传下载文件失败！');var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML; </script>");
                        return;
                    }
                    return;
                }
                else if (Id == "5")//上传MDB数据库文件
                {
                    string FileName = file.FileName;
                    string FileType = FileName.Substring(FileName.LastIndexOf(".") + 1).ToUpper();
                    // Only a .mdb extension is accepted, whatever the site's extension list says.
                    if (FileType != "MDB")
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";alert('对不起，请上传Access数据库文件(.mdb)。');var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML;</script>");
                        return;
                    }
                    string Mes = "";
                    if (file.ContentLength > Bll1.GetFileSize(ref Mes))
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";alert('对不起，上传文件大小不能大于" + Mes + "，若要上传大文件请修改安全设置中的文件上传最大值。');var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML;</script>");
                        return;
                    }
                    // 'U' and 'p' are not DateTime format specifiers, so they pass through
                    // unchanged, giving DB_<timestamp>Up.MDB in DBBAK. No earlier file is deleted
                    // for this kind.
                    string newPth = "../../DBBAK/DB_" + DateTime.Now.ToString("yyyyMMddHHmmssfffUp") + "." + FileType;
                    bool SaveFile = true;
                    try
                    {
                        file.SaveAs(Server.MapPath(newPth));
                    }
                    catch (Exception ex)
                    {
                        SaveFile = false;
                        SystemError.CreateErrorLog("上传Access数据库文件错误：" + ex.ToString());
                    }
                    if (SaveFile)
                    {
                        // On success the parent window's location is set to its own href, which
                        // reloads that page.
                        Response.Write("<script>window.parent.location.href=window.parent.location.href;window.parent.$('Wait" + Id + "').style.display=\"none\";window.parent.$('Ok" + Id + "').innerText=\"完成！\";var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML; </script>");
                    }
                    else
                    {
                        Response.Write("<script>window.parent.$('Wait" + Id + "').style.display=\"none\";alert('上传Access数据库文件失败！');var file=window.parent.$('" + fName + "');file.outerHTML=file.outerHTML; </script>");
                        return;
                    }
                    return;
                }
            }
        }
    }
}
