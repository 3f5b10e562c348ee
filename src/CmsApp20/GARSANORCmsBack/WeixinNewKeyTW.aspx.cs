/*
 * Builds a keyword auto-reply page whose reply is a set of picked columns, news, products and
 * images, and saves that set into QH_WeixinAuto. Page_Load runs only after Commen1.JudgeLogin
 * passes. On the first request, DataToBind reads the keyword and on/off flag from the query string
 * and loads the column table plus up to 50 WeChat-visible rows from each content table. It renders
 * each row through the strTuWenTrAuto template into four protected strings that the markup prints.
 * BtnSave_Click reads the browser's selection from HdnJson and stores either a bare keyword row or
 * one row per item. The link helpers GetIsShowLink, GetTitleLink and PageUrlSet depend on
 * dTableClmn and strDomainURLMbl, which are set in DataToBind.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;

namespace CmsApp20.GARSANORCmsBack
{
public class WeixinNewKeyTW : System.Web.UI.Page
{
    BLL1.BLL Bll1 = new BLL1.BLL();
    /// <summary>
    /// Each of these HTML row lists (columns, news, products, images) starts empty on every request
    /// and is filled only when DataToBind runs.
    /// </summary>
    protected string strTrLM = "";
    protected string strTrNews = "";
    protected string strTrPt = "";
    protected string strTrImg = "";
    /// <summary>
    /// Holds the full column table so that GetIsShowLink can search it for child columns; it is
    /// null until DataToBind loads it.
    /// </summary>
    DataTable dTableClmn;
    /// <summary>
    /// Holds the domain plus "m/" and is the prefix of every link the helpers build; it stays null
    /// until DataToBind sets it.
    /// </summary>
    private string strDomainURLMbl;
    protected HtmlHead Head1;
    protected HtmlForm form1;
    protected Label LblKey;
    protected HtmlInputCheckBox EffN;
    protected HtmlGenericControl Btn;
    protected Button BtnSave;
    protected HiddenField HdnHas;
    protected HtmlInputHidden HdnJson;
    /// <summary>
    /// The placeholders are {0} row number, {1} background colour, {2} title, {3} type label, {T}
    /// type code 0-3 (used in the checkbox id and the Sel call), {id} item id, and {4}-{6} intro,
    /// picture and link in the ND cells.
    /// </summary>
    private string strTuWenTrAuto = "<tr align=center bgcolor=\"#{1}\" onmouseover=\"this.style.backgroundColor='#9ec0fe'\" onmouseout=\"this.style.backgroundColor=''\">" +
                  "   <td>{0}</td>" +
                  "   <td><input  name =\"Eff{T}_{0}\" id=\"Eff{T}_{0}\" type=\"checkbox\" onclick=\"Sel({0},{T},{id})\" /></td>" +
                  "    <td>{2}</td>" +
                  "   <td>{3}</td>" +
                  "   <td><a href=\"javascript:Sel({0},{T},{id})\">选择</a></td>" +
                  "   <td class='ND'>{4}</td>" +
                  "   <td class='ND'>{5}</td>" +
                  "   <td class='ND'>{6}</td>" +
                  "</tr>";
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
        {
            return;
        }
        // Data is bound only on the first request; the save handler rebinds on its own after a
        // postback.
        if (!IsPostBack)
        {
            DataToBind();
        }
    }

    private void DataToBind()
    {
        // The keyword is HTML-encoded for display, and BtnSave_Click decodes LblKey.Text back to
        // the raw keyword before storing it.
        LblKey.Text = HttpUtility.HtmlEncode(Request.QueryString["K"]);
        // The box is checked only when C is exactly "true"; a missing value or any other value,
        // such as "True", leaves it unchecked.
        EffN.Checked = Request.QueryString["C"] == "true" ? true : false;
        string domain = Bll1.GetDomainUrl(1);//域名
        string strPic = domain + "images/WeixinPic.jpg";
        strDomainURLMbl = domain + "m/";
        // A non-empty PicUrl on the AutoType '3' row replaces the default picture; a null result
        // converts to "", so the default is kept.
        string PicUrl = Convert.ToString(Bll1.DAL1.ExecuteScalar("select PicUrl from QH_WeixinAuto where AutoType='3'"));
        if (!string.IsNullOrEmpty(PicUrl))
        {
            strPic = PicUrl;
        }
        dTableClmn = Bll1.GetDataTable("select id,ColumnName,ParentID,depth,order1,[Module],folder,fileName,outLink,IsShow,BriefIntro,NavMobile from QH_Column order by CLNG(Order1) asc, CLNG(ParentID) asc,CLNG(depth) asc,id asc");
        // Each of the three selects tags its rows with a constant in column 2 (2 news, 3 product,
        // 5 image). Picture and text share columns 4 and 5, so one loop can handle every row.
        DataTable dt2 = Bll1.GetDataTable("select top 50 id,title,2,ModyDate,ImageUrl ,BriefIntro from QH_News where WeixinShow=true  order by ModyDate desc " +
          "union all " +
          "select top 50 id,title,3,ModyDate,ThumbUrl,Memo1 from QH_Product where WeixinShow=true  order by ModyDate desc " +
          "union all " +
          "select top 50 id,title,5,ModyDate,ImageUrl ,BriefIntro from QH_Img where WeixinShow=true  order by ModyDate desc");

        int i = 0; string strColumnUrl = "";
        // Adds an Int32 "Order" column so the Select below sorts numerically. A text sort on
        // Order1 would put "10" before "2".
        AddClmnOderInt(dTableClmn);
        string outItemLink;
        // Only top-level columns (depth 0) that have NavMobile 1 or 3 are listed.
        DataRow[] drDetails = dTableClmn.Select(" depth='0' and (NavMobile='3' or NavMobile='1')", "order asc,id asc");
        foreach (DataRow dr in drDetails)
        {
            outItemLink = dr["outLink"].ToString().Trim();
            if (outItemLink != "")
            {
                strColumnUrl = outItemLink.Contains("http://") ? outItemLink : PageUrlSet(outItemLink);
            }
            else
            {
                strColumnUrl = GetIsShowLink(dr["folder"].ToString(), dr);
            }
            // i is pre-incremented, so rows are numbered from 1. Odd rows get e6e6e6 and even rows
            // f9f9f9, columns use type code 0, and {id} is the column id.
            strTrLM = strTrLM + strTuWenTrAuto.Replace("{0}", (++i).ToString()).Replace("{1}", i % 2 == 1 ? "e6e6e6" : "f9f9f9").Replace("{2}", HttpUtility.HtmlEncode(dr["ColumnName"].ToString())).
                Replace("{3}", "栏目").Replace("{T}", "0").Replace("{4}", HttpUtility.HtmlEncode(dr["BriefIntro"].ToString())).Replace("{5}", HttpUtility.HtmlEncode(strPic)).Replace("{6}", HttpUtility.HtmlEncode(strColumnUrl)).Replace("{id}", HttpUtility.HtmlEncode(dr[0].ToString()));

        }
        // Each list has its own counter, so every list numbers from 1 and alternates its colours
        // independently.
        int n = 0, p = 0, z = 0; int MoudleType; string id1, muPic1;
        foreach (DataRow dr1 in dt2.Rows)
        {
            // Column 2 holds the type tag from the union query; column 4 holds the picture and
            // column 5 the description.
            MoudleType = (int)dr1[2]; id1 = HttpUtility.HtmlEncode(dr1[0].ToString()); muPic1 = dr1[4].ToString();
            // An empty picture falls back to strPic. A relative path such as "../upload/a.jpg"
            // becomes the domain plus "upload/a.jpg".
            muPic1 = HttpUtility.HtmlEncode(muPic1 == "" ? strPic : muPic1.Replace("../", domain));
            switch (MoudleType)
            {
                case 2:
                    // News rows use type code 1 and link to NewsDetails_{id}.html under the mobile
                    // site.
                    strTrNews = strTrNews + strTuWenTrAuto.Replace("{0}", (++n).ToString()).Replace("{1}", n % 2 == 1 ? "e6e6e6" : "f9f9f9").Replace("{2}", HttpUtility.HtmlEncode(dr1["title"].ToString()))
                        .Replace("{3}", "新闻").Replace("{T}", "1").Replace("{4}", HttpUtility.HtmlEncode(dr1[5].ToString())).Replace("{5}", muPic1).Replace("{6}", HttpUtility.HtmlEncode(strDomainURLMbl) + "NewsDetails/NewsDetails_" + id1 + ".html")
                        .Replace("{id}", id1);
                    break;
                case 3:
                    // Product rows use type code 2 and link to ProductDetails_{id}.html.
                    strTrPt = strTrPt + strTuWenTrAuto.Replace("{0}", (++p).ToString()).Replace("{1}", p % 2 == 1 ? "e6e6e6" : "f9f9f9").Replace("{2}", HttpUtility.HtmlEncode(dr1["title"].ToString()))
                        .Replace("{3}", "产品").Replace("{T}", "2").Replace("{4}", HttpUtility.HtmlEncode(dr1[5].ToString())).Replace("{5}", muPic1).Replace("{6}", HttpUtility.HtmlEncode(strDomainURLMbl) + "ProductDetails/ProductDetails_" + id1 + ".html")
                        .Replace("{id}", id1);
                    break;
                case 5:
                    // Image rows use type code 3 and link to PictureDetails_{id}.html.
                    strTrImg = strTrImg + strTuWenTrAuto.Replace("{0}", (++z).ToString()).Replace("{1}", z % 2 == 1 ? "e6e6e6" : "f9f9f9").Replace("{2}", HttpUtility.HtmlEncode(dr1["title"].ToString()))
                        .Replace("{3}", "图片").Replace("{T}", "3").Replace("{4}", HttpUtility.HtmlEncode(dr1[5].ToString())).Replace("{5}", muPic1).Replace("{6}", HttpUtility.HtmlEncode(strDomainURLMbl) + "PictureDetails/PictureDetails_" + id1 + ".html")
                        .Replace("{id}", id1);
                    break;
                // Rows with any other type tag are not listed.
                default: break;
            }
        }
    }

    protected void BtnSave_Click(object sender, EventArgs e)
    {
        ///校验关键字重复
        if (Bll1.DAL1.ExecuteReader("select count(id) as co from QH_WeixinAuto where [key]='" + HttpUtility.HtmlDecode(LblKey.Text).Replace("'", "''") + "'") > 0)
        {
            // If any existing row already has this key, the save stops here with an alert.
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "repeate", "<script>alert('关键字已重复！');</script>");
            return;
        }
        string sql;
        // "[]" means nothing was selected. In that case only the keyword is stored, with Type '1'
        // and no article fields.
        if (HdnJson.Value=="[]")
        {
            sql = "insert into QH_WeixinAuto(AutoType,Type,[key],KeyEff) values('0','1','" + HttpUtility.HtmlDecode(LblKey.Text).Replace("'", "''")
                + "','" + (EffN.Checked ? 1 : 0) + "')";
            // The save counts as a success only when exactly one row is affected. On failure the
            // lists are rebuilt so the page redraws them.
            if (Bll1.DAL1.ExecuteNonQuery(sql) == 1)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>alert('保存成功！');location='WeixinBackAuto.aspx';</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('保存失败！');</script>");
                DataToBind();
            }
            return;
        }
        // Each array element is expected to carry title, Des, Pic, Url, Eff, type (0-3) and id.
        Newtonsoft.Json.Linq.JArray NewsArr = (Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.JsonConvert.DeserializeObject(HdnJson.Value);

        // This query returns the table's columns but no rows; it is passed to BatchInsert together
        // with the insert statement.
        string st = "select top 1 * from QH_WeixinAuto where 1<>1";
        // The keyword and KeyEff are written into the SQL text with single quotes doubled. The
        // other seven values come from the @ parameters named in sParaName.
        string ss = "insert into QH_WeixinAuto(AutoType,Type,[key],Title,Descrpt,PicUrl,Url,effect,ColumnID,KeyEff,Order1) values('0','1','" + HttpUtility.HtmlDecode(LblKey.Text).Replace("'", "''")
            + "',@Title,@Descrpt,@PicUrl,@Url,@effect,@ColumnID,'" + (EffN.Checked ? 1 : 0) + "',@Order1)";
        string[] sParaName = new string[7] { "Title", "Descrpt", "PicUrl", "Url", "effect", "ColumnID", "Order1" };
        string[] sParaValue = new string[0];
        string[] sSource = new string[0];
        string[] sSource2 = new string[0];
        // sParaName, sList, the type arrays and each values entry must line up index by index over
        // the same seven fields.
        string[] sList = new string[7] { "Title", "Descrpt", "PicUrl", "Url", "effect", "ColumnID", "Order1" }; //列名
        string[] sListType = new string[7] { "text", "text", "text", "text", "bool", "text", "int" }; //sList列名相对应的数据类型（text、int、bool）
        string[] sListType2 = new string[7] { "text", "text", "text", "text", "bool", "text", "int" }; //sList列名相对应的数据类型（text、int、bool）
        System.Collections.Generic.List<string[]> values = new System.Collections.Generic.List<string[]>();
        // The type code selects a prefix for ColumnID: 0 "$", 1 "N", 2 "P", 3 "I". For example,
        // type 1 with id 42 is stored as "N42".
        string[] s = { "$", "N", "P", "I" };
        // k numbers Order1 as 1, 2, 3 and so on, in the order the user picked the items.
        int k = 0;
        foreach (Newtonsoft.Json.Linq.JObject item in NewsArr)
        {
            values.Add(new string[7] { item["title"].ToString(), item["Des"].ToString(), item["Pic"].ToString(),
                item["Url"].ToString(), item["Eff"].ToString(), s[(int)item["type"]] + item["id"].ToString(), (++k).ToString() });
        }
        bool issuccess = Bll1.DAL1.BatchInsert(st, ss, sParaValue, sSource, sSource2, sList, sListType, values, sParaName, sListType2);
        if (issuccess)
        {
            ClientScript.RegisterStartupScript(this.GetType(), "OK", "alert('保存成功');location='WeixinBackAuto.aspx';", true);
        }
        else
        {
            ClientScript.RegisterStartupScript(this.GetType(), "Fail", "alert('保存失败');", true);
        }
        // The lists are rebuilt after either outcome so the page shows them again.
        DataToBind();
    }
    //添加栏目的顺序编号,作为排序使用
    private void AddClmnOderInt(DataTable dTableClmn)
    {
        DataColumn dc = new DataColumn("Order");//创建一个名为 Order 的数据列           
        dc.DataType = System.Type.GetType("System.Int32");//确定该列的数据类型为 int 类型           
        dc.Expression = "Convert(Order1, 'System.Int32')";
        dTableClmn.Columns.Add(dc);//向表中添加该数据列
    }
    //显示状态下 不显示  是否跳转无下级 
    private string GetIsShowLink(string strDir, DataRow dRow)
    {
        //strDir栏目文件夹  //dRow栏目Id ，栏目ParentID ，深度Depth ，文件夹folder ，文件名fileName
        string strResult = "";
        // When IsShow is "0" and depth is not "2", the link goes to the first child, or to the
        // first grandchild at depth 0 if that child's IsShow is also "0". Otherwise the column
        // links to itself.
        string strDepth = dRow["depth"].ToString();
        //IsShow=0  且 栏目深度<2
        if (dRow["IsShow"].ToString() == "0" && strDepth != "2")
        {
            //查找下级栏目表
            DataRow[] drChilds = dTableClmn.Select("ParentID='" + dRow["ID"] + "'");
            // If there are no children, the result stays "".
            if (drChilds.Length > 0)
            {
                if (strDepth == "0")
                {
                    if (drChilds[0]["IsShow"].ToString() == "0")
                    {
                        string strClmnPath = drChilds[0]["folder"].ToString();
                        drChilds = dTableClmn.Select("ParentID='" + drChilds[0]["ID"] + "'");
                        // The path joins three folders, for example "about/team/staff", and it
                        // stays "" when the child has no children.
                        if (drChilds.Length > 0)
                            strResult = GetTitleLink(drChilds[0], strDir + "/" + strClmnPath + "/" + drChilds[0]["folder"]);
                    }
                    else
                    {
                        strResult = GetTitleLink(drChilds[0], strDir + "/" + drChilds[0]["folder"]);
                    }
                }
                else if (strDepth == "1")
                {
                    strResult = GetTitleLink(drChilds[0], strDir + "/" + drChilds[0]["folder"]);
                }
            }
        }
        else
        {
            strResult = GetTitleLink(dRow, strDir);
        }
        return strResult;
    }
    //跳转、默认路径
    private string GetTitleLink(DataRow dRow, string strUrlPath)
    {
        string outLink = dRow["outLink"].ToString().Trim();
        string filename = dRow["fileName"].ToString().Trim();
        if (filename != string.Empty)
        {
            // A file name without a dot gets ".html" appended, so "index" becomes "index.html"; an
            // empty name stays empty.
            filename = filename.IndexOf(".") < 0 ? filename += ".html" : filename;
        }
        if (outLink != "")
        {
            if (outLink.Contains("http://"))
            {
                return outLink;
            }
            else
            {
                return PageUrlSet(outLink);
            }
        }
        else
        {
            return strDomainURLMbl + strUrlPath + "/" + filename;
        }

    }
    /// <summary>
    /// 将路径转为前台绝对路径
    /// </summary>
    /// <param name="str">默认页路径</param>
    private string PageUrlSet(string str)
    {
        // Absolute http and https links are returned unchanged.
        if (str.Contains("http://") || str.Contains("https://"))
        {
            return str;
        }
        string url = str.Trim();
        if (url == "")
        {
            return "";
        }
        string a;
        // A leading "/" is dropped, so "/a.html" becomes the prefix plus "a.html".
        if (url[0] == '/')
        {
            a = strDomainURLMbl + url.Substring(1);
        }
        else if (url[0] == '.')
        {
            // A leading "." drops the first three characters, so "../news/a.html" becomes the
            // prefix plus "news/a.html".
            a = strDomainURLMbl + url.Substring(3);
        }
        else
        {
            a = strDomainURLMbl + url;
        }
        return a;
    }
}
}
