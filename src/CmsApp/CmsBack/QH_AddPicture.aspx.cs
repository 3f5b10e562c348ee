/*
 * Admin page that adds one picture-gallery item to a column. On first load it checks login, fills
 * in defaults (thumbnail size, tag list, next order number, author, WeChat and mobile visibility)
 * and renders the custom-field inputs, recording their ids and kinds in hidden fields. On save it
 * splits the backtick-delimited HdnValue into insert parameters and inserts a QH_Img row. It then
 * reads back the newest id to store custom-field answers in QH_pList and to regenerate static home
 * and detail pages for the PC template and, when enabled, the mobile template. The token format
 * SelfDataToBind writes into HdnPlist must stay in step with how SaveSelfField parses it on
 * postback.
 */
namespace CmsApp.CmsBack
{
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Text;
    using System.IO;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using TProcess;


    /// <summary>
    /// Code-behind for the add-picture form; every database call goes through Bll1 or its DAL1.
    /// </summary>
    public class QH_AddPicture : System.Web.UI.Page
    {
        /// <summary>
        /// Table rows for the custom-field inputs, built by SelfDataToBind; it stays null when that
        /// method returns early.
        /// </summary>
        protected string strSelf;
        /// <summary>
        /// Set only on the first request, and the page object is rebuilt on each request, so
        /// BtnSave_Click reads ColumnID from the query again instead of using this.
        /// </summary>
        private string strID;
        BLL1.BLL Bll1 = new BLL1.BLL();
        protected HtmlHead Head1;
        protected HtmlInputText no_order;
        protected HtmlGenericControl Weixin;
        protected HtmlInputText Author;
        protected HtmlForm form1;
        protected HtmlInputText Tags;
        protected DropDownList DDLTags;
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
        protected Button Button1;
        /// <summary>
        /// Receives the required-field entries (WrOk) joined by '|', for example
        /// "S_N3,Color|C_N9C,3,Size".
        /// </summary>
        protected HiddenField HdID;
        /// <summary>
        /// Receives the custom-field tokens joined by '|', which SaveSelfField splits on postback
        /// to know which form names to read.
        /// </summary>
        protected HiddenField HdnPlist;
        /// <summary>
        /// Posted as backtick-separated values; BtnSave_Click reads parts 0 to 13 by position.
        /// </summary>
        protected HiddenField HdnValue;
        protected HiddenField HdnUpNum;
        /// <summary>
        /// Posted as alternating title`url pairs that GetUpImgString folds into the displayImg
        /// text.
        /// </summary>
        protected HiddenField HdnImg;


        protected void Page_Load(object sender, System.EventArgs e)
        {
            // When the login check fails, the rest of loading is skipped.
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
            {
                return;
            }
            if (!IsPostBack)
            {
                // A missing ColumnID becomes "", which TryParse turns into 0, so the
                // thumbnail-size lookup then runs for id 0.
                strID = Request.QueryString["ColumnID"]==null ? "" : Request.QueryString["ColumnID"];
                int intColumnID;
                int.TryParse(strID, out intColumnID);
                // Copies the column's ThumbSize into the HdnTSize element through a startup
                // script; a null result becomes "" through Convert.ToString.
                ClientScript.RegisterStartupScript(GetType(), "Init", "<script>$(\"HdnTSize\").value='" + Convert.ToString(Bll1.DAL1.ExecuteScalar("select ThumbSize from QH_Column where id=" + intColumnID)) + "'</script>");

                TagsDataToBind();

                // Must come after strID is set at the top of this block, because the parameter
                // query filters on it.
                SelfDataToBind();

                //-- 展示微信扫一扫
                if (Convert.ToBoolean(Bll1.ExecuteScalar("select top 1 WeixinOn from QH_WeixinSet")))
                {
                    // Clearing the display style shows the WeChat block; otherwise it keeps
                    // whatever style the markup gave it.
                    this.Weixin.Style["display"] = ""; 
                }

                //-- 手机站
                string[] strtmp = Bll1.DAL1.ReadDataReaderStringArray("select top 1 MobileOn, Author from QH_SiteInfo", 2);

                // Index 1 is Author and index 0 is MobileOn; the mobile row is hidden only when
                // MobileOn reads exactly "False", so a null value leaves it shown.
                if (strtmp[1] != null) this.Author.Value = strtmp[1];
                if (strtmp[0] == "False")
                {
                    this.MobileTr.Style["display"] = "none";
                }
                // Proposes the next order number: the largest Order1 plus one, or 1 when QH_Img is
                // empty (for example a max of 7 gives 8).
                this.no_order.Value = Convert.ToString(Bll1.DAL1.ExecuteScalar("select iif(IsNull(max(Order1)),1,max(Order1)+1) from QH_Img"));
            }
        }
        /// <summary>
        /// 此函数用于绑定Tags列表
        /// </summary>
        private void TagsDataToBind()
        {
            // 图片新闻的模块标识是'5' 。。。
            Bll1.ReaderBind("SELECT [TagsName] FROM [QH_Tags] where [Module]='5'", DDLTags, "TagsName");
        }
        // ========================新建文档自定义字段数据绑定处理=============================

