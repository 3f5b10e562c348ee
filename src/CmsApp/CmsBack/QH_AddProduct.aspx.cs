/*
 * Builds and handles an admin form for adding one product record. On the first load it fills in a
 * suggested product code, the next sort order, tag and brand pickers, content-tab links, and
 * inputs for custom parameters read from QH_Parameter and QH_List. BindPtID must run before
 * SelfDataToBind, because it sets the strID field that the parameter query uses. The hidden fields
 * HdnPlist and HdID carry the parameter layout to the postback. There, BtnSave_Click inserts the
 * QH_Product row, reads back its id, lets SaveSelfField store the parameter answers, and rebuilds
 * the static pages when the item is marked passed.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TProcess;
using BLL1;
using System.Text;
using System.Text.RegularExpressions;

namespace CmsApp.CmsBack
{
    public partial class QH_AddProduct : System.Web.UI.Page
    {
        /// <summary>
        /// HTML table rows for the custom parameter inputs, built by SelfDataToBind; it is
        /// protected, so the page's markup can read it.
        /// </summary>
        protected string strSelf;
        /// <summary>
        /// Column id from the ColumnID query value, or empty when that value is absent. BindPtID
        /// sets it, and SelfDataToBind reads it later in the same request.
        /// </summary>
        private string strID;
        private BLL Bll1 = new BLL();
        protected void Page_Load(object sender, EventArgs e)
        {            
            // When JudgeLogin returns false the page stops here, and no list or default value is
            // bound.
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1)) { return; }
            // Binding runs only on the first request, so a postback keeps the values the user
            // typed.
            if (!IsPostBack)
            {
                BindPtID();
                TagsDataToBind();
                BrandDataBind();
                // Must come after BindPtID, which sets strID; otherwise only parameters with
                // columnID '0' would match.
                SelfDataToBind();
                if (Convert.ToBoolean(Bll1.ExecuteScalar("select top 1 WeixinOn from QH_WeixinSet"))) Weixin.Style["display"] = "";

                // The array is indexed by column order: [0] is MobileOn as text and [1] is Author.
                string[] strAs = Bll1.DAL1.ReadDataReaderStringArray("select top 1 MobileOn, Author from QH_SiteInfo",2);
                if (strAs[1] != null) Author.Value = strAs[1];
                if (strAs[0] == "False")
                    MobileTr.Style["display"] = "none";
                BindProductContentFL();
                // The next sort order is the largest Order1 plus one, or 1 when the table is
                // empty; a maximum of 7 gives 8.
                no_order.Value = Convert.ToString(Bll1.DAL1.ExecuteScalar("select iif(IsNull(max(Order1)),1,max(Order1)+1) from QH_Product"));
            }
        }

        /// <summary>
        /// Turns each content-category name into a numbered link: the third name becomes Now(3)
        /// with id a3. The PCList cell and the MainUE row are shown only when at least one name
        /// exists.
        /// </summary>
        private void BindProductContentFL()
        {
            ArrayList fltext = Bll1.DAL1.ReadDataReaderAL("select name from ProductContentFL order by CLNG(no_order) asc,id asc");
            // With a null list, both rows keep whatever display the markup gives them.
            if (fltext == null) return;
        
            string strHtml = "<a href=\"javascript:Now({Num})\" id=\"a{Num}\">{Name}</a> &nbsp;&nbsp;&nbsp;&nbsp;";
            string strHtml1 = "";
            int i = 0;
            foreach (string item in fltext)
            {
                i++;
                strHtml1 += strHtml.Replace("{Num}", i.ToString()).Replace("{Name}", item);
            }
            if (i > 0)
            {
                this.PCList.Style["display"] = "";
                this.PCList.InnerHtml = strHtml1;
                this.MainUE.Style["display"] = "";
            }
        }

        /// <summary>
        /// 最终获取指定栏目
        /// </summary>
        private void BindPtID()
        {
            // Without a ColumnID, neither the thumb-size script nor a suggested product code is
            // set.
            strID = Request.QueryString["ColumnID"] == null ? "" : Request.QueryString["ColumnID"];
            if (strID == "") { return; }
            OleDbParameter[] thumbParameters = { new OleDbParameter("@id", strID) };
            // Startup script that copies this column's ThumbSize into the HdnTSize element on the
            // client.
            ClientScript.RegisterStartupScript(GetType(), "Init", "<script>$(\"HdnTSize\").value='" + Bll1.ReadDataReader("select ThumbSize from QH_Column where id=@id", thumbParameters) + "'</script>");

            string strSql = "select iif(isnull(PtIDPre),'',PtIDPre) from QH_Column where id=@id";
            OleDbParameter[] parameters ={new OleDbParameter("@ID",strID)};
            string sPtIDPre = Bll1.ReadDataReader(strSql, parameters);
            sPtIDPre = sPtIDPre == "" ? "" : sPtIDPre;
            // A column with its own prefix numbers its products separately from all other columns.
            if (sPtIDPre != "")
            {
                OleDbParameter[] maxParameters = { new OleDbParameter("@ColumnID", strID) };
                // Takes the code of the most recently inserted product in this column (the highest
                // id), not the numerically largest code.
                string strMaxPt = Bll1.ReadDataReader("select top 1 Product_id from QH_Product where ColumnID=@ColumnID order by id desc", maxParameters);//取最大
                strMaxPt = sPtIDPre == "" ? strMaxPt : strMaxPt.Replace(sPtIDPre, "");
                // Strips the prefix and adds one to the rest. Example: prefix "AB" and last code
                // "AB0012" give "0012", then 12, then 13. Anything that is not all digits, or is
                // ten or more characters long, restarts at 1; the length limit keeps int.Parse
                // within int range.
                int iPtID = Regex.IsMatch(strMaxPt, @"^\d+$") && strMaxPt.Length < 10 ? int.Parse(strMaxPt) + 1 : 1;
                // "#0000" pads to at least four digits, so 13 becomes "AB0013", while 12345 stays
                // "AB12345".
                Product_id.Value = sPtIDPre + iPtID.ToString("#0000");
                return;
            }
            // Columns with no prefix share one sequence, so the latest code is looked up across
            // every such column whose Module is '3'.
            string strStrc = Bll1.DAL1.GetINString("select id from QH_Column where [Module]='3' and (PtIDPre='' or isnull(PtIDPre))");
            string strMax = Bll1.ReadDataReader("select top 1 Product_id from QH_Product where ColumnID in(" + strStrc + ") order by id desc");//取最大
            // Same rule without a prefix: a last code of "0099" gives 100, shown as "0100".
            int strInt = Regex.IsMatch(strMax, @"^\d+$") && strMax.Length<10 ? int.Parse(strMax) + 1 : 1;
            Product_id.Value = strInt.ToString("#0000");
        }

        private void TagsDataToBind()
        {
            Bll1.ReaderBind("SELECT [TagsName] FROM [QH_Tags] where [Module]='3'", DDLTags, "TagsName");
        }

        /// <summary>
        /// Lists brands as clickable spans separated by commas. It adds a line break once the
        /// running length (each name plus one for its comma) passes 31. Two 15-character names
        /// reach 32, so a break follows the second.
        /// </summary>
        private void BrandDataBind()
        {
            ArrayList brands = Bll1.DAL1.ReadDataReaderAL("select Brand from QH_ProductBrand");
            StringBuilder strBrand = new StringBuilder("&nbsp;");
            int lineLen = 0;
            foreach (string item in brands)
            {
                lineLen += item.Length + 1;
                strBrand.Append("<span  onclick=SelB(this) onmouseover =\"B(this)\"  onmouseout=\"G(this)\">" + item + "</span>,");
                if (lineLen > 31)
                {
                    strBrand.Append("<br>&nbsp;");
                    lineLen = 0;
                }
            }
            // TrimEnd removes only a comma at the very end, which is there when the last brand did
            // not trigger a break.
            BrandList.InnerHtml = strBrand.ToString().TrimEnd(',');
        }

        //个性参数获取
        private void SelfDataToBind()
        {
            // Collects one table row per parameter, using the label/input template below.
            StringBuilder str_Description = new StringBuilder();
            string strHTML = "<tr>\n<td align=right>{0}：</td>\n<td align=left>{1}</td>\n</tr>\n";

            //个性数据
            string strSql = "select id,name,type,wr_ok,columnID from QH_Parameter where [Module]='3'and (columnID='0'or columnID=@columnID) order by no_order asc,id asc";
            // When strID is empty, only the parameters shared by all columns (columnID '0') match.
            OleDbParameter[] parameters ={
                    new OleDbParameter("@columnID",strID),
                };
            DataTable dt = Bll1.GetDataTable(strSql, parameters);
            if (dt == null) { return; }

            StringBuilder str = new StringBuilder();
            foreach (DataRow dr in dt.Rows)
            {
                // Builds a quoted id list such as ,'4','7'; Substring(1) later drops the leading
                // comma for the IN clause.
                str.Append("," + "'" + dr["id"] + "'");
            }
            DataTable dtT = null;
            // With no parameters the option query is skipped, dtT stays null, and the method
            // returns without setting strSelf, HdID or HdnPlist.
            if (str.Length > 0)
            {
                dtT = Bll1.GetDataTable("select * from QH_List where BigId in(" + str.ToString().Substring(1) + ") order by no_order asc,id asc");
            }
            if (dtT == null) { return; }
            // NeedWR lists the required inputs as "|elementId,name" entries for HdID. strList
            // lists every parameter as a type letter plus id for HdnPlist, which SaveSelfField
            // later reads back.
            string NeedWR = "";
            string strWRList = "";
            string strList = "";
            foreach (DataRow dr in dt.Rows)
            {
                string mark = "";
                // A required parameter (wr_ok true) gets a red star before its label.
                if ((bool)dr["wr_ok"])
                {
                    mark = "<font color=red>*</font>";
                }
                switch (dr["type"].ToString()) //按参数类型输出
                {
                    case "0":
                        // Type 0 is a single-line text box posted as N{id}; it is recorded with
                        // the letter S.
                        str_Description.Append(string.Format(strHTML, mark + dr["name"].ToString(), "<input name='N" + dr["id"].ToString() + "' id='S_N" + dr["id"].ToString() + "' type='text' maxlength=200 >"));
                        strList += "|S" + dr["id"].ToString();
                        // Only required parameters are added to NeedWR.
                        if (!(bool)dr["wr_ok"]) { continue; }
                        NeedWR = NeedWR + "|S_N" + dr["id"].ToString() + "," + dr["name"].ToString();
                        continue;
                    case "1":
                        // Type 1 is a drop-down whose first option posts "0". SaveSelfField stores
                        // that value, because it is not empty.
                        StringBuilder strSelect = new StringBuilder("<select name=\"N" + dr["id"].ToString() + "\" id=\"X_N" + dr["id"].ToString() + "\">");
                        strSelect.Append("<option value='0' >留白</option>"); 
                        // The options are the QH_List rows whose BigId equals this parameter's id,
                        // sorted by no_order.
                        DataRow[] s_dr = dtT.Select("BigId='" + dr["id"].ToString() + "'", "no_order asc");
                        for (int k = 0; k < s_dr.Length; k++)
                        {
                            strSelect.Append("<option value='" + HttpUtility.HtmlAttributeEncode(s_dr[k]["info"].ToString()) + "' >" + s_dr[k]["info"].ToString() + "</option>");
                        }
                        strSelect.Append("</select>");
                        str_Description.Append(string.Format(strHTML, mark + dr["name"].ToString(), strSelect.ToString()));
                        strList += "|X" + dr["id"].ToString();
                        if (!(bool)dr["wr_ok"]) { continue; }
                        NeedWR = NeedWR + "|X_N" + dr["id"].ToString() + "," + dr["name"].ToString();
                        continue;
                    case "2":
                        // Type 2 is a textarea, but it is recorded with S like type 0, so both are
                        // saved the same way.
                        str_Description.Append(string.Format(strHTML, mark + dr["name"].ToString(), "<textarea name=\"N" + dr["id"].ToString() + "\" id=\"S_N" + dr["id"].ToString() + "\" cols=\"50\" rows=\"4\" runat=server onkeydown=\"checklength(this,200);\" onblur=\"maxtext(this,200)\"  ></textarea>"));
                        strList += "|S" + dr["id"].ToString();
                        if (!(bool)dr["wr_ok"]) { continue; }
                        NeedWR = NeedWR + "|S_N" + dr["id"].ToString() + "," + dr["name"].ToString();
                        continue;
                    // Type 3 is a checkbox group. Each box gets its own name, N{id}C{n}, counted
                    // from 0, and x3 ends as the number of boxes.
                    case "3":
                        DataRow[] s_dr3 = dtT.Select("BigId='" + dr["id"].ToString() + "'", "no_order asc");
                        int x3 = 0;
                        StringBuilder strSelect3 = new StringBuilder();
                        for (int k = 0; k < s_dr3.Length; k++)
                        {
                            // The same n is used in the name and the id; the post-increment runs
                            // only after the id is built.
                            strSelect3.Append("<input name=\"N" + dr["id"].ToString() + "C" + x3 + "\" id=\"C_N" + dr["id"].ToString() + "C" + x3++ + "\" type=\"checkbox\" value='" + HttpUtility.HtmlAttributeEncode(s_dr3[k]["info"].ToString()) + "' >" + s_dr3[k]["info"].ToString() + "&nbsp;&nbsp;&nbsp;");
                        }
                        str_Description.Append(string.Format(strHTML, mark + dr["name"].ToString(), strSelect3.ToString()));
                        // The count goes into the entry so SaveSelfField can loop over every box
                        // name. Three options give "C5,3" and boxes N5C0 to N5C2.
                        strList += "|C" + dr["id"].ToString() + "," + x3;
                        if (!(bool)dr["wr_ok"]) { continue; }
                        NeedWR = NeedWR + "|C_N" + dr["id"].ToString() + "C," + x3 + "," + dr["name"].ToString();
                        continue;
                    case "4":
                        // Type 4 is a radio group: all buttons share the name N{id}, so at most
                        // one value is posted. Only the ids carry the index.
                        DataRow[] s_dr4 = dtT.Select("BigId='" + dr["id"].ToString() + "'", "no_order asc");
                        int x4 = 0;
                        StringBuilder strSelect4 = new StringBuilder();
                        for (int k = 0; k < s_dr4.Length; k++)
                        {
                            strSelect4.Append("<input name=\"N" + dr["id"].ToString() + "\" id=\"R_N" + dr["id"].ToString() + "R" + x4++ + "\" type=\"radio\" value='" + HttpUtility.HtmlAttributeEncode(s_dr4[k]["info"].ToString()) + "' >" + s_dr4[k]["info"].ToString() + "&nbsp;&nbsp;&nbsp;");
                        }
                        str_Description.Append(string.Format(strHTML, mark + dr["name"].ToString(), strSelect4.ToString()));
                        strList += "|R" + dr["id"].ToString();
                        if (!(bool)dr["wr_ok"]) { continue; }
                        NeedWR = NeedWR + "|R_N" + dr["id"].ToString() + "R," + x4 + "," + dr["name"].ToString();
                        continue;
                    // Any other type produces no input and no list entry.
                    default: continue;
                }
            }
            strSelf = str_Description.ToString();
            // Drops the leading '|' so the lists split cleanly: "|S4|X7" becomes "S4|X7".
            HdID.Value = NeedWR == "" ? NeedWR : NeedWR.Substring(1);
            HdnPlist.Value = strList == "" ? strList : strList.Substring(1);           
        }

        //写入数据
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // A ColumnID is required; without it the failure alert is shown and nothing is stored.
            string strClsID = Request.QueryString["ColumnID"] == null ? "" : Request.QueryString["ColumnID"];
            if (strClsID == "")
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "InsertFail", "<script>alert('添加失败！');</script>");
                return;
            }
            //上传文件组合
            string strImageUrl = GetUpImgString();
            // Backtick-separated values from the client. The code reads parts 0 to 15, so the
            // posted value must hold at least sixteen parts.
            string[] strOtherInfo = HdnValue.Value.Split('`');
            // Pairs by position with info1. Note that the Key column takes the Tags field,
            // displayImg takes the image list from GetUpImgString, and ImageUrl takes part 8.
            string strColumns1 = "ColumnID,Title,Product_id,SpecialName,Memo1,Key,Price,Content,AddDate,ModyDate,ImageUrl,LinkUrl,displayImg,Author,firstPageShow,TopShow,Access,ctitle,KeyW,Description,hits,Annex,ThumbUrl,NewProduct,Elite,Brand,WeixinShow,ContentMobile,Passed,spec,content1,content2,content3,content4,content5,Order1";
            // Turns the encoded &lt;, &gt; and &#39; back into characters before storing.
            string strUE1 = TxtContent1.Value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&#39;", "'").Trim();
            string[] strUEs = new string[5];
            // HdnUENum names which of UE1 to UE5 is the one edited in TxtContent1. With "2",
            // content2 comes from TxtContent1 and the other four come from the posted UE fields.
            int ueNum = int.Parse(HdnUENum.Value);
            for (int i = 1; i < 6; i++)
            {
                strUEs[i - 1] = ueNum == i ? strUE1 : Request.Form["UE" + i].Replace("&lt;", "<").Replace("&gt;", ">").Replace("&#39;", "'").Trim();
            }

            string[] info1 ={ strClsID, strOtherInfo[0].Trim(), Request.Form["Product_id"].Trim(),Request.Form["SpecialName"].Trim(), Request.Form["Memo1"].Trim().Replace("&lt;", "<").Replace("&gt;", ">"), Request.Form["Tags"].Trim(),
                             Request.Form["Price"].Trim(),TxtContent.Value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&#39;", "'"),strOtherInfo[5].Trim(), strOtherInfo[6].Trim () ,
                                strOtherInfo[8].Trim (), Request.Form["LinkUrl"].Trim (),strImageUrl,strOtherInfo[3].Trim (),strOtherInfo[1],strOtherInfo[2],strOtherInfo[7],ctitle.Value.Trim (),keywords.Value,description.Value,
                                strOtherInfo[4].Trim (),strOtherInfo[9].Trim (), strOtherInfo[10].Trim() ,strOtherInfo[11],strOtherInfo[12],Request.Form["Brand"].Trim () ,strOtherInfo[13],TxtContentMbl.Value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&#39;", "'"),
                                Passed.Checked?"1":"0",strOtherInfo[14].Trim(),strUEs[0],strUEs[1],strUEs[2],strUEs[3],strUEs[4], strOtherInfo[15]};

            // Key is written in brackets so the SQL reads it as a column name; the values are
            // bound by parameter name.
            string strSql1 = @"insert into QH_Product(ColumnID,Title,Product_id,SpecialName,Memo1,[Key],Price,Content,AddDate,ModyDate,ImageUrl,LinkUrl,displayImg,Author,firstPageShow,TopShow,Access,ctitle,KeyW,Description,hits,Annex,ThumbUrl,NewProduct,Elite,Brand,WeixinShow,ContentMobile,Passed,spec,content1,content2,content3,content4,content5,Order1) values(@ColumnID,@Title,@Product_id,@SpecialName,@Memo1,@Key,@Price,@Content,@AddDate,@ModyDate,@ImageUrl,@LinkUrl,@displayImg,@Author,@firstPageShow,@TopShow,@Access,@ctitle,@KeyW,@Description,@hits,@Annex,@ThumbUrl,@NewProduct,@Elite,@Brand,@WeixinShow,@ContentMobile,@Passed,@spec,@content1,@content2,@content3,@content4,@content5,@Order1)";
            // Only a result of exactly 1 counts as a successful insert.
            if (Bll1.UpdateTable(strSql1, strColumns1, info1) == 1)
            {
                OleDbParameter[] idParameters = { new OleDbParameter("@ColumnID", strClsID), new OleDbParameter("@Product_id", Request.Form["Product_id"].Trim()), new OleDbParameter("@Title", strOtherInfo[0].Trim()) };
                // The insert does not return the new id, so the row is found again by column, code
                // and title. If those repeat, the highest id, which is the newest row, is taken.
                string strID = Bll1.ReadDataReader("select top 1 id from QH_Product where ColumnID=@ColumnID and Product_id=@Product_id and Title=@Title order by id desc ", idParameters);
                // If the parameter answers fail to save, the failure alert is shown, but the
                // product row inserted above remains.
                if (SaveSelfField(strID) == false)
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "InsertFail", "<script>alert('添加失败！');</script>");
                    return;
                }
                
                // These query values are passed on unchanged to the navigation frame after a
                // successful save.
                string idColumn1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
                string idColumn2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
                string idColumn3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
                string mdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
                string strMsg = "生成成功！";
                //生成---首页，详细页
                CreateStatic cs = new CreateStatic(Request.Url.AbsoluteUri);
                CreateStatic csm = null;
                // The mobile page generator is created only when the site's MobileOn flag is true.
                if (Convert.ToBoolean(Bll1.DAL1.ExecuteScalar("select top 1 MobileOn from QH_SiteInfo"))) csm = new CreateStatic(Request.Url.AbsoluteUri, "Mobile");
                string pcTemp = "", mobTemp = "";
                // Picks the active PC and mobile templates. Because each row overwrites the last,
                // the highest-id active template of each kind wins.
                List<string[]> tempList = Bll1.DAL1.ReadDataReaderListStr("select TemplatePath ,IsMobile from TemplateInfo where IsUsed=true order by id asc",2);
                foreach (string[] str in tempList)
                {
                    if (str[1] == "True") mobTemp = str[0];
                    else if (str[1] == "False") pcTemp = str[0];
                   
                }

                string strTpath = Server.MapPath("..\\template\\");
                string strAPath = strTpath + pcTemp + "/Module_home.aspx";
                string strAPath2 = strTpath + mobTemp + "/Mobile_home.aspx";
                // The home and detail pages are regenerated only when the item is marked passed
                // and the template file exists; otherwise no static page is touched.
                if (System.IO.File.Exists(strAPath) && Passed.Checked) cs.CreateHome(strAPath,"");
                if (System.IO.File.Exists(strAPath2) && csm !=null && Passed.Checked) csm.CreateHome(strAPath2, "m");
                strAPath = strTpath + pcTemp + "/Module_ProductDetails.aspx";
                strAPath2 = strTpath + mobTemp + "/Mobile_ProductDetails.aspx";
                if (System.IO.File.Exists(strAPath) && Passed.Checked) cs.CreateProductDetailsOne(strAPath, strID, strClsID, ref strMsg, false, false, "");
                if (System.IO.File.Exists(strAPath2) && csm != null && Passed.Checked) csm.CreateProductDetailsOne(strAPath2, strID, strClsID, ref strMsg, false, false, "m");
               
                // Shows the success alert and reloads the navigation frame with the encoded ids.
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "InsertOk", "<script>alert('添加成功！');window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + HttpUtility.JavaScriptStringEncode(idColumn1) + "&id2=" + HttpUtility.JavaScriptStringEncode(idColumn2) + "&id3=" + HttpUtility.JavaScriptStringEncode(idColumn3) + "&Mdl=" + HttpUtility.JavaScriptStringEncode(mdl) + "';</script>");
                return;
            }
            // Reached when the insert did not report exactly one row.
            Page.ClientScript.RegisterStartupScript(Page.GetType(), "InsertFail", "<script>alert('添加失败！');</script>");
        }
        //自定义字段写入
        private bool SaveSelfField(string listnm)
        {
            // A query that can return no rows, used only for the table's column layout.
            string strSql1 = "select top 1 * from QH_pList where 1<>1"; //初始化表
            string strSql2 = "insert into QH_pList(listid,paraid,info,[module]) values(@listid,@paraid,@info,@module)";

            // An empty product id falls back to "1".
            listnm = listnm == "" ? "1" : listnm;
            string[] strColumns = { "listid", "paraid", "info", "module" };
            // Rows are matched by listid and module "3" (the values in filter2), and paraid and
            // info are the fields written.
            string[] filter1 ={ "listid", "module" };
            string[] filter2 ={ listnm, "3" };
            string[] update1 ={ "paraid", "info" };
            List<List<string>> strValues = new List<List<string>>();

            // With no parameters on the form there is nothing to write, and the save counts as
            // done.
            if (HdnPlist.Value == "") { return true; }
            // Each entry begins with the letter that SelfDataToBind assigned to its input type.
            string[] nlist = HdnPlist.Value.Split('|');
            for (int ni = 0; ni < nlist.Length; ni++)
            {
                List<string> list1 = new List<string>();
                switch (nlist[ni].Substring(0, 1))//S单行,X单选,C多选,R单选
                {
                    case "S":
                        // Removing the letter leaves the id: "S12" gives "12" and the form field
                        // N12.
                        string snlist = nlist[ni].Replace("S", "");
                        string sstr = Request.Form["N" + snlist];
                        // Empty answers are skipped, so no row is written for them.
                        if (string.IsNullOrEmpty(sstr)) { continue; }
                        list1 = new List<string>(new string[] { snlist, sstr.Replace("&lt;", "<").Replace("&gt;", ">") });
                        strValues.Add(list1);
                        continue;
                    case "X":
                        string snlistx = nlist[ni].Replace("X", "");
                        string sstrx = Request.Form["N" + snlistx];
                        if (string.IsNullOrEmpty(sstrx)) { continue; }
                        list1 = new List<string>(new string[] { snlistx, sstrx });
                        strValues.Add(list1);
                        continue;
                    case "C":
                        // Splits an entry such as "C5,3" into the id and the box count, then reads
                        // N5C0 to N5C2. Checked values are joined with '-': checking Red and Blue
                        // gives "-Red-Blue", stored as "Red-Blue".
                        string[] mf = nlist[ni].Split(',');
                        string snlistc = mf[0].Replace("C", "");
                        string mfinfo = "";
                        for (int n = 0; n < int.Parse(mf[1]); n++)
                        {
                            string nn = "N" + snlistc + "C" + n;
                            string valus = Request.Form[nn] == null ? "" : Request.Form[nn];
                            mfinfo += valus == "" ? "" : "-" + valus;
                        }
                        // A group with no box checked is skipped.
                        if (mfinfo == "") { continue; }
                        list1 = new List<string>(new string[] { snlistc, mfinfo.Substring(1) });
                        strValues.Add(list1);
                        continue;
                    case "R":
                        string snlistr = nlist[ni].Replace("R", "");
                        // Radio buttons share one name, so a single form value holds the chosen
                        // option.
                        string sstrr = Request.Form["N" + snlistr];
                        if (!string.IsNullOrEmpty(sstrr))
                        {
                            list1 = new List<string>(new string[] { snlistr, sstrr });
                            strValues.Add(list1);
                        }
                        continue;
                }
            }
            // The collected (paraid, info) pairs are written for this product in one batch.
            return Bll1.BatchInsert(strSql1, strSql2, filter1, filter2, update1, strValues, strColumns);
        }
        protected void Button1_Click(object sender, EventArgs e)
        {
            // Navigates back to the listing without saving, using the same query values as a
            // successful save.
            string idColumn1 = Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"];
            string idColumn2 = Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"];
            string idColumn3 = Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"];
            string mdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            // The script is written straight into the response rather than registered as a startup
            // script.
            Response.Write("<script> window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + HttpUtility.JavaScriptStringEncode(idColumn1) + "&id2=" + HttpUtility.JavaScriptStringEncode(idColumn2) + "&id3=" + HttpUtility.JavaScriptStringEncode(idColumn3) + "&Mdl=" + HttpUtility.JavaScriptStringEncode(mdl) + "';</script>");
        }
        //图片数组赋值
        private string GetUpImgString()
        {
            // Turns HdnImg into "label-path" entries joined by commas. The hidden value holds
            // backtick-separated pairs: a label, then a path.
            StringBuilder str_image = new StringBuilder();
            string strULoad = HdnImg.Value;
            string[] cimage = strULoad.Split('`'); //开始
            int x = 0;
            // Integer division ignores an odd trailing part.
            for (int i = 0; i < (cimage.Length / 2); i++)
            {
                // A pair with an empty path is dropped and does not advance the count.
                if (cimage[2 * i + 1] == "") { continue; }
                x++;
                // A blank label becomes the default label plus the running count of kept images;
                // with "`a.jpg`Logo`b.jpg", the first image gets the number 1.
                string strtp = cimage[2 * i] == "" ? "图片" + x : cimage[2 * i];
                // Hyphens and commas in labels are swapped for full-width forms so they cannot be
                // mistaken for the separators used here.
                strtp = strtp.Replace("-", "－").Replace(",", "，");
                str_image.Append("," + strtp + "-" + cimage[2 * i + 1]);
            }
            if (str_image.Length > 0)
            {
                // Removes the leading comma; with no images the method returns an empty string.
                return str_image.ToString().Substring(1);
            }
            return "";
        }
    }
}
