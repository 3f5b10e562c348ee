/*
 * Adds one news record to a column and then regenerates the affected static pages. On the first
 * request, Page_Load fills the form with default times, an author, a tag list and the next order
 * number, and shows or hides rows based on site settings. BtnSave_Click reads the column id from
 * the query string and turns the checkboxes into "1"/"0". It then optionally stores an uploaded
 * image, either through a watermark step or a thumbnail step, and inserts the row. When exactly
 * one row is affected, it regenerates the PC and, if enabled, mobile home and detail pages before
 * sending the navigation frame back to ContentManageNav.aspx with the same query values.
 */
using BLL1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;

using Newtonsoft.Json.Linq;
using System.Reflection;//反射

namespace CmsApp.CmsBack
{
    public partial class QH_AddNews : System.Web.UI.Page
    {
        //实例化一个公共类的对象
        private BLL1.BLL Bll1 = new BLL1.BLL();

        /// <summary>
        /// The login check runs before anything else; when it returns false the method stops and no
        /// defaults are filled.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // 登陆判断
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
                return;
            // Defaults are set only on the first GET; on postback the values the user typed are
            // kept, because these inputs are posted back and saved as they are.
            if (!Page.IsPostBack)
            {
                // Both times use the "yyyy-MM-dd HH:mm:ss" text format; BtnSave_Click stores the
                // posted strings unchanged as AddDate and ModyDate.
                this.addtime.Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                this.updatetime.Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                TagsDataToBind();
                //判断是否开通微信功能
                if (Convert.ToBoolean(Bll1.ExecuteScalar("select top 1 WeixinOn from QH_WeixinSet")))
                {
                    // An empty display style shows the row again.
                    this.Weixin.Style["display"] = "";//显示Tr
                }
                //查询手机模块是否开启
                string[] OffArr = Bll1.DAL1.ReadDataReaderStringArray("select top 1 MobileOn, Author from QH_SiteInfo", 2);
                //默认作者
                if (OffArr[1] != null)
                    this.Author.Value = OffArr[1];
                // ReadDataReaderStringArray is asked for two columns as strings, so index 0 is
                // MobileOn and index 1 is Author; only the exact text "False" hides the mobile
                // row.
                if (OffArr[0] == "False")
                    this.MobileTr.Style["display"] = "none";//隐藏掉手机端
                string cmsColumnID = Request.QueryString["ColumnID"];
                // Suggests the next order as max(Order1)+1, or 1 when the table has no rows; for
                // example, a current maximum of 7 gives 8. The value is posted back as Order1.
                this.no_order.Value = Convert.ToString(Bll1.DAL1.ExecuteScalar("select iif(IsNull(max(Order1)),1,max(Order1)+1) from QH_News "));//顺序编写
            }

        }

