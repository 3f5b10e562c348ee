/*
 * Handles one image upload for a numbered slot given by the Num query value: it reads the file
 * input "File"+Num, checks it against the picture size limit and image extensions, saves the
 * original with "Or" inserted before the extension, and writes the watermarked copy under a
 * millisecond timestamp name. On success it fills the parent's PicUrl field with a full URL from
 * GetDomainUrl(2). Each outcome writes a script that hides the parent's UpWt element and resets
 * the file input.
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
    public partial class UpWeixinImg : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL(2);
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
            {
                return;
            }
            if (!IsPostBack)
            {
                string vNum = Request.QueryString["Num"] == null ? "" : Request.QueryString["Num"].ToString();
                if (vNum == "")
                {
                    // vNum is empty here, so the script targets the element 'UpWt'.
                    Response.Write("<script>window.parent.$('UpWt" + vNum + "').style.display=\"none\";alert('参数不对！');</script>");
                    return;
                }
                // The raw Num picks the file field. It is encoded right after, because from then
                // on it is only placed inside script strings.
                HttpPostedFile postedFile = Request.Files["File" + vNum];
                vNum = HttpUtility.JavaScriptStringEncode(vNum);
                if (postedFile.ContentLength == 0)
                {
                    Response.Write("<script>window.parent.$('UpWt" + vNum + "').style.display=\"none\";alert('上传文件不存在！');var file=window.parent.$('File" + vNum + "');file.outerHTML=file.outerHTML;</script>");
                    return;
                }
                string Mes = "";
                // GetPicSize gives the byte limit and fills Mes with the text for the alert.
                if (postedFile.ContentLength > Bll1.GetPicSize(ref Mes))
                {
                    Response.Write("<script>window.parent.$('UpWt" + vNum + "').style.display=\"none\";alert('对不起，上传图片大小不能大于" + Mes + "');var file=window.parent.$('File" + vNum + "');file.outerHTML=file.outerHTML;</script>");
                    return;
                }
                string vFn = postedFile.FileName;
                // The text after the last dot, upper-cased, so "a.png" gives "PNG".
                string vFt = vFn.Substring(vFn.LastIndexOf(".") + 1).ToUpper();
                if (vFt != "JPG" && vFt != "BMP" && vFt != "GIF" && vFt != "PNG")
                {
                    Response.Write("<script>window.parent.$('UpWt" + vNum + "').style.display=\"none\";alert('对不起，请上传图片文件');var file=window.parent.$('File" + vNum + "');file.outerHTML=file.outerHTML;</script>");
                    return;
                }
                string vNewImg = "../../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + vFt;
                // X.JPG becomes XOr.JPG for the original, and AddWaterMark writes the final X.JPG
                // from it.
                string NewOriImg = vNewImg.Insert(vNewImg.LastIndexOf('.'), "Or");
                bool SaveFile = true;
                try
                {
                    string AbsPath = Server.MapPath(NewOriImg);
                    postedFile.SaveAs(AbsPath);
                    Bll1.AddWaterMark(AbsPath, vNewImg, "0", true);
                }
                catch (Exception ex)
                {
                    SaveFile = false;
                    SystemError.CreateErrorLog("上传图片错误：" + ex.ToString());
                }
                if (SaveFile)
                {
                    // The leading "../../" is removed and the domain URL put in front, so
                    // "../../upload/X.JPG" becomes HomUrl + "upload/X.JPG".
                    string HomUrl = Bll1.GetDomainUrl(2);
                    Response.Write("<script>"
                        + "window.parent.$('UpWt" + vNum + "').style.display=\"none\";"
                        + "window.parent.$('PicUrl" + vNum + "').value='" + HomUrl + vNewImg.Replace("../../", "") + "';"
                        + "window.parent.$('UOk" + vNum + "').innerText=\"完成！\";"
                        + "var file=window.parent.$('File" + vNum + "');file.outerHTML=file.outerHTML; "
                        + "</script>");
                }
                else
                {
                    Response.Write("<script>"
                        + "window.parent.$('UpWt" + vNum + "').style.display=\"none\";"
                        + "alert('上传图片失败！');"
                        + "var file=window.parent.$('File" + vNum + "');file.outerHTML=file.outerHTML; "
                        + "</script>");
                }
            }
        }
    }
}
