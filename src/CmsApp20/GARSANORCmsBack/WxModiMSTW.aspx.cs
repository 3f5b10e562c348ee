/*
 * Edits one mass-send entry, chosen by the query string id, by changing its title and its ordered
 * list of content items in QH_WxMSContent stored under MID = id. On first load DataToBind builds
 * HTML table rows of candidate items (top-level columns and up to 50 each of news, products and
 * images flagged WeixinShow) into protected strings for the markup, and serialises the saved items
 * into HdnOldJson. The browser edits hidden fields (HdnJson, HdnOldJson, HdnOldDelId, HdnDelPic),
 * which BtnSave_Click applies as deletes, renumbering and inserts, copying each item's content
 * with its image and link URLs made absolute. BtnMS_Click uploads the enabled items through WxApi
 * and posts a mass send using the returned media id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.IO;
using Newtonsoft.Json.Linq;

namespace CmsApp20.GARSANORCmsBack
{
    public partial class WxModiMSTW : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// Accumulated candidate rows for columns, news, products and images, in that order.
        /// </summary>
        protected string strTrLM = "", strTrNews = "", strTrPt = "", strTrImg = "";
        /// <summary>
        /// Placeholders: {0} row number, {1} background colour, {2} title, {3} kind label, {T} kind
        /// code 0 to 3, {4} brief text, {5} picture, {6} link, {id} record id. {0} is replaced
        /// first, so the checkbox id becomes for example Eff1_3.
        /// </summary>
        string strTuWenTrAuto = "<tr align=center bgcolor=\"#{1}\" onmouseover=\"this.style.backgroundColor='#9ec0fe'\" onmouseout=\"this.style.backgroundColor=''\">" +
                                "   <td>{0}</td>" +
                                "   <td><input  name =\"Eff{T}_{0}\" id=\"Eff{T}_{0}\" type=\"checkbox\" onclick=\"Sel({0},{T},{id})\" /></td>" +
                                "    <td>{2}</td>" +
                                "   <td>{3}</td>" +
                                "   <td><a href=\"javascript:Sel({0},{T},{id})\">选择</a></td>" +
                                "   <td class='ND'>{4}</td>" +
                                "   <td class='ND'>{5}</td>" +
                                "   <td class='ND'>{6}</td></tr>";
        protected string strPage, strSel,sState,ssID;
        /// <summary>
        /// Filled in DataToBind and read by GetIsShowLink, so it must be loaded before any link is
        /// built.
        /// </summary>
        private DataTable dTableClmn;
        /// <summary>
        /// Domain plus "m/"; GetTitleLink and PageUrlSet prefix relative links with it, so it is
        /// set in DataToBind before they run.
        /// </summary>
        private string strDomainURLMbl;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1)) { return; }

            if (!IsPostBack)
            {
                // Runs only on first load; BtnSave_Click calls DataToBind again after saving.
                DataToBind();
            }
        }

        private void DataToBind()
        {
            // Only on first load, so after a save the title the user typed is kept instead of the
            // query value.
            if (!IsPostBack)
            {
                HdnOldKey.Value = Key.Value = Request.QueryString["title"];
            }

            ssID = Request.QueryString["id"];
            sState = Request.QueryString["state"];
            strPage = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            strSel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];

            int iMID;
            // A missing or non-numeric id leaves iMID at 0.
            int.TryParse(ssID, out iMID);
            DataTable dTtt = Bll1.GetDataTable("select id,Title,PicUrl,effect,ColumnID,cover,Order1 from QH_WxMSContent where MID=" + iMID + " order by Order1 asc");
            int iLen = dTtt.Rows.Count;
            // With no saved items the send button is disabled and HdnHas is set to "0".
            if (iLen < 1)
            {
                BtnMS.Enabled = false;
                HdnHas.Value = "0";
            }

            string strGetDomain = Bll1.GetDomainUrl(1);
            string strDefaultPic = "../images/WeixinPic.jpg";
            strDomainURLMbl = strGetDomain + "m/";
            // A configured picture from the QH_WeixinAuto row with AutoType '3' replaces the
            // built-in default, as a "../" relative path.
            string strPicDefault = Convert.ToString(Bll1.DAL1.ExecuteScalar("select PicUrl from QH_WeixinAuto where AutoType='3'"));
            if (!string.IsNullOrEmpty(strPicDefault)) { strDefaultPic = GetRelativeFile(strPicDefault); }

            dTableClmn = Bll1.GetDataTable("select id,ColumnName,ParentID,depth,order1,[Module],folder,fileName,outLink,IsShow,BriefIntro,NavMobile from QH_Column order by CLNG(Order1) asc, CLNG(ParentID) asc,CLNG(depth) asc,id asc");
            // The literal column 2, 3 or 5 tags each row with its source table, because the union
            // merges the three tables into one result.
            DataTable dTableOther = Bll1.GetDataTable("select top 50 id,title,2,ModyDate,ImageUrl ,BriefIntro from QH_News where WeixinShow=true  order by ModyDate desc " +
                                                          "union all select top 50 id,title,3,ModyDate,ThumbUrl,Memo1 from QH_Product where WeixinShow=true  order by ModyDate desc " +
                                                          "union all select top 50 id,title,5,ModyDate,ImageUrl ,BriefIntro from QH_Img where WeixinShow=true  order by ModyDate desc");
            int iA = 0; string link = "";
            // Adds the integer Order column that the Select below sorts on; without it the sort
            // expression fails.
            AddClmnOderInt(dTableClmn);
            // Only top-level columns with NavMobile '3' or '1' are offered.
            foreach (DataRow dR in dTableClmn.Select(" depth='0' and (NavMobile='3' or NavMobile='1')", "order asc,id asc"))
            {
                string tmpLink1 = dR["outLink"].ToString().Trim();
                if (tmpLink1 != "")
                {
                    link = tmpLink1.Contains("http://") ? tmpLink1 : PageUrlSet(tmpLink1);
                }
                else
                {
                    link = GetIsShowLink(dR["folder"].ToString(), dR);
                }
                // Odd row numbers get e6e6e6 and even ones f9f9f9; columns use kind code 0.
                strTrLM = strTrLM + strTuWenTrAuto.Replace("{0}", (++iA).ToString()).Replace("{1}", iA % 2 == 1 ? "e6e6e6" : "f9f9f9").Replace("{2}", dR["ColumnName"].ToString()).Replace("{3}", "栏目").Replace("{T}", "0").Replace("{4}", dR["BriefIntro"].ToString()).Replace("{5}", strDefaultPic).Replace("{6}", link).Replace("{id}", dR[0].ToString());
            }

            int iA1 = 0, iA2 = 0, iA3 = 0;
            foreach (DataRow dR in dTableOther.Rows)
            {
                // Each kind is numbered separately, and an empty picture falls back to the
                // default.
                int iType = (int)dR[2];
                string strID = dR[0].ToString();
                string strPicUrl = dR[4].ToString(); strPicUrl = strPicUrl == "" ? strDefaultPic : strPicUrl;
                switch (iType)
                {
                    // Detail links follow the pattern mobile domain +
                    // NewsDetails/NewsDetails_{id}.html, and likewise for products and pictures.
                    case 2: strTrNews = strTrNews + strTuWenTrAuto.Replace("{0}", (++iA1).ToString()).Replace("{1}", iA1 % 2 == 1 ? "e6e6e6" : "f9f9f9").Replace("{2}", dR["title"].ToString()).Replace("{3}", "新闻").Replace("{T}", "1").Replace("{4}", dR[5].ToString()).Replace("{5}", strPicUrl).Replace("{6}", strDomainURLMbl + "NewsDetails/NewsDetails_" + strID + ".html").Replace("{id}", strID); break;
                    case 3: strTrPt = strTrPt + strTuWenTrAuto.Replace("{0}", (++iA2).ToString()).Replace("{1}", iA2 % 2 == 1 ? "e6e6e6" : "f9f9f9").Replace("{2}", dR["title"].ToString()).Replace("{3}", "产品").Replace("{T}", "2").Replace("{4}", dR[5].ToString()).Replace("{5}", strPicUrl).Replace("{6}", strDomainURLMbl + "ProductDetails/ProductDetails_" + strID + ".html").Replace("{id}", strID); break;
                    case 5: strTrImg = strTrImg + strTuWenTrAuto.Replace("{0}", (++iA3).ToString()).Replace("{1}", iA3 % 2 == 1 ? "e6e6e6" : "f9f9f9").Replace("{2}", dR["title"].ToString()).Replace("{3}", "图片").Replace("{T}", "3").Replace("{4}", dR[5].ToString()).Replace("{5}", strPicUrl).Replace("{6}", strDomainURLMbl + "PictureDetails/PictureDetails_" + strID + ".html").Replace("{id}", strID); break;
                }
            }
            
            HdnOldJson.Value = "[]";

            // Or is the stored Order1 and NewOr the 1-based position. type is the index of
            // ColumnID's first character in "$NPIS", so "N12" gives 1 and "$5" gives 0.
            string strJsonTr = "{id:{id},title:\"{title}\",Eff:{effect},Or:{order},NewOr:{newOrder},type:{type},Cvr:{Cover},Pic:'{PicUrl}'},";
            StringBuilder strJson = new StringBuilder("[");
            iA = 0;
            string strListClDic = "$NPIS";
            foreach (DataRow dRow in dTtt.Rows)
            {
                string strPic = dRow["PicUrl"].ToString();
                // A picture is kept only if its path contains /weixinpic/ (case-insensitive) and
                // is then made relative; otherwise it is sent as empty.
                strPic = strPic.ToLower().Contains("/weixinpic/") ? GetRelativeFile(strPic) : "";
                strJson.Append(strJsonTr.Replace("{id}", dRow["id"].ToString())
                                        .Replace("{title}", HttpUtility.JavaScriptStringEncode(dRow["title"].ToString()))
                                        .Replace("{effect}", (bool)dRow["effect"] ? "1" : "0")
                                        .Replace("{order}", dRow["order1"].ToString())
                                        .Replace("{type}", strListClDic.IndexOf(dRow["ColumnID"].ToString()[0]).ToString())
                                        .Replace("{newOrder}", (++iA).ToString())
                                        .Replace("{Cover}", (bool)dRow["Cover"] ? "1" : "0")
                                        .Replace("{PicUrl}", strPic));
            }
            // Dropping the trailing comma closes the array; with no rows the result is "[]".
            HdnOldJson.Value = strJson.ToString().TrimEnd(new char[] { ',' }) + "]";
        }

        /// <summary>
        /// Keeps the last two path segments behind "..": "/site/WeixinPic/a.jpg" is cut to
        /// "/site/WeixinPic", the next slash is found before WeixinPic, and the result is
        /// "../WeixinPic/a.jpg".
        /// </summary>
        private string GetRelativeFile(string strUrl)
        {
            if (strUrl == "") { return ""; }
            string strRU = strUrl;
            int iR = strUrl.LastIndexOf('/');
            strUrl = strUrl.Substring(0, iR);
            iR = strUrl.LastIndexOf('/');
            return ".." + strRU.Substring(iR);
        }

        /// <summary>
        /// Linear search over [id, content] pairs; the first match wins, and a missing id or empty
        /// content gives "".
        /// </summary>
        private string GetContent(List<string[]> ls1, string sID1, string strDomainCtnt)
        {
            foreach (string[] ss in ls1)
            {
                if (ss[0] == sID1)
                {
                    return ss[1] == "" ? "" : PageContentUrlSet(ss[1], strDomainCtnt);
                }
            }
            return "";
        }

        private string PageContentUrlSet(string str, string strDomainCtnt)
        {
            System.Text.RegularExpressions.Regex r;
            r = new System.Text.RegularExpressions.Regex(@"<img([^\/>]+)src=[""']([^""']+)[""']([^\/>]*)\/?>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            System.Text.RegularExpressions.MatchCollection mm = r.Matches(str);
            string[] sourceArray = new string[mm.Count], arrayBF = new string[mm.Count];
            for (int j = 0; j < mm.Count; j++)
            {
                sourceArray[j] = arrayBF[j] = mm[j].Groups[2].Value.Trim();
                if (arrayBF[j].Contains("http://")) { continue; }

                // "../../../" segments are removed before the prefix rules apply.
                if (arrayBF[j].Contains("../../../")) { arrayBF[j] = arrayBF[j].Replace("../../../", ""); }
                if (sourceArray[j] == "") { continue; }
                if (arrayBF[j][0] == '/') { arrayBF[j] = strDomainCtnt + arrayBF[j].Substring(1); }
                else if (arrayBF[j][0] == '.') { arrayBF[j] = strDomainCtnt + arrayBF[j].Substring(3); }
                else { arrayBF[j] = strDomainCtnt + arrayBF[j]; }
                // A plain string replace over the whole content, so every occurrence of the same
                // src text is rewritten at once.
                str = str.Replace(sourceArray[j], arrayBF[j]);
            }
            str = PageContentUrlSetAnchorUpload(str, strDomainCtnt);
            return str;
        }

        /// <summary>
        /// Same rewriting rules as for images, applied to href values.
        /// </summary>
        private string PageContentUrlSetAnchorUpload(string str, string strDomainCtnt)
        {
            System.Text.RegularExpressions.Regex r;
            r = new System.Text.RegularExpressions.Regex(@"<a([^\/>]+)href=[""']([^""']+)[""']([^\/>]*)\/?>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            System.Text.RegularExpressions.MatchCollection mm = r.Matches(str);
            string[] sourceArray = new string[mm.Count], arrayBF = new string[mm.Count];
            for (int j = 0; j < mm.Count; j++)
            {
                sourceArray[j] = arrayBF[j] = mm[j].Groups[2].Value.Trim();
                if (arrayBF[j].Contains("http://")) { continue; }

                if (arrayBF[j].Contains("../../../")) { arrayBF[j] = arrayBF[j].Replace("../../../", ""); }
                if (sourceArray[j] == "") { continue; }
                if (arrayBF[j][0] == '/') { arrayBF[j] = strDomainCtnt + arrayBF[j].Substring(1); }
                else if (arrayBF[j][0] == '.') { arrayBF[j] = strDomainCtnt + arrayBF[j].Substring(3); }
                else { arrayBF[j] = strDomainCtnt + arrayBF[j]; }
                str = str.Replace(sourceArray[j], arrayBF[j]);
            }
            return str;
        }

        /// <summary>
        /// 保存标题和图文：新选的项、原有项的排序，删除的项及其上传的图片
        /// </summary>
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            string sState = Request.QueryString["state"];
            strPage = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            strSel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];
            int iMID;
            int.TryParse(Request.QueryString["id"], out iMID);

            // The title is saved when it changed or when the entry is in state "1", and a state
            // "1" entry is moved to state '2'.
            if (HdnOldKey.Value != Key.Value.Trim() || sState == "1")
            {
                Bll1.DAL1.ExecuteNonQuery("update QH_WxMassSend set title=@title" + (sState == "1" ? ",state='2'" : "") + " where id=@id",
                    new OleDbParameter("@title", Key.Value.Trim()), new OleDbParameter("@id", iMID));
                HdnOldKey.Value = Key.Value.Trim();
                // Rewrites the filter's state part: "1_2" becomes "1_3", and DDLdir index 3
                // selects state '2' in the list page. This needs strSel to have at least two
                // characters.
                if (sState == "1" && strSel != "") { strSel = strSel.Substring(0, 2) + "3"; }
            }

            // HdnOldDelId holds comma-separated ids; empty entries are skipped, and deletes are
            // limited to this MID.
            foreach (string s in HdnOldDelId.Value.Split(','))
            {
                if (s != "") { Bll1.DAL1.ExecuteNonQuery("delete from QH_WxMSContent where id=@id and MID=@MID", new OleDbParameter("@id", s), new OleDbParameter("@MID", iMID)); }
            }
            foreach (string s in HdnDelPic.Value.Split(','))
            {
                if (s == "") { continue; }
                string path = Server.MapPath(s);
                // A file is deleted only when WeixinModiKeyTW.IsWeixinPicFile accepts the mapped
                // path and the file exists.
                if (WeixinModiKeyTW.IsWeixinPicFile(path) && File.Exists(path)) { File.Delete(path); }
            }

            // Remaining saved items are renumbered 1..n in HdnOldJson order, with an update only
            // where the stored Or differs: Or values 1, 3, 4 update the second and third items to
            // 2 and 3. iOrder carries on, so new items are appended after them.
            int iOrder = 0;
            foreach (JToken o in JArray.Parse(HdnOldJson.Value == "" ? "[]" : HdnOldJson.Value))
            {
                if ((int)o["Or"] != ++iOrder)
                {
                    Bll1.DAL1.ExecuteNonQuery("update QH_WxMSContent set Order1=@Order1 where id=@id and MID=@MID",
                        new OleDbParameter("@Order1", iOrder), new OleDbParameter("@id", (int)o["id"]), new OleDbParameter("@MID", iMID));
                }
            }

            bool bOK = true;
            string strDomain = Bll1.GetDomainUrl(1);
            string[] strTables = { "", "QH_News", "QH_Product", "QH_Img" };
            List<string[]>[] lsContent = new List<string[]>[4];
            // New items come from HdnJson. Types 1 to 3 index strTables and lsContent, and each
            // table's content is read once and reused for later items of the same type; type 0
            // gets empty content.
            foreach (JToken o in JArray.Parse(HdnJson.Value == "" ? "[]" : HdnJson.Value))
            {
                int iType = (int)o["type"];
                string strID = o["id"].ToString(), strContent = "";
                if (iType > 0)
                {
                    if (lsContent[iType] == null) { lsContent[iType] = Bll1.DAL1.ReadDataReaderListStr("select id,content from " + strTables[iType] + " where WeixinShow=true", 2); }
                    strContent = GetContent(lsContent[iType], strID, strDomain);
                }
                // ColumnID is stored as "$NPIS"[type] + id, which DataToBind reverses. bOK turns
                // false if any insert does not affect exactly one row, but the remaining inserts
                // still run.
                bOK &= Bll1.DAL1.ExecuteNonQuery("insert into QH_WxMSContent(MID,Title,Descrpt,PicUrl,Url,ColumnID,Order1,content) values(@MID,@Title,@Descrpt,@PicUrl,@Url,@ColumnID,@Order1,@content)",
                    new OleDbParameter("@MID", iMID), new OleDbParameter("@Title", o["title"].ToString()), new OleDbParameter("@Descrpt", o["Des"].ToString()),
                    new OleDbParameter("@PicUrl", o["Pic"].ToString()), new OleDbParameter("@Url", o["Url"].ToString()),
                    new OleDbParameter("@ColumnID", "$NPIS"[iType] + strID), new OleDbParameter("@Order1", ++iOrder), new OleDbParameter("@content", strContent)) == 1;
            }

            Page.ClientScript.RegisterStartupScript(GetType(), "Save", bOK ? "<script>alert('保存成功！');</script>" : "<script>alert('保存失败！');</script>");
            // The hidden fields are cleared so they are not applied again, then DataToBind
            // rebuilds the lists and HdnOldJson from the database.
            HdnJson.Value = "[]";
            HdnOldDelId.Value = HdnDelPic.Value = HdnHas.Value = "";
            BtnMS.Enabled = true;
            DataToBind();
        }

        protected void BtnMS_Click(object sender, EventArgs e)
        {
            WxApi wapi = new WxApi(Bll1);
            string ssID = Request.QueryString["id"]; string sState = Request.QueryString["state"];
            strPage = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            strSel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];
            string strAccess_token = wapi.GetAccessToken();
            // A token response containing "errcode" is written to the response after the alert is
            // registered.
            if (strAccess_token.Contains("errcode"))
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "access", "<script>alert('获取access_token错误，请检查开发者凭据中的 AppId 和 AppSecret是否正确，或重置开发者凭据！');</script>");
                Response.Write(strAccess_token); return;
            }

            int iMID;
            int.TryParse(ssID, out iMID);
            // Only items with effect=True are sent, in Order1 order.
            DataTable dTable = Bll1.GetDataTable("select Title,Descrpt,Url,PicUrl,content,cover from QH_WxMSContent where MID=" + iMID + " and effect=True order by Order1 asc");
            if (dTable == null) { Page.ClientScript.RegisterStartupScript(GetType(), "OK", "<script>alert('读数据库错误!');</script>"); return; }
            int iLen = dTable.Rows.Count;
            if (iLen < 1) { Page.ClientScript.RegisterStartupScript(GetType(), "OK", "<script>alert('数据为空!');</script>"); return; }
            string strBody = wapi.GetArticlesJsonStr(this, strAccess_token, dTable);
            // The strings "0" and "1" stand for a missing thumbnail and a failed thumbnail upload;
            // anything else is the article body.
            if (strBody == "0") { Page.ClientScript.RegisterStartupScript(GetType(), "OK", "<script>alert('缩略图不存在!');</script>"); return; }
            if (strBody == "1") { Page.ClientScript.RegisterStartupScript(GetType(), "OK", "<script>alert('上传缩略图错误!');</script>"); return; }
            string strResult = wapi.UploadNews(strAccess_token, strBody);
            if (strResult.Contains("errcode")) { Page.ClientScript.RegisterStartupScript(GetType(), "err", "<script>alert('上传图文失败：" + HttpUtility.JavaScriptStringEncode(strResult) + "');</script>"); return; }
            // The media_id from the uploaded news is what the sendall request sends.
            string strMedia_id = wapi.GetJsonValue(strResult, "media_id");

            string jsonResult1 = wapi.PostUrl(WxApi.ApiHost + @"/cgi-bin/message/mass/sendall?access_token=" + strAccess_token, wapi.CreateNewsJson(strMedia_id));
            string errcode1 = wapi.GetJsonValue(jsonResult1, "errcode");
            // Any errcode other than "0" is shown and logged. On success the filter's state part
            // becomes "2", which selects state '1' in the list page.
            if (errcode1 != "0") { Page.ClientScript.RegisterStartupScript(GetType(), "err", "<script>alert('群发失败：" + HttpUtility.JavaScriptStringEncode(jsonResult1) + "');</script>");SystemError.CreateErrorLog(jsonResult1); return; }
            else { Page.ClientScript.RegisterStartupScript(GetType(), "OK", "<script>alert('群发成功!');</script>"); if (strSel != "") { strSel = strSel.Substring(0, 2) + "2"; } }
        }

        /// <summary>
        /// A computed Int32 column "Order" mirrors Order1 so that Select sorts numerically; as
        /// text, "10" would sort before "2".
        /// </summary>
        private void AddClmnOderInt(DataTable dTableClmn)
        {
            DataColumn dc = new DataColumn("Order");
            dc.DataType = Type.GetType("System.Int32");
            dc.Expression = "Convert(Order1, 'System.Int32')";
            dTableClmn.Columns.Add(dc);
        }

        /// <summary>
        /// A column with IsShow "0" below depth 2 links to its first child, and a depth 0 column
        /// whose first child is also IsShow "0" links to that child's first child. Folders are
        /// joined as "a/b/c". If no such child exists the result is "".
        /// </summary>
        private string GetIsShowLink(string strDir, DataRow dRow)
        {
            string strTitleLink = "";
            string strDepth = dRow["depth"].ToString();
            if (dRow["IsShow"].ToString() == "0" && strDepth != "2")
            {
                DataRow[] drSub = dTableClmn.Select("ParentID='" + dRow["ID"] + "'");
                if (drSub.Length > 0)
                {
                    if (strDepth == "0")
                    {
                        if (drSub[0]["IsShow"].ToString() == "0")
                        {
                            string strChild = drSub[0]["folder"].ToString();
                            DataRow[] dRSub2 = dTableClmn.Select("ParentID='" + drSub[0]["ID"] + "'");
                            if (dRSub2.Length > 0)
                            {
                                strTitleLink = GetTitleLink(dRSub2[0], strDir + "/" + strChild + "/" + dRSub2[0]["folder"]);
                            }
                        }
                        else
                        {
                            strTitleLink = GetTitleLink(drSub[0], strDir + "/" + drSub[0]["folder"]);
                        }
                    }
                    else if (strDepth == "1")
                    {
                        strTitleLink = GetTitleLink(drSub[0], strDir + "/" + drSub[0]["folder"]);
                    }
                }
            }
            else
            {
                strTitleLink = GetTitleLink(dRow, strDir);
            }
            return strTitleLink;
        }

        /// <summary>
        /// outLink takes priority. Otherwise the link is the mobile domain + path + "/" + fileName,
        /// where fileName gets ".html" when it has no dot: path "a/b" and "index" give D +
        /// "m/a/b/index.html".
        /// </summary>
        private string GetTitleLink(DataRow dRow, string strUrlPath)
        {
            string strLinkURL = dRow["outLink"].ToString().Trim();
            string strLinkFileName = dRow["fileName"].ToString().Trim();
            if (strLinkFileName != string.Empty)
            {
                strLinkFileName = strLinkFileName.IndexOf(".") < 0 ? (strLinkFileName + ".html") : strLinkFileName;
            }

            if (strLinkURL != "")
            {
                if (strLinkURL.Contains("http://")) { return strLinkURL; }
                else
                {
                    return PageUrlSet(strLinkURL);
                }
            }
            else
            {
                return strDomainURLMbl + strUrlPath + "/" + strLinkFileName;
            }
        }

        /// <summary>
        /// http and https links pass through and blank input gives "". A leading "/" is replaced by
        /// the mobile domain, and a leading "." drops three characters, for example "../".
        /// </summary>
        private string PageUrlSet(string str)
        {
            if (str.Contains("http://") || str.Contains("https://"))
            {
                return str;
            }
            string strSrc = str.Trim();
            if (strSrc == "")
            {
                return "";
            }

            string pReturn1;
            if (strSrc[0] == '/')
            {
                pReturn1 = strDomainURLMbl + strSrc.Substring(1);
            }
            else if (strSrc[0] == '.')
            {
                pReturn1 = strDomainURLMbl + strSrc.Substring(3);
            }
            else
            {
                pReturn1 = strDomainURLMbl + strSrc;
            }
            return pReturn1;
        }
    }
}