        /// <summary>
        /// 绑定标签下拉框的数据
        /// </summary>
        private void TagsDataToBind()
        {
            // Fills DDLTags with the TagsName column of the QH_Tags rows whose Module is '2'.
            Bll1.ReaderBind("SELECT [TagsName] FROM [QH_Tags] where [Module]='2'", DDLTags, "TagsName");
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            //新闻栏目ID
            string ColumnID = Request.QueryString["ColumnID"] == null ? "" : Request.QueryString["ColumnID"];
            // A missing or empty ColumnID, or one that int.TryParse rejects, ends the save with no
            // message and nothing stored.
            if (ColumnID == "")
                return;
            int columnIdNumber;
            if (!int.TryParse(ColumnID, out columnIdNumber))
                return;
            #region 图片上传处理
            // A checked HTML checkbox posts "on" and an unchecked one posts nothing, so null or
            // any other value becomes "0"; the next three flags follow the same rule.
            string fps = Request.Form["Fps_ok"];
            if (fps == null) fps = "0";//空的情况
            else
            {
                if (fps == "on") fps = "1";
                else fps = "0";
            }
            string top = Request.Form["top_ok"];
            if (top == null) top = "0";
            else
            {
                if (top == "on") top = "1";
                else top = "0";
            }
            string Recommend = Request.Form["Recommend"];
            if (Recommend == null) Recommend = "0";
            else
            {
                if (Recommend == "on") Recommend = "1";
                else Recommend = "0";
            }
            string Weixin_ok = Request.Form["Weixin_ok"];
            if (Weixin_ok == null) Weixin_ok = "0";
            else
            {
                if (Weixin_ok == "on") Weixin_ok = "1";
                else Weixin_ok = "0";
            }
            //新闻图片
            string columnimg = this.columnimg.Value;
            // The Value of the file input is the client file name, which is used only to read the
            // extension.
            string upload1v = this.upload1.Value;
            //以下是对图片的处理过程1.上传图片
            HttpPostedFile hpfupload1 = this.upload1.PostedFile;
            //取得文件大小，确认是否有上传文件
            int upload1size = hpfupload1.ContentLength;

            // A ContentLength of 0 means no file was chosen, so columnimg keeps whatever path the
            // text box held.
            if (upload1size != 0)
            {
                //1.上传图片
                string serverpath = Server.MapPath("../upload/");
                if (!Directory.Exists(serverpath)) Directory.CreateDirectory(serverpath);
                // The extension is the text after the last dot, uppercased: "a.Png" gives "PNG"
                // and "b.jpeg" gives "JPEG", which is rejected; a name with no dot yields the
                // whole name.
                string fileextname = upload1v.Substring(upload1v.LastIndexOf(".") + 1).ToUpper(); ;//如果是XX.gif才保存.
                if (fileextname == "JPG" || fileextname == "BMP" || fileextname == "GIF" || fileextname == "PNG")
                {
                    #region 检查图片大小
                    string typeinfo = "";
                    string pmsg = "栏目图片";
                    // The upload size is compared against the limit from GetPicSize, which also
                    // fills typeinfo with the text shown in the alert.
                    if (upload1size > Bll1.GetPicSize(ref typeinfo))
                    {
                        #region j.JsBack


                        string jsalert1 = "<script>alert('对不起，" + pmsg + "大小不能大于" + typeinfo + "');</script>";
                        // The alert is registered under the key "2big", and the method returns
                        // before any file is written or row inserted.
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "2big", jsalert1);
                        #endregion
                        return;
                    }
                    #endregion

                    //上传原图
                    columnimg = "../upload/" + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + fileextname;//绝对路径的图片
                    //是否生成缩略图
                    if (Convert.ToBoolean(Bll1.DAL1.ExecuteScalar("select top 1 thumbNewsOff from QH_ImgSet ")))
                    {
                        //原图用于添加水印
                        string columnimgOrPath = columnimg.Insert(columnimg.LastIndexOf('.'), "Or");
                        // The stored name is the current time to the millisecond plus the
                        // extension. Here the raw upload is saved with "Or" before the dot (X.JPG
                        // becomes XOr.JPG), and AddWaterMark writes the final image to the
                        // unmarked columnimg path.
                        string columnimgOrfilePath = Server.MapPath(columnimgOrPath);
                        hpfupload1.SaveAs(columnimgOrfilePath);
                        Bll1.AddWaterMark(columnimgOrfilePath, columnimg);
                    }
                    else
                    {
                        // Otherwise the raw upload is saved with "U" before the dot, and ThumbImg
                        // builds the columnimg file from it.
                        string filePath = Server.MapPath(columnimg.Insert(columnimg.LastIndexOf('.'), "U"));//加U                                                                                          
                        hpfupload1.SaveAs(filePath);

                        //动态生成缩略图
                        string thumW = "";//缩略图宽
                        string thumH = "";//缩略图高

                        //获取图片大小thumbSize
                        string[] str = Convert.ToString(Bll1.DAL1.ExecuteScalar("select ThumbSize from QH_Column where id=" + ColumnID)).Split('x');

                        // ThumbSize is read as "WxH": "200x150" gives width 200 and height 150,
                        // while "200" or an empty value leaves the height "". Split always returns
                        // at least one element, so str[0] exists.
                        if (str.Length < 2)
                        {
                            thumW = str[0];
                        }
                        else
                        {
                            thumW = str[0];
                            thumH = str[1];
                        }

                        //生成缩略图
                        Bll1.ThumbImg(filePath, columnimg, "N", "1", true, thumW, thumH);
                    }


                }
                else
                {
                    // Any extension other than JPG, BMP, GIF or PNG shows an alert and stops
                    // before the insert.
                    string alert = "<script>alert('对不起，请选择正确的图片！');</script>";
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "Ext", alert);
                    return;
                }

            }
            #endregion
            #region 添加语句
            // Any exception from the insert or from page generation is caught below, logged and
            // reported with a generic alert.
            try
            {

                // Each name lines up by index with pars and with the @ placeholders in strSql;
                // adding a column means inserting it at the same position in all three.
                string[] field =
                  {
                        "ColumnID",
                        "Title",
                        "BriefIntro",
                        "Content",
                        "AddDate",
                        "ModyDate",
                        "ImageUrl",
                        "LinkUrl",
                        "Author",
                        "firstPageShow",
                        "TopShow",
                        "Access",
                        "ctitle",
                        "KeyW",
                        "Description",
                        "Tags",
                        "hits",
                        "WeixinShow",
                        "Recommend",
                        "ContentMobile",
                        "TitleNews",
                        "AltText",
                        "Order1"

                         };

                // A form field that is absent makes Trim throw, which lands in the catch. The
                // content fields turn &lt;, &gt; (and &#39;) back into raw characters before
                // storage. By position, Passed.Checked goes to TitleNews, subtitle to AltText and
                // no_order to Order1.
                string[] pars =
                {
                        ColumnID,
                        Request.Form["title"].Trim(),
                        Request.Form["BriefIntro"].Trim().Replace("&lt;","<").Replace("&gt;",">"),
                          TxtContent.Value.Replace("&lt;","<").Replace("&gt;",">").Replace("&#39;","'"),//新闻内容
                        Request.Form["addtime"].Trim(),//添加新闻时间
                        Request.Form["updatetime"].Trim(),//更新时间

                        columnimg,//栏目图片
                        Request.Form["LinkUrl"].Trim(),
                        Request.Form["Author"].Trim(),
                        fps,
                        top,
                        Request.Form["access"],
                        ctitle.Value.Trim(),
                        keywords.Value,
                        description.Value,
                        Request.Form["Tags"].Trim(),
                        Request.Form["hits"].Trim(),
                        Weixin_ok,
                        Recommend,
                        this.TxtContentMbl.Value.Replace("&lt;","<").Replace("&gt;",">").Replace("&#39;","'"),

                        Passed.Checked ? "1" : "0",
                        Request.Form["subtitle"].Trim(),//副标题
                        Request.Form["no_order"].Trim()

                    };

                //构造添加语句
                string strSql = "insert into QH_News(ColumnID,Title,BriefIntro,Content,AddDate,ModyDate,ImageUrl,LinkUrl,Author,firstPageShow,TopShow,Access,ctitle,KeyW,Description,Tags,hits,WeixinShow,Recommend,ContentMobile,TitleNews,AltText,Order1) values(@ColumnID,@Title,@BriefIntro,@Content,@AddDate,@ModyDate,@ImageUrl,@LinkUrl,@Author,@firstPageShow,@TopShow,@Access,@ctitle,@KeyW,@Description,@Tags,@hits,@WeixinShow,@Recommend,@ContentMobile,@TitleNews,@AltText,@Order1)";

                //执行添加操作的方法
                if (Bll1.UpdateTable(strSql, field, pars) == 1)
                {
                    #region 提交成功生成新闻详细页
                    //获取url地址参数传输的值
                    string s_Orderid = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
                    // These four query values are passed through unchanged to the navigation frame
                    // URL, with null turned into "".
                    string s_Ordertype = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
                    string s_News_id = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
                    string mdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];

                    // The highest id in this column is taken as the row just inserted.
                    string newsId = Convert.ToString(Bll1.DAL1.ExecuteScalar("select top 1 id from QH_News where ColumnID='" + ColumnID + "' order by id desc "));
                    string mes = "生成成功！";
                    // mbs1 stays null when MobileOn is false, which skips every mobile generation
                    // step below.
                    TProcess.CreateStatic s1 = new TProcess.CreateStatic(Request.Url.AbsoluteUri);
                    TProcess.CreateStatic mbs1 = null;
                    if (Convert.ToBoolean(Bll1.DAL1.ExecuteScalar("select top 1 MobileOn from QH_SiteInfo")))
                        mbs1 = new TProcess.CreateStatic(Request.Url.AbsoluteUri, "Mobile");//启动手机模块进行生成
                    //获取模板路径
                    string pathPc = "", pathWap = "";
                    // For each IsMobile value the last active template row wins; if there is none,
                    // the path stays "" and the File.Exists checks below decide.
                    List<string[]> templatelist = Bll1.DAL1.ReadDataReaderListStr("select TemplatePath ,IsMobile from TemplateInfo where IsUsed=true order by id asc", 2);
                    foreach (string[] t in templatelist)
                    {
                        if (t[1] == "True")
                        {
                            pathWap = t[0];
                        }
                        else if (t[1] == "False")
                        {
                            pathPc = t[0];
                        }
                    }

                    string tempPath = Server.MapPath("..\\template\\");
                    string templateHome = tempPath + pathPc + "/Module_home.aspx";//首页默认模板
                    string templateHomeWap = tempPath + pathWap + "/Mobile_home.aspx";//首页默认模板 
                    if (File.Exists(templateHome))//检测首页模板文件是否存在
                    {
                        // Static pages are generated only when Passed is checked; otherwise the
                        // row is saved but no page is regenerated.
                        if (this.Passed.Checked)//如果通过审核，对首页进行生成
                            s1.CreateHome(templateHome, "");//生成首页
                    }
                    if (File.Exists(templateHomeWap) && mbs1 != null)//检测首页模板文件是否存在
                    {
                        if (this.Passed.Checked)//如果通过审核，对首页进行生成
                            mbs1.CreateHome(templateHomeWap, "m");//生成首页

                    }
                    // The same variables are reused for the detail templates; the PC call passes
                    // "" and the mobile call passes "m".
                    templateHome = tempPath + pathPc + "/Module_NewsDetails.aspx";//新闻详细页模板
                    templateHomeWap = tempPath + pathWap + "/Mobile_NewsDetails.aspx";//手机新闻详细页模板

                    if (File.Exists(templateHome))//检测详细页模板文件是否存在
                    {
                        //如果通过审核，对详细页进行生成
                        if (this.Passed.Checked)
                            s1.CreateNewsDetailsOne(templateHome, newsId, ColumnID, ref mes, false, false, "");
                    }
                    if (File.Exists(templateHomeWap) && mbs1 != null)//检测详细页模板文件是否存在
                    {
                        //如果通过审核，对详细页进行生成
                        if (this.Passed.Checked)
                            mbs1.CreateNewsDetailsOne(templateHomeWap, newsId, ColumnID, ref mes, false, false, "m");
                    }
                    #endregion
                    //弹出消息后返回原始页面
                    Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "InsertOk",
                        "<script>alert('添加成功！');window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + HttpUtility.JavaScriptStringEncode(s_Orderid) + "&id2=" + HttpUtility.JavaScriptStringEncode(s_Ordertype) + "&id3=" + HttpUtility.JavaScriptStringEncode(s_News_id) + "&Mdl=" + HttpUtility.JavaScriptStringEncode(mdl) + "';</script>");
                }
                else
                {
                    //执行失败，弹出对话框
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "InsertFail", "<script>alert('添加失败！');</script>");
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to the error log, and the alert is written straight
                // into the response.
                SystemError.CreateErrorLog("添加新闻数据库记录错误：" + ex.ToString());
                Response.Write("<script>alert('添加新闻错误！');</script>");
            }
            #endregion

        }


        /// <summary>
        /// Returns the navigation frame to ContentManageNav.aspx without saving anything.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            string s_Orderid = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
            string s_Ordertype = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
            string s_News_id = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
            string mdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];

            // Each value is passed through JavaScriptStringEncode so that it stays inside the
            // quoted JavaScript string.
            Response.Write("<script> window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + HttpUtility.JavaScriptStringEncode(s_Orderid) + "&id2=" + HttpUtility.JavaScriptStringEncode(s_Ordertype) + "&id3=" + HttpUtility.JavaScriptStringEncode(s_News_id) + "&Mdl=" + HttpUtility.JavaScriptStringEncode(mdl) + "';</script>");
        }
    }
}
