/*
 * Back-office edit page for one QH_News row. On first load it reads the row named by the id query
 * value into the form controls. On save it writes the posted values back with an UPDATE that uses
 * named parameters. ViewState carries the row id from load to save, together with the original
 * title, image path and TitleNews flag, which the save handler compares with the posted values. An
 * uploaded image replaces the previous file. After a successful update the page regenerates static
 * pages from the desktop templates, and from the mobile templates when enabled, then reloads the
 * parent navigation frame.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;

namespace CmsApp.CmsBack
{
public class QH_ModifyNews : System.Web.UI.Page
{
    protected HtmlHead Head1;
    protected HtmlForm form1;
    protected HtmlInputText no_order;
    protected HtmlInputText title;
    protected HtmlInputCheckBox Fps_ok;
    protected HtmlInputCheckBox top_ok;
    protected HtmlInputCheckBox Recommend;
    protected HtmlGenericControl Weixin;
    protected HtmlInputCheckBox Weixin_ok;
    protected HtmlInputText subtitle;
    protected HtmlInputText Author;
    protected HtmlInputText hits;
    protected HtmlInputText addtime;
    protected HtmlInputText updatetime;
    protected HtmlSelect access;
    protected HtmlInputText Tags;
    protected DropDownList DDLTags;
    protected HtmlInputText columnimg;
    protected HtmlInputFile upload1;
    protected HtmlTextArea BriefIntro;
    protected HtmlInputText LinkUrl;
    protected HtmlInputText ctitle;
    protected HtmlInputText keywords;
    protected HtmlTextArea description;
    protected HtmlTableRow Content;
    protected HtmlTextArea TxtContent;
    protected HtmlTableRow MobileTr;
    protected HtmlTableRow ContentMbl;
    protected HtmlTextArea TxtContentMbl;
    protected HtmlInputCheckBox Passed;
    protected Button BtnSave;
    protected Button BtnReset;
    protected Button Button1;

    /// <summary>
    /// Created once per page instance; every query, image operation and update in this page goes
    /// through it.
    /// </summary>
    BLL1.BLL Bll1 = new BLL1.BLL();
    protected void Page_Load(object sender, EventArgs e)
    {
        // When JudgeLogin returns false, nothing is bound and the rest of Page_Load is skipped.
        if (!Commen1.JudgeLogin( this .Page  ,Bll1.DAL1 )) return;
        if (!IsPostBack)
        {
            // Without an id the form stays empty and ViewState holds no id or original values.
            if (Request.QueryString["id"] == null) //内页id
                return;
            int newsId;
            // Stored as text because it is later joined into SQL and passed as the update's id
            // value; a non-numeric id such as "abc" becomes "0", while "15" stays "15".
            ViewState["id"] = int.TryParse(Request.QueryString["id"], out newsId) ? newsId.ToString() : "0";
            DataToBind();
            TagsDataToBind();
        } 
    }

    /// <summary>
    /// 关键字
    /// </summary>
    private void TagsDataToBind()
    { 
        // Fills DDLTags with the TagsName column of the QH_Tags rows whose Module is '2'.
        Bll1 .ReaderBind ("SELECT [TagsName] FROM [QH_Tags] where [Module]='2'",DDLTags  , "TagsName");
      
    }
    /// <summary>
    /// 数据初始化
    /// </summary>
    private void DataToBind()
    {
        // The id is the string set in Page_Load, so it is always integer text at this point; only
        // the first returned row is used below.
        DataTable dt = Bll1.GetDataTable("select Title,BriefIntro,Content,AddDate,ModyDate,"
               + "ImageUrl,LinkUrl,Author,Recommend,firstPageShow,TopShow,TitleNews,WeixinShow,"
               + "Access,ctitle,KeyW,Description,Tags,hits,ContentMobile,AltText,Order1"
               + " from QH_News where id=" + (string)ViewState["id"]);
        // A null table or no matching row leaves every control as it was.
        if (dt == null) return;
        if (dt.Rows.Count == 0) return;
        // The original title is kept so the save handler can tell whether the title changed and
        // the home page must be rebuilt.
        ViewState["title"] = title.Value = dt.Rows[0]["Title"].ToString();
        BriefIntro.Value = dt.Rows[0]["BriefIntro"].ToString();
        // These direct casts need a real bit value; a DBNull in any of these columns throws
        // InvalidCastException.
        Fps_ok.Checked = (bool)dt.Rows[0]["firstPageShow"];
        top_ok.Checked = (bool)dt.Rows[0]["TopShow"];
        Recommend.Checked = (bool)dt.Rows[0]["Recommend"];
        Weixin_ok.Checked = (bool)dt.Rows[0]["WeixinShow"];
        string Access = dt.Rows[0]["Access"].ToString();
        // An empty Access value becomes "0", selecting the first option; any stored number is used
        // as an option index, so it must fall inside the option count.
        Access = Access == "" ? "0" : Access;
        access.SelectedIndex = int.Parse(Access);
        Author.Value = dt.Rows[0]["Author"].ToString();
        Tags.Value  = dt.Rows[0]["Tags"].ToString();
        hits.Value = dt.Rows[0]["hits"].ToString();
        // DBNull converts to "", so a missing AddDate shows the current time; otherwise the stored
        // date is formatted like the other time fields.
        addtime.Value = dt.Rows[0]["AddDate"].ToString() == "" ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") : ((DateTime)dt.Rows[0]["AddDate"]).ToString("yyyy-MM-dd HH:mm:ss");
        // The update time always shows the current time, not the stored ModyDate, so saving stamps
        // the row with the time of this load.
        updatetime.Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        // Kept in ViewState so the save handler can delete the old image file and detect an image
        // change.
        ViewState["ImgUrl"] = columnimg.Value  = dt.Rows[0]["ImageUrl"].ToString(); ;
        LinkUrl.Value = dt.Rows[0]["LinkUrl"].ToString();
        TxtContent.Value = dt.Rows[0]["content"].ToString();
        TxtContentMbl.Value = dt.Rows[0]["ContentMobile"].ToString();

        ctitle.Value = dt.Rows[0]["ctitle"].ToString();
        keywords.Value = dt.Rows[0]["KeyW"].ToString();
        description.Value = dt.Rows[0]["Description"].ToString();
        //是否开通微信功能
        if (Convert.ToBoolean(Bll1.ExecuteScalar("select top 1 WeixinOn from QH_WeixinSet")))
        {
            // Clearing the inline display value makes the Weixin block visible.
            Weixin.Style["display"] = "";
        }
        //是否开通手机功能
        if (!Convert.ToBoolean(Bll1.ExecuteScalar("select top 1 MobileOn from QH_SiteInfo")))
        {
            // Hides the mobile content row when the site setting MobileOn is false.
            MobileTr.Style["display"] = "none";
        }
        Passed.Checked = (bool)dt.Rows[0]["TitleNews"];
        // Stored as the bool's text, "True" or "False", which the save handler compares against.
        ViewState["Passed"] = dt.Rows[0]["TitleNews"].ToString();
        subtitle.Value = dt.Rows[0]["AltText"].ToString();
        no_order.Value = dt.Rows[0]["Order1"].ToString();  
    }

    /// <summary>
    /// Saves the form, optionally stores a new image, then regenerates the static pages affected by
    /// the change.
    /// </summary>
    protected void BtnSave_Click(object sender, EventArgs e)
    {
        string columnid = Request.QueryString["ColumnID"] == null ? "" : Request.QueryString["ColumnID"];
        // Without a ColumnID query value the click does nothing at all, not even an alert.
        if (columnid == "")
            return;      
        // Browsers post unchecked checkboxes as nothing, so each null becomes "0"; checked boxes
        // post their value attribute.
        string Fps_ok = Request.Form["Fps_ok"];
        Fps_ok = Fps_ok == null ? "0" : Fps_ok;
        string top_ok = Request.Form["top_ok"];
        top_ok = top_ok == null ? "0" : top_ok;
        string Recommend = Request.Form["Recommend"];
        Recommend = Recommend == null ? "0" : Recommend;
        string Weixin_ok = Request.Form["Weixin_ok"];
        Weixin_ok = Weixin_ok == null ? "0" : Weixin_ok;

        // Without an upload, the path currently in the columnimg box is what gets saved.
        string savepath = columnimg .Value  ;
        string filename = upload1 .Value;
        HttpPostedFile file = upload1 .PostedFile;
        // ContentLength is 0 when no file was chosen, which skips the whole image branch.
        int filesize = file.ContentLength;
        if (filesize != 0)
        {
            string docPath = Server.MapPath("../upload/");
            if (!Directory.Exists(docPath))
            {
                Directory.CreateDirectory(docPath);
            }
            // Takes the text after the last dot and uppercases it: "a.png" gives "PNG", "a.jpeg"
            // gives "JPEG" and is rejected. A name with no dot yields the whole name.
            string postfix = filename.Substring(filename.LastIndexOf(".") + 1).ToUpper();
            if (postfix == "JPG" || postfix == "BMP" || postfix == "GIF" || postfix == "PNG")
            {
                string pic = "";
                // GetPicSize returns the limit compared with the byte count and fills pic with the
                // text shown in the alert; an oversized file ends the save before anything is
                // written.
                if (filesize > Bll1.GetPicSize(ref pic))
                {
                    this.Page .ClientScript .RegisterStartupScript(this.Page.GetType(), "2big", "<script>alert('对不起，栏目图片大小不能大于" + pic + "');</script>");
                    
                    return;
                }

                //删除以前上传过的图片
                string Img = (string)ViewState["ImgUrl"];
                // The previous image is removed before the new one is saved, so a later failure
                // leaves the row pointing at a deleted file.
                if (Img != "")
                {
                    string filePath = Server.MapPath(Img);
                    if (System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Delete(filePath);
                    }
                }

                #region
                // Millisecond timestamp name, e.g. "../upload/" + yyyyMMddHHmmssfff + ".PNG"; the
                // uppercased extension is kept.
                savepath = "../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + postfix;
                // When the QH_ImgSet flag is true, the upload is saved with "Or" before the
                // extension (…fffOr.PNG) and AddWaterMark writes the final file at savepath.
                if (Convert.ToBoolean(Bll1.DAL1.ExecuteScalar("select top 1 thumbNewsOff from QH_ImgSet ")))
                {
                    string imgSmall = savepath.Insert(savepath.LastIndexOf('.'), "Or");
                    string docPath1 = Server.MapPath(imgSmall);
                    file.SaveAs(docPath1);
                    Bll1.AddWaterMark(docPath1, savepath, "", true);

                }
                else
                {
                    // Otherwise the upload is saved with "U" before the extension and ThumbImg
                    // produces savepath from it.
                    string docPath1 = Server.MapPath(savepath.Insert(savepath.LastIndexOf('.'), "U"));
                    file.SaveAs(docPath1);
                    string mx = "";
                    string my = "";
                    int columnNo;
                    int.TryParse(columnid, out columnNo);
                    // A non-numeric ColumnID parses to 0; a null ThumbSize converts to "", which
                    // splits into one empty part.
                    string tSize = Convert.ToString(Bll1.DAL1.ExecuteScalar("select ThumbSize from QH_Column where id=" + columnNo));
                    // "200x150" gives mx "200" and my "150"; "200" gives mx "200" and leaves my
                    // empty.
                    string[] TSize = tSize.Split(new char[] { 'x' });
                    if (TSize.Length < 2)
                    {
                        mx = TSize[0];
                    }
                    else
                    {
                        mx = TSize[0];
                        my = TSize[1];

                    }
                    Bll1.ThumbImg(docPath1, savepath, "N", "1", true, mx, my);
                }

                #endregion
            }
            else
            {
                // A disallowed extension writes an alert and ends the save without updating the
                // row.
                Response.Write("<script>alert('对不起，请选择正确的图片！');</script>");
                return;

            }
        }


        // The 23 names are matched by position to the 23 values below, so both lists must change
        // together and stay in the same order.
        string MidField = "Title,BriefIntro,Content,AddDate,ModyDate,ImageUrl,LinkUrl,Author,firstPageShow,TopShow,Access,ctitle,KeyW,Description,Tags,hits,WeixinShow,Recommend,ContentMobile,TitleNews,AltText,Order1,id";
        // Entity text for < > and ' is turned back into characters in both content fields;
        // BriefIntro is handled only for < and >.
        string[] MidInfo = new string[]{Request.Form["title"].Trim(),Request.Form["BriefIntro"].Trim().Replace("&lt;","<").Replace("&gt;",">"),
         this.TxtContent.Value.Replace("&lt;", "<").Replace("&gt;",">").Replace("&#39;","'"), Request.Form["addtime"].Trim(), Request.Form["updatetime"].Trim(),
         savepath,
         Request.Form["LinkUrl"].Trim(),Request.Form["Author"].Trim(),Fps_ok,top_ok,
         Request.Form["access"],ctitle .Value ,keywords .Value  ,description .Value  ,Request.Form["Tags"].Trim(),Request.Form["hits"].Trim(),
         Weixin_ok,Recommend,this.TxtContentMbl.Value.Replace("&lt;", "<").Replace("&gt;",">").Replace("&#39;","'"),
         Passed .Checked ?"1":"0",Request.Form["subtitle"].Trim(),Request.Form["no_order"].Trim(),
          (string)ViewState["id"],};

        string cmd = "UPDATE QH_News SET Title=@Title,BriefIntro=@BriefIntro,Content=@Content ,AddDate=@AddDate,ModyDate=@ModyDate,ImageUrl=@ImageUrl,"
            + "LinkUrl=@LinkUrl,Author=@Author,firstPageShow=@firstPageShow,"
            + "TopShow=@TopShow,Access=@Access,ctitle=@ctitle,KeyW=@KeyW,Description=@Description,Tags=@Tags,"
            + "hits=@hits,WeixinShow=@WeixinShow,Recommend=@Recommend,ContentMobile=@ContentMobile,TitleNews=@TitleNews,AltText=@AltText ,Order1=@Order1"
            + " WHERE ID=@id";

        // Success means exactly one row changed; any other count takes the failure branch.
        int result = Bll1.UpdateTable(cmd, MidField, MidInfo);
        if (result == 1)//修改内容成功
        {
            #region 是否审核直接到网站
            // These query values are passed back to the navigation frame so it reopens at the same
            // place.
            string id1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
            string id2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
            string id3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
            string Mdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            string Page = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            string Sel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];
            string banJob = "生成成功！";
            TProcess.CreateStatic Create = new TProcess.CreateStatic(Request.Url.AbsoluteUri);//电脑版类的实例化
            //判断是否开通手机版
            TProcess.CreateStatic CreateM = null;
            // The mobile generator exists only when MobileOn is set, and every mobile step below
            // checks it for null.
            if (Convert.ToBoolean(Bll1.DAL1.ExecuteScalar("select top 1 MobileOn from QH_SiteInfo")))
            {
                CreateM = new TProcess.CreateStatic(Request.Url.AbsoluteUri, "Mobile");
            }
            //电脑模板和手机模板的文件夹名称
            string mPath = "";
            string tPath = "";
            // Rows are ordered by id, so when several templates of one kind are in use, the last
            // row wins. IsMobile "True" fills tPath, used for Mobile_ files, and "False" fills
            // mPath, used for Module_ files.
            List<string[]> aList = Bll1.DAL1.ReadDataReaderListStr("select TemplatePath ,IsMobile from TemplateInfo where IsUsed=true order by id asc", 2);
            foreach (string[] astr in aList)
            {
                if (astr[1] == "True")//手机
                {
                    tPath = astr[0];
                }
                else if (astr[1] == "False")//电脑
                {
                    mPath = astr[0];
                }
            }

            //修改了标题或修改了首页更新属性
            string tempPath1 = Server .MapPath ("..\\template\\");
            // The home pages are rebuilt when the trimmed title differs from the loaded one, or
            // when the image path changed while the Fps_ok field posted "1".
            if (((string)ViewState["title"] != Request.Form["title"].Trim()) || ((string)ViewState["ImgUrl"] != savepath && Fps_ok == "1"))
            {
                //如果首页显示属性改变或标题改变
                //生成电脑版首页
                string NewsHomeTemplate1 = tempPath1 + mPath + "/Module_home.aspx";
                // Each home page is generated only if its template file exists.
                if (File.Exists(NewsHomeTemplate1))
                {
                    Create.CreateHome(NewsHomeTemplate1, "");
                }
                //生成手机首页
                string NewsHomeTemplate2 = tempPath1 + tPath + "/Mobile_home.aspx";
                if (File.Exists(NewsHomeTemplate2) && CreateM != null)
                {
                    CreateM.CreateHome(NewsHomeTemplate2, "m");
                }
                
            }


            #region "电脑版"

            //生成内容页
            string NewsDetailsTemplate = tempPath1 + mPath + "/Module_NewsDetails.aspx";
            // Previous TitleNews state as "True"/"False" from load time, combined with the posted
            // checkbox to pick the generation call.
            string passed = (string)ViewState["Passed"];
                               
            
            if (File.Exists(NewsDetailsTemplate))
            {
                // Checked now: the last flag passed is true if it was already set and false if
                // newly set. Unchecked but previously set: generate with the first flag true, then
                // delete the static file. Unset both times: nothing is generated.
                if (Passed.Checked)
                {
                    if (passed == "True")
                    {
                        Create.CreateNewsDetailsOne(NewsDetailsTemplate, (string)ViewState["id"], columnid, ref banJob, false, true, "");
                    }
                    else
                    {
                        Create.CreateNewsDetailsOne(NewsDetailsTemplate, (string)ViewState["id"], columnid, ref banJob, false, false, "");
                    }
                }
                else
                {
                    if (passed == "True")
                    {
                        Create.CreateNewsDetailsOne(NewsDetailsTemplate, (string)ViewState["id"], columnid, ref banJob, true, false, "");
                        // Static detail pages are named NewsDetails_<id>.html.
                        string htmlP = Server.MapPath(@"../NewsDetails/NewsDetails_" + (string)ViewState["id"] + ".html");
                        if (System.IO.File.Exists(htmlP))
                        {
                            System.IO.File.Delete(htmlP);
                        }
                    }
                }
            }




            #endregion
            #region "手机版"

            //生成内容页
            string NewsDetailsTemplateM = tempPath1 + tPath + "/Mobile_NewsDetails.aspx";
            // Same decision table as the desktop pages, with "m" passed and files under
            // ../m/NewsDetails.
            if (File.Exists(NewsDetailsTemplateM) && CreateM != null)
            {
                if (Passed.Checked)
                {
                    if (passed == "True")
                    {
                        CreateM.CreateNewsDetailsOne(NewsDetailsTemplateM, (string)ViewState["id"], columnid, ref banJob, false, true, "m");
                    }
                    else
                    {
                        CreateM.CreateNewsDetailsOne(NewsDetailsTemplateM, (string)ViewState["id"], columnid, ref banJob, false, false, "m");
                    }
                }
                else
                {
                    if (passed == "True")
                    {
                        CreateM.CreateNewsDetailsOne(NewsDetailsTemplateM, (string)ViewState["id"], columnid, ref banJob, true, false, "m");
                        string htmlP = Server.MapPath(@"../m/NewsDetails/NewsDetails_" + (string)ViewState["id"] + ".html");
                        if (System.IO.File.Exists(htmlP))
                        {
                            System.IO.File.Delete(htmlP);
                        }
                    }
                }
            }

            #endregion

            #endregion
            // Shows the success alert, then reloads the navigation frame with the URL-encoded
            // query values collected above.
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>/*document .body .style .backgroundColor = '#dddddd';  document.body.style.filter='alpha(opacity=20)';add();*/alert('修改成功！');window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + Server.UrlEncode(id1) + "&id2=" + Server.UrlEncode(id2) + "&id3=" + Server.UrlEncode(id3) + "&Mdl=" + Server.UrlEncode(Mdl) + "&Page=" + Server.UrlEncode(Page) + "&Sel=" + Server.UrlEncode(Sel) + "';</script>");
        }
        else
        {
            // Rebinding reloads the stored row, replacing the user's unsaved edits in the form.
            DataToBind();
            TagsDataToBind();
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>/*document .body .style .backgroundColor = '#1e90ff';  document.body.style.filter='alpha(opacity=20)';add();*/alert('修改失败！');</script>");
        }


    }
    /// <summary>
    /// Only sends the navigation frame back to its list; nothing is saved.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        string id1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
        string id2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
        string id3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
        string Mdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
        string Page = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
        string Sel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];
        Response.Write("<script> window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + Server.UrlEncode(id1) + "&id2=" + Server.UrlEncode(id2) + "&id3=" + Server.UrlEncode(id3) + "&Mdl=" + Server.UrlEncode(Mdl) + "&Page=" + Server.UrlEncode(Page) + "&Sel=" + Server.UrlEncode(Sel) + "';</script>");
 
    }

    /// <summary>
    /// Reloads the stored values and resets the update time to now; the tag list is not rebound.
    /// </summary>
    protected void BtnReset_Click(object sender, EventArgs e)
    {
        DataToBind();
    }
}
}
