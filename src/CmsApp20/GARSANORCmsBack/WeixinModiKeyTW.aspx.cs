/*
 * Edits the set of graphic-text reply rows stored in QH_WeixinAuto under one keyword. On first
 * load the keyword comes from query value K, and DataToBind fills four protected strings with
 * selectable candidate table rows (top-level columns, news, products, images). It also serialises
 * the keyword's existing rows into HdnOldJson for client script. BtnSave_Click first renames the
 * keyword or toggles KeyEff. If the keyword only has an empty placeholder row, it replaces that
 * row with the client's HdnJson list; otherwise it deletes rows and pictures, renumbers the
 * remaining rows and appends new ones. It then rebinds. The link helpers read dTableClmn and
 * strDomainURLMbl, so DataToBind must set both before they run.
 */
namespace CmsApp20.GARSANORCmsBack
{
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using BLL1;
    using System.IO;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// WeixinModiKeyTW 的摘要说明
    /// </summary>
    public class WeixinModiKeyTW : Page
    {
        private BLL Bll1 = new BLL();
        /// <summary>
        /// Concatenated candidate-row HTML for each category, built from strTuWenTrAuto in
        /// DataToBind and written out by the page markup.
        /// </summary>
        protected string strTrLM = "";
        protected string strTrNews = "";
        protected string strTrPt = "";
        protected string strTrImg = "";
        /// <summary>
        /// Row template filled by chained Replace: {0} is the 1-based row number, {1} the
        /// alternating background colour and {2} the title. {3} is the category label and {T} the
        /// category index (0 column, 1 news, 2 product, 3 image). {id} is the record id, and the
        /// hidden ND cells carry description, picture URL and link for the Sel script.
        /// </summary>
        private string strTuWenTrAuto = "<tr align=center bgcolor=\"#{1}\" onmouseover=\"this.style.backgroundColor='#9ec0fe'\" onmouseout=\"this.style.backgroundColor=''\">" +
            "   <td>{0}</td>" +
            "   <td><input  name =\"Eff{T}_{0}\" id=\"Eff{T}_{0}\" type=\"checkbox\" onclick=\"Sel({0},{T},{id})\" /></td>" +
            "    <td>{2}</td>" +
            "   <td>{3}</td>" +
            "   <td><a href=\"javascript:Sel({0},{T},{id})\">选择</a></td>" +
            "   <td class='ND'>{4}</td>" +
            "   <td class='ND'>{5}</td>" +
            "   <td class='ND'>{6}</td></tr>";
        /// <summary>
        /// Column table from QH_Column plus a computed integer Order column; GetIsShowLink searches
        /// it for child columns.
        /// </summary>
        private DataTable dTableClmn;
        /// <summary>
        /// Mobile base URL (domain URL plus "m/"), set in DataToBind and used as the prefix by
        /// PageUrlSet and GetTitleLink.
        /// </summary>
        private string strDomainURLMbl;

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Label LblKey;
        protected HtmlInputText Key;
        protected HtmlInputCheckBox EffN;
        protected HtmlInputCheckBox EffNOld;
        protected HtmlGenericControl Btn;
        protected Button BtnSave;
        protected HiddenField HdnHas;
        /// <summary>
        /// HdnJson carries the new items chosen on the client, as a JSON array with title, Des,
        /// Url, Eff, type and id per item.
        /// </summary>
        protected HtmlInputHidden HdnJson;
        /// <summary>
        /// Id of a placeholder row (single row with empty title) when the keyword has no real items
        /// yet; empty otherwise.
        /// </summary>
        protected HtmlInputHidden HdnEmpty;
        /// <summary>
        /// Existing rows in display order, each with stored order Or; BtnSave_Click renumbers those
        /// whose Or differs from their position.
        /// </summary>
        protected HtmlInputHidden HdnOldJson;
        /// <summary>
        /// Comma-separated ids of existing rows to delete; only digits and commas are kept when the
        /// SQL is built.
        /// </summary>
        protected HtmlInputHidden HdnOldDelId;
        /// <summary>
        /// Comma-separated picture paths to delete from disk, each mapped with Server.MapPath and
        /// checked by IsWeixinPicFile.
        /// </summary>
        protected HtmlInputHidden HdnDelPic;
        /// <summary>
        /// Default picture URL computed in DataToBind; every inserted row gets it as PicUrl.
        /// </summary>
        protected HtmlInputHidden HdnDfltPic;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Stops before any binding when the login check fails.
            if (Commen1.JudgeLogin(this.Page, Bll1.DAL1) == false)
            {
                return;
            }
            if (!IsPostBack)
            {
                // The label keeps the HTML-encoded original keyword; BtnSave_Click decodes it to
                // detect a rename and to address the existing rows.
                LblKey.Text = Server.HtmlEncode(Key.Value = Request.QueryString["K"]);
                DataToBind();
            }
        }
        private void DataToBind()
        {
            // Loads all rows of the keyword in display order; single quotes are doubled inside the
            // literal.
            DataTable dTable = Bll1.GetDataTable("select id,Title,PicUrl,effect,ColumnID,KeyEff,Order1 from QH_WeixinAuto where [key]='" + Key.Value.Replace("'", "''") + "' order by Order1 asc");
            int reCount = dTable.Rows.Count;

            // An unknown keyword gets an alert and a redirect to WeixinBackAuto.aspx, and nothing
            // else is bound.
            if (reCount < 1)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "Err", "<script>alert('参数错误！');location='WeixinBackAuto.aspx';</script>");
                return;
            }

            string strDomainUrl = Bll1.GetDomainUrl(1);

            string strDfltPicUrl = strDomainUrl + "images/WeixinPic.jpg";
            strDomainURLMbl = strDomainUrl + "m/";

            // A non-empty PicUrl on the AutoType '3' row overrides the images/WeixinPic.jpg
            // fallback.
            string strTmpPicUrl = Convert.ToString(Bll1.DAL1.ExecuteScalar("select PicUrl from QH_WeixinAuto where AutoType='3'"));
            if (!string.IsNullOrEmpty(strTmpPicUrl))
            {
                strDfltPicUrl = strTmpPicUrl;
            }
            HdnDfltPic.Value = strDfltPicUrl;

            // Text order fields are converted with CLNG so the sort is numeric rather than by
            // string.
            dTableClmn = Bll1.GetDataTable("select id,ColumnName,ParentID,depth,order1,[Module],folder," +
               "fileName,outLink,IsShow,BriefIntro,NavMobile from QH_Column order by CLNG(Order1) asc, "+
               "CLNG(ParentID) asc,CLNG(depth) asc,id asc");
            // Up to 50 of each of news, products and images marked WeixinShow, newest first. The
            // literal third column (2, 3 or 5) tells the switch below which source a row came
            // from.
            string strSql = "select top 50 id,title,2,ModyDate,ImageUrl ,BriefIntro from QH_News where WeixinShow=true " +
                " order by ModyDate desc" +
                " union all select top 50 id,title,3,ModyDate,ThumbUrl,Memo1 from QH_Product where WeixinShow=true " +
                " order by ModyDate desc" +
                " union all select top 50 id,title,5,ModyDate,ImageUrl ,BriefIntro from QH_Img where WeixinShow=true " +
                " order by ModyDate desc";

            DataTable dTableTW = Bll1.GetDataTable( strSql );

            // 栏目图文数据
            int tri_m = 0;
            string strLinkUrl = "";

            // Adds the integer Order column that the Select sort "order asc" below relies on.
            AddClmnOderInt(dTableClmn);

            // Only top-level columns with NavMobile '1' or '3' become candidates.
            DataRow[] dRows = dTableClmn.Select(" depth='0' and (NavMobile='3' or NavMobile='1')", "order asc,id asc");
            foreach (DataRow dLR in dRows)
            {
                string strLink2 = dLR["outLink"].ToString().Trim();

                if (strLink2 != "")
                {
                    strLinkUrl = strLink2.Contains("http://") ? strLink2 : PageUrlSet(strLink2);
                }
                else
                {
                    // 根据IsShow判定是否用第二级、第三级栏目地址做链接。用二级做目录，一级的IsShow只有2个为true，两个为false；
                    // 根据IsShow判定是否用第二级、第三级栏目地址做链接。用三级做目录，一、二级的IsShow只有一个为true，另外2个为false；
                    strLinkUrl = GetIsShowLink(dLR["folder"].ToString(), dLR);
                }

                // tri_m is incremented before use, so the first row is numbered 1 and odd rows get
                // e6e6e6, even rows f9f9f9. Column candidates always use the default picture.
                strTrLM += strTuWenTrAuto.Replace("{0}", (++tri_m).ToString()).Replace("{1}", tri_m % 2 == 1 ? "e6e6e6" : "f9f9f9")
                    .Replace("{2}", dLR["ColumnName"].ToString()).Replace("{3}", "栏目").Replace("{T}", "0")
                    .Replace("{4}", dLR["BriefIntro"].ToString()).Replace("{5}", strDfltPicUrl).Replace("{6}", strLinkUrl).Replace("{id}",dLR[0].ToString());
            }

            // 资讯图文数据
            tri_m = 0;

            int tri_pt = 0;
            int tri_img = 0;
            foreach (DataRow dRH in dTableTW.Rows)
            {
                // Type code from the literal column of the union query.
                int Type = (int)dRH[2];
                string id = dRH[0].ToString();
                string PicUrl=dRH[4].ToString();
                // Empty picture falls back to the default; otherwise "../" becomes the domain, so
                // "../upload/a.jpg" turns into domain URL + "upload/a.jpg".
                PicUrl = PicUrl == "" ? strDfltPicUrl : PicUrl.Replace("../", strDomainUrl);

                // Code 2 is news ({T}=1), 3 is product ({T}=2) and 5 is image ({T}=3). Each builds
                // a detail link such as mobile base + "NewsDetails/NewsDetails_12.html" for news
                // id 12.
                switch (Type)
                {
                    case 2:// 新闻
                        strTrNews += strTuWenTrAuto.Replace("{0}", (++tri_m).ToString()).Replace("{1}", tri_m % 2 == 1 ? "e6e6e6" : "f9f9f9")
                            .Replace("{2}", dRH["title"].ToString()).Replace("{3}", "新闻").Replace("{T}", "1")
                            .Replace("{4}", dRH[5].ToString()).Replace("{5}", PicUrl).Replace("{6}", strDomainURLMbl+"NewsDetails/NewsDetails_" + id + ".html").Replace("{id}",id);
                        break;
                    case 3:// 产品
                        strTrPt += strTuWenTrAuto.Replace("{0}", (++tri_pt).ToString()).Replace("{1}", tri_pt % 2 == 1 ? "e6e6e6" : "f9f9f9")
                            .Replace("{2}", dRH["title"].ToString()).Replace("{3}", "产品").Replace("{T}", "2")
                            .Replace("{4}", dRH[5].ToString()).Replace("{5}", PicUrl).Replace("{6}", strDomainURLMbl+"ProductDetails/ProductDetails_" + id + ".html").Replace("{id}",id);
                        break;
                    case 5:// 图片
                        strTrImg += strTuWenTrAuto.Replace("{0}", (++tri_img).ToString()).Replace("{1}", tri_img % 2 == 1 ? "e6e6e6" : "f9f9f9")
                            .Replace("{2}", dRH["title"].ToString()).Replace("{3}", "图片").Replace("{T}", "3")
                            .Replace("{4}", dRH[5].ToString()).Replace("{5}", PicUrl).Replace("{6}", strDomainURLMbl+"PictureDetails/PictureDetails_" + id + ".html").Replace("{id}",id);
                        break;
                    default:
                        break;
                }
            }

            // KeyEff is read from the first row only; EffNOld keeps the loaded value so
            // BtnSave_Click can tell whether the checkbox changed.
            EffN.Checked = EffNOld.Checked = (dTable.Rows[0]["KeyEff"].ToString() == "True" ?true:false);
            HdnEmpty.Value = "";
            // A lone row with an empty title is treated as a placeholder: its id goes to HdnEmpty
            // and the old list is empty, so saving replaces it instead of editing it.
            if (reCount == 1 && dTable.Rows[0]["title"].ToString() == "")
            {
                HdnEmpty.Value = dTable.Rows[0]["id"].ToString();
                HdnOldJson.Value = "[]";
                return;
            }
            // 将数据修改为页面展示方式
            string dataTmpl="{id:{id},title:{title},Eff:{effect},Or:{order},NewOr:{newOrder},type:{type},Pic:'{PicUrl}'},";
            StringBuilder strB = new StringBuilder("[");

            int ai = 0;
            // Index of ColumnID's first character gives the type: "N12" gives 1 and "P5" gives 2.
            // This matches strPrefix in BtnSave_Click, which rebuilds ColumnID from that index.
            string TypeSymbol = "$NPIS";

            foreach (DataRow dR in dTable.Rows)
            {
                string strTmpPicUrl2 = dR["PicUrl"].ToString();
                // Only pictures under a /weixinpic/ folder are passed to the client, as a relative
                // path; any other picture is sent as empty.
                strTmpPicUrl2 = strTmpPicUrl2.ToLower().Contains("/weixinpic/") ? GetRelativeFile(strTmpPicUrl2) : "";
                strB.Append(dataTmpl.Replace("{id}", dR["id"].ToString()).Replace("{title}", JsonConvert.ToString(dR["title"].ToString())).Replace("{effect}", (bool)dR["effect"]?"1":"0")
                .Replace("{order}", dR["order1"].ToString())
                .Replace("{type}",TypeSymbol.IndexOf(dR["ColumnID"].ToString()[0]).ToString())
                .Replace("{newOrder}",(++ai).ToString())
                .Replace("{PicUrl}", strTmpPicUrl2));

            }
            // Drops the trailing comma left by the template before closing the array.
            HdnOldJson.Value = strB.ToString().TrimEnd(',') + "]";
        }

        internal static bool IsWeixinPicFile(string strPath)
        {
            string strFull = Path.GetFullPath(strPath);
            string strDir = Path.GetDirectoryName(strFull);
            if (string.IsNullOrEmpty(strDir))
            {
                return false;
            }
            string strSep = Path.DirectorySeparatorChar.ToString();
            return (strDir + strSep).ToLower().Contains(strSep + "weixinpic" + strSep);
        }

        private string GetRelativeFile(string strUrl)
        {
            if (strUrl == "")
            {
                return "";
            }
            string strOld = strUrl;
            int i = strUrl.LastIndexOf('/');
            strUrl = strUrl.Substring(0, i);
            i = strUrl.LastIndexOf('/');
            return ".." + strOld.Substring(i);
        }

        /// <summary>
        /// 包括修改、新增或删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            string strSubSql = "";

            // A rename is detected by comparing the trimmed input with the decoded original
            // keyword.
            if ( Key.Value.Trim() != Server.HtmlDecode(LblKey.Text) )
            {
                // If the new keyword already has rows, nothing is saved; the delete list is
                // cleared and the page is rebound.
                if ( Bll1.DAL1.ExecuteReader("select count(id) as co from QH_WeixinAuto where [key]='"
                    + Key.Value.Trim().Replace("'", "''") + "'") > 0){
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "repeate", "<script>alert('关键字已重复！');</script>");
                    HdnOldDelId.Value = "";
                    DataToBind();
                    return;
                    }
                // Moves every row of the old keyword to the new one and sets KeyEff in the same
                // statement. The label is then updated so the later statements address the new
                // keyword.
                Bll1.DAL1.ExecuteNonQuery("UPDATE QH_WeixinAuto SET [key]='"  + Key.Value.Trim().Replace("'", "''") +"',KeyEff='"  + ( EffN.Checked ? "1" : "0")
                    +"' WHERE [key]='" + Server.HtmlDecode(LblKey.Text).Replace("'", "''") + "'");
                LblKey.Text = Server.HtmlEncode(Key.Value.Trim());
            }
            else if (EffN.Checked != EffNOld.Checked)
            {
                // Without a rename, KeyEff is written only when the checkbox differs from its
                // loaded state.
                Bll1.DAL1.ExecuteNonQuery("UPDATE QH_WeixinAuto set KeyEff='" + ( EffN.Checked ? "1" : "0") 
                    + "' WHERE [key]='" + Server.HtmlDecode(LblKey.Text).Replace("'", "''") + "'");
            }

            // Placeholder path: with no new items the placeholder is kept and the save is reported
            // as successful. Otherwise the placeholder is deleted and the new items are inserted
            // with Order1 running from 1.
            if (HdnEmpty.Value != "")
            {
                if (HdnJson.Value == "[]")
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>alert('保存成功！');location='WeixinBackAuto.aspx';</script>");
                    return;
                }

                // Only the digits of the placeholder id are kept.
                Bll1.DAL1.ExecuteNonQuery("delete from QH_WeixinAuto where id=" + Regex.Replace(HdnEmpty.Value, "[^0-9]", ""));

                JArray jsonArr = (JArray)JsonConvert.DeserializeObject(HdnJson.Value);
                // 插入新数据
                strSubSql = "select top 1 * from QH_WeixinAuto where 1<>1";
                // Keyword and KeyEff are built into the SQL text; the other seven values are
                // parameters named in ParamNames with types in ParamDataTypes.
                string insertedSql = "insert into QH_WeixinAuto(AutoType,Type,[key],Title,Descrpt,PicUrl,Url,effect,ColumnID,KeyEff,Order1) values('0','1','"
                    + Server.HtmlDecode(LblKey.Text).Replace("'", "''") + "',@Title,@Descrpt,@PicUrl,@Url,@effect,@ColumnID,'" + (EffN.Checked ? "1" : "0") + "',@Order1)";

                string[] paramNames = new string[]{ "Title","Descrpt","PicUrl","Url","effect","ColumnID","Order1"};

                // Empty update-side arrays, so BatchInsert here only inserts.
                string[] uids = {};
                string[] uparamnames = {};
                string[] sqls = { };
                string[] ParamNames = new string[] { "Title", "Descrpt", "PicUrl", "Url", "effect", "ColumnID", "Order1" };
                string[] ParamDataTypes = new string[] { "text", "text", "text", "text", "bool", "text", "int"};
                string[] upDataTypes = new string[] { "text", "text", "text", "text", "bool", "text", "int"};
                List<string[]> paramvals = new List<string[]>();
                // Maps the client type index back to the ColumnID prefix, so type 1 with id 12
                // gives "N12", mirroring TypeSymbol in DataToBind.
                string[] strPrefix = new string[] { "$", "N", "P", "I", "S" };
                int p = 0;

                foreach (JToken node1 in jsonArr)
                {
                        JObject o = (JObject)node1;
                        // p numbers the new rows 1, 2, 3… in the order the client sent them.
                        paramvals.Add(new string[] { o["title"].ToString(), o["Des"].ToString(), HdnDfltPic.Value,o["Url"].ToString(), o["Eff"].ToString(), strPrefix[(int)o["type"]] + o["id"].ToString(), (++p).ToString()});
                }

                bool inserted = Bll1.DAL1.BatchInsert(strSubSql, insertedSql, uids, sqls, uparamnames, ParamNames, ParamDataTypes, paramvals, paramNames, upDataTypes);
                if (inserted)
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "OK", "alert('保存成功');", true);
                }
                else
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "Fail", "alert('保存失败');", true);
                }

                // Rebinding refreshes HdnOldJson and the candidate rows from what was stored.
                DataToBind();
                return;
            }

            // 删除原有的PIC;msdn.microsoft.com/zh-cn/library/aa302364.aspx
            if( HdnOldDelId.Value != "" ){
                // Deleted ids are filtered to digits and commas before going into the IN list.
                Bll1.DAL1.ExecuteNonQuery("delete from QH_WeixinAuto where id in(" + Regex.Replace(HdnOldDelId.Value, "[^0-9,]", "") + ")");
            }
            if (HdnDelPic.Value != "")
            {
                // Empty entries, such as one from a trailing comma, are skipped; a file is deleted
                // only if it lies under a weixinpic folder and exists.
                string[] strDel = HdnDelPic.Value.Split(',');
                foreach (string s in strDel)
                {
                    if (s != "")
                    {
                        string path = Server.MapPath(s);
                        if (IsWeixinPicFile(path) && File.Exists(path))
                        {
                            File.Delete(path);
                        }
                    }
                }
            }

            // BoolRslt tracks the reorder and BoolRslt2 the insert; both must hold for the success
            // alert.
            bool BoolRslt = true;// 状态集
            bool BoolRslt2 = true;// 状态集
            int cursorN = 0;

            if (HdnOldJson.Value != "[]")
            {
                JArray jsonArrOld = (JArray)JsonConvert.DeserializeObject(HdnOldJson.Value);
                List<string[]> paramValuesOld = new List<string[]>();// 参数值
                StringBuilder strIdBld = new StringBuilder();

                // 修改原先
                cursorN = jsonArrOld.Count;
                    for (int i = 0; i < cursorN; i++)
                    {
                        // An item whose stored order differs from its 1-based position is
                        // renumbered. With Or values 2,1,3, the first two rows get order1 1 and 2
                        // and the third is left alone.
                        if ((int)jsonArrOld[i]["Or"] != i + 1)
                        {
                            string strId = Regex.Replace(jsonArrOld[i]["id"].ToString(), "[^0-9]", "");
                            strIdBld.Append("," + strId);
                            string[] idopt = {((i + 1).ToString()),strId};
                            paramValuesOld.Add(idopt);
                        }
                    }

                    if (paramValuesOld.Count > 0)
                    {
                        // strIdBld begins with a comma, which Substring(1) removes.
                        string allSql = "select id,order1 from QH_WeixinAuto where id in (" + strIdBld.ToString().Substring(1) + ")";
                        string upSql = "UPDATE QH_WeixinAuto SET order1=@order1 WHERE ID=@ID";

                        string[] paramNames = { "order1", "ID" };
                        string[] paramTypes = { "int", "int" };

                        // A return of zero or less marks the reorder as failed.
                        int updrowsnum = Bll1.DAL1.AdpaterUpdate(allSql, upSql, paramNames, paramTypes, paramValuesOld);
                        if (updrowsnum <= 0)
                        {
                            BoolRslt = false;
                        }
                    
                    }
                }
            

            // New items are appended after the existing ones using the running cursorN.
            if (HdnJson.Value != "[]")
            {
                JArray jsonArr = (JArray)JsonConvert.DeserializeObject(HdnJson.Value);
                strSubSql = "select top 1 * from QH_WeixinAuto where 1<>1";
                string insertedSql = "insert into QH_WeixinAuto(AutoType,Type,[key],Title,Descrpt,PicUrl,Url,effect,ColumnID,KeyEff,Order1) values('0','1','"
                        + Server.HtmlDecode(LblKey.Text).Replace("'", "''") + "',@Title,@Descrpt,@PicUrl,@Url,@effect,@ColumnID,'" + (EffN.Checked ? "1" : "0") + "',@Order1)";

                string[] ParamNames = new string[] { "Title", "Descrpt", "PicUrl", "Url", "effect", "ColumnID", "Order1" };

                string[] uids = { };
                string[] uparamnames = { };
                string[] sqls = { };
                string[] paramNames = new string[] { "Title", "Descrpt", "PicUrl", "Url", "effect", "ColumnID", "Order1" };
                string[] ParamDataTypes = new string[] { "text", "text", "text", "text", "bool", "text", "int" };
                string[] upDataTypes = new string[] { "text", "text", "text", "text", "bool", "text", "int" };
                List<string[]> paramvals = new List<string[]>();
                string[] strPrefix = new string[]{"$","N","P","I","S"};
                foreach (JToken node1 in jsonArr)
                {
                    JObject o = (JObject)node1;
                    paramvals.Add(new string[] { o["title"].ToString(), o["Des"].ToString(), HdnDfltPic.Value, o["Url"].ToString(), o["Eff"].ToString(), strPrefix[(int)o["type"]]+o["id"].ToString(), (++cursorN).ToString() });
                }

                // 插入新数据
                BoolRslt2 = Bll1.DAL1.BatchInsert(strSubSql, insertedSql, uids,  sqls, uparamnames, ParamNames, ParamDataTypes, paramvals, paramNames, upDataTypes);
            }

            if (BoolRslt2 && BoolRslt != false)
            {
                ClientScript.RegisterStartupScript(this.GetType(), "OK", "alert('保存成功');", true);
            }
            else
            {
                ClientScript.RegisterStartupScript(this.GetType(), "Fail", "alert('保存失败');", true);
            }
            // The hidden lists are cleared before rebinding, which refills HdnOldJson from the
            // database.
            HdnOldJson.Value = "[]";
            HdnJson.Value = "[]";
            HdnOldDelId.Value = "";
                DataToBind();
        }
        /// <summary>
        /// 增加xh列的数值
        /// </summary>
        /// <param name="dTableClmn"></param>
        private void AddClmnOderInt(DataTable dTableClmn)
        {
            // Computed Int32 column converting Order1, so DataTable.Select can sort numerically.
            // Adding it twice to the same table throws because the column name repeats.
            DataColumn dCol = new DataColumn("Order");//新增列并定义列名
            dCol.DataType = Type.GetType("System.Int32");
            dCol.Expression = "Convert(Order1, 'System.Int32')";

            dTableClmn.Columns.Add(dCol);//将列加入到表中
        }
        // 栏目连链接处理
        private string GetIsShowLink(string strDir, DataRow dRow)
        {
            string strLink = "";
            string strDepth = dRow["depth"].ToString();
            if (dRow["IsShow"].ToString() == "0" && strDepth != "2")
            {
                // ParentID is compared as a string with the current column's ID.
                DataRow[] drs = dTableClmn.Select("ParentID='" + dRow["ID"] + "'");
                if (drs.Length > 0)
                {
                    if (strDepth == "0")// 栏目一级的
                    {
                        if (drs[0]["IsShow"].ToString() == "0")
                        {
                            string strTmp = drs[0]["folder"].ToString();
                            drs = dTableClmn.Select("ParentID='" + drs[0]["ID"] + "'");
                            if (drs.Length > 0)
                            {
                                strLink = GetTitleLink(drs[0], strDir + "/" + strTmp + "/" + drs[0]["folder"]);
                            }
                        }
                        else
                        {
                            strLink = GetTitleLink(drs[0], strDir + "/" + drs[0]["folder"]);
                        }
                    }
                    else if (strDepth == "1")// 栏目二级的
                    {
                        strLink = GetTitleLink(drs[0], strDir + "/" + drs[0]["folder"]);
                    }
                }
            }
            else
            {
                strLink = GetTitleLink(dRow, strDir);
            }

            return strLink;
        }

        // 从 搜索栏目多级编码
        private string GetTitleLink(DataRow dRow, string strUrlPath)
        {
            // 生成栏目链接
            string LinkUrl = dRow["outLink"].ToString().Trim();
            // A file name without a dot gets ".html", so "list" becomes "list.html". An empty name
            // stays empty and the link ends in "/".
            string fileName = dRow["fileName"].ToString().Trim();
            if (fileName != string.Empty)
            {
                fileName = fileName.IndexOf(".") < 0 ? fileName + ".html" : fileName;
            }

            // A column's own outLink takes precedence over the folder path.
            if (LinkUrl != "")
            {
                return LinkUrl.Contains("http://") ? LinkUrl : PageUrlSet(LinkUrl);
            }
            else
            {
                return strDomainURLMbl + strUrlPath + "/" + fileName;
            }
        }


        // 连结判定处理
        private string PageUrlSet(string str)
        {
            // Absolute http or https links are returned unchanged; blank input gives an empty
            // string.
            if (str.Contains("http://") || str.Contains("https://"))
            {
                return str;
            }
            string str2 = str.Trim();
            if (str2 == "")
            {
                return "";
            }
            string strResult;
            // A leading '/' is dropped, and a leading '.' drops the first three characters, so
            // "../news/a.html" becomes mobile base + "news/a.html".
            if (str2[0] == '/')
            {
                strResult = strDomainURLMbl + (str2.Substring(1));
            }
            else if (str2[0] == '.')
            {
                strResult = strDomainURLMbl + (str2.Substring(3));
            }
            else
            {
                strResult = strDomainURLMbl + (str2);
            }
            return strResult;
        }
    }
}