        /// <summary>
        /// 新建文档自定义字段数据绑定处理
        /// </summary>
        private void SelfDataToBind()
        {
            StringBuilder strSB = new StringBuilder();
            string strTemp1 = "<tr>\n<td align=right>{0}：</td>\n<td align=left>{1}</td>\n</tr>\n";
            // Picks the module-5 parameters that are global (columnID '0') or belong to this
            // column, in display order.
            DataTable tlb = Bll1.GetDataTable("select id,name,type,wr_ok,columnID from QH_Parameter where [Module]='5'and (columnID='0'or columnID=@columnID) order by no_order asc,id asc", new OleDbParameter("@columnID", strID));
            if (tlb == null) { return; }
            StringBuilder strIDs = new StringBuilder();
            foreach (DataRow dr in tlb.Rows)
            {
                // Builds a list such as ",'12','15'"; the Substring(1) below drops the leading
                // comma to give "'12','15'".
                strIDs.Append(",'" + dr["id"] + "'");
            }
            DataTable tlbPList = null;
            // With no parameters the list stays empty, tlbPList stays null, and the next check
            // returns before strSelf and the hidden fields are set.
            if (strIDs.Length > 0)
            {
                tlbPList = Bll1.GetDataTable("select * from QH_List where BigId in(" + strIDs.ToString().Substring(1) + ") order by no_order asc,id asc");
            }
            if (tlbPList == null) { return; }
            string WrOk = "";
            string PList = "";
            foreach (DataRow dr in tlb.Rows)
            {
                string tmprWrOk = "";
                // A true wr_ok marks the field as required, which prefixes its label with a red
                // star.
                if ((bool)dr["wr_ok"])
                {
                    tmprWrOk = "<font color=red>*</font>";
                }
                StringBuilder strTmpSB = null;
                // The type code picks the input kind. Every input is named "N"+id so SaveSelfField
                // can find it in Request.Form. The element ids carry S_, X_, C_ or R_ prefixes,
                // which the WrOk entries point at.
                switch (dr["type"].ToString())
                {
                    case "0":
                        // Type 0 is a single-line text box that posts one value.
                        strSB.Append(string.Format(strTemp1, tmprWrOk + dr["name"].ToString(), @"<input name='N" + dr["id"].ToString() + @"' id='S_N" + dr["id"].ToString() + @"' type='text' maxlength=200 >"));
                        PList += "|S" + dr["id"].ToString();
                        if ((bool)dr["wr_ok"])
                        {
                            WrOk += "|S_N" + dr["id"].ToString() + "," + dr["name"].ToString();
                        }
                        break;
                    case "1":
                        // Type 1 is a drop-down list. Its first option has the value '0', which is
                        // not empty, so SaveSelfField stores "0" when the user leaves it on that
                        // option.
                        strTmpSB = new StringBuilder(@"<select name=""N" + dr["id"].ToString() + @""" id=""X_N" + dr["id"].ToString() + @""">");
                        strTmpSB.Append("<option value='0' >留白</option>");
                        // Option rows for this parameter are taken from the already-loaded
                        // tlbPList, so no further query runs per field.
                        DataRow[] XPLists = tlbPList.Select("BigId='" + dr["id"].ToString() + "'", "no_order asc");
                        foreach (DataRow drX in XPLists)
                        {
                            strTmpSB.Append("<option value='" + HttpUtility.HtmlAttributeEncode(drX["info"].ToString()) + "' >" + HttpUtility.HtmlEncode(drX["info"].ToString()) + "</option>");
                        }
                        strTmpSB.Append("</select>");
                        strSB.Append(string.Format(strTemp1, tmprWrOk + dr["name"].ToString(), strTmpSB.ToString()));
                        PList += "|X" + dr["id"].ToString();
                        if ((bool)dr["wr_ok"])
                        {
                            WrOk += "|X_N" + dr["id"].ToString() + "," + dr["name"].ToString();
                        }
                        break;
                    case "2":
                        // Type 2 is a textarea. It shares the "S" token with type 0 because both
                        // post a single string under N+id.
                        strSB.Append(string.Format(strTemp1, tmprWrOk + dr["name"].ToString(), @"<textarea name=""N" + dr["id"].ToString() + @""" id=""S_N" + dr["id"].ToString() + @""" cols=""50"" rows=""4"" runat=server onkeydown=""checklength(this,200);"" onblur=""maxtext(this,200)""  ></textarea>"));
                        PList += "|S" + dr["id"].ToString();
                        if ((bool)dr["wr_ok"])
                        {
                            WrOk += "|S_N" + dr["id"].ToString() + "," + dr["name"].ToString();
                        }
                        break;
                    case "3":
                        DataRow[] CPLists = tlbPList.Select("BigId='" + dr["id"].ToString() + "'", "no_order asc");
                        int intIndex = 0;
                        strTmpSB = new StringBuilder();
                        foreach (DataRow drC in CPLists)
                        {
                            // Checkbox names run N{id}C0 to N{id}C{n-1}; for id 9 with three
                            // options they are N9C0, N9C1 and N9C2.
                            strTmpSB.Append("<input name=\"N" + dr["id"].ToString() + "C" + intIndex + "\" id=\"C_N" + dr["id"].ToString() + "C" + (intIndex++) + "\" type=\"checkbox\" value='" + HttpUtility.HtmlAttributeEncode(drC["info"].ToString()) + "' >" + HttpUtility.HtmlEncode(drC["info"].ToString()) + "&nbsp;&nbsp;&nbsp;");
                        }
                        strSB.Append(string.Format(strTemp1, tmprWrOk + dr["name"].ToString(), strTmpSB.ToString()));
                        // The token carries the option count, for example "C9,3", so SaveSelfField
                        // knows how many names to probe.
                        PList += "|C" + dr["id"].ToString() + "," + intIndex;
                        if ((bool)dr["wr_ok"])
                        {
                            WrOk += "|C_N" + dr["id"].ToString() + "C," + intIndex + "," + dr["name"].ToString();
                        }
                        break;
                    case "4":
                        DataRow[] RPLists = tlbPList.Select("BigId='" + dr["id"].ToString() + "'", "no_order asc");
                        intIndex = 0;
                        strTmpSB = new StringBuilder();
                        foreach (DataRow drR in RPLists)
                        {
                            // All radios share the name N{id}, so only the chosen value is posted.
                            strTmpSB.Append("<input name=\"N" + dr["id"].ToString() + "\" id=\"R_N" + dr["id"].ToString() + "R" + (intIndex++) + "\" type=\"radio\" value='" + drR["info"].ToString() + "' >" + drR["info"].ToString() + "&nbsp;&nbsp;&nbsp;");
                        }
                        strSB.Append(string.Format(strTemp1, tmprWrOk + dr["name"].ToString(), strTmpSB.ToString()));
                        PList += "|R" + dr["id"].ToString();
                        if ((bool)dr["wr_ok"])
                        {
                            WrOk += "|R_N" + dr["id"].ToString() + "R," + intIndex + "," + dr["name"].ToString();
                        }
                        break;
                    default:
                        break;
                }
            }

            strSelf = strSB.ToString();
            // Drops the leading '|': "|S_N3,Color" becomes "S_N3,Color"; an empty list stays "".
            HdID.Value = WrOk == "" ? WrOk : WrOk.Substring(1);
            HdnPlist.Value = PList == "" ? PList : PList.Substring(1);
        }
        // ========================新建文档自定义字段保存处理=============================
        protected void BtnSave_Click(object sender, System.EventArgs e)
        {
            // Without a column the save is refused, because the insert needs ColumnID.
            string columnID = Request.QueryString["ColumnID"]==null ? "" : Request.QueryString["ColumnID"];
            if (columnID == "")
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "InsertFail", "<script>alert('添加失败！');</script>");
                return;
            }

            string strUpImgString = GetUpImgString();

            // Must yield at least 14 parts; fewer makes the positional indexing below throw.
            string[] strTmp = HdnValue.Value.Split('`');
            //向第一张图片进到ImageUrl字段，其他的加到img字段
            string intAddQHcolumnimag = @"ColumnID,Title,BriefIntro,ImageUrl,ThumbUrl,Content,AddDate,ModyDate,Author,firstPageShow,TopShow,ctitle,KeyW,Description,Access,hits,Tags,displayImg,WeixinShow,Recommend,ContentMobile,DLAccess,Passed,Order1";
            // Values must follow the order of the column list above. For example, part 0 is Title,
            // 8 and 9 are ImageUrl and ThumbUrl, 5 and 6 are the dates, 4 is hits and 13 is
            // Order1.
            string[] strParas = {
columnID ,
strTmp[0].Trim(),
Request.Form["BriefIntro"].Trim().Replace("&lt;","<").Replace("&gt;",">"),
strTmp[8].Trim(),
strTmp[9].Trim(),
this.TxtContent.Value.Replace("&lt;","<").Replace("&gt;",">").Replace("&#39;","'"),
strTmp[5].Trim(),
strTmp[6].Trim(),
strTmp[3].Trim(),
strTmp[1].Trim(),
strTmp[2].Trim(),
ctitle.Value.Trim(),
keywords.Value,
description.Value,
strTmp[7].Trim(),
strTmp[4].Trim(),
Request.Form["Tags"].Trim(),
strUpImgString,
strTmp[10],
strTmp[11],
this.TxtContentMbl.Value.Replace("&lt;","<").Replace("&gt;",">").Replace("&#39;","'"),
strTmp[12].Trim(),
Passed.Checked ? "1" : "0",
strTmp[13]
};
            string intAddQH_column = "insert into QH_Img(ColumnID,Title,BriefIntro,ImageUrl,ThumbUrl,Content,AddDate,ModyDate,Author,firstPageShow,TopShow,ctitle,KeyW,Description,Access,hits,Tags,displayImg,WeixinShow,Recommend,ContentMobile,DLAccess,Passed,Order1) values(@ColumnID,@Title,@BriefIntro,@ImageUrl,@ThumbUrl,@Content,@AddDate,@ModyDate,@Author,@firstPageShow,@TopShow,@ctitle,@KeyW,@Description,@Access,@hits,@Tags,@displayImg,@WeixinShow,@Recommend,@ContentMobile,@DLAccess,@Passed,@Order1)";
            // Only a return value of 1 counts as success; any other value shows the failure alert.
            if (Bll1.UpdateTable(intAddQH_column, intAddQHcolumnimag, strParas) == 1)
            {
                // Runs after the insert because SaveSelfField links answers to the newest QH_Img
                // id. If it fails, the row inserted above is not removed here.
                if (!SaveSelfField())
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "InsertFail", "<script>alert('添加失败！');</script>");
                    return;
                }

                string id1 = Request.QueryString["id1"]==null ? "" : Request.QueryString["id1"];
                string id2 = Request.QueryString["id2"]==null ? "" : Request.QueryString["id2"];
                string id3 = Request.QueryString["id3"]==null ? "" : Request.QueryString["id3"];
                string Mdl = Request.QueryString["Mdl"]==null ? "" : Request.QueryString["Mdl"];


                // 生成静态文件 --------------
                // 取得新插入的文档ID号
                string TemplateID = Convert.ToString(Bll1.DAL1.ExecuteScalar("select top 1 id from QH_Img where ColumnID='" + columnID.Replace("'", "''") + "' order by id desc "));
                // 需要返回的提示信息
                string resultInfo = "生成成功！";
                // 电脑站与手机站的静态生成对象
                CreateStatic createPC = new CreateStatic(Request.Url.AbsoluteUri);
                // Stays null unless the mobile site is on; every mobile generation step below
                // checks for this.
                CreateStatic createMobile = null;
                if (Convert.ToBoolean(Bll1.DAL1.ExecuteScalar("select top 1 MobileOn from QH_SiteInfo")))
                {
                    createMobile = new CreateStatic(Request.Url.AbsoluteUri, "Mobile");
                }

                // 取得当前使用的模板目录
                string pcTemplatePath = "";
                string mobileTemplatePath = "";
                // Each matching row overwrites the path for its kind, so the last used template
                // per kind wins. With none, the path stays "" and file checks look in the template
                // root.
                List<string[]> templateList = Bll1.DAL1.ReadDataReaderListStr("select TemplatePath ,IsMobile from TemplateInfo where IsUsed=true order by id asc", 2);
                foreach (string[] template in templateList)
                {
                    if (template[1] == "True")
                    {
                        mobileTemplatePath = template[0];
                    }
                    else if (template[1] == "False")
                    {
                        pcTemplatePath = template[0];
                    }
                }
                // The path is resolved relative to this page's folder, one level up.
                string templateRoot = Server.MapPath("..\\template\\");

                // 生成首页
                string pcFile = templateRoot + pcTemplatePath + "/Module_home.aspx";
                string mobileFile = templateRoot + mobileTemplatePath + "/Mobile_home.aspx";
                // The home page is regenerated only for approved items and only when the template
                // file exists.
                if (File.Exists(pcFile) && Passed.Checked)
                {
                    createPC.CreateHome(pcFile, "");
                }
                if (File.Exists(mobileFile) && createMobile != null && Passed.Checked)
                {
                    createMobile.CreateHome(mobileFile, "m");
                }

                // 生成图集详情页
                pcFile = templateRoot + pcTemplatePath + "/Module_PictureDetails.aspx";
                mobileFile = templateRoot + mobileTemplatePath + "/Mobile_PictureDetails.aspx";
                if (File.Exists(pcFile) && Passed.Checked)
                {
                    // TemplateID holds the id of the newest row in this column, meaning the item
                    // just inserted. resultInfo is passed by reference and is not read again in
                    // this method.
                    createPC.CreateImageDetailsOne(pcFile, TemplateID, columnID, ref resultInfo, false, false, "");
                }
                if (File.Exists(mobileFile) && createMobile != null && Passed.Checked)
                {
                    createMobile.CreateImageDetailsOne(mobileFile, TemplateID, columnID, ref resultInfo, false, false, "m");
                }



                // Each query value goes through NavParam so it stays valid inside both the URL and
                // the quoted script string.
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "InsertOk", "<script>alert('添加成功！');window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + NavParam(id1) + "&id2=" + NavParam(id2) + "&id3=" + NavParam(id3) + "&Mdl=" + NavParam(Mdl) + "';</script>");

            }
            else
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "InsertFail", "<script>alert('添加失败！');</script>");
            }
        }
        /// <summary>
        /// 执行新建文档自定义字段添加操作
        /// </summary>
        /// <returns></returns>
        private bool SaveSelfField()
        {
            // Takes the newest id across the whole table. It falls back to "1" when nothing is
            // read.
            string lastID = Bll1.ReadDataReader("select top 1 id from QH_Img order by id desc");
            lastID = lastID == "" ? "1" : lastID;

            // The where clause matches no row, so this select yields only the table's columns.
            string strSelectBatch = "select top 1 * from QH_pList where 1<>1";
            string intAddQHBatch = "insert into QH_pList(listid,paraid,info,[module]) values(@listid,@paraid,@info,@module)";
            string[] NullArray = { "listid", "paraid", "info", "module" };
            string[] strParaSelectName = { "listid", "module" };
            // Every answer row shares listid and module 5; paraid and info vary per entry of
            // LSBatchPara.
            string[] strParaSelectValue = { lastID, "5" };
            string[] strParaValueName = { "paraid", "info" };
            List<List<string>> LSBatchPara = new List<List<string>>();

            // A page with no custom fields has nothing to save and counts as success.
            if (HdnPlist.Value == "")
            {
                return true;
            }
            string NAndTypeS = HdnPlist.Value;
            string[] PList = NAndTypeS.Split('|');
            for (int i = 0; i < PList.Length; i++)
            {
                List<string> tmpList = new List<string>();
                // The token's first letter selects how the posted value is read.
                switch (PList[i].Substring(0, 1))
                {
                    case "S":
                        string tmpN0 = PList[i].Replace("S", "");
                        string tmpS0 = Request.Form["N" + tmpN0];
                        if (string.IsNullOrEmpty(tmpS0))
                        {
                            // Blank answers are skipped, so no row is written for them.
                            continue;
                        }
                        tmpList = new List<string>(new string[] { tmpN0, tmpS0.Replace("&lt;", "<").Replace("&gt;", ">") });
                        LSBatchPara.Add(tmpList);
                        break;
                    case "X":
                        string tmpX = PList[i].Replace("X", "");
                        string tmpXTemp = Request.Form["N" + tmpX];
                        if (string.IsNullOrEmpty(tmpXTemp))
                        {
                            continue;
                        }
                        tmpList = new List<string>(new string[] { tmpX, tmpXTemp });
                        LSBatchPara.Add(tmpList);
                        break;
                    case "C":
                        string[] tmparray = PList[i].Split(',');
                        tmpX = tmparray[0].Replace("C", "");
                        string tmpFalg = "";
                        // Joins the checked values with '-': N9C0="Red" and N9C2="Blue" give
                        // "-Red-Blue", which becomes "Red-Blue".
                        for (int j = 0; j < int.Parse(tmparray[1]); j++)
                        {
                            string strTmpNC = "N" + tmpX + "C" + j;
                            string strRequest = Request.Form[strTmpNC] == null ? "" : Request.Form[strTmpNC];
                            tmpFalg += strRequest == "" ? "" : "-" + strRequest;
                        }
                        if (tmpFalg == "")
                        {
                            continue;
                        }
                        tmpList = new List<string>(new string[] { tmpX, tmpFalg.Substring(1) });
                        LSBatchPara.Add(tmpList);
                        break;
                    case "R":
                        tmpX = PList[i].Replace("R", "");
                        string tmpRFlag = Request.Form["N" + tmpX];
                        if (string.IsNullOrEmpty(tmpRFlag))
                        {
                            continue;
                        }
                        tmpList = new List<string>(new string[] { tmpX, tmpRFlag });
                        LSBatchPara.Add(tmpList);
                        break;
                    default:
                        break;
                }
            }
            // The outcome of the batch insert becomes the method's result, which BtnSave_Click
            // checks.
            return Bll1.BatchInsert(strSelectBatch, intAddQHBatch, strParaSelectName, strParaSelectValue, strParaValueName, LSBatchPara, NullArray);
        }
        protected void Button1_Click(object sender, System.EventArgs e)
        {
            string id1 = Request.QueryString["id1"]==null ? "" : Request.QueryString["id1"];
            string id2 = Request.QueryString["id2"]==null ? "" : Request.QueryString["id2"];
            string id3 = Request.QueryString["id3"]==null ? "" : Request.QueryString["id3"];
            string Mdl = Request.QueryString["Mdl"]==null ? "" : Request.QueryString["Mdl"];
            // Only reloads the navigation frame; nothing is saved.
            Response.Write("<script> window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + NavParam(id1) + "&id2=" + NavParam(id2) + "&id3=" + NavParam(id3) + "&Mdl=" + NavParam(Mdl) + "';</script>");
        }

        private static string NavParam(string value)
        {
            // URL-encodes first, then escapes for a JavaScript string, so a value such as a'b
            // cannot end the quoted literal.
            return HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value));
        }


        /// <summary>
        /// 拆分格式化图片地址和注释字符串
        /// 说明:本页隐藏值的格式:[注释`地址`]图片注释1`图片地址1`图片注释2`图片地址2
        /// 如果没有图片，隐藏值的格式:"
        /// </summary>
        /// <returns></returns>
        private string GetUpImgString()
        {
            StringBuilder strSB = new StringBuilder();
            // Even positions hold titles and odd positions hold urls.
            string[] tmpstr = this.HdnImg.Value.Split('`');
            int k = 0;
            // Integer division drops an odd trailing element.
            for (int i = 0; i < tmpstr.Length / 2; i++)
            {
                // Pairs with an empty url are skipped, and k counts only the images that are kept.
                if (tmpstr[2 * i + 1] == "")
                {
                    continue;
                }
                k = k + 1;

                // An untitled image gets a default title with its running number.
                string tmpTitleString = tmpstr[2 * i] == "" ? "图片" + k : tmpstr[2 * i];
                // '-' and ',' separate title from url and one image from the next, so they are
                // swapped for full-width forms. For example, "a-b`x.jpg``y.jpg" gives
                // "a－b-x.jpg,图片2-y.jpg".
                tmpTitleString = tmpTitleString.Replace("-", "－").Replace(",", "，");
                strSB.Append("," + tmpTitleString + "-" + tmpstr[2 * i + 1]);
            }
            if (strSB.Length > 0)
            {
                return strSB.ToString().Substring(1);
            }
            else
            {
                return "";
            }


        }    //--拆分格式化图片地址和注释字符串






    }
}
