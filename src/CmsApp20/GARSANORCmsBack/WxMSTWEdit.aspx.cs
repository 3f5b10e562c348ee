/*
 * Edits one picture-and-text item of a mass-send message stored in QH_WxMSContent. The first
 * request needs an id query value, which is kept in ViewState so that postbacks and DataToBind
 * keep using it. DataToBind fills the form from that row and falls back to a shared auto-reply
 * picture when the row has none. Saving can upload a replacement image into the weixinpic folder,
 * deleting the previous one first. It then writes every field back with a parameterized UPDATE and
 * reloads the form.
 */
namespace CmsApp20.GARSANORCmsBack
{
    using System;
    using System.Web;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using BLL1;

    public class WxMSTWEdit : System.Web.UI.Page
    {
        protected string strPage, strSel, sState, sID, sTitle, ssID;

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlInputCheckBox EffN;
        protected Label Type;
        protected TextBox order1;
        protected HtmlInputCheckBox Cvr;
        protected TextBox title;
        protected Image HeadPhoto;
        protected HtmlInputText PicUrl;
        protected HtmlInputFile myFile;
        protected TextBox Url;
        protected HtmlInputText Descrpt;
        protected HtmlTableRow Content;
        protected HtmlTextArea TxtContent;
        protected Button BtnSave;
        protected Button BtnReset;
        protected Button BtnGenCode;

        private BLL Bll1 = new BLL();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
            {
                return;
            }
            if (!IsPostBack)
            {
                string id = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
                // Without an id the form stays empty and saving is disabled, because every later
                // query keys on ViewState["id"].
                if (string.IsNullOrEmpty(id))
                {
                    ClientScript.RegisterStartupScript(this.Page.GetType(), "emp", "<script>alert('编号为空！');</script>");
                    BtnSave.Enabled = false;
                    return;
                }
                ViewState["id"] = id;
                DataToBind();
            }
        }
        private void DataToBind()
        {
            sTitle = Request.QueryString["title"];
            ssID = Request.QueryString["MID"];
            sState = Request.QueryString["state"];

            strPage = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            strSel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];
            sID = (string)ViewState["id"];
            // The nine columns come back as strings in select order: str[0] is Title, str[2]
            // PicUrl, str[4] effect, str[5] ColumnID, str[7] Cover and str[8] content.
            string[] str = Bll1.DAL1.ReadDataReaderStringArray(
                "select Title,Descrpt,PicUrl,Url,effect,ColumnID,Order1,Cover,content from QH_WxMSContent where id=@id", 9,
                new System.Data.OleDb.OleDbParameter("@id", sID));
            title.Text = str[0];

            Descrpt.Value = str[1];
            Url.Text = str[3];

            string[] typeInfo = { "栏目", "新闻", "产品", "图片", "自定义" };
            // Each character of typeCodes matches the typeInfo entry at the same index, so a
            // ColumnID starting with "P" (index 2) shows typeInfo[2].
            string typeCodes = "$NPIS";
            // Boolean columns arrive as text, and only the exact string "True" ticks the box.
            EffN.Checked = str[4] == "True" ? true : false;
            Type.Text = typeInfo[typeCodes.IndexOf(str[5][0])];
            order1.Text = str[6];

            // The picture of the QH_WeixinAuto row with AutoType '3' is the fallback shown when
            // this item has no picture of its own.
            string autoPic = Convert.ToString(Bll1.DAL1.ExecuteScalar("select PicUrl from QH_WeixinAuto where AutoType='3'"));
            if (!string.IsNullOrEmpty(autoPic))
            {
                GetRelativeFile(autoPic);
            }

            // A blank PicUrl, including one made only of spaces, shows the fallback. OldPicUrl
            // remembers whichever picture is shown so that BtnSave_Click can delete it when a new
            // file is uploaded.
            if (str[2].Trim() == "")
            {
                HeadPhoto.ImageUrl = autoPic;
                ViewState["OldPicUrl"] = PicUrl.Value = autoPic;
            }
            else
            {
                HeadPhoto.ImageUrl = str[2];
                ViewState["OldPicUrl"] = PicUrl.Value = str[2];
            }

            Cvr.Checked = str[7] == "True" ? true : false; //覆盖

