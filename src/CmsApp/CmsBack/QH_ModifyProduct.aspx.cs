/*
 * Loads one product record into a back-office edit form and saves the edited form back to the
 * database. On the first request, Page_Load checks the login. It then fills the form: text fields,
 * a startup script that sets client-side fields, the display-image rows, the tag and brand
 * pickers, the custom parameter fields and the content tab links. On save, BtnSave_Click collects
 * the posted fields and hidden fields and updates QH_Product. SaveSelfField then inserts or
 * updates the custom field values, and static home and detail pages are rebuilt or removed
 * depending on the old and new pass state. BindPtData sets strID and strPtID, and SelfDataToBind
 * reads them, so BindPtData must run first in each request. ViewState keeps the id, title,
 * thumbnail and pass state from load to save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using System.Data;
using System.IO;
using TProcess;

namespace CmsApp.CmsBack
{
    public partial class QH_ModifyProduct : System.Web.UI.Page
    {
        /// <summary>
        /// Both are read by the page markup when it renders; SelfDataToBind and SetImgList fill
        /// them, and they stay null when those methods return early.
        /// </summary>
        protected string strSelf, strImgList; //产品自定义字段，展示图片列表
        /// <summary>
        /// These are instance fields, so they do not survive a postback; BtnSave_Click reads
        /// ColumnID again, and later methods in the same request depend on BindPtData having set
        /// them.
        /// </summary>
        private string strID, strPtID;//栏目ID 记录ID
        BLL1.BLL Bll1 = new BLL1.BLL();
        protected void Page_Load(object sender, EventArgs e)
        {
            // When the login check fails, nothing is bound and no further handler logic in
            // Page_Load runs.
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return; //登录判定
            // Binding only on the first load keeps the posted values from being overwritten before
            // BtnSave_Click reads them; BindPtData comes first because SelfDataToBind uses the ids
            // it sets.
            if (!IsPostBack)
            {
                BindPtData();//绑定记录信息
                TagsDataToBind();//绑定标签选项
                BrandDataBind();//绑定品牌选项
                SelfDataToBind();//绑定产品自定义字段
                BindProductContentFL();
            }
        }
        /// <summary>
        /// Builds one link per name, numbered from 1 in numeric no_order then id order; for names A
        /// and B it emits Now(1) with id a1 and Now(2) with id a2.
        /// </summary>
        private void BindProductContentFL()
        {
            //绑定产品功能列表
            ArrayList a = Bll1.DAL1.ReadDataReaderAL("select name from ProductContentFL order by CLNG(no_order) asc,id asc");
            // A null result leaves the list cell and the extra editor row as they are in the
            // markup.
            if (a == null) return;
            string str = "<a href=\"javascript:Now({Num})\" id=\"a{Num}\">{Name}</a> &nbsp;&nbsp;&nbsp;&nbsp;";//产品功能列表项
            string s = "";
            int x = 0;
            foreach (string item in a)
            {
                x++;
                s += str.Replace("{Num}", x.ToString()).Replace("{Name}", item);
            }
            // The list cell and the MainUE row are made visible only when at least one name was
            // read.
            if (x > 0)
            {
                PCList.Style["display"] = "";
                PCList.InnerHtml = s;
                MainUE.Style["display"] = "";
            }
        }

        /// <summary>
        /// Reads the record named by the id query value and pushes its columns into server
        /// controls, a client startup script and ViewState.
        /// </summary>
        private void BindPtData()
        {
            strID = Request.QueryString["ColumnID"] == null ? "" : Request.QueryString["ColumnID"];
            // The id goes into ViewState before any check, so the save handler uses whatever id
            // the query held.
            ViewState["id"] = strPtID = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
            // An empty or non-numeric ColumnID or id ends binding here, so the form stays empty.
            if (strID == "" || strPtID == "") return;
            if (!Regex.IsMatch(strID, @"^\d+$") || !Regex.IsMatch(strPtID, @"^\d+$")) return;
            // The array has 35 slots, one for each of the 35 column names in strSql, so each index
            // below is a position in that list; for example, 10 is firstPageShow, 18 is displayImg
            // and 27 is Passed.
            string[] str = new string[35] ;
            string strSql = @"Title,Product_id,Memo1,Key,Price,Content,AddDate,ModyDate,ImageUrl,Author,firstPageShow,TopShow,Access,ctitle,KeyW,Description,hits,Annex,displayImg "
                    + ",ThumbUrl,SpecialName,LinkUrl,NewProduct,Elite,Brand,WeixinShow,ContentMobile,Passed "
                    + ",spec ,content1,content2,content3,content4,content5,Order1";
            // The same column list, with spaces removed and split on commas, is passed as the
            // names, which ties each value to its list position.
            Bll1.ReadDataReader("select " + strSql + " from QH_Product where id=" + strPtID, ref str, strSql.Replace(" ", "").Split(','));//绑定记录信息
            // Boolean columns arrive as the text True or False and become JavaScript literals; any
            // other text, including empty, becomes false.
            string sJb = str[10] == "True" ? "true" : "false";
            string sTo = str[11] == "True" ? "true" : "false";
            string sNw = str[22] == "True" ? "true" : "false";
            string sEl = str[23] == "True" ? "true" : "false";
            string sWB = str[25] == "True" ? "true" : "false";
            string strDate;
            // If the stored add date matches neither the date-only pattern nor the date-with-time
            // pattern, the current time is shown; otherwise it is parsed and reformatted to
            // yyyy-MM-dd HH:mm:ss.
            if (!Regex.IsMatch(str[6].Trim(), @"^(?:(?!0000)[0-9]{4}([-/]?)(?:(?:0?[1-9]|1[0-2])([-/]?)(?:0?[1-9]|1[0-9]|2[0-8])|(?:0?[13-9]|1[0-2])([-/]?)(?:29|30)|(?:0?[13578]|1[02])([-/]?)31)|(?:[0-9]{2}(?:0[48]|[2468][048]|[13579][26])|(?:0[48]|[2468][048]|[13579][26])00)([-/]?)0?2([-/]?)29)$") &&
                !Regex.IsMatch(str[6].Trim(), @"^(?:(?!0000)[0-9]{4}([-/]?)(?:(?:0?[1-9]|1[0-2])([-/]?)(?:0?[1-9]|1[0-9]|2[0-8])|(?:0?[13-9]|1[0-2])([-/]?)(?:29|30)|(?:0?[13578]|1[02])([-/]?)31)|(?:[0-9]{2}(?:0[48]|[2468][048]|[13579][26])|(?:0[48]|[2468][048]|[13579][26])00)([-/]?)0?2([-/]?)29) (20|21|22|23|[0-1]?\d):[0-5]?\d:[0-5]?\d$"))
            {
                strDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");//设定长日期默认为系统时间
            }
            else
            {
                DateTime dt = DateTime.Parse(str[6]);//生成长日期
                strDate = dt.ToString("yyyy-MM-dd HH:mm:ss");//设定日期格式
            }
            // The update-time field always starts at the current time, whatever the stored value
            // is.
            str[7] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");//更新时间
            // An empty Access value selects the first entry of the access list.
            string accessNode = (str[12] == "" ? "0" : str[12]);//设定阅读权限
            // The scalar is turned into text, and the script below compares it with True to show
            // the Weixin element.
            string WeixinOn = Convert.ToString(Bll1.ExecuteScalar("select top 1 WeixinOn from QH_WeixinSet"));//微信相关链接是否显示
                                                                                                              //绑定
            ClientScript.RegisterStartupScript(
                this.GetType(),
                "Init",//注册信息
                //绑定属性
                "<script>" +
                    "$(\"title\").value='" + HttpUtility.JavaScriptStringEncode(str[0]) + "';" +      //显示标题
                    "$(\"Fps_ok\").checked=" + sJb + ";" +        //首页显示
                    "$(\"top_ok\").checked=" + sTo + ";" +        //幻灯图片
                    "$(\"New_ok\").checked=" + sNw + ";" +        //最新
                    "$(\"Hot_ok\").checked=" + sEl + ";" +        //特价
                    "$(\"Author\").value='" + HttpUtility.JavaScriptStringEncode(str[9]) + "';" +     //作者
                    "$(\"hits\").value='" + str[16] + "';" +      //加载次数
                    "$(\"addtime\").value='" + strDate + "';" +    //写入日期
                    "$(\"updatetime\").value='" + str[7] + "';" +  //修改日期
                    "$(\"access\").selectedIndex=" + accessNode + ";" +  //设定阅读权限
                    "$(\"columnimg\").value='" + str[8] + "';" +  //信息图
                    "$(\"Annex\").value='" + str[17] + "';" +    //相关文件
                    "$(\"Thumbimg\").value='" + str[19] + "';" +//缩略图
                    "$(\"Weixin_ok\").checked=" + sWB + ";"+//是否启用微信
                    "if('" + WeixinOn + "'=='True') $(\"Weixin\").style.display='';"+//处理微信链接显示   
                    "$(\"HdnTSize\").value='" + Convert.ToString(Bll1.DAL1.ExecuteScalar("select ThumbSize from QH_Column where id=" + strID)) + "';" +              //预览图尺寸
                    "$(\"subtitle\").value='" + HttpUtility.JavaScriptStringEncode(str[28]) + "'; " + //显示副标题
                "</script>");
            // displayImg holds comma-separated name-url pairs, and rows are built only when it is
            // not blank.
            if (str[18].Trim() != "") SetImgList(str[18].Trim());//展示图片列表(图片名-图片地址)
            // The original title and thumbnail are kept so the save handler can tell whether the
            // home page has to be rebuilt.
            ViewState["title"] = str[0];
            ViewState["ThumbUrl"] = str[19];
            //绑定其它信息
            Product_id.Value = str[1];
            Price.Value = str[4];
            // The Tags field shows the Key column, and on save the Tags form value is written back
            // to Key.
            Tags.Value = str[3];
            Memo1.Value = str[2];
            ctitle.Value = str[13];
            keywords.Value = str[14];
            description.Value = str[15];
            TxtContent.Value = str[5];
            SpecialName.Value = str[20];
            LinkUrl.Value = str[21];
            Brand.Value = str[24];
            TxtContentMbl.Value = str[26];
            //处理模块开关问题
            if (!Convert.ToBoolean(Bll1.ExecuteScalar("select top 1 MobileOn from QH_SiteInfo")))
            {
                MobileTr.Style["display"] = "none";//如果手机内容页面不需要显示
            }          
            //绑定审核选项
            Passed.Checked = str[27] == "True" ? true : false;            
            // The old pass state is kept as text so the save handler can compare it with the new
            // checkbox state.
            ViewState["Passed"] = str[27];        

            // content1 goes into both TxtContent1 and UE1; on save, TxtContent1 replaces the
            // content slot chosen by HdnUENum.
            TxtContent1.Value = UE1.Value = str[29];
            UE2.Value = str[30];
            UE3.Value = str[31];
            UE4.Value = str[32];
            UE5.Value = str[33];

            // The Order1 column is shown in no_order, and it returns through HdnValue slot 15.
            no_order.Value = str[34];                        
        }
        //绑定纯图片列表
        private void SetImgList(string strImgListData)
        {
            // Splits the list on commas and each entry at its first hyphen only, so an entry
            // Front-a/b-c.jpg gives the name Front and the url a/b-c.jpg. Rows are numbered from
            // 1.
            StringBuilder strblImg = new StringBuilder();
            string[] i = strImgListData.Split(','), ii;
            int j = 1;
            for (; j <= i.Length; j++)
            {
                ii = i[j - 1].Split(new char[] { '-' }, 2);
                strblImg.Append("<tr id='Up" + j + "' >\n");
                strblImg.Append("<td align=right>展示图片" + j + "：<br /><a href =javascript:CancelImg(" + j + ") >删除</a></td>\n");
                strblImg.Append("<td align=left>\n");
                // Only the name is HTML-attribute-encoded; the url is written as stored.
                strblImg.Append("<input name='dspName" + j + "' id='dspName" + j + "' type='text' value='" + HttpUtility.HtmlAttributeEncode(ii[0]) + "' />\n");
                strblImg.Append("<span class='tips'>请输入名称，留空将采用默认名称</span> <br>\n");
                strblImg.Append("<input  id=\"ImgUrl" + j + "\" name=\"ImgUrl" + j + "\" type=\"text\" style=\"width: 200px;\" value='" + ii[1] + "' />\n");
                strblImg.Append("<span id=\"upImg\"> \n"); //转换地址
                strblImg.Append("<input  type=\"file\" id=\"File" + j + "\" name=\"File" + j + "\" onchange=CheckUp('File" + j + "'," + j + ") class=\"NB\" size=1 />\n");
                strblImg.Append("<a href=\"#\">上传图片</a> </span><img src=\"images/ld.gif\" class=\"Wt\" style=\"display:none;\" id=UpWt" + j + " /><span id=UOk" + j + " class=\"Wt\" ></span>\n"); //转换地址  
                strblImg.Append("</td>\n");
                strblImg.Append("</tr>\n");
            }
            strImgList = strblImg.ToString();
            // After the loop j is one past the last row, so this stores the entry count.
            HdnUpNum.Value = Convert.ToString(j - 1);
        }
        //绑定标签数据
        private void TagsDataToBind()
        {
            // Fills the DDLTags drop-down with the tag names of module 3.
            Bll1.ReaderBind("SELECT [TagsName] FROM [QH_Tags] where [Module]='3'", DDLTags, "TagsName");
        }
        //绑定品牌数据（系统设置可以删除品牌，故在加载品牌时要重发获取）
        private void BrandDataBind()
        {
            // Builds clickable brand spans separated by commas. After each brand, n grows by the
            // brand length plus one, and a line break is added once n passes 31. Brands of length
            // 10, 10 and 12 give n of 11, 22 and then 35, so a break follows the third.
            ArrayList brand = Bll1.DAL1.ReadDataReaderAL("select Brand from QH_ProductBrand");
            StringBuilder sb = new StringBuilder("&nbsp;");
            int n = 0;//数字标识换行
            //影响页面效果，直接绑定
            foreach (string item in brand)
            {
                n += item.Length + 1;
                sb.Append("<span  onclick=SelB(this) onmouseover =\"B(this)\"  onmouseout=\"G(this)\">" + item + "</span>,");
                if (n > 31)
                {
                    sb.Append("<br>&nbsp;");
                    n = 0;
                }
            }
            // Only trailing commas are trimmed, so a comma placed just before a final line break
            // stays.
            BrandList.InnerHtml = sb.ToString().TrimEnd(',');
        }
        //绑定产品自定义字段
        private void SelfDataToBind()
        {
            // Renders the custom fields of module 3 that are shared (columnID 0) or belong to this
            // column, prefilled from this record's saved values.
            StringBuilder bl = new StringBuilder();//显示内容片段
            string Fstr = "<tr>\n<td align=right>{0}：</td>\n<td align=left>{1}</td>\n</tr>\n";
            //获取自定义字段
            DataTable p = Bll1.GetDataTable("select id,name,type,wr_ok,columnID from QH_Parameter where [Module]='3'and (columnID='0'or columnID=@columnID) order by no_order asc,id asc", new OleDbParameter("@columnID", strID));
            if (p == null) return;
            //获取相应字段的默认项
            StringBuilder sb = new StringBuilder();
            // Builds a list such as ,'4','7'; Substring(1) drops the leading comma for the IN
            // clause.
            foreach (DataRow pRow in p.Rows) sb.Append(",'" + pRow["id"] + "'");
            DataTable dOpt = null;
            // With no parameters, dOpt stays null and the method returns, so strSelf and the
            // hidden fields are not set.
            if (sb.Length > 0) dOpt = Bll1.GetDataTable("select * from QH_List where BigId in(" + sb.ToString().Substring(1) + ") order by no_order asc,id asc");
            if (dOpt == null) return;
            //获取已填写的自定义字段
            DataTable W = null;
            // With no record id, W stays null and nothing is rendered.
            if (strPtID != "") W = Bll1.GetDataTable("select paraid,info from QH_pList where listid=@listid and [Module]='3'", new OleDbParameter("@listid", strPtID));
            if (W == null) return;
            //绑定自定义字段到页面
            string Fscript = "", Lscript = "";//必填项
            DataRow[] FlRow = null;
            string FValue = "";
            foreach (DataRow pRow in p.Rows)
            {
                //参考当前记录的字段值
                FlRow = W.Select("paraid='" + pRow["id"] + "'");
                FValue = FlRow.Length == 0 ? "" : FlRow[0]["info"].ToString();
                string FStar = "";
                // Required fields get a red star before their label.
                if ((bool)pRow["wr_ok"]) FStar = "<font color=red>*</font>";
                // Every input is named N followed by the parameter id, which is the name
                // SaveSelfField reads back from the form.
                switch (pRow["type"].ToString())
                {
                    //文本框
                    case "0":
                        bl.Append(string.Format(Fstr, FStar + pRow["name"].ToString(), "<input name='N" + pRow["id"].ToString() + "' id='S_N" + pRow["id"].ToString() + "' type='text' maxlength=200  value='" + HttpUtility.HtmlAttributeEncode(FValue) + "' >"));
                        // Lscript lists every field for SaveSelfField through HdnPlist. Fscript
                        // lists only required ones, with element id and label, for HdID. continue
                        // skips the Fscript step for optional fields and moves to the next
                        // parameter.
                        Lscript += "|S" + pRow["id"].ToString();
                        if (!(bool)pRow["wr_ok"]) continue;
                        Fscript += "|S_N" + pRow["id"].ToString() + "," + pRow["name"].ToString();
                        break;
                    //下拉菜单
                    case "1":
                        StringBuilder X = new StringBuilder("<select name=\"N" + pRow["id"].ToString() + "\" id=\"X_N" + pRow["id"].ToString() + "\">");
                        // The blank choice posts the value 0.
                        X.Append("<option value='0' >留白</option>");
                        // Options are this parameter's rows in QH_List, ordered by no_order, and
                        // the one whose text equals the saved value is selected.
                        DataRow[] Xrows = dOpt.Select("BigId='" + pRow["id"].ToString() + "'", "no_order asc");
                        foreach (DataRow Xrow in Xrows)
                            X.Append("<option value='" + HttpUtility.HtmlAttributeEncode(Xrow["info"].ToString()) + "' " + ((Xrow["info"].ToString() == FValue) ? "selected" : "") + " >" + Xrow["info"].ToString() + "</option>");
                        X.Append("</select>");
                        bl.Append(string.Format(Fstr, FStar + pRow["name"].ToString(), X.ToString()));
                        Lscript += "|X" + pRow["id"].ToString();
                        if (!(bool)pRow["wr_ok"]) continue;
                        Fscript += "|X_N" + pRow["id"].ToString() + "," + pRow["name"].ToString();
                        break;
                    //多行文本
                    case "2":
                        // Multi-line fields use the S prefix like text boxes, so SaveSelfField
                        // handles both the same way.
                        bl.Append(string.Format(Fstr, FStar + pRow["name"].ToString(), "<textarea name=\"N" + pRow["id"].ToString() + "\" id=\"S_N" + pRow["id"].ToString() + "\" cols=\"50\" rows=\"4\" runat=server onkeydown=\"checklength(this,200);\" onblur=\"maxtext(this,200)\"  >" + HttpUtility.HtmlEncode(FValue) + "</textarea>"));
                        Lscript += "|S" + pRow["id"].ToString();
                        if (!(bool)pRow["wr_ok"]) continue;
                        Fscript += "|S_N" + pRow["id"].ToString() + "," + pRow["name"].ToString();
                        break;
                    //多选框
                    case "3":
                        DataRow[] Crows = dOpt.Select("BigId='" + pRow["id"].ToString() + "'", "no_order asc");
                        int hao = 0;
                        StringBuilder C = new StringBuilder();
                        foreach (DataRow Crow in Crows)
                        {
                            // Saved checkbox values are joined with hyphens, so an option is
                            // checked when any hyphen-separated part equals its text.
                            string[] Cval = FValue.Split('-');
                            string Cvalue = "";
                            foreach (string iC in Cval)
                                if (iC == Crow["info"].ToString())
                                    Cvalue = "checked";
                            // Each box is named N{id}C{k} with k counting from 0, so after the
                            // loop hao equals the number of options.
                            C.Append("<input name=\"N" + pRow["id"].ToString() + "C" + hao + "\" id=\"C_N" + pRow["id"].ToString() + "C" + hao++ + "\" type=\"checkbox\" value='" + HttpUtility.HtmlAttributeEncode(Crow["info"].ToString()) + "'" + Cvalue + " >" + Crow["info"].ToString() + "&nbsp;&nbsp;&nbsp;");
                        }
                        bl.Append(string.Format(Fstr, FStar + pRow["name"].ToString(), C.ToString()));
                        // The descriptor carries the option count; C12,3 tells SaveSelfField to
                        // read N12C0 to N12C2.
                        Lscript += "|C" + pRow["id"].ToString() + "," + hao;
                        if (!(bool)pRow["wr_ok"]) continue;
                        Fscript += "|C_N" + pRow["id"].ToString() + "C," + hao + "," + pRow["name"].ToString();
                        break;
                    //单选框
                    case "4":
                        DataRow[] Rrows = dOpt.Select("BigId='" + pRow["id"].ToString() + "'", "no_order asc");
                        hao = 0;
                        StringBuilder R = new StringBuilder();
                        // All radios of one field share the name N{id}, so only the chosen value
                        // is posted; the one equal to the saved value is checked.
                        foreach (DataRow Rrow in Rrows) R.Append("<input name=\"N" + pRow["id"].ToString() + "\" id=\"R_N" + pRow["id"].ToString() + "R" + hao++ + "\" type=\"radio\" value='" + HttpUtility.HtmlAttributeEncode(Rrow["info"].ToString()) + "'" + ((Rrow["info"].ToString() == FValue) ? "checked" : "") + " >" + Rrow["info"].ToString() + "&nbsp;&nbsp;&nbsp;");
                        bl.Append(string.Format(Fstr, FStar + pRow["name"].ToString(), R.ToString()));
                        Lscript += "|R" + pRow["id"].ToString();
                        if ((bool)pRow["wr_ok"]) Fscript += "|R_N" + pRow["id"].ToString() + "R," + hao + "," + pRow["name"].ToString();
                        break;
                }
            }
            strSelf = bl.ToString();
            //绑定标识
            HdID.Value = Fscript == "" ? Fscript : Fscript.Substring(1);
            HdnPlist.Value = Lscript == "" ? Lscript : Lscript.Substring(1);
        }
        //保存
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // ColumnID is read again because the field set during the first load does not persist
            // to the postback.
            strID = Request.QueryString["ColumnID"] == null ? "" : Request.QueryString["ColumnID"];//栏目ID
            if (strID == "") { this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>"); return; }
            string Memo1 = Request.Form["Memo1"].Trim().Replace("&lt;", "<").Replace("&gt;", ">");
            string s = GetUpImgString();//得到展示图片列表 
            // HdnValue is split on backticks and read at fixed slots 0 to 15, each mapped in
            // record below, so it must hold at least 16 parts.
            string[] strP = HdnValue.Value.Split('`');//这的数据不能再升级成表的形式，要不可在导致在DataBind()方法时表格字节溢出。
            // The 37 names here, the 37 values in record and the placeholders in strSql follow the
            // same order, so a column must be added to or removed from all three at the same
            // place.
            string fields = "ColumnID,Title,Product_id,SpecialName,Memo1,Key,Price,Content,AddDate,ModyDate,ImageUrl,LinkUrl,displayImg,Author"
                + ",firstPageShow,TopShow,Access,ctitle,KeyW,Description,hits,Annex"
                + ",ThumbUrl,NewProduct,Elite,Brand"
                + ",WeixinShow,ContentMobile,Passed,spec"
                + ",content1,content2,content3,content4,content5,Order1,id";
            // The entity replacements turn encoded angle brackets and apostrophes back into
            // characters before storing.
            string cont1 = TxtContent1.Value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&#39;", "'").Trim();
            string[] uEValues = new string[5];
            // HdnUENum picks which slot from 1 to 5 comes from TxtContent1 instead of its UE form
            // field. A value of 3 puts cont1 into content3 and reads UE1, UE2, UE4 and UE5. A
            // non-numeric value makes Int32.Parse throw.
            int uENum = Int32.Parse(HdnUENum.Value);//位置计算
            for (int i = 1; i < 6; i++) uEValues[i - 1] = uENum == i ? cont1 : Request.Form["UE" + i].Replace("&lt;", "<").Replace("&gt;", ">").Replace("&#39;", "'").Trim();
            // The values of this array match the fields list by position.
            string[] record = { strID,              //ColumnID : Number 1 栏目ID
                   strP[0].Trim(),                   //Title : Text 产品名称
                   Request.Form["Product_id"].Trim(),//Product_id : Text编号
                   Request.Form["SpecialName"].Trim(),//SpecialName : Text别名
                   Memo1,                 //Memo1 : memo 简评
                   Request.Form["Tags"].Trim(), //Key: Text 标签
                   Request.Form["Price"].Trim(), //Price:Text 价格
                   TxtContent.Value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&#39;", "'"),//Content : memo 介绍
                   strP[5].Trim(),//AddDate: Date add 写入时间
                   strP[6].Trim(),//ModyDate: Date 更新时间
                   strP[8].Trim(),//ImageUrl : Text信息图
                   Request.Form["LinkUrl"].Trim(),//LinkUrl: text      //替代连接 幻灯连接
                   s,//displayImg: 展示图片列表
                   strP[3].Trim(),//Author: Text 作者
                   strP[1],//firstPageShow: bool 是否在首页显示
                   strP[2],//: TopShow: bool 是否加入幻灯片
                   strP[7],//Access: = 0 默认显示权限
                   ctitle.Value,//, //ctitle: Text  首页，栏目页为栏目的，内容页为所在的。
                   keywords.Value,//, //KeyW: text  网页的关键词 用于搜索引擎
                   description.Value,//, //:Description: memo 简要说明
                   strP[4].Trim(), //hits: number  加载次数（点击量）               
                   strP[9].Trim(),//Annex: Text附件路径
                   strP[10].Trim(),//ThumbUrl: Text 缩略图片
                   strP[11],//NewProduct: bool 是否设为最新
                   strP[12],//Elite: bool 是否设为特价
                   Request.Form["Brand"].Trim(),//Brand: Text 品牌                    
                   strP[13],//WeiShow: 是否显示在微商城
                   TxtContentMbl.Value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&#39;", "'"),//ContentMobile: 手机内容
                   Passed.Checked ? "1" : "0",//是否通过审核
                   strP[14].Trim(),//  核心参数
                   uEValues[0],//content1 : memo
                   uEValues[1],//content2 : memo
                   uEValues[2],//content3 : memo
                   uEValues[3],//content4 : memo
                   uEValues[4],//content5 : memo;
            strP[15],//order
            (string)ViewState["id"]//id
             };
            string strSql = "update QH_Product set ColumnID=@ColumnID,Title=@Title,Product_id=@Product_id,SpecialName=@SpecialName,Memo1=@Memo1,[Key]=@Key,Price=@Price,Content=@Content,AddDate=@AddDate,ModyDate=@ModyDate,ImageUrl=@ImageUrl,"
                + "LinkUrl=@LinkUrl,displayImg=@displayImg,Author=@Author,"
                + "firstPageShow=@firstPageShow,TopShow=@TopShow,Access=@Access,ctitle=@ctitle,KeyW=@KeyW,Description=@Description,hits=@hits,Annex=@Annex "
                + ",ThumbUrl=@ThumbUrl,NewProduct=@NewProduct ,Elite=@Elite,Brand=@Brand"
                + ",WeixinShow=@WeixinShow,ContentMobile=@ContentMobile,Passed=@Passed "
                + ",spec=@spec,content1=@content1,content2=@content2,content3=@content3,content4=@content4,content5=@content5,Order1=@Order1 "
                + "WHERE ID=@id";
            // Only a result of 1 counts as a saved record; any other result falls through to
            // rebinding and the failure message.
            if (Bll1.UpdateTable(strSql, fields, record) == 1)//如果记录保存成功
            {
                //保存自定义字段
                if (!SaveSelfField())
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
                    return;
                }
                //截取导航栏的栏目ID              
                string id1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
                string id2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
                string id3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
                string Mdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
                string Page1 = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
                string Sel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];
                string strBack = "生成成功！";//生成返回字符
                // The PC generator is always created, and the mobile one only when the site's
                // mobile switch is on.
                CreateStatic cs = new CreateStatic(Request.Url.AbsoluteUri);//创建生成静态类              
                CreateStatic csm = null;//创建生成静态类              
                if (Convert.ToBoolean(Bll1.DAL1.ExecuteScalar("select top 1 MobileOn from QH_SiteInfo")))
                    csm = new CreateStatic(Request.Url.AbsoluteUri, "Mobile");
                //生成静态文件
                string path = string.Empty;//生成静态路径
                string pcn = "";
                string pcb = "";
                // Reads the active templates: IsMobile True gives the mobile folder and False the
                // PC folder. Rows are in ascending id order, so a later active template of the
                // same kind replaces an earlier one. With none, the folder stays empty.
                List<string[]> data = Bll1.DAL1.ReadDataReaderListStr("select TemplatePath ,IsMobile from TemplateInfo where IsUsed=true order by id asc", 2);
                foreach (string[] item in data)
                {
                    if (item[1] == "True") pcb = item[0];
                    else if (item[1] == "False") pcn = item[0];
                }
                string TemplatePath = Server.MapPath("..\\template\\");
                //判定是否需要更新首页 标题改变或图片改变
                if ((string)ViewState["title"] != strP[0].Trim() || ((string)ViewState["ThumbUrl"] != strP[10].Trim() && strP[1]== "1") )
                {
                    path = TemplatePath + pcn + "/Module_home.aspx";                    
                    if (File.Exists(path)) cs.CreateHome(path, "");//创建主页
                    string pathm = TemplatePath + pcb + "/Mobile_home.aspx";                    
                    if (File.Exists(pathm) && csm != null) csm.CreateHome(pathm, "m");//创建手机端主页
                }
                //跟新内容页
                path = TemplatePath + pcn + "/Module_ProductDetails.aspx";
                // SPassed is the pass state as loaded, and Passed.Checked is the new one.
                string SPassed = (string)ViewState["Passed"];
                if (File.Exists(path))
                {
                    //先禁用，后启用
                    //原状态为通过→1启用；2禁用；3保持原状，更新后重新生成
                    if (Passed.Checked)
                    {
                        if (SPassed == "True") cs.CreateProductDetailsOne(path, (string)ViewState["id"], strID, ref strBack, false, true, "");//保持原状，更新后重新生成
                        else cs.CreateProductDetailsOne(path, (string)ViewState["id"], strID, ref strBack, false, false, "");//更新后重新生成
                    }
                    else
                    {//原状态为通过
                        if (SPassed == "True")
                        {
                            cs.CreateProductDetailsOne(path, (string)ViewState["id"], strID, ref strBack, true, false, "");
                            // The PC static detail page is named by the record id under
                            // ProductDetails.
                            string pdPath = Server.MapPath("../ProductDetails/ProductDetails_" + (string)ViewState["id"] + ".html");
                            if (File.Exists(pdPath)) File.Delete(pdPath);//删除原文件
                        }
                    }
                }
                //更新手机内容页
                string pathd = TemplatePath + pcb + "/Mobile_ProductDetails.aspx";
                // The mobile detail page follows the same four cases, with the m prefix and its
                // static file under m/ProductDetails.
                if (File.Exists(pathd) && csm != null)
                {
                    if (Passed.Checked)
                    {
                        if (SPassed == "True") csm.CreateProductDetailsOne(pathd, (string)ViewState["id"], strID, ref strBack, false, true, "m");
                        else csm.CreateProductDetailsOne(pathd, (string)ViewState["id"], strID, ref strBack, false, false, "m");
                    }
                    else
                    {//原状态为通过
                        if (SPassed == "True")
                        {
                            csm.CreateProductDetailsOne(pathd, (string)ViewState["id"], strID, ref strBack, true, false, "m");
                            string mpdPath = Server.MapPath("../m/ProductDetails/ProductDetails_" + (string)ViewState["id"] + ".html");
                            if (File.Exists(mpdPath)) File.Delete(mpdPath);
                        }
                    }
                }
                //刷新左框架内容
                ClientScript.RegisterStartupScript(this.Page.GetType(),
                    "UpdateOk", "<script>alert('修改成功！');window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1="
                    + Server.UrlEncode(id1) + "&id2=" + Server.UrlEncode(id2) + "&id3=" + Server.UrlEncode(id3) + "&Mdl=" + Server.UrlEncode(Mdl) + "&Page=" + Server.UrlEncode(Page1) + "&Sel=" + Server.UrlEncode(Sel) + "';</script>");
                return;
            }
            // On failure the page is bound again, because strSelf and strImgList are plain fields
            // and would render empty on this postback otherwise.
            BindPtData();
            TagsDataToBind();
            SelfDataToBind();
            BrandDataBind();
            BindProductContentFL();
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
        }
        //保存自定义字段
        private bool SaveSelfField()
        {
            // Compares each posted custom field with this record's saved values in QH_pList,
            // batch-inserting new non-empty values and batch-updating changed ones.
            string id = (string)ViewState["id"];//记录ＩＤ
            //准备插入语句
            string SelSql = "select top 1 * from QH_pList where 1<>1";//用于构造表结构
            // The fN names follow the placeholder order of InsertSql.
            string InsertSql = "insert into QH_pList(listid,paraid,info,[module]) values(@listid,@paraid,@info,@module)";
            string[] fN = { "listid", "paraid", "info", "module" };
            //创建批量数据集合
            string[] ListListID = { "listid", "module" };
            // listid and module are the same for every inserted row, while paraid and info come
            // from each entry in RecordList.
            string[] ListListValue = { id, "3" };
            string[] ListParaInfoID = { "paraid", "info" };
            List<List<string>> RecordList = new List<List<string>>();
            // These are the values already saved for this record; each descriptor below is matched
            // against them by paraid.
            DataTable dd = Bll1.GetDataTable("select id,paraid,info from QH_pList where listid=@listid and [Module]='3'", new OleDbParameter("@listid", id));

            
            StringBuilder updatesqlwh = new StringBuilder();
            //更新语句
            string UpdateSql = "UPDATE QH_pList SET info=@info WHERE ID=@ID";
            string[] UfN = { "info" };
            List<List<string>> RecordListSWB = new List<List<string>>();
           
            // With no custom fields listed, there is nothing to save and the call counts as a
            // success.
            if (HdnPlist.Value == "") return true;
            string[] ListPArray = HdnPlist.Value.Split('|');
            //循环构造批量数据
            for (int i = 0; i < ListPArray.Length; i++)
            {
                List<string> Record = new List<string>();
                string paraID = "";
                string paraInfo = "";
                // The first character of each descriptor selects the field kind, and the id is the
                // rest with that letter removed, so S12 gives 12.
                switch (ListPArray[i].Substring(0, 1))
                {
                    case "S":
                        paraID = ListPArray[i].Replace("S", "");
                        // Text and multi-line values have encoded angle brackets turned back into
                        // characters.
                        paraInfo = Request.Form["N" + paraID].Replace("&lt;", "<").Replace("&gt;", ">"); ;
                        break;
                    case "X":
                        paraID = ListPArray[i].Replace("X", "");
                        // A select left on its blank choice posts 0, which is stored like any
                        // other value.
                        paraInfo = Request.Form["N" + paraID];
                        break;
                    case "C":
                        string[] ListC = ListPArray[i].Split(',');
                        paraID = ListC[0].Replace("C", "");
                        // Reads each numbered checkbox and joins the checked values with leading
                        // hyphens; checked a and c give -a-c, then a-c after the first character
                        // is dropped, the form SelfDataToBind splits on.
                        for (int k = 0; k < Int32.Parse(ListC[1]); k++)
                        {
                            string ZhiC = "N" + paraID + "C" + k;
                            string tmpc = Request.Form[ZhiC] == null ? "" : Request.Form[ZhiC];
                            paraInfo += tmpc == "" ? "" : "-" + tmpc;

                        }
                        if (paraInfo == "") break;
                        paraInfo = paraInfo.Substring(1);
                        break;
                    case "R":
                        paraID = ListPArray[i].Replace("R", "");
                        // When no radio is chosen, the field is missing from the form and becomes
                        // empty.
                        paraInfo = Request.Form["N" + paraID] ?? "";
                        break;
                }
                // With no saved row, only a non-empty value is inserted. With a saved row, the
                // value is updated whenever the trimmed text differs, including a change to empty.
                DataRow[] drs = dd.Select("paraid='" + paraID + "'");
                if (drs.Length == 0)//没有记录
                {
                    if (!string.IsNullOrEmpty(paraInfo))
                    {
                        string[] insert = { paraID, paraInfo };
                        Record = new List<string>(insert);
                        RecordList.Add(Record);
                    }
                }
                else//有记录
                {
                    if (paraInfo.Trim() != drs[0]["info"].ToString().Trim())
                    {
                        // The paraid is quoted with its single quotes doubled and added to the IN
                        // list for the update select.
                        updatesqlwh.Append(",'" + paraID.Trim().Replace("'", "''") + "'");
                        // An update entry holds the existing row id and the new value, matching
                        // the ID and info placeholders.
                        string[] supdate = { drs[0]["id"].ToString().Trim(), paraInfo };
                        Record = new List<string>(supdate);
                        RecordListSWB.Add(Record);
                    }
                }
            }
            bool insertb = true;
            if (RecordList.Count > 0) insertb = Bll1.BatchInsert(SelSql, InsertSql, ListListID, ListListValue, ListParaInfoID, RecordList, fN);
            int updates = 0;
            if (RecordListSWB.Count > 0)
            {
                // The select limits the batch update to the changed paraids in module 3.
                string selectStr = "select id,info from QH_pList where paraid in(" + updatesqlwh.ToString().Substring(1) + ") and [Module]='3'";
                updates = Bll1.BatchUpdate(selectStr, UpdateSql, UfN, RecordListSWB);
            }
            // Success needs the update count to equal the number of changed rows and the insert to
            // succeed; with nothing to change, 0 equals 0.
            if (updates == RecordListSWB.Count)
                if (insertb)
                    return true;
            return false;
        }

        //返回按钮
        protected void Button1_Click(object sender, EventArgs e)
        {
            //刷新左框架内容
            string id1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
            // The back button reloads the navigation frame with the same query values, written
            // straight into the response.
            string id2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
            string id3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
            string Mdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            string Page = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            string Sel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];
            Response.Write("<script> window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + Server.UrlEncode(id1) + "&id2=" + Server.UrlEncode(id2) + "&id3=" + Server.UrlEncode(id3) + "&Mdl=" + Server.UrlEncode(Mdl) + "&Page=" + Server.UrlEncode(Page) + "&Sel=" + Server.UrlEncode(Sel) + "';</script>");
        }

        //得到展示图片列表(图片名-图片地址)
        private string GetUpImgString()
        {
            // HdnImg is split on backticks into alternating name and url slots, so n entries give
            // 2n parts, and an odd trailing part is ignored.
            StringBuilder sb = new StringBuilder();
            string[] imgs = HdnImg.Value.Split('`');
            int n = 0;//有效图片序号
            for (int i = 0; i < imgs.Length / 2; i++)
            {
                // Pairs with an empty url are skipped, and n counts only the kept images, so
                // default names are numbered without gaps.
                if (imgs[2 * i + 1] == "") continue;
                n++;
                // For parts of empty, a.jpg, Side and empty, the first pair is kept with default
                // number 1 and the second is dropped for its empty url.
                string name = imgs[2 * i] == "" ? "图片" + n : imgs[2 * i];//留空采用默认名称
                // Hyphens and commas in names become their full-width forms, so the comma and
                // first-hyphen splits in SetImgList read the list back correctly.
                name = name.Replace("-", "－").Replace(",", "，");
                sb.Append("," + name + "-" + imgs[2 * i + 1]);
            }
            // The leading comma is removed, and an empty list is returned as an empty string.
            if (sb.Length > 0) return sb.ToString().Substring(1);
            return "";
        }
    }
}
