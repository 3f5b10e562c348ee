/*
 * Adds a download item to a content column in the back office. On the first GET, Page_Load reads
 * the column id from the query string, fills the tag list and builds HTML rows for the column's
 * custom fields. It also prefills the author and the next sort order. The field layout is recorded
 * in two hidden fields. On save, BtnSave_Click stores an optional image, inserts the item, and
 * finds its new id. SaveSelfField then uses the layout in HdnPlist to write the custom-field
 * answers before static pages are regenerated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using OleDbHelper;
using System.Data.OleDb;
using BLL1;

namespace CmsApp.CmsBack
{
    public partial class QH_AddDownload : System.Web.UI.Page
    {
        /// <summary>
        /// One data-access facade per page instance; every query in this page goes through it or
        /// its DAL1.
        /// </summary>
        private BLL Bll1 = new BLL();
        /// <summary>
        /// Generated table-row HTML for the custom fields. It is filled only on the first GET, so
        /// on postbacks it stays null.
        /// </summary>
        protected string strSelf;
        /// <summary>
        /// Column id from the query string. It is set only during the first GET; a postback gets a
        /// new page instance, so BtnSave_Click reads the query string again.
        /// </summary>
        private string strID;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Stops all processing when the login check fails.
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1)) return;

            if (!IsPostBack)
            {
                //获取页面传过来的参数
                strID = Request.QueryString["ColumnID"] == null ? "" : Request.QueryString["ColumnID"];

                // Without a column id, the page does no binding and no prefill at all.
                if (strID == "") return;

                TagsDataToBind();
                SelfDataToBind();

                //查数据库，得到推荐作者默认值
                Author.Value = Convert.ToString( Bll1.DAL1.ExecuteScalar("select Author from QH_SiteInfo where id=1"));

                // Next sort order is the current maximum plus one, or 1 when the table is empty
                // (max is null). For example, a maximum of 7 gives 8.
                no_order.Value = Convert.ToString(Bll1.DAL1.ExecuteScalar("select iif(IsNull(max(Order1)),1,max(Order1)+1) from QH_Download"));
            }
        }

        //绑定标签
        private void TagsDataToBind()
        {
            // Only tags whose Module is '4' are offered, matching the module value used for this
            // page's parameters and saved field values.
            Bll1.ReaderBind("SELECT [TagsName] FROM [QH_Tags] where [Module]='4'", DDLTags, "TagsName");
        }

        //自定义字段绑定
        private void SelfDataToBind()
        {
            // Renders one table row per custom parameter of module 4 that is either global
            // (columnID '0') or belongs to this column. It also builds two pipe-separated
            // descriptors: HdnPlist, which SaveSelfField later parses, and HdID, which lists the
            // required fields.
            StringBuilder sb = new StringBuilder();
            string strTr = @"<tr>
<td align=right>{0}：</td>
<td align=left>{1}</td>
</tr>
";
            // The explicit this.strID is the column id field; a local variable named strID is
            // declared further down and shadows it after that point.
            DataTable dtPara = Bll1.GetDataTable(@"select id,name,type,wr_ok,columnID from QH_Parameter where [Module]='4'and (columnID='0'or columnID=@columnID) order by CLNG(no_order) asc,id asc", 
                new OleDbParameter[] { new OleDbParameter("@columnID",this.strID) });
            // A null table leaves strSelf null and both hidden fields unchanged.
            if (dtPara == null) return;
            StringBuilder sb1 = new StringBuilder();
            foreach (DataRow dr in dtPara.Rows)
            {
                // Builds a quoted, comma-led id list, for example ",'5','7'". The leading comma is
                // dropped with Substring(1) below.
                sb1.Append(",'" + dr["id"] + "'");
            }
            DataTable dtList = null;
            // With no parameter rows, dtList stays null and the method returns, so no custom
            // fields are rendered.
            if (sb1.Length > 0)
                dtList = Bll1.GetDataTable("select * from QH_List where BigId in(" + sb1.ToString().Substring(1) + ") order by CLNG(no_order) asc,id asc");
            if (dtList == null) return;

            string sText = "";

            //串字符,格式：文本框ID,
            string strID = "";
            // Each entry is a type letter plus parameter id: S for text and textarea, X for
            // select, R for radio. Checkboxes add the option count, as in C7,3.
            string strPlist = "";//串radio、checkbox、droplist
            foreach (DataRow dr in dtPara.Rows)
            {
                string strRequired = "";
                // wr_ok marks a required parameter. It adds a red star to the label and an entry
                // to HdID.
                if ((bool)dr["wr_ok"])
                {
                    strRequired = "<font color=red>*</font>";
                }
                switch (dr["type"].ToString())
                {
                    case "0":
                        // Type 0 is a single-line text box. It posts under the name N{id}, and its
                        // id carries the S_ prefix.
                        sb.Append(string.Format(strTr, strRequired + dr["name"].ToString(), "<input name='N" + dr["id"].ToString() + "' id='S_N" + dr["id"].ToString() + "' type='text' maxlength=200 >"));
                        strPlist = strPlist + "|S" + dr["id"].ToString();
                        if ((bool)dr["wr_ok"])
                        {
                            strID = strID + "|S_N" + dr["id"].ToString() + "," + dr["name"].ToString();
                        }
                        break;

                    case "1":
                        sText = "<select name=\"N" + dr["id"].ToString() + "\" id=\"X_N" + dr["id"].ToString() + "\">";
                        StringBuilder sText1 = new StringBuilder(sText);
                        // A leading option with value '0' lets the user leave the select
                        // unanswered.
                        sText1.Append("<option value='0' >留白</option>");
                        // Options come from QH_List rows whose BigId equals this parameter's id,
                        // in no_order order.
                        DataRow[] dra = dtList.Select("BigId='" + dr["id"].ToString() + "'", "no_order asc");
                        for (int i = 0; i < dra.Length; i++)
                        {
                            DataRow dr1 = dra[i];
                            sText1.Append("<option value='" + HttpUtility.HtmlAttributeEncode(dr1["info"].ToString()) + "' >" + dr1["info"].ToString() + "</option>");
                        }

                        sText1.Append( "</select>");
                        sb.Append(string.Format(strTr, strRequired + dr["name"].ToString(), sText1.ToString()));
                        strPlist = strPlist + "|X" + dr["id"].ToString();
                        if ((bool)dr["wr_ok"])
                        {
                            strID = strID + "|X_N" + dr["id"].ToString() + "," + dr["name"].ToString();
                        }
                        break;

                    case "2":
                        // Type 2 is a textarea. It posts under N{id} like a text box, so it shares
                        // the S code in HdnPlist.
                        sb.Append(string.Format(strTr, strRequired + dr["name"].ToString(), "<textarea name=\"N" + dr["id"].ToString() + "\" id=\"S_N" + dr["id"].ToString() + "\" cols=\"50\" rows=\"4\" runat=server onkeydown=\"checklength(this,200);\" onblur=\"maxtext(this,200)\"  ></textarea>"));
                        strPlist = strPlist + "|S" + dr["id"].ToString();
                        if ((bool)dr["wr_ok"])
                        {
                            strID = strID + "|S_N" + dr["id"].ToString() + "," + dr["name"].ToString();
                        }
                        break;

                    case "3":
                        DataRow[] dra1 = dtList.Select("BigId='" + dr["id"].ToString() + "'", "no_order asc");
                        int n1 = 0;
                        sText1 = new StringBuilder();
                        for (int i = 0; i < dra1.Length; i++)
                        {
                            DataRow dr1 = dra1[i];
                            // Each checkbox gets its own name, N{id}C0, N{id}C1 and so on.
                            // SaveSelfField therefore needs the count n1 to know which names to
                            // read.
                            sText1.Append("<input name=\"N" + dr["id"].ToString() + "C" + n1 + "\" id=\"C_N" + dr["id"].ToString() + "C" + (n1++) + "\" type=\"checkbox\" value='" + HttpUtility.HtmlAttributeEncode(dr1["info"].ToString()) + "' >" + dr1["info"].ToString() + "&nbsp;&nbsp;&nbsp;");
                        }
                        sb.Append(string.Format(strTr, strRequired + dr["name"].ToString(), sText1.ToString()));
                        // Example: parameter 7 with three options adds "|C7,3".
                        strPlist = strPlist + "|C" + dr["id"].ToString() + "," + n1;
                        if ((bool)dr["wr_ok"])
                        {
                            strID = strID + "|C_N" + dr["id"].ToString() + "C," + n1 + "," + dr["name"].ToString();
                        }
                        break;

                    case "4":
                        DataRow[] dra2 = dtList.Select("BigId='" + dr["id"].ToString() + "'", "no_order asc");
                        int n2 = 0;
                        sText1 = new StringBuilder();
                        for (int i = 0; i < dra2.Length; i++)
                        {
                            DataRow dr1 = dra2[i];
                            // All radios of one parameter share the name N{id}, so at most one
                            // value is posted and no count is needed.
                            sText1.Append("<input name=\"N" + dr["id"].ToString() + "\" id=\"R_N" + dr["id"].ToString() + "R" + (n2++) + "\" type=\"radio\" value='" + HttpUtility.HtmlAttributeEncode(dr1["info"].ToString()) + "' >" + dr1["info"].ToString() + "&nbsp;&nbsp;&nbsp;");
                        }
                        sb.Append(string.Format(strTr, strRequired + dr["name"].ToString(), sText1.ToString()));
                        strPlist = strPlist + "|R" + dr["id"].ToString();
                        if ((bool)dr["wr_ok"])
                        {
                            strID = strID + "|R_N" + dr["id"].ToString() + "R," + n2 + "," + dr["name"].ToString();
                        }
                        break;
                }
            }
            strSelf = sb.ToString();
            // Leading pipes are removed. For example, "|S5|C7,3" becomes "S5|C7,3".
            HdID.Value = strID == "" ? strID : strID.Substring(1);
            HdnPlist.Value = strPlist == "" ? strPlist : strPlist.Substring(1);
        }

        /// <summary>
        /// Saves a new download item. The steps run in this order: validate the column id,
        /// optionally store the image, insert the item, find its id, save the custom fields, then
        /// regenerate pages and refresh the navigation frame.
        /// </summary>
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            //获得栏目ID
            string strColumnID = Request.QueryString["ColumnID"] == null ? "" : Request.QueryString["ColumnID"];
            if (strColumnID == "")
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "InsertFail", "<script>alert('添加失败！');</script>");
                return;
            }

            // Existing image path; it is kept as ImageUrl when no file is uploaded.
            string strImg = columnimg.Value;//原图片
            string strU = upload1.Value;//原图片
            HttpPostedFile oFile = upload1.PostedFile;
            int nFileLen = oFile.ContentLength;
            if (nFileLen != 0)
            {
                string LogoPath = Server.MapPath("../upload/");
                if (!System.IO.Directory.Exists(LogoPath))
                {
                    System.IO.Directory.CreateDirectory(LogoPath);
                }
                // Takes the text after the last dot, upper-cased. For "a.photo.png" this gives
                // "PNG". A name with no dot yields the whole name, which then fails the check.
                string Extension = strU.Substring(strU.LastIndexOf(".") + 1).ToUpper();
                if (Extension == "JPG" || Extension == "BMP" || Extension == "GIF" || Extension == "PNG")
                {
                    string p = "";
                    // GetPicSize returns the size limit and sets p to the text shown in the
                    // message.
                    if (nFileLen > Bll1.GetPicSize(ref p))
                    {
                        Page.ClientScript.RegisterStartupScript(Page.GetType(), "2big", "<script>alert('对不起，栏目图片大小不能大于" + p + "');</script>");
                        return;
                    }
                    // The file name is a timestamp down to milliseconds, for example
                    // 20240101120000123.PNG.
                    strImg = "../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + Extension;
                    oFile.SaveAs(Server.MapPath(strImg));
                }
                else
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "Ext", "<script>alert('对不起，请选择正确的图片！');</script>");
                    return;
                }
            }
  
            // HdnValue carries the item's form values joined by backticks. It needs at least 12
            // segments, indices 0 to 11, or the array reads below throw.
            string[] vs = HdnValue.Value.Split('`');

            // Names and Cmdvalues are matched by position, so both lists must keep the same
            // 20-column order. For example, vs[10] is DownloadUrl and vs[11] is Order1.
            string Cmdnames = "ColumnID,Title,DownloadUrl,FileSize,BriefIntro,Content,AddDate,ModyDate,Author,firstPageShow,TopShow,ctitle,KeyW,Description,Access,DLAccess,hits,Tags,ImageUrl,Order1";
            string[] Cmdvalues = new string[] {	
                strColumnID,vs[0].Trim(),vs[10].Trim(),vs[9].Trim(),Request.Form["BriefIntro"].Trim().Replace("&lt;", "<").Replace("&gt;", ">"),
                TxtContent.Value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&#39;", "'"),
                vs[5].Trim(),vs[6].Trim(),vs[3].Trim(),vs[1].Trim(),
                vs[2].Trim(),ctitle.Value.Trim(),keywords.Value,description.Value,vs[7].Trim(),vs[8].Trim(),vs[4].Trim(),Request.Form["Tags"].Trim(),strImg,vs[11]
            };

            string sql = @"insert into QH_Download(ColumnID,Title,DownloadUrl,FileSize,BriefIntro,Content,AddDate,ModyDate,Author,firstPageShow,TopShow,ctitle,KeyW,Description,Access,DLAccess,hits,Tags,ImageUrl,Order1) 
                        values(@ColumnID,@Title,@DownloadUrl,@FileSize,@BriefIntro,@Content,@AddDate,@ModyDate,@Author,@firstPageShow,@TopShow,@ctitle,@KeyW,@Description,@Access,@DLAccess,@hits,@Tags,@ImageUrl,@Order1)";
            if (Bll1.UpdateTable(sql, Cmdnames, Cmdvalues) == 1)
            {
                // The insert returns only an affected-row count, so the new id is read back as the
                // newest row with this column and title.
                string DetailId = Bll1.ReadDataReader("select top 1 id from QH_Download where ColumnID=@ColumnID and Title=@Title order by id desc ",
                    new OleDbParameter("@ColumnID", strColumnID), new OleDbParameter("@Title", vs[0].Trim()));
                // If the custom fields fail to save, the item row is still inserted.
                if (!SaveSelfField(DetailId))
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "InsertFail", "<script>alert('添加失败！');</script>");
                    return;
                }

                // Values are escaped because they are spliced into the navigation URL inside the
                // script.
                string strId1 = Uri.EscapeDataString(Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"]);
                string strId2 = Uri.EscapeDataString(Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"]);
                string strId3 = Uri.EscapeDataString(Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"]);
                string strMdl = Uri.EscapeDataString(Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"]);
                 
                //生成内容页
                string msg = "生成成功！";
                TProcess.CreateStatic On_Create = new TProcess.CreateStatic(Request.Url.AbsoluteUri);

                // Regeneration uses the template folder of the active non-mobile template. Each
                // page is built only if its template file exists.
                string strTemp = Convert.ToString(Bll1.DAL1.ExecuteScalar("select TemplatePath from TemplateInfo where IsUsed=true and IsMobile=false"));
                string strPath1 = Server.MapPath("..\\template\\");
                string Path01 = strPath1 + strTemp + "/Module_home.aspx";
                if (System.IO.File.Exists(Path01))
                    On_Create.CreateHome(Path01, "");
                Path01 = strPath1 + strTemp + "/Module_DownloadDetails.aspx";
                if (System.IO.File.Exists(Path01))
                    On_Create.CreateDownloadDetailsOne(Path01, DetailId, strColumnID, ref msg, false, false, "");
                // Tells the user it worked and reloads the Nav-frame with the same id1, id2, id3
                // and Mdl query values.
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "InsertOk", "<script>alert('添加成功！');window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + strId1 + "&id2=" + strId2 + "&id3=" + strId3 + "&Mdl=" + strMdl + "';</script>");
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "InsertFail", "<script>alert('添加失败！');</script>");
            }
        }

        /// <summary>
        /// Writes one QH_pList row (listid, paraid, info, module 4) per answered custom field,
        /// based on the layout in HdnPlist. Unanswered fields are skipped. It returns the
        /// BatchInsert result, or true when the page had no custom fields.
        /// </summary>
        private bool SaveSelfField(string strId)
        {
            // An empty item id falls back to "1".
            strId = strId == "" ? "1" : strId;
            string strDel = "select top 1 * from QH_pList where 1<>1";
            string strAdd = "insert into QH_pList(listid,paraid,info,[module]) values(@listid,@paraid,@info,@module)";
            // listid and module are the same for every row; paraid and info vary per entry in
            // Lvalues.
            string[] strID = new string[] { "listid", "module" };
            string[] strValue = new string[] { strId, "4" };
            string[] FildName = new string[] { "paraid", "info" };
            string[] cmdName = new string[] { "listid", "paraid", "info", "module" };
            List<List<string>> Lvalues = new List<List<string>>();

            if (HdnPlist.Value == "") return true;

            string[] sArry = HdnPlist.Value.Split('|');
            for (int i = 0; i < sArry.Length; i++)
            {
                List<string> arry = new List<string>();
                // The first character selects how the field was rendered; removing that letter
                // leaves the parameter id.
                switch (sArry[i].Substring(0, 1))
                {
                    case "S"://文本框
                        {
                            string sid = sArry[i].Replace("S", "");
                            string sText = Request.Form["N" + sid];
                            if (string.IsNullOrEmpty(sText)) continue;
                            // Text values have &lt; and &gt; turned back into angle brackets.
                            arry = new List<string>(new string[] { sid, sText.Replace("&lt;", "<").Replace("&gt;", ">") });
                            Lvalues.Add(arry);
                        }
                        break;

                    case "X"://下拉框
                        {
                            string sid = sArry[i].Replace("X", "");
                            string sText = Request.Form["N" + sid];
                            if (string.IsNullOrEmpty(sText)) continue;
                            arry = new List<string>(new string[] { sid, sText });
                            Lvalues.Add(arry);
                        }
                        break;

                    case "C"://复选框
                        {
                            string[] ssid = sArry[i].Split(',');
                            string sid = ssid[0].Replace("C", "");
                            string sText = "";
                            // For "C7,3" this reads N7C0 to N7C2. Checked values A and C build
                            // "-A-C", which is stored as "A-C".
                            for (int j = 0; j < int.Parse(ssid[1]); j++)
                            {
                                string strid = "N" + sid + "C" + j;
                                string str = Request.Form[strid] == null ? "" : Request.Form[strid];
                                sText = sText + ( str == "" ? "": "-" + str );
                            }
                            if (sText != "")
                            {
                                arry = new List<string>(new string[] { sid, sText.Substring(1) });
                                Lvalues.Add(arry);
                            }
                        }
                        break;

                    case "R"://单选
                        {
                            string sid = sArry[i].Replace("R", "");
                            string sText = Request.Form["N" + sid];
                            if (!string.IsNullOrEmpty(sText))
                            {
                                arry = new List<string>(new string[] { sid, sText });
                                Lvalues.Add(arry);
                            }
                        }
                        break;
                }
            }

            return Bll1.BatchInsert(strDel, strAdd, strID, strValue, FildName, Lvalues, cmdName);
        }

        /// <summary>
        /// Returns to content management by reloading the navigation frame with the page's current
        /// id1, id2, id3 and Mdl values.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            string strId1 = Uri.EscapeDataString(Request.QueryString["id1"] == null ? "" : Request.QueryString["id1"]);
            string strId2 = Uri.EscapeDataString(Request.QueryString["id2"] == null ? "" : Request.QueryString["id2"]);
            string strId3 = Uri.EscapeDataString(Request.QueryString["id3"] == null ? "" : Request.QueryString["id3"]);
            string strMdl = Uri.EscapeDataString(Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"]);
            Response.Write( "<script> window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1=" + strId1 + "&id2=" + strId2 + "&id3=" + strId3 + "&Mdl=" + strMdl + "';</script>");
        }
    }
}