            TxtContent.Value = str[8];


        }
        /// <summary>
        /// Discards unsaved edits by reading the row again.
        /// </summary>
        protected void BtnReset_Click(object sender, EventArgs e)
        {
            DataToBind();
        }

        #region 保存按钮
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // When nothing is uploaded, the posted PicUrl input is saved as it is, so a picture
            // URL kept or typed there survives.
            string strPicUrl = Request.Form["PicUrl"].Trim();
            /***设置上传图片大小***/
            string fName = myFile.Value;
            HttpPostedFile file = myFile.PostedFile;
            // A zero length means no file was chosen, and the whole upload block is skipped.
            int fLength = file.ContentLength;

            if (fLength != 0)
            {
                string picPath = Server.MapPath("../weixinpic/");
                if (!System.IO.Directory.Exists(picPath))
                {
                    System.IO.Directory.CreateDirectory(picPath);
                }

                // The extension is the text after the last dot, upper-cased, so "a.photo.png"
                // gives "PNG".
                string fExtension = fName.Substring(fName.LastIndexOf(".") + 1).ToUpper();
                if (fExtension == "JPG" || fExtension == "BMP" || fExtension == "GIF" || fExtension == "PNG")
                {
                    string tmpstr = "";
                    // GetPicSize gives the limit that the byte length fLength is compared against,
                    // and it fills tmpstr, which the alert shows as the limit.
                    if (fLength > Bll1.GetPicSize(ref tmpstr))
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "2big", "<script>alert('对不起，栏目图片大小不能大于" + tmpstr + "');</script>");
                        DataToBind();
                        return;
                    }

                    // The old picture is deleted before the new one is saved, and only when it
                    // lies under weixinpic; pictures stored elsewhere are left alone.
                    string tmp = GetRelativeFile((string)ViewState["OldPicUrl"]).ToLower();

                    if (tmp.Contains("/weixinpic/"))
                    {
                        string fileName = Server.MapPath(GetRelativeFile((string)ViewState["OldPicUrl"]));
                        if (System.IO.File.Exists(fileName))
                        {
                            System.IO.File.Delete(fileName);
                        }
                    }

                    // The file is named after the current time down to milliseconds, which gives
                    // 17 digits, plus the upper-cased extension.
                    strPicUrl = "../weixinpic/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + fExtension;
                    file.SaveAs(Server.MapPath(strPicUrl));
                }
                else
                {
                    Response.Write("<script>alert('对不起，请选择正确的图片！');</script>");
                    DataToBind();
                    return;
                }
            }

            string strfiled;
            try
            {
                // These names pair by position with strvalue and follow the placeholder order of
                // strpara, with id last for the WHERE clause. Add or move a column in all three
                // places together.
                strfiled = "Title,Descrpt,PicUrl,Url,effect,Order1,Cover,content,id";

                // &lt; and &gt; are turned back into < and >, and in content &#39; also becomes an
                // apostrophe, so the stored text keeps its markup. Each checkbox is stored as 1 or
                // 0.
                string[] strvalue =
                {
                    title.Text.Trim(),
                    Descrpt.Value.Trim().Replace("&lt;", "<").Replace("&gt;", ">"),
                    strPicUrl, Url.Text.Trim(),
                    EffN.Checked ? "1" : "0", order1.Text.Trim(),
                    Cvr.Checked ? "1" : "0",
                    TxtContent.Value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&#39;", "'"),
                    (string)ViewState["id"]
                };

                //update
                string strpara = "UPDATE QH_WxMSContent SET Title=@Title,Descrpt=@Descrpt ,PicUrl=@PicUrl,Url=@Url,effect=@effect,Order1=@Order1,Cover=@Cover,content=@content WHERE id=@id";

                // Success means exactly one updated row.
                if (Bll1.UpdateTable(strpara, strfiled, strvalue) == 1)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>alert('修改成功！');</script>");
                }
                else
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
                }
            }
            catch (Exception err)
            {
                // The full exception text goes to the error log, while the user sees only a
                // generic alert.
                SystemError.CreateErrorLog("修改图文群发内容错误：" + err.ToString());
                Response.Write("<script>alert('修改图文群发内容错误！');</script>");
            }
            // Rebinding reloads the form and OldPicUrl from the stored row, so a later upload
            // deletes the picture that was just saved.
            DataToBind();
        }
        #endregion

        /// <summary>
        /// Keeps the last folder and the file name and prefixes "..": "/site/weixinpic/a.png" gives
        /// "../weixinpic/a.png", and "" gives "".
        /// </summary>
        private string GetRelativeFile(string strUrl)
        {
            if (strUrl == "")
                return "";

            string filename = strUrl;
            int i = strUrl.LastIndexOf('/');
            strUrl = strUrl.Substring(0, i);
            i = strUrl.LastIndexOf('/');

            return ".." + filename.Substring(i);
        }
    }
}
