/*
 * Edits one picture record in QH_Img together with its custom parameter values in QH_pList. On the
 * first request, BindPtData loads the record named by the id query value and fills the controls
 * and a startup script. SetImgList rebuilds the gallery rows from the stored image string, and
 * SelfDataToBind renders the module 5 custom fields and lists them in hidden fields. On save,
 * BtnSave_Click reads backtick-separated values from HdnValue and HdnImg, updates the row, then
 * has SaveSelfField insert or update the custom values, and finally regenerates static home and
 * detail pages for desktop and, when enabled, mobile. ViewState carries the record id, old title,
 * thumbnail and pass state from the load to the postback.
 */
using System;


using System.Collections.Generic;

using System.ComponentModel;


using System.Data;

using System.Linq;

using System.Web;

using System.Web.Security;

using System.Web.UI;

using System.Web.UI.HtmlControls;

using System.Web.UI.WebControls;

using System.Text;

using System.IO;

using System.Text.RegularExpressions;

using System.Reflection;

using System.Data.OleDb;



namespace CmsApp.CmsBack
{
    public partial class QH_ModifyPicture : System.Web.UI.Page
    {
        #region 成员
        /// <summary>
        /// Shared data access object; its DAL1 is also handed to the login check and used for some
        /// scalar queries.
        /// </summary>
        BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// strSelf and strImgList are protected so the page markup can emit the HTML built by
        /// SelfDataToBind and SetImgList. strID (column) and strPtID (record) are set per request
        /// by BindPtData or BtnSave_Click and are not kept across postbacks.
        /// </summary>
        protected string strSelf, strImgList; string strID, strPtID;
        #endregion
        #region 加载函数
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding is skipped when the login check returns false.
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1)) return;
            // Binding runs only on the first request; on postback the controls keep their posted
            // values, and the failure branch of BtnSave_Click rebinds by itself.
            if (!IsPostBack)
            {
                // BindPtData must run first because it sets strID and strPtID, which
                // SelfDataToBind uses for its column filter and its stored-value lookup.
                BindPtData();
                TagsDataToBind();
                SelfDataToBind();
            }
        }

        #endregion
        #region 绑定数据
        private void BindPtData()
        {
            // Absent query values become empty strings, so the check below treats absent and empty
            // alike.
            strID = Request.QueryString["ColumnID"] == null ? "" : Request.QueryString["ColumnID"];
            // The record id goes into ViewState before any check, so it reaches the postback even
            // when it is not numeric; BtnSave_Click and SaveSelfField read it from there.
            ViewState["id"] = strPtID = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
            if (strID == "" || strPtID == "") return;
            long numID;
            // Both ids must parse as long before strPtID is concatenated into the select; numID is
            // only a parse target. For example, "12a" returns here and leaves the controls empty.
            if (!long.TryParse(strID, out numID) || !long.TryParse(strPtID, out numID)) return;
            string[] allstr = new string[23];
            // ReadDataReader fills allstr by position from these 23 columns, so every index below
            // follows this column order (0 Title, 4 AddDate, 7 firstPageShow, 14 Tags, 15
            // displayImg, 21 Passed, 22 Order1). Inserting a column shifts all later indexes.
            Bll1.ReadDataReader("select Title,ImageUrl,ThumbUrl,Content,AddDate,ModyDate,Author,firstPageShow,TopShow,ctitle,KeyW,Description,Access,hits,Tags,displayImg,BriefIntro,WeixinShow,Recommend,ContentMobile,DLAccess,Passed,Order1 from QH_Img where id=" + strPtID, ref allstr, 23);
            // Boolean columns arrive as "True" or "False" text and are turned into lowercase
            // JavaScript literals for the checked assignments in the script.
            string firstPageShow = allstr[7] == "True" ? "true" : "false";
            string TopShow = allstr[8] == "True" ? "true" : "false";
            string WeixinShow = allstr[17] == "True" ? "true" : "false";
            string Recommend = allstr[18] == "True" ? "true" : "false";
            // The stored AddDate is kept only if its trimmed text matches one of two patterns: a
            // date alone, or a date followed by an H:mm:ss time. Both allow optional - or /
            // separators and check the day against the month, including the leap-day rule.
            // Otherwise the current time is shown. Either way the result is formatted as
            // yyyy-MM-dd HH:mm:ss.
            string addtime = Regex.IsMatch(allstr[4].Trim(), @"^(?:(?!0000)[0-9]{4}([-/]?)(?:(?:0?[1-9]|1[0-2])([-/]?)(?:0?[1-9]|1[0-9]|2[0-8])|(?:0?[13-9]|1[0-2])([-/]?)(?:29|30)|(?:0?[13578]|1[02])([-/]?)31)|(?:[0-9]{2}(?:0[48]|[2468][048]|[13579][26])|(?:0[48]|[2468][048]|[13579][26])00)([-/]?)0?2([-/]?)29)$") || Regex.IsMatch(allstr[4].Trim(), @"^(?:(?!0000)[0-9]{4}([-/]?)(?:(?:0?[1-9]|1[0-2])([-/]?)(?:0?[1-9]|1[0-9]|2[0-8])|(?:0?[13-9]|1[0-2])([-/]?)(?:29|30)|(?:0?[13578]|1[02])([-/]?)31)|(?:[0-9]{2}(?:0[48]|[2468][048]|[13579][26])|(?:0[48]|[2468][048]|[13579][26])00)([-/]?)0?2([-/]?)29) (20|21|22|23|[0-1]?\d):[0-5]?\d:[0-5]?\d$") ? DateTime.Parse(allstr[4]).ToString("yyyy-MM-dd HH:mm:ss") : DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The form shows the current time as the modification time, not the stored ModyDate.
            string updatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Access is used directly as the dropdown selectedIndex, so an empty value becomes
            // index 0.
            string access = allstr[12] == "" ? "0" : allstr[12];
            // Only the first QH_WeixinSet row is read; the script shows the Weixin block when this
            // value is "True".
            string WeixinOn = Convert.ToString(Bll1.ExecuteScalar("select top 1 WeixinOn from QH_WeixinSet"));
            // The startup script fills plain HTML inputs on the client through the page's $
            // function. Title, author and the index 20 value (the DLAccess column), which fills
            // the subtitle input, pass through JavaScriptStringEncode so quotes stay inside the
            // literals. The column's ThumbSize is queried inline here and written into HdnTSize.
            ClientScript.RegisterStartupScript(GetType(), "Init", "<script>$(\"title\").value='" + HttpUtility.JavaScriptStringEncode(allstr[0]) + "';$(\"Fps_ok\").checked=" + firstPageShow + ";$(\"top_ok\").checked=" + TopShow + ";$(\"Author\").value='" + HttpUtility.JavaScriptStringEncode(allstr[6]) + "';$(\"hits\").value='" + allstr[13] + "';$(\"addtime\").value='" + addtime + "';$(\"updatetime\").value='" + updatetime + "';$(\"access\").selectedIndex=" + access + ";$(\"Thumbimg\").value='" + allstr[2] + "';$(\"columnimg\").value='" + allstr[1] + "';$(\"Weixin_ok\").checked=" + WeixinShow + ";$(\"Recommend\").checked=" + Recommend + ";if('" + WeixinOn + "'=='True') $(\"Weixin\").style.display='';$(\"HdnTSize\").value='" + Convert.ToString(Bll1.DAL1.ExecuteScalar("select ThumbSize from QH_Column where id=" + strID)) + "';$(\"subtitle\").value='" + HttpUtility.JavaScriptStringEncode(allstr[20]) + "';</script>");
            //图片
            if (allstr[15].Trim() != "")
            {
                // displayImg holds the gallery as comma-separated name-url pairs; rows are built
                // only when it is not blank.
                SetImgList(allstr[15].Trim());
            }
            // The old title and thumbnail let BtnSave_Click decide whether the home page must be
            // regenerated.
            ViewState["title"] = allstr[0];
            ViewState["ThumbUrl"] = allstr[2];
            Tags.Value = allstr[14];
            BriefIntro.Value = allstr[16];
            ctitle.Value = allstr[9];
            keywords.Value = allstr[10];
            description.Value = allstr[11];
            TxtContent.Value = allstr[3];
            TxtContentMbl.Value = allstr[19];
            // The mobile content row is hidden when MobileOn in the first QH_SiteInfo row is
            // false.
            if (!Convert.ToBoolean(Bll1.ExecuteScalar("select top 1 MobileOn from QH_SiteInfo"))) MobileTr.Style["display"] = "none";
            Passed.Checked = allstr[21] == "True" ? true : false;
            // The old pass state is kept as raw "True" or "False" text; BtnSave_Click compares it
            // with the new checkbox to choose between regenerating and deleting the static detail
            // page.
            ViewState["Passed"] = allstr[21];
            no_order.Value = allstr[22];
        }
        /// <summary>
        /// Builds one table row per stored image. For example, "A-a.jpg,B-b.jpg" yields rows Up1
        /// and Up2 with inputs dspName1/ImgUrl1 and dspName2/ImgUrl2, and HdnUpNum becomes 2.
        /// </summary>
        private void SetImgList(string strImgListData)
        {
            StringBuilder sb = new StringBuilder();
            string[] imglist = strImgListData.Split(',');
            int i;
            // The counter is 1-based because it goes into element ids and labels; i - 1 indexes
            // the array.
            for (i = 1; i <= imglist.Length; i++)
            {
                // The limit of 2 splits only at the first hyphen, so a URL keeps its own hyphens.
                // GetUpImgString swaps hyphens in names for a full-width hyphen, so the first
                // hyphen is the separator.
                string[] imgdata = imglist[i - 1].Split(new char[] { '-' }, 2);

                sb.Append("<tr id='Up" + i + "' >\n");
                sb.Append("<td align=right>展示图片" + i + "：<br /><a href =javascript:CancelImg(" + i + ") >删除</a></td>\n");
                sb.Append("<td align=left>\n");
                // The name is attribute-encoded because it is placed inside a single-quoted value.
                sb.Append("<input name='dspName" + i + "' id='dspName" + i + "' type='text' value='" + HttpUtility.HtmlAttributeEncode(imgdata[0]) + "' />\n");
                sb.Append("<span class='tips'>请输入名称，留空将采用默认名称</span> <br>\n");


                sb.Append("<input  id=\"ImgUrl" + i + "\" name=\"ImgUrl" + i + "\" type=\"text\" style=\"width: 200px;\" value='" + imgdata[1] + "' />\n");
                sb.Append("<span id=\"upImg\"> \n");
                sb.Append("<input  type=\"file\" id=\"File" + i + "\" name=\"File" + i + "\" onchange=CheckUp('File" + i + "'," + i + ") class=\"NB\" size=1 />\n");
                sb.Append("<a href=\"#\">上传图片</a> </span><img src=\"images/ld.gif\" class=\"Wt\" style=\"display:none;\" id=UpWt" + i + " /><span id=UOk" + i + " class=\"Wt\" ></span>\n");

                sb.Append("</td>\n");
                sb.Append("</tr>\n");
            }
            strImgList = sb.ToString();
            // After the loop, i equals Length + 1, so i - 1 is the number of rows built.
            HdnUpNum.Value = (i - 1).ToString();
        }
        private void TagsDataToBind()
        {
            // Fills DDLTags with the tag names of module 5.
            Bll1.ReaderBind(@"SELECT [TagsName] FROM [QH_Tags] where [Module]='5'", DDLTags, "TagsName");
        }
        /// <summary>
        /// Renders the module 5 custom parameters that apply to every column (columnID '0') or to
        /// this column, prefilled with this record's stored values. It also builds two
        /// pipe-separated lists: HdnPlist names each field by a type letter and id for
        /// SaveSelfField, and HdID lists the required fields with element id and label.
        /// </summary>
        private void SelfDataToBind()
        {
            StringBuilder sb = new StringBuilder();
            // Row template: {0} is the label and {1} is the input markup.
            string tse = @"<tr>
<td align=right>{0}：</td>
<td align=left>{1}</td>
</tr>
";
            // CLNG converts no_order so the sort is numeric; ties fall back to id.
            DataTable dt = Bll1.GetDataTable("select id,name,type,wr_ok,columnID from QH_Parameter where [Module]='5'and (columnID='0'or columnID=@columnID) order by CLNG(no_order) asc,id asc", new OleDbParameter[] { new OleDbParameter("@columnID", strID) });
            if (dt == null) return;
            StringBuilder cb = new StringBuilder();
            foreach (DataRow row in dt.Rows)
            {
                // Collects the quoted parameter ids, for example ",'3','7'"; Substring(1) below
                // drops the leading comma.
                cb.Append(",'" + row["id"] + "'");
            }
            DataTable dtitem = null;
            // With no parameters, cb stays empty, dtitem stays null and the method returns,
            // leaving strSelf and both hidden fields unset.
            if (cb.Length > 0)
                dtitem = Bll1.GetDataTable("select * from QH_List where BigId in(" + cb.ToString().Substring(1) + ") order by CLNG(no_order) asc,id asc");
            if (dtitem == null) return;
            DataTable dtsel = null;
            // Stored values are loaded only when a record id is known; otherwise the method
            // returns before rendering anything.
            if (strPtID != "")
                dtsel = Bll1.GetDataTable("select paraid,info from QH_pList where listid=@listid and [Module]='5'", new OleDbParameter[] { new OleDbParameter("@listid", strPtID ?? "") });
            if (dtsel == null) return;
            StringBuilder cbid = new StringBuilder();
            StringBuilder cbplist = new StringBuilder();
            DataRow[] dsel = null;
            StringBuilder cb_wr;
            string info = "";
            foreach (DataRow row in dt.Rows)
            {
                // Takes this record's stored value for the parameter from the first match, or
                // empty when there is none.
                dsel = dtsel.Select("paraid='" + row["id"] + "'");
                info = dsel.Length == 0 ? "" : dsel[0]["info"].ToString();
                string str_wr = "";
                // wr_ok marks a required field: it adds a red asterisk to the label and an entry
                // to cbid.
                if ((bool)row["wr_ok"])
                {
                    str_wr = "<font color=red>*</font>";
                }
                switch (row["type"].ToString())
                {
                    case "0"://填空
                        {
                            // The text input is posted as N{id} with element id S_N{id};
                            // SaveSelfField reads Request.Form["N" + id] for S entries.
                            sb.Append(string.Format(tse, str_wr + row["name"].ToString(), "<input name='N" + row["id"].ToString() + "' id='S_N" + row["id"].ToString() + "' type='text' maxlength=200  value='" + HttpUtility.HtmlAttributeEncode(info) + "' >"));
                            cbplist.Append("|S" + row["id"].ToString());
                            if ((bool)row["wr_ok"])
                                cbid.Append("|S_N" + row["id"].ToString() + "," + row["name"].ToString());
                            break;
                        }
                    case "1"://下拉菜单
                        {
                            // Option "0" stands for blank; the stored value is preselected by
                            // exact text match.
                            StringBuilder selects = new StringBuilder("<select name=\"N" + row["id"].ToString() + "\" id=\"X_N" + row["id"].ToString() + "\">");
                            selects.Append("<option value='0' >留白</option>");
                            foreach (DataRow firstRow in dtitem.Select("BigId='" + row["id"].ToString() + "'", "no_order asc"))
                            {
                                selects.Append("<option value='" + HttpUtility.HtmlAttributeEncode(firstRow["info"].ToString()) + "' " + (firstRow["info"].ToString() == info ? "selected" : "") + " >" + firstRow["info"].ToString() + "</option>");
                            }
                            selects.Append("</select>");

                            sb.Append(string.Format(tse, str_wr + row["name"].ToString(), selects.ToString()));
                            // X entries are read back the same way as S entries, but without
                            // unescaping.
                            cbplist.Append("|X" + row["id"].ToString());
                            if ((bool)row["wr_ok"])
                                cbid.Append("|X_N" + row["id"].ToString() + "," + row["name"].ToString());
                            break;
                        }
                    case "2"://多行文本
                        {
                            // The multiline field is listed as S, so SaveSelfField handles it like
                            // a text input.
                            sb.Append(string.Format(tse, str_wr + row["name"].ToString(), "<textarea name=\"N" + row["id"].ToString() + "\" id=\"S_N" + row["id"].ToString() + "\" cols=\"50\" rows=\"4\" runat=server onkeydown=\"checklength(this,200);\" onblur=\"maxtext(this,200)\"  >" + HttpUtility.HtmlEncode(info) + "</textarea>"));
                            cbplist.Append("|S" + row["id"].ToString());
                            if ((bool)row["wr_ok"])
                                cbid.Append("|S_N" + row["id"].ToString() + "," + row["name"].ToString());
                            break;
                        }
                    case "3"://复选框
                        {
                            // Checkbox values are stored as option texts joined by hyphens, and
                            // each option is checked if its text appears in that list. For
                            // example, info "Red-Blue" with options Red, Green, Blue checks the
                            // first and third.
                            DataRow[] drs = dtitem.Select("BigId='" + row["id"].ToString() + "'", "no_order asc");
                            int listcount = 0;
                            cb_wr = new StringBuilder();
                            foreach (DataRow firstRow in drs)
                            {
                                string[] sub = info.Split('-');
                                string check = "";
                                foreach (string str in sub)
                                {
                                    if (str == firstRow["info"].ToString())
                                        check = "checked";
                                }
                                // Each checkbox gets its own name N{id}C{n}. The post-increment in
                                // the id expression runs after the name is built, so both share
                                // the same n.
                                cb_wr.Append("<input name=\"N" + row["id"].ToString() + "C" + listcount + "\" id=\"C_N" + row["id"].ToString() + "C" + (listcount++) + "\" type=\"checkbox\" value='" + HttpUtility.HtmlAttributeEncode(firstRow["info"].ToString()) + "'" + check + " >" + firstRow["info"].ToString() + "&nbsp;&nbsp;&nbsp;");
                            }
                            sb.Append(string.Format(tse, str_wr + row["name"].ToString(), cb_wr.ToString()));
                            // The entry carries the option count so SaveSelfField knows how many
                            // N{id}C{n} fields to read, for example "C7,3".
                            cbplist.Append("|C" + row["id"].ToString() + "," + listcount);
                            if ((bool)row["wr_ok"])
                                cbid.Append("|C_N" + row["id"].ToString() + "C," + listcount + "," + row["name"].ToString());
                            break;
                        }
                    case "4"://单选按钮
                        {
                            DataRow[] drs = dtitem.Select("BigId='" + row["id"].ToString() + "'", "no_order asc");
                            int listcount = 0;
                            cb_wr = new StringBuilder();
                            foreach (DataRow firstRow in drs)
                            {
                                // All radios share the name N{id}, so at most one value is posted;
                                // the stored value is checked by exact match.
                                cb_wr.Append("<input name=\"N" + row["id"].ToString() + "\" id=\"R_N" + row["id"].ToString() + "R" + (listcount++) + "\" type=\"radio\" value='" + HttpUtility.HtmlAttributeEncode(firstRow["info"].ToString()) + "'" + (firstRow["info"].ToString() == info ? "checked" : "") + " >" + firstRow["info"].ToString() + "&nbsp;&nbsp;&nbsp;");
                            }
                            sb.Append(string.Format(tse, str_wr + row["name"].ToString(), cb_wr.ToString()));
                            cbplist.Append("|R" + row["id"].ToString());
                            if ((bool)row["wr_ok"])
                                cbid.Append("|R_N" + row["id"].ToString() + "R," + listcount + "," + row["name"].ToString());
                            break;
                        }
                }
            }
            strSelf = sb.ToString();
            // The leading pipe is removed when the list is not empty; for example, "|S3|C7,3"
            // becomes "S3|C7,3".
            HdID.Value = cbid.Length == 0 ? cbid.ToString() : cbid.ToString().Substring(1); HdnPlist.Value = cbplist.Length == 0 ? cbplist.ToString() : cbplist.ToString().Substring(1);
        }
        #endregion
        #region 点击保存
        /// <summary>
        /// Saves the edited record, its custom fields and its static pages, or shows a failure
        /// alert.
        /// </summary>
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // strID is read again because fields do not survive the postback; an empty column id
            // aborts before anything is written.
            strID = Request.QueryString["ColumnID"] == null ? "" : Request.QueryString["ColumnID"];
            if (strID == "")
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
                return;
            }
            // Builds the new displayImg value from HdnImg before the update.
            string Imgurlstring = GetUpImgString();
            // HdnValue must hold at least 14 backtick-separated parts. Index 0 is the title, 1 the
            // first-page flag, 2 top, 3 author, 4 hits, 5 and 6 the dates, 7 access, 8 and 9 the
            // image and thumbnail, and 10 to 13 the remaining flags, DLAccess and order.
            string[] hdnvalue = (HdnValue.Value).Split('`');
            {
                //修改图片
                string tb_Name = "Title,BriefIntro,ImageUrl,ThumbUrl,Content,AddDate,ModyDate,Author,firstPageShow,TopShow,ctitle,KeyW,Description,Access,hits,Tags,displayImg,WeixinShow,Recommend,ContentMobile,DLAccess,Passed,Order1,id";

                // HTML-escaped < and > in the brief intro and content are turned back before
                // storing; the content also restores &#39; to a quote.
                string[] strParam = new string[]{
           hdnvalue[0].Trim(),                                          //标题
           Request.Form["BriefIntro"].Trim().Replace("&lt;","<").Replace("&gt;",">"),   //摘要

           hdnvalue[8].Trim(),                                         //缩略图路径

           hdnvalue[9].Trim(),                                         //缩略图标记

           TxtContent.Value.Replace("&lt;","<").Replace("&gt;",">").Replace("&#39;","'"), //内容

           hdnvalue[5].Trim(),                                         //添加时间

           hdnvalue[6].Trim(),                                         //修改时间

           hdnvalue[3].Trim(),                                         //作者

           hdnvalue[1].Trim(),                                //是否在首页显示

           hdnvalue[2].Trim(),                                         //置顶

           ctitle.Value,                                               //浏览器标题

           keywords.Value,                                             //关键字

           description.Value,                                          //描述

           hdnvalue[7].Trim(),                                       //权限id

           hdnvalue[4].Trim(),                                        //点击数

           Request.Form["Tags"].Trim(),                                    //tags
           Imgurlstring,                                                   //图片字符串
           hdnvalue[10],
           hdnvalue[11],
           TxtContentMbl.Value.Replace("&lt;","<").Replace("&gt;",">").Replace("&#39;","'"),
           hdnvalue[12].Trim(),
           Passed.Checked ? "1" : "0",
           hdnvalue[13],
           (string)ViewState["id"]
       };

                string sql1 = "update QH_Img set Title=@Title,BriefIntro=@BriefIntro,ImageUrl=@ImageUrl,ThumbUrl=@ThumbUrl,Content=@Content,AddDate=@AddDate,ModyDate=@ModyDate,Author=@Author,firstPageShow=@firstPageShow,TopShow=@TopShow,ctitle=@ctitle,KeyW=@KeyW,Description=@Description,Access=@Access,hits=@hits,Tags=@Tags,displayImg=@displayImg,WeixinShow=@WeixinShow,Recommend=@Recommend,ContentMobile=@ContentMobile,DLAccess=@DLAccess,Passed=@Passed,Order1=@Order1 WHERE ID=@id";
                // Only exactly one affected row counts as success. If the custom fields then fail
                // to save, the alert is shown and no pages are regenerated, although the main row
                // is already updated.
                if (Bll1.UpdateTable(sql1, tb_Name, strParam) == 1)
                {
                    if (!SaveSelfField())
                    {
                        Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
                        return;
                    }
                    // List state from the query is kept so the navigation frame can return to the
                    // same list page.
                    string id1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
                    string id2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
                    string id3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
                    string Mdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
                    string pageindex = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
                    string urlpara = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];

                    //修改成功之后生成静态页面开始
                    string strMessage = "生成成功！";
                    // cs builds desktop pages from the current URL. csMbl stays null unless
                    // MobileOn is set, and each mobile step checks it for null.
                    TProcess.CreateStatic cs = new TProcess.CreateStatic(Request.Url.AbsoluteUri);
                    //手机端
                    TProcess.CreateStatic csMbl = null;
                    if (Convert.ToBoolean(Bll1.DAL1.ExecuteScalar("select top 1 MobileOn from QH_SiteInfo")))
                        csMbl = new TProcess.CreateStatic(Request.Url.AbsoluteUri, "Mobile");

                    //查找主题文件
                    string folder = "";
                    string folderMbl = "";
                    // Each active template overwrites folder or folderMbl, so the last desktop and
                    // last mobile template in id order are used.
                    List<string[]> templates = Bll1.DAL1.ReadDataReaderListStr("select TemplatePath ,IsMobile from TemplateInfo where IsUsed=true order by id asc", 2);
                    foreach (string[] template in templates)
                    {
                        if (template[1] == "True")
                        {
                            folderMbl = template[0];
                        }
                        else if (template[1] == "False")
                        {
                            folder = template[0];
                        }
                    }
                    string path = Server.MapPath("..\\template\\");
                    // The home pages are regenerated only when the title changed, or when the
                    // thumbnail changed while the first-page flag (hdnvalue[1]) is "1".
                    if ((string)ViewState["title"] != hdnvalue[0].Trim() || ((string)ViewState["ThumbUrl"] != hdnvalue[9].Trim() && hdnvalue[1] == "1"))
                    {
                        //电脑端
                        string homepath = path + folder + "/Module_home.aspx";
                        if (File.Exists(homepath))
                        {
                            //生成所属栏目首页
                            cs.CreateHome(homepath, "");
                        }
                        //移动端
                        string mhomepath = path + folderMbl + "/Mobile_home.aspx";
                        if (File.Exists(mhomepath) && csMbl != null)
                        {
                            //生成所属栏目首页
                            csMbl.CreateHome(mhomepath, "m");
                        }
                    }
                    //生成栏目列表页面
                    //电脑端
                    string filepath = path + folder + "/Module_PictureDetails.aspx";
                    // Detail page handling depends on new and old Passed. Both passed: regenerate
                    // with the last flag true. Newly passed: regenerate with both flags false.
                    // Passed before but not now: call with the first flag true, then delete the
                    // html file. Never passed: nothing happens.
                    string oldPassed = (string)ViewState["Passed"];
                    if (File.Exists(filepath))
                    {
                        if (Passed.Checked)
                        {
                            if (oldPassed == "True")
                            {
                                cs.CreateImageDetailsOne(filepath, (string)ViewState["id"], strID, ref strMessage, false, true, "");
                            }
                            else
                            {
                                cs.CreateImageDetailsOne(filepath, (string)ViewState["id"], strID, ref strMessage, false, false, "");
                            }
                        }

                        else
                        {
                            if (oldPassed == "True")
                            {
                                cs.CreateImageDetailsOne(filepath, (string)ViewState["id"], strID, ref strMessage, true, false, "");
                                //删除旧文件
                                string Reallyfilepath = Server.MapPath("../PictureDetails/PictureDetails_" + (string)ViewState["id"] + ".html");
                                if (File.Exists(Reallyfilepath))
                                {
                                    File.Delete(Reallyfilepath);
                                }
                            }
                        }
                    }
                    //移动端
                    string mfilepath = path + folderMbl + "/Mobile_PictureDetails.aspx";
                    // The mobile branch mirrors the desktop one, using the "m" prefix and the
                    // ../m/PictureDetails path.
                    if (File.Exists(mfilepath) && csMbl != null)
                    {
                        if (Passed.Checked)
                        {
                            if (oldPassed == "True")
                            {
                                csMbl.CreateImageDetailsOne(mfilepath, (string)ViewState["id"], strID, ref strMessage, false, true, "m");
                            }
                            else
                            {
                                csMbl.CreateImageDetailsOne(mfilepath, (string)ViewState["id"], strID, ref strMessage, false, false, "m");
                            }
                        }

                        else
                        {
                            if (oldPassed == "True")
                            {
                                csMbl.CreateImageDetailsOne(mfilepath, (string)ViewState["id"], strID, ref strMessage, true, false, "m");
                                //删除旧文件
                                string Reallyfilepath = Server.MapPath("../m/PictureDetails/PictureDetails_" + (string)ViewState["id"] + ".html");
                                if (File.Exists(Reallyfilepath))
                                {
                                    File.Delete(Reallyfilepath);
                                }
                            }
                        }
                    }
                    // Reports success, then points the navigation frame back to the list with the
                    // URL-encoded list state.
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateOk", "<script>alert('修改成功！');window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + Server.UrlEncode(id1) + "&id2=" + Server.UrlEncode(id2) + "&id3=" + Server.UrlEncode(id3) + "&Mdl=" + Server.UrlEncode(Mdl) + "&Page=" + Server.UrlEncode(pageindex) + "&Sel=" + Server.UrlEncode(urlpara) + "';</script>");
                }
                else
                {
                    #region 更新失败
                    // On failure the form is rebound from the database, because Page_Load binds
                    // only on the first request. This re-reads the query values and discards the
                    // unsaved edits shown in the form.
                    BindPtData();
                    TagsDataToBind();
                    SelfDataToBind();
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
                    #endregion
                }
            }
        }
        #endregion
        #region 保存自定义字段
        /// <summary>
        /// 保存自定义字段
        /// </summary>
        /// <returns>自定义字段是否保存成功</returns>
        private bool SaveSelfField()
        {
            // Writes posted custom field values for this record: new values are inserted, changed
            // ones updated, and rows are never deleted.
            string doccId = (string)ViewState["id"];
            #region 新添加数据
            // "1<>1" returns no rows, only the QH_pList schema for the batch insert.
            string insertColumns = "select top 1 * from QH_pList where 1<>1";
            string insertexeclcmd = "insert into QH_pList(listid,paraid,info,[module]) values(@listid,@paraid,@info,@module)";
            string[] insertultracondition = new string[] { "listid", "paraid", "info", "module" };
            string[] insertsinglecondition = new string[] { "listid", "module" };
            // Every inserted row gets listid = the record id and module "5"; the per-row values
            // are paraid and info.
            string[] insertsinglevalue = new string[] { doccId, "5" };
            string[] insertourcolumns = new string[] { "paraid", "info" };
            List<List<string>> insertlist = new List<List<string>>();
            #endregion
            #region 修改数据

            // Existing values for this record, matched below by paraid.
            DataTable dtoldvalue = Bll1.GetDataTable("select id,paraid,info from QH_pList where listid=@listid and [Module]='5'", new OleDbParameter[] { new OleDbParameter("@listid", doccId ?? "") });
            StringBuilder strparaid = new StringBuilder();
            string updateexeclupdatevalue = "UPDATE QH_pList SET info=@info WHERE ID=@ID";
            string[] updateourcolumns = new string[] { "info" };
            List<List<string>> updatlist = new List<List<string>>();
            #endregion
            // No listed custom fields means there is nothing to save, which counts as success.
            if (HdnPlist.Value == "")
            {
                return true;
            }
            string[] plist = HdnPlist.Value.Split('|');
            for (int i = 0; i < plist.Length; i++)
            {
                List<string> lis = new List<string>();
                string id = "", drows = "";
                // The first character of each HdnPlist entry picks how the posted value is read.
                switch (plist[i].Substring(0, 1))
                {
                    case "S"://填空ID 
                        // Removing the type letter leaves the numeric id, for example "S12" gives
                        // "12".
                        id = plist[i].Replace("S", "");
                        // Escaped < and > from text inputs are turned back.
                        drows = Request.Form["N" + id].Replace("&lt;", "<").Replace("&gt;", ">");
                        break;
                    case "X"://下拉菜单ID 
                        id = plist[i].Replace("X", "");
                        drows = Request.Form["N" + id];
                        break;
                    case "C":
                        string[] Cs = plist[i].Split(',');
                        id = Cs[0].Replace("C", "");
                        // Reads Cs[1] checkbox fields and joins the non-empty ones with hyphens.
                        // For example, N7C0="Red", N7C1 absent and N7C2="Blue" give "Red-Blue",
                        // the format SelfDataToBind splits.
                        for (int c = 0; c < int.Parse(Cs[1]); c++)
                        {
                            string Cstr = "N" + id + "C" + c;
                            string crows = Request.Form[Cstr] == null ? "" : Request.Form[Cstr];
                            drows += crows == "" ? "" : ("-" + crows);
                        }
                        if (drows != "")
                            drows = drows.Substring(1);
                        break;
                    case "R"://单选按钮
                        id = plist[i].Replace("R", "");
                        // An unselected radio posts nothing and is treated as empty.
                        drows = Request.Form["N" + id] ?? "";
                        break;
                    default:
                        break;
                }
                long paraNum;
                // Entries whose id does not parse as long are skipped, including unknown type
                // letters, which leave id empty. Reformatting normalizes the id, for example "007"
                // becomes "7".
                if (!long.TryParse(id, out paraNum)) continue;
                id = paraNum.ToString();
                DataRow[] olrows = dtoldvalue.Select("paraid='" + id + "'");
                // With no stored row, a value is inserted only if non-empty. With a stored row, it
                // is updated only when the trimmed text differs, so clearing a field stores an
                // empty value.
                if (olrows.Length == 0)
                {
                    if (string.IsNullOrEmpty(drows)) continue;
                    lis = new List<string>(new string[] { id, drows });
                    insertlist.Add(lis);
                }
                else
                {
                    if (drows.Trim() != olrows[0]["info"].ToString().Trim())
                    {
                        // Collects the quoted paraids for the batch update select, doubling any
                        // single quotes.
                        strparaid.Append(",'" + id.Trim().Replace("'", "''") + "'");
                        lis = new List<string>(new string[] { olrows[0]["id"].ToString().Trim(), drows });
                        updatlist.Add(lis);
                    }
                }
            }
            // isadd stays true when there is nothing to insert.
            bool isadd = true, isupdate = true;
            if (insertlist.Count > 0)
            {
                isadd = Bll1.BatchInsert(insertColumns, insertexeclcmd, insertsinglecondition, insertsinglevalue, insertourcolumns, insertlist, insertultracondition);
            }
            int amount = 0;
            if (updatlist.Count > 0)
            {
                // The select filters by paraid and module 5.
                string updateexeclsqlvalue = "select id,info from QH_pList where paraid in(" + strparaid.ToString().Substring(1) + ") and [Module]='5'";
                amount = Bll1.BatchUpdate(updateexeclsqlvalue, updateexeclupdatevalue, updateourcolumns, updatlist);
            }
            // Success requires the update count to equal the number of changed values and the
            // insert to succeed.
            if (amount == updatlist.Count)
            {
                if (isadd)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region 点击取消
        /// <summary>
        /// Returns to the list without saving anything.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            string id1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
            string id2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
            string id3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
            string Mdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            string pageindex = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            string urlpara = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];
            // Writes a script that sends the navigation frame back to the list with the same
            // URL-encoded state.
            Response.Write("<script> window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + Server.UrlEncode(id1) + "&id2=" + Server.UrlEncode(id2) + "&id3=" + Server.UrlEncode(id3) + "&Mdl=" + Server.UrlEncode(Mdl) + "&Page=" + Server.UrlEncode(pageindex) + "&Sel=" + Server.UrlEncode(urlpara) + "';</script>");
        }
        #endregion
        #region 获取上传的图片
        /// <summary>
        /// HdnImg alternates name and URL separated by backticks. Pairs with an empty URL are
        /// skipped, and an empty name becomes "图片" plus the count of kept images. For example,
        /// "A`a.jpg``b.jpg`C`" gives "A-a.jpg,图片2-b.jpg".
        /// </summary>
        private string GetUpImgString()
        {
            StringBuilder sb = new StringBuilder();
            string hdnvalue = HdnImg.Value;
            string[] img = hdnvalue.Split('`');
            int j = 0;
            // Length / 2 counts whole pairs, so an unpaired trailing element is ignored.
            for (int i = 0; i < img.Length / 2; i++)
            {
                if (img[2 * i + 1] != "")
                {
                    ++j; string nn = img[2 * i] == "" ? ("图片" + j) : img[2 * i];
                    // Hyphens and commas in names become full-width characters so they do not
                    // clash with the separators SetImgList splits on.
                    nn = nn.Replace("-", "－").Replace(",", "，");
                    sb.Append("," + nn + "-" + img[2 * i + 1]);
                }
            }
            // The leading comma is dropped; no kept images gives an empty string.
            if (sb.Length > 0)
                return sb.ToString().Substring(1);
            return "";
        }
        #endregion
    }
}
