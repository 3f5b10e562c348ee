/*
 * Runs the admin edit page for one download record of module 4, with the record id and column id
 * taken from the query string. On the first request it checks the login, loads the QH_Download row
 * and pushes its values into client fields and server controls. It then fills the tag list and
 * builds HTML for the custom fields from QH_Parameter, QH_List and QH_pList. ViewState carries the
 * record id, the original title and the image path from that load to the save postback. Saving
 * stores an optional image upload and updates the main row from a backtick-separated hidden value.
 * SaveSelfField then writes the custom fields, and the static home and detail pages are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.OleDb;
using System.IO;
using System.Text.RegularExpressions;
using TProcess;

namespace CmsApp.CmsBack
{
    public class QH_ModifyDownload : System.Web.UI.Page
    {
        /// <summary>
        /// Data access object used by every query here; its DAL1 member also goes to the login
        /// check and to the template lookup on save.
        /// </summary>
        BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// HTML table rows for the custom fields, built by SelfDataToBind; it is protected so the
        /// page markup can emit it.
        /// </summary>
        protected string strSelf;
        protected string strImgList;
        /// <summary>
        /// Column id from the query string. BindPtData sets it and BtnSave_Click sets it again,
        /// because fields are not kept between requests.
        /// </summary>
        string strID;
        /// <summary>
        /// Record id from the query string, set by BindPtData; SelfDataToBind reads it, so
        /// BindPtData has to run first.
        /// </summary>
        string strPtID;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlInputText no_order;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputText Tags;
        protected System.Web.UI.WebControls.DropDownList DDLTags;
        protected System.Web.UI.HtmlControls.HtmlTextArea BriefIntro;
        protected System.Web.UI.HtmlControls.HtmlInputText columnimg;
        protected System.Web.UI.HtmlControls.HtmlInputFile upload1;
        protected System.Web.UI.HtmlControls.HtmlInputText ctitle;
        protected System.Web.UI.HtmlControls.HtmlInputText keywords;
        protected System.Web.UI.HtmlControls.HtmlTextArea description;
        protected System.Web.UI.HtmlControls.HtmlTableRow Content;
        protected System.Web.UI.HtmlControls.HtmlTextArea TxtContent;
        protected System.Web.UI.WebControls.Button BtnSave;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.HiddenField HdID;
        /// <summary>
        /// Pipe-separated list of every custom field as kind letter plus parameter id, written by
        /// SelfDataToBind and parsed again by SaveSelfField on postback.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField HdnPlist;
        /// <summary>
        /// Backtick-separated main field values that BtnSave_Click reads by position.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField HdnValue;
        protected System.Web.UI.WebControls.HiddenField HdnUpNum;
        protected System.Web.UI.WebControls.HiddenField HdnImg;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The login check runs on every request, postbacks included; when it fails no data is
            // bound.
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
                return;

            // Binding happens only on the first request so that posted values survive a postback;
            // the call order matters because SelfDataToBind uses ids set by BindPtData.
            if (!IsPostBack)
            {
                BindPtData();               //数据绑定
                TagsDataToBind();           //关键字数据绑定
                SelfDataToBind();       //编辑页面控件及控件数据绑定
            }
        }

        private void BindPtData()
        {
            strID = Request.QueryString["ColumnID"] == null ? "" : Request.QueryString["ColumnID"];
            // The record id is also put in ViewState so the save postback and SaveSelfField can
            // find the row.
            ViewState["id"] = strPtID = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];

            // With either id missing nothing is loaded, and SelfDataToBind then stops at its
            // saved-values step because the record id is empty.
            if (strID == "" || strPtID == "")
                return;

            long numericId;
            // Only a record id that parses as a long reaches the concatenated query below.
            if (!long.TryParse(strPtID, out numericId))
                return;

            // Nineteen slots filled in the select order: 0 Title, 1 DownloadUrl, 2 FileSize, 3
            // Content, 4 AddDate, and so on up to 18 Order1.
            string[] strReData = new string[19];
            Bll1.ReadDataReader("select Title,DownloadUrl,FileSize,Content,AddDate,ModyDate,Author,firstPageShow,TopShow,ctitle,KeyW,Description,Access,DLAccess,hits,Tags ,BriefIntro,ImageUrl,Order1 from QH_Download where id=" + strPtID, ref strReData, 19);

            // The boolean columns come back as the strings "True" or "False"; they become
            // JavaScript literals for the checkbox states.
            string firstPageShow = strReData[7] == "True" ? "true" : "false";
            string topShow = strReData[8] == "True" ? "true" : "false";
            string addtime;
            // The stored add date is kept only if it matches a year-month-day pattern (separator
            // optional), with or without an hour:minute:second time; the pattern allows Feb 29
            // only in leap years. Any other value, such as an empty string, is replaced by the
            // current time.
            if (!Regex.IsMatch(strReData[4].Trim(), @"^(?:(?!0000)[0-9]{4}([-/]?)(?:(?:0?[1-9]|1[0-2])([-/]?)(?:0?[1-9]|1[0-9]|2[0-8])|(?:0?[13-9]|1[0-2])([-/]?)(?:29|30)|(?:0?[13578]|1[02])([-/]?)31)|(?:[0-9]{2}(?:0[48]|[2468][048]|[13579][26])|(?:0[48]|[2468][048]|[13579][26])00)([-/]?)0?2([-/]?)29)$") && !Regex.IsMatch(strReData[4].Trim(), @"^(?:(?!0000)[0-9]{4}([-/]?)(?:(?:0?[1-9]|1[0-2])([-/]?)(?:0?[1-9]|1[0-9]|2[0-8])|(?:0?[13-9]|1[0-2])([-/]?)(?:29|30)|(?:0?[13578]|1[02])([-/]?)31)|(?:[0-9]{2}(?:0[48]|[2468][048]|[13579][26])|(?:0[48]|[2468][048]|[13579][26])00)([-/]?)0?2([-/]?)29) (20|21|22|23|[0-1]?\d):[0-5]?\d:[0-5]?\d$"))
            {
                addtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            else
            {
                addtime = DateTime.Parse(strReData[4]).ToString("yyyy-MM-dd HH:mm:ss");
            }
            // The modification time shown is always the moment the form was opened.
            string updatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // An empty access level maps to selectedIndex 0, and so does an empty download access
            // level.
            string access = strReData[12] == "" ? "0" : strReData[12];
            string DLAccess = strReData[13] == "" ? "0" : strReData[13];
            // The startup script fills the client-side fields by element id; text values are
            // JavaScript-string-encoded, while the two access values go in as raw indexes.
            ClientScript.RegisterStartupScript(GetType(), "Init", "<script>$(\"title\").value='" + System.Web.HttpUtility.JavaScriptStringEncode(strReData[0]) + "';$(\"Fps_ok\").checked=" + firstPageShow + ";$(\"top_ok\").checked=" + topShow + ";$(\"Author\").value='" + System.Web.HttpUtility.JavaScriptStringEncode(strReData[6]) + "';$(\"hits\").value='" + System.Web.HttpUtility.JavaScriptStringEncode(strReData[14]) + "';$(\"addtime\").value='" + addtime + "';$(\"updatetime\").value='" + updatetime + "';$(\"access\").selectedIndex=" + access + ";$(\"DLAccess\").selectedIndex=" + DLAccess + ";$(\"FSize\").value='" + System.Web.HttpUtility.JavaScriptStringEncode(strReData[2]) + "';$(\"Dload\").value='" + System.Web.HttpUtility.JavaScriptStringEncode(strReData[1]) + "'</script>");

            // The original title is compared with the submitted one on save to decide whether the
            // home page is rebuilt.
            ViewState["title"] = strReData[0];

            // The original image path lets a later upload delete the old file before the new one
            // is saved.
            ViewState["ImgUrl"] = columnimg.Value = strReData[17];
            Tags.Value = strReData[15];
            ctitle.Value = strReData[9];
            keywords.Value = strReData[10];
            description.Value = strReData[11];
            TxtContent.Value = strReData[3];
            BriefIntro.Value = strReData[16];
            no_order.Value = strReData[18];
        }

        private void TagsDataToBind()
        {
            // Fills the tag dropdown with the tag names stored for module '4', the module code
            // used throughout this page.
            Bll1.ReaderBind("SELECT [TagsName] FROM [QH_Tags] where [Module]='4'", DDLTags, "TagsName");
        }

        private void SelfDataToBind()
        {
            StringBuilder sbText = new StringBuilder();
            // Row template: {0} is the field label, with a red star when required, and {1} is the
            // input markup.
            string strTr = "<tr>\n<td align=right>{0}：</td>\n<td align=left>{1}</td>\n</tr>\n";
            // Reads the parameters shared by every column (columnID '0') plus those of this
            // column, sorted numerically by no_order and then by id.
            DataTable r = Bll1.GetDataTable("select id,name,type,wr_ok,columnID from QH_Parameter where [Module]='4'and (columnID='0'or columnID=@columnID) order by CLNG(no_order) asc,id asc", new OleDbParameter("@columnID", strID));
            if (r == null)
                return;

            // Builds a quoted id list such as ",'5','7'"; Substring(1) drops the leading comma
            // before it goes into the IN clause.
            StringBuilder sID = new StringBuilder();
            foreach (DataRow r0 in r.Rows)
                sID.Append(",'" + r0["id"] + "'");
            DataTable r1 = null;
            // With no parameters r1 stays null and the method returns, leaving strSelf and both
            // hidden fields unset.
            if (sID.Length > 0)
                r1 = Bll1.GetDataTable("select * from QH_List where BigId in(" + sID.ToString().Substring(1) + ") order by CLNG(no_order) asc,id asc");
            if (r1 == null)
                return;
            DataTable r2 = null;
            // Loads the values already saved for this record, one row per parameter id.
            if (strPtID != "")
                r2 = Bll1.GetDataTable("select paraid,info from QH_pList where listid=@listid and [Module]='4'", new OleDbParameter("@listid", strPtID));
            if (r2 == null)
                return;
            string hID = "";
            string hPlist = "";
            DataRow[] dr = null;
            string info = "";
            foreach (DataRow r0 in r.Rows)
            {
                // Takes the first saved value for this parameter, or an empty string when none is
                // stored.
                dr = r2.Select("paraid='" + r0["id"] + "'");
                info = dr.Length == 0 ? "" : dr[0]["info"].ToString();

                string star = "";
                // wr_ok marks a required field; only required fields are added to hID, which pairs
                // each control id with its display name.
                if ((bool)r0["wr_ok"])
                    star = "<font color=red>*</font>";

                switch (r0["type"].ToString())
                {
                    // Type 0 is a single-line text box named N<id>. Its HdnPlist entry is "S<id>",
                    // and the continue skips the hID entry for optional fields.
                    case "0":
                        sbText.Append(string.Format(strTr, star + r0["name"].ToString(), "<input name='N" + r0["id"].ToString() + "' id='S_N" + r0["id"].ToString() + "' type='text' maxlength=200  value=\"" + Server.HtmlEncode(info) + "\" >"));
                        hPlist += "|S" + r0["id"].ToString();
                        if (!(bool)r0["wr_ok"])
                            continue;
                        hID += "|S_N" + r0["id"].ToString() + "," + r0["name"].ToString();
                        break;
                    case "1":
                        // Type 1 is a dropdown with a leading blank option of value '0'; an option
                        // is preselected when its text equals the saved value.
                        StringBuilder sbSelect = new StringBuilder("<select name=\"N" + r0["id"].ToString() + "\" id=\"X_N" + r0["id"].ToString() + "\">");
                        sbSelect.Append("<option value='0' >留白</option>");
                        DataRow[] drRow = r1.Select("BigId='" + r0["id"].ToString() + "'", "no_order asc");
                        foreach (DataRow dr1 in drRow)
                            sbSelect.Append("<option value='" + System.Web.HttpUtility.HtmlAttributeEncode(dr1["info"].ToString()) + "' " + (dr1["info"].ToString() == info ? "selected" : "") + " >" + dr1["info"].ToString() + "</option>");
                        sbSelect.Append("</select>");
                        sbText.Append(string.Format(strTr, star + r0["name"].ToString(), sbSelect.ToString()));
                        hPlist += "|X" + r0["id"].ToString();
                        if (!(bool)r0["wr_ok"])
                            continue;
                        hID += "|X_N" + r0["id"].ToString() + "," + r0["name"].ToString();
                        break;
                    // Type 2 is a textarea limited to 200 characters by client script; it shares
                    // the S prefix because save reads it the same way as a text box.
                    case "2":
                        sbText.Append(string.Format(strTr, star + r0["name"].ToString(), "<textarea name=\"N" + r0["id"].ToString() + "\" id=\"S_N" + r0["id"].ToString() + "\" cols=\"50\" rows=\"4\" runat=server onkeydown=\"checklength(this,200);\" onblur=\"maxtext(this,200)\"  >" + Server.HtmlEncode(info) + "</textarea>"));
                        hPlist += "|S" + r0["id"].ToString();
                        if (!(bool)r0["wr_ok"])
                            continue;
                        hID += "|S_N" + r0["id"].ToString() + "," + r0["name"].ToString();
                        break;
                    // Type 3 is a checkbox list whose saved value joins the chosen options with
                    // '-'. Each box is named N<id>C<j>, and the final j, the option count, goes
                    // into HdnPlist so save knows how many names to read. Example: options A, B, C
                    // with saved "A-C" check A and C and add "C12,3" for parameter 12.
                    case "3":
                        dr = r1.Select("BigId='" + r0["id"].ToString() + "'", "no_order asc");
                        int j = 0;
                        sbSelect = new StringBuilder();
                        foreach (DataRow dr1 in dr)
                        {
                            string[] arr = info.Split('-');
                            string infos = "";
                            foreach (string arrT in arr)
                            {
                                if (arrT == dr1["info"].ToString())
                                    infos = "checked";
                            }
                            sbSelect.Append("<input name=\"N" + r0["id"].ToString() + "C" + j + "\" id=\"C_N" + r0["id"].ToString() + "C" + (j++) + "\" type=\"checkbox\" value='" + System.Web.HttpUtility.HtmlAttributeEncode(dr1["info"].ToString()) + "'" + infos + " >" + dr1["info"].ToString() + "&nbsp;&nbsp;&nbsp;");
                        }
                        sbText.Append(string.Format(strTr, star + r0["name"].ToString(), sbSelect.ToString()));
                        hPlist += "|C" + r0["id"].ToString() + "," + j;
                        if (!(bool)r0["wr_ok"])
                            continue;
                        hID += "|C_N" + r0["id"].ToString() + "C," + j + "," + r0["name"].ToString();
                        break;
                    // Type 4 is a radio group sharing the name N<id>; the option count goes into
                    // hID only.
                    case "4":
                        DataRow[] drRadio = r1.Select("BigId='" + r0["id"].ToString() + "'", "no_order asc");
                        j = 0;
                        sbSelect = new StringBuilder();
                        foreach (DataRow dr1 in drRadio)
                            sbSelect.Append("<input name=\"N" + r0["id"].ToString() + "\" id=\"R_N" + r0["id"].ToString() + "R" + (j++) + "\" type=\"radio\" value='" + System.Web.HttpUtility.HtmlAttributeEncode(dr1["info"].ToString()) + "'" + (dr1["info"].ToString() == info ? "checked" : "") + " >" + dr1["info"].ToString() + "&nbsp;&nbsp;&nbsp;");
                        sbText.Append(string.Format(strTr, star + r0["name"].ToString(), sbSelect.ToString()));
                        hPlist += "|R" + r0["id"].ToString();
                        if (!(bool)r0["wr_ok"])
                            continue;
                        hID += "|R_N" + r0["id"].ToString() + "R," + j + "," + r0["name"].ToString();
                        break;
                }
            }
            strSelf = sbText.ToString();
            // Drops the leading '|'; for example "|S3|C5,2" becomes "S3|C5,2".
            HdID.Value = hID == "" ? hID : hID.Substring(1);
            HdnPlist.Value = hPlist == "" ? hPlist : hPlist.Substring(1);
        }

        protected void BtnSave_Click(object sender, System.EventArgs e)
        {
            // Without a column id the save is refused before any upload or update happens.
            strID = Request.QueryString["ColumnID"] == null ? "" : Request.QueryString["ColumnID"];

            if (strID == "")
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
                return;
            }
            string imgUrl = columnimg.Value;
            string filename = upload1.Value;
            System.Web.HttpPostedFile uploadFile = upload1.PostedFile;
            int file_length = uploadFile.ContentLength;

            // A file is processed only when the upload has content; otherwise the image path typed
            // in columnimg is kept.
            if (file_length != 0)
            {
                string speacil_path = Server.MapPath("../upload/");
                if (!Directory.Exists(speacil_path))
                {
                    Directory.CreateDirectory(speacil_path);
                }

                // The extension is the text after the last dot, uppercased; a name with no dot
                // yields the whole name and is rejected below.
                string ext = filename.Substring(filename.LastIndexOf(".") + 1).ToUpper();
                if (ext == "JPG" || ext == "BMP" || ext == "GIF" || ext == "PNG")
                {
                    string size = "";
                    // GetPicSize returns the limit compared with the byte length and fills size
                    // with the text shown in the alert.
                    if (file_length > Bll1.GetPicSize(ref size))
                    {
                        Page.ClientScript.RegisterStartupScript(Page.GetType(), "2big", "<script>alert('对不起，栏目图片大小不能大于" + size + "');</script>");
                        return;
                    }

                    // The image loaded with the form is deleted from disk before the new file
                    // replaces it.
                    string picpath = (string)ViewState["ImgUrl"];
                    if (picpath != "")
                    {
                        string fullpath = Server.MapPath(picpath);
                        if (File.Exists(fullpath))
                        {
                            File.Delete(fullpath);
                        }
                    }
                    // The new file name is a timestamp down to milliseconds plus the original
                    // extension.
                    imgUrl = "../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + ext;
                    uploadFile.SaveAs(Server.MapPath(imgUrl));
                }
                else
                {
                    // A wrong file type ends the save with an alert written straight into the
                    // response.
                    Response.Write("<script>alert('对不起，请选择正确的图片！');</script>");
                    return;
                }
            }

            // HdnValue positions: 0 title, 1 home-page flag, 2 top flag, 3 author, 4 hits, 5 add
            // date, 6 update date, 7 access, 8 download access, 9 size, 10 URL, 11 order.
            string[] arrData = HdnValue.Value.Split('`');
            // These names must stay in the same order as the values array and match the @
            // parameters of the update, with id last for the WHERE clause.
            string sql = "Title,DownloadUrl,FileSize,BriefIntro,Content,AddDate,ModyDate,Author,firstPageShow,TopShow,ctitle,KeyW,Description,Access,DLAccess,hits,Tags,ImageUrl,Order1,id";
            // BriefIntro and Content have &lt; and &gt; turned back into angle brackets, and
            // Content also has &#39; turned back into a quote.
            string[] str = new string[20] { arrData[0].Trim(), arrData[10].Trim(), arrData[9].Trim(), Request.Form["BriefIntro"].Trim().Replace("&lt;", "<").Replace("&gt;", ">"), TxtContent.Value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&#39;", "'"), arrData[5].Trim(), arrData[6].Trim(), arrData[3].Trim(), arrData[1].Trim(), arrData[2].Trim(), ctitle.Value, keywords.Value, description.Value, arrData[7].Trim(), arrData[8].Trim(), arrData[4].Trim(), Request.Form["Tags"].Trim(), imgUrl, arrData[11], ((string)ViewState["id"]) };
            string[] strTemInfo = str;
            // The save counts as successful only when exactly one row is updated.
            if (Bll1.UpdateTable("update QH_Download set Title=@Title,DownloadUrl=@DownloadUrl,FileSize=@FileSize,BriefIntro=@BriefIntro,Content=@Content,AddDate=@AddDate,ModyDate=@ModyDate,Author=@Author,firstPageShow=@firstPageShow,TopShow=@TopShow,ctitle=@ctitle,KeyW=@KeyW,Description=@Description,Access=@Access,DLAccess=@DLAccess,hits=@hits,Tags=@Tags,ImageUrl=@ImageUrl,Order1=@Order1 WHERE ID=@id", sql, strTemInfo) == 1)
            {
                //实例化自定义字段
                if (!SaveSelfField())
                {
                    // A custom-field failure is reported although the main row update has already
                    // been applied.
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
                    return;
                }
                //生成文章详细页,栏目首页
                string TempDownload = "生成成功！";
                CreateStatic createstatic = new CreateStatic(Request.Url.AbsoluteUri);
                // Finds the template folder of the active non-mobile template.
                string TemplateName = System.Convert.ToString(Bll1.DAL1.ExecuteScalar("select TemplatePath from TemplateInfo where IsUsed=true and IsMobile=false"));
                string TemPath = Server.MapPath(@"..\template\");
                // When the title changed, the home page and this record's detail page are rebuilt;
                // otherwise only the detail page is, with a different flag passed to the
                // generator.
                if ((string)ViewState["title"] != arrData[0].Trim())
                {

                    //生成首页
                    string strTemplatePath = TemPath + TemplateName + @"/Module_home.aspx";
                    if (File.Exists(strTemplatePath))
                    {
                        createstatic.CreateHome(strTemplatePath, "");
                    }

                    //生成本产品详细页面
                    strTemplatePath = TemPath + TemplateName + @"/Module_DownloadDetails.aspx";
                    if (File.Exists(strTemplatePath))
                    {
                        createstatic.CreateDownloadDetailsOne(strTemplatePath, ((string)ViewState["id"]), strID, ref TempDownload, false, false, "");
                    }
                }
                else
                {
                    //生成本产品详细页面
                    string strTemplatePath = TemPath + TemplateName + @"/Module_DownloadDetails.aspx";
                    if (File.Exists(strTemplatePath))
                    {
                        createstatic.CreateDownloadDetailsOne(strTemplatePath, ((string)ViewState["id"]), strID, ref TempDownload, false, true, "");
                    }

                }

                // The navigation parameters from the query string are URL-encoded and passed back
                // to the navigation frame after a successful save.
                string id1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
                string id2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
                string id3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
                string Mdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
                string pageNo = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
                string Sel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];

                Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateOk", "<script>alert('修改成功！');window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + Server.UrlEncode(id1) + "&id2=" + Server.UrlEncode(id2) + "&id3=" + Server.UrlEncode(id3) + "&Mdl=" + Server.UrlEncode(Mdl) + "&Page=" + Server.UrlEncode(pageNo) + "&Sel=" + Server.UrlEncode(Sel) + "';</script>");
            }
            else
            {
                // Page_Load skips binding on postbacks, so a failed update rebinds here to
                // redisplay the form.
                BindPtData();               //数据绑定
                TagsDataToBind();           //关键字数据绑定
                SelfDataToBind();       //编辑页面控件及控件数据绑定

                Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
            }
        }

        /// <summary>
        /// 实例化自定义字段
        /// </summary>
        /// <returns></returns>
        private bool SaveSelfField()
        {
            // Record id saved in ViewState by BindPtData.
            string listid = (string)ViewState["id"];

            #region 初始化及实始化字段数据
            // This query returns no rows (1<>1) and is handed to BatchInsert together with the
            // insert statement.
            string strTemp = "select top 1 * from QH_pList where 1<>1";
            string SQLinsertsql
                 = "insert into QH_pList(listid,paraid,info,[module]) values(@listid,@paraid,@info,@module)";

            // i_n and i_v give the listid and module '4' that every inserted row shares; p_n names
            // the per-row values, paraid then info, taken in order from each L2 entry.
            string[] str = new string[4] { "listid", "paraid", "info", "module" };
            string[] i_n = new string[2] { "listid", "module" }; ;
            string[] i_v = new string[2] { listid, "4" };
            string[] p_n = new string[2] { "paraid", "info" };
            List<List<string>> L2 = new List<List<string>>();

            // Existing values for this record decide whether each field is inserted or updated.
            DataTable tableText = Bll1.GetDataTable("select id,paraid,info from QH_pList where listid=@listid and [Module]='4'", new OleDbParameter("@listid", listid));
            StringBuilder strIDin = new StringBuilder();
            string SQLupdatesql = "UPDATE QH_pList SET info=@info WHERE ID=@ID";
            string[] i_u = new string[1] { "info" }; ;

            List<List<string>> L3 = new List<List<string>>();
            #endregion

            #region  循环字段控件，获取值
            // With no custom fields there is nothing to write, and the save counts as successful.
            if (HdnPlist.Value == "")
                return true;

            string[] info = HdnPlist.Value.Split('|');
            for (int i0 = 0; i0 < info.Length; i0++)
            {
                List<string> L1 = new List<string>();

                string id = "";
                string value = "";

                // The first letter of each entry tells how to read the posted value.
                switch (info[i0].Substring(0, 1))
                {
                    case "S":
                        id = info[i0].Replace("S", "");
                        // Text inputs and textareas have &lt; and &gt; turned back into angle
                        // brackets.
                        value = Request.Form["N" + id].Replace("&lt;", "<").Replace("&gt;", ">");
                        break;
                    case "X":
                        id = info[i0].Replace("X", "");
                        value = Request.Form["N" + id];
                        break;
                    case "C":
                        string[] strInfoC = info[i0].Split(',');
                        id = strInfoC[0].Replace("C", "");
                        // Reads N<id>C0 to N<id>C<count-1>; unchecked boxes are not posted and
                        // count as empty. Example: boxes 0 and 2 checked with A and C give "-A-C",
                        // trimmed to "A-C", the format SelfDataToBind splits.
                        for (int j = 0; j < int.Parse(strInfoC[1]); j++)
                        {
                            string strN = "N" + id + "C" + j;
                            string s = Request.Form[strN] == null ? "" : Request.Form[strN];
                            value += s == "" ? "" : "-" + s;
                        }
                        if (value != "")
                            value = value.Substring(1);
                        break;
                    case "R":
                        id = info[i0].Replace("R", "");
                        // An unselected radio group is not posted, so its value becomes empty.
                        value = Request.Form["N" + id] ?? "";
                        break;
                }

                // A saved row for this parameter id means an update; no row means an insert.
                DataRow[] r = tableText.Select("paraid='" + id + "'");
                if (r.Length == 0)
                {
                    //ID不存在于表中，则为新增
                    if (!string.IsNullOrEmpty(value))
                    {
                        string[] putValue = new string[2] { id, value };
                        L1 = new List<string>(putValue);
                        L2.Add(L1);
                    }
                }
                else
                {
                    //ID存在于表中，则为修改
                    if (value.Trim() != r[0]["info"].ToString().Trim())
                    {
                        strIDin.Append(",'" + id.Trim().Replace("'", "''") + "'");
                        string[] putValue = new string[2] { r[0]["id"].ToString().Trim(), value };
                        L1 = new List<string>(putValue);
                        L3.Add(L1);
                    }
                }
            }
            #endregion

            bool resultInsert = true;
            //添加
            if (L2.Count > 0)
                resultInsert = Bll1.BatchInsert(strTemp, SQLinsertsql, i_n, i_v, p_n, L2, str);

            int resultUpdate = 0;
            //修改
            if (L3.Count > 0)
            {
                // The rows for BatchUpdate are picked by parameter id and module '4'.
                string strIdIn = "select id,info from QH_pList where paraid in(" + strIDin.ToString().Substring(1) + ") and [Module]='4'";
                resultUpdate = Bll1.BatchUpdate(strIdIn, SQLupdatesql, i_u, L3);
            }

            // Success needs the update count to equal the number of queued updates (0 equals 0
            // when none) and the insert to succeed.
            if (resultUpdate == L3.Count)
            {
                if (resultInsert)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the navigation frame to its list without saving; the local named Page hides the
        /// Page property within this method.
        /// </summary>
        protected void Button1_Click(object sender, System.EventArgs e)
        {
            string id1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
            string id2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
            string id3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
            string Mdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            string Page = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            string Sel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];

            // Written straight into the response, so the script runs as soon as the browser parses
            // it.
            Response.Write("<script> window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + Server.UrlEncode(id1) + "&id2=" + Server.UrlEncode(id2) + "&id3=" + Server.UrlEncode(id3) + "&Mdl=" + Server.UrlEncode(Mdl) + "&Page=" + Server.UrlEncode(Page) + "&Sel=" + Server.UrlEncode(Sel) + "';</script>");
        }
    }
}
