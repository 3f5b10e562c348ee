/*
 * Answers a search query string with one pipe-separated line of news or product rows, or with an
 * empty body. Page_Load reads the query into instance fields, builds a column filter, then sends
 * news types to GetNewsSearchResult and product types to GetProductSearchResult. Both methods run
 * a LIKE query through Bll1.DAL1 and drop tag or brand rows that are not an exact comma-separated
 * match. They then pick one page, trim the text columns with GetNetContent and write a header plus
 * that page's fields. The result methods read only the fields Page_Load has set, so Page_Load must
 * run first.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Text.RegularExpressions;

namespace CmsApp20.Ajax.Search
{
    public class AjaxSearch : System.Web.UI.Page
    {
        #region "构建类"
        /// <summary>
        /// Bll1.DAL1 turns each row of the search queries into a string array.
        /// </summary>
        private BLL1.BLL Bll1 = new BLL1.BLL(2);
        #endregion

        #region "属性"
        /// <summary>
        /// Default page sizes. A PSize value in the query string replaces both.
        /// </summary>
        private int nPageSizeNews = 20;
        private int nPageSizeProduct = 10;
        private string strWhere = "";

        private string strContent;
        private string strCtnNum;
        private string strBrfNum;
        private string strColumnIDIn;
        private string strMode;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            //NT = 新闻按标签搜索        NS = 新闻按标题搜索
            //PT = 产品按标签搜索        PS = 产品按标题搜索
            //PB = 品牌搜索
            string strType = Request.QueryString["Type"] == null ? "" : Request.QueryString["Type"];
            strContent = Request.QueryString["S"] == null ? "" : Request.QueryString["S"];

            // A search text whose URL-encoded form contains %16 gets no response at all, before
            // any other parameter is read.
            if (System.Web.HttpUtility.UrlEncode(strContent).Contains("%16"))
            {
                return;
            }

            string strPSize = Request.QueryString["PSize"] == null ? "" : Request.QueryString["PSize"];
            if (strPSize != "")
            {
                // One PSize value sets the news and product page sizes to the same number.
                nPageSizeNews = nPageSizeProduct = int.Parse(strPSize);
            }

            if (strContent == "")
            {
                return;
            }

            // Brf and Cnt give the length to trim the brief and content columns to. "-1" (the
            // default) blanks the column and "0" keeps its full text.
            strBrfNum = Request.QueryString["Brf"] == null ? "-1" : Request.QueryString["Brf"];
            strCtnNum = Request.QueryString["Cnt"] == null ? "-1" : Request.QueryString["Cnt"];

            //栏目权限，默认A，P是产品，M是新闻，不是PM代表具体栏目
            strColumnIDIn = Request.QueryString["ClmnIn"] == null ? "A" : Request.QueryString["ClmnIn"];
            // A bare A, P or M applies no column filter. P followed by a list keeps those columns
            // and M followed by a list excludes them, so "P3,5" gives " ColumnID in(3,5) " and
            // "M7" gives " ColumnID not in(7) ".
            if (strColumnIDIn == "A" || strColumnIDIn == "P" || strColumnIDIn == "M")
            {
                strWhere = " 1=1 ";
            }
            else if (strColumnIDIn[0] == 'P')
            {
                strWhere = "  ColumnID in(" + strColumnIDIn.Substring(1) + ") ";
            }
            else if (strColumnIDIn[0] == 'M')
            {
                strWhere = "  ColumnID not in(" + strColumnIDIn.Substring(1) + ") ";
            }
            if (strWhere != " 1=1 " && !Regex.IsMatch(strColumnIDIn.Substring(1), "^\\s*\\d+(\\s*,\\s*\\d+)*\\s*$"))
            {
                return;
            }
            
            //mode 代表是否模糊搜索，1是 =  其他是 like  主要是为已经做好url规则的系统搜索使用
            strMode = Request.QueryString["Mode"] == null ? "-1" : Request.QueryString["Mode"];

            // An unknown or missing Type writes nothing.
            switch (strType)
            {
                case "NT":
                case "NS":
                    GetNewsSearchResult(strType);
                    break;
                case "PT":
                case "PS":
                case "PB":
                    GetProductSearchResult(strType);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads all 15 product columns in select order: 4 is Key, 12 is Brand, 13 is Memo1 and 14
        /// is Content. It filters PT and PB rows, pages the list by nPageSizeProduct and writes the
        /// result.
        /// </summary>
        private void GetProductSearchResult(string strType)
        {
            //PT = 产品按标签搜索        PS = 产品按标题搜索
            
            string strSql;
            if (strType == "PS")
            {
                strSql = "select id,Title,ImageUrl,Format(AddDate,'yyyy-MM-dd'),Key,ThumbUrl,Product_id,Price,SpecialName,NewProduct,Elite,Author,Brand ,Memo1,Content from QH_Product where Title like @strContent and " + strWhere + " order by TopShow asc, id desc";
            }
            else if (strType == "PT")
            {
                strSql = "select id,Title,ImageUrl,Format(AddDate,'yyyy-MM-dd'),Key,ThumbUrl,Product_id,Price,SpecialName,NewProduct,Elite,Author,Brand ,Memo1,Content from QH_Product where Key like @strContent and " + strWhere + " order by TopShow asc,id desc";
            }
            else
            {
                strSql = "select id,Title,ImageUrl,Format(AddDate,'yyyy-MM-dd'),Key,ThumbUrl,Product_id,Price,SpecialName,NewProduct,Elite,Author,Brand ,Memo1,Content from QH_Product where Brand like @strContent and " + strWhere + " order by TopShow asc,id desc";
            }

            // Mode "1" drops the wildcards, so LIKE must match the whole field. Otherwise S=red is
            // sent as "%red%".
            strMode = strMode == "1" ? "" : "%";
            var param = new OleDbParameter[] {
                new OleDbParameter("@strContent", (object)(strMode + strContent + strMode))
            };

            List<string[]> arrProducts = null;
            try
            {
                arrProducts = Bll1.DAL1.ReadDataReaderListStr(strSql, 15 , param);
            }
            catch (Exception userException)
            {
                SystemError.CreateErrorLog("获取NewsSearch错误： " + userException.ToString());
                return;
            }

            // No matching rows gives an empty response body.
            if (arrProducts.Count == 0)
            {
                Response.Write("");
                return;
            }

            if (strType == "PT")        //按产品标签搜索时，只显示包含关键字的结果，把SQL中不包含关键字的结果去除
            {
                //进行以逗号分隔的绝对匹配
                for (int i = arrProducts.Count, j = 0; j < i; j++)
                {
                    // LIKE also matches parts of tags, so each tag list is checked again with
                    // commas on both sides. Key "red,blue" becomes ",red,blue,", which contains
                    // ",red,", so the row stays for S=red but is dropped for S=re. A space after a
                    // comma, as in "red, blue", makes " blue" fail to match "blue".
                    string strEachTag = "," + arrProducts[j][4] + ",";
                    if (!strEachTag.Contains("," + strContent + ","))
                    {
                        // After RemoveAt the next row moves down to index j, so j is stepped back
                        // and the bound i shrinks to keep it equal to Count.
                        arrProducts.RemoveAt(j);
                        j--;
                        i--; //由于i的总数也要减，不然会有一个null
                    }
                }
            }

            if (strType == "PB")
            {
                //进行以逗号分隔的绝对匹配
                for (int i = arrProducts.Count, j = 0; j < i; j++)
                {
                    // Same exact match as the tag filter, on the Brand column.
                    string strEachTag = "," + arrProducts[j][12] + ",";
                    if (!strEachTag.Contains("," + strContent + ","))
                    {
                        arrProducts.RemoveAt(j);
                        j--;
                        i--; //由于i的总数也要减，不然会有一个null
                    }
                }
            }

            // The filters may have removed every row, so the empty check is repeated.
            if (arrProducts.Count == 0)  //经过去除不包含关键字的结果后，一条也没有
            {
                Response.Write("");
                return;
            }

            //总条数|总页数|每条id|每条title|每条imgurl|每条addate|每条key
            int nTotal = (int)Math.Ceiling((arrProducts.Count * 1.0) / nPageSizeProduct);
            var sbResult = new StringBuilder(arrProducts.Count + "|" + nTotal);
            // P is a zero-based page index. Anything that is not all digits means page 0, and a
            // value past the end shows the last page. With 25 rows, size 10 and P=7, the index
            // becomes 2, nStart 20 and nEnd 25, so 5 rows are written.
            string strPageIndex = Request.QueryString["P"] == null ? "0" : Request.QueryString["P"];
            int nStart = 0;
            if (Regex.IsMatch(strPageIndex, "^\\d+$"))
            {
                nStart = int.Parse(strPageIndex);
            }
            nStart = nStart > nTotal - 1 ? nTotal - 1 : nStart;
            nStart = nStart * nPageSizeProduct;
            int nEnd = nStart + nPageSizeProduct;
            nEnd = nEnd > arrProducts.Count ? arrProducts.Count : nEnd;

            for (int i = nStart; i < nEnd; i++)
            {
                // Trimming runs only on rows of the page being written.
                if (strBrfNum == "-1")
                {
                    arrProducts[i][13] = "";
                }
                else
                {
                    arrProducts[i][13] = GetNetContent(arrProducts[i][13], strBrfNum);
                }
                if (strCtnNum == "-1")
                {
                    arrProducts[i][14] = "";
                }
                else
                {
                    arrProducts[i][14] = GetNetContent(arrProducts[i][14], strCtnNum);
                }
                // Every field is prefixed with "|", so the reader splits the line and takes 15
                // fields per row after the two header values.
                for (int j = 0; j < 15; j++)
                {
                    sbResult.Append("|" + arrProducts[i][j]);
                }
            }

            Response.Write(sbResult.ToString());

        }

        /// <summary>
        /// Strips anything between &lt; and &gt;, deletes &amp;nbsp; and line breaks, and turns
        /// runs of two or more whitespace characters into one space. It then cuts the text to
        /// strNum characters and adds "...". "&lt;p&gt;Hello&amp;nbsp;world&lt;/p&gt;" with "5"
        /// becomes "Helloworld" and then "Hello...". A value of 0 skips the cut.
        /// </summary>
        private string GetNetContent(string strRowContent, string strNum)
        {
            //清除标签
            strRowContent = Regex.Replace(strRowContent, "<[^>]+>", "");
            strRowContent = strRowContent.Replace("&nbsp;", "").Replace("\n", "").Replace("\r", "");
            strRowContent = Regex.Replace(strRowContent, "\\s{2,}", " ");
            int nNum = int.Parse(strNum);
            if (nNum != 0 && strRowContent.Length > nNum)
            {
                strRowContent = strRowContent.Substring(0, nNum) + "...";
            }
            return strRowContent;
        }


        private void GetNewsSearchResult(string strType)
        {
            //NT = 标签搜索        NS = 标题搜索
            string strSql = strType == "NS" ? "select id,Title,BriefIntro,Format(AddDate,'yyyy-MM-dd'),Tags,Content,ImageUrl from QH_News where Title like @strContent and " + strWhere + " order by TopShow asc,id desc" : "select id,Title,BriefIntro,Format(AddDate,'yyyy-MM-dd'),Tags,Content,ImageUrl from QH_News where Tags like @strContent and " + strWhere + " order by TopShow asc,id desc";
            
            strMode = strMode == "1" ? "" : "%";
            var param = new OleDbParameter[] {
                new OleDbParameter("@strContent", (object)(strMode + strContent + strMode))
            };

            List<string[]> arrNews = null;
            try
            {
                arrNews = Bll1.DAL1.ReadDataReaderListStr(strSql, 7, param);
            }
            catch (Exception userException)
            {
                SystemError.CreateErrorLog("获取NewsSearch错误： " + userException.ToString());
                return;
            }

            if (arrNews.Count == 0)
            {
                Response.Write("");
                return;
            }

            // Only NT is filtered. NS keeps every row whose title LIKE matched.
            if (strType == "NT")        //按新闻标签搜索时，只显示包含关键字的结果，把SQL中不包含关键字的结果去除
            {
                //'.Net'这个关键词无法向下匹配搜索，原因是SQL中的like '%net%' 可以匹配到.NET，但是.Net开发却无法匹配到
                //解决方式是在程序中进行二次筛选，去除不包含关键字的结果
                for (int i = arrNews.Count, j = 0; j < i; j++)
                {
                    string strEachTag = "," + arrNews[j][4] + ",";
                    if (!strEachTag.Contains("," + strContent + ","))
                    {
                        arrNews.RemoveAt(j);
                        j--;
                        i--; //由于i的总数也要减，不然会有一个null
                    }
                }
            }
            if (arrNews.Count == 0)  //经过去除不包含关键字的结果后，一条也没有
            {
                Response.Write("");
                return;
            }

            //总条数|总页数|每条id|每条title|每条brief|每条addate|每条tags
            int nTotal = (int)Math.Ceiling((arrNews.Count * 1.0) / nPageSizeNews);
            var sbResult = new StringBuilder(arrNews.Count + "|" + nTotal);
            string strPageIndex = Request.QueryString["P"] == null ? "0" : Request.QueryString["P"];
            int nStart = 0;
            if (Regex.IsMatch(strPageIndex, "^\\d+$"))
            {
                nStart = int.Parse(strPageIndex);
            }
            nStart = nStart > nTotal - 1 ? nTotal - 1 : nStart;
            nStart = nStart * nPageSizeNews;
            int nEnd = nStart + nPageSizeNews;
            nEnd = nEnd > arrNews.Count ? arrNews.Count : nEnd;

            for (int i = nStart; i < nEnd; i++)
            {
                // BriefIntro and Content use the Brf and Cnt lengths, just as Memo1 and Content do
                // for products.
                if (strBrfNum == "-1")
                {
                    arrNews[i][2] = "";
                }
                else
                {
                    arrNews[i][2] = GetNetContent(arrNews[i][2], strBrfNum);
                }
                if (strCtnNum == "-1")
                {
                    arrNews[i][5] = "";
                }
                else
                {
                    arrNews[i][5] = GetNetContent(arrNews[i][5], strCtnNum);
                }
                for (int j = 0; j < 7; j++)
                {
                    sbResult.Append("|" + arrNews[i][j]);
                }
            }

            Response.Write(sbResult.ToString());
        }

        /// <summary>
        /// Removes p tags, opening anchor tags and image tags, then keeps at most the first 40
        /// characters with no ellipsis.
        /// </summary>
        private string GetBriefFromContent(string strContent)
        {
            strContent = strContent.Replace("<p>", "").Replace("</p>", "").Replace("<P>", "").Replace("</P>", "");
            strContent = FilterImg(FilterAnchor(strContent));
            if (strContent.Length <= 40)
            {
                return strContent;
            }
            else
            {
                return strContent.Substring(0, 40);
            }
        }

        private string FilterAnchor(string strContent)
        {
            int n = 0;
            int m;
            // Closing tags go first. The loops below cut each "<a " or "<A " tag up to its next
            // ">", so the link text stays.
            strContent = strContent.Replace("</a>","").Replace("</A>","") ;
            // Each case gets at most 100 passes. Tags past that, or written another way such as
            // "<a\n", stay in the text.
            for (int i = 0; i < 100; i++)
            {
                n = strContent.IndexOf("<a ");
                if (n == -1)
                {
                    break;
                }
                m = strContent.IndexOf(">", n);
                strContent = strContent.Substring(0, n) + strContent.Substring(m + 1);
            }

            for (int i = 0; i < 100; i++)
            {
                n = strContent.IndexOf("<A ");
                if (n == -1)
                {
                    break;
                }
                m = strContent.IndexOf(">", n);
                strContent = strContent.Substring(0, n) + strContent.Substring(m + 1);
            }
            
            return strContent;
        }

        /// <summary>
        /// Cuts each "&lt;img " and then each "&lt;IMG " tag up to its next "&gt;", at most 100 per
        /// case. Mixed-case spellings are left in place.
        /// </summary>
        private string FilterImg(string strContent)
        {
            int n = 0;
            int m;
            for (int i = 0; i < 100; i++)
            {
                n = strContent.IndexOf("<img ");
                if (n == -1)
                {
                    break;
                }
                m = strContent.IndexOf(">", n);
                strContent = strContent.Substring(0, n) + strContent.Substring(m + 1);
            }

            for (int i = 0; i < 100; i++)
            {
                n = strContent.IndexOf("<IMG ");
                if (n == -1)
                {
                    break;
                }
                m = strContent.IndexOf(">", n);
                strContent = strContent.Substring(0, n) + strContent.Substring(m + 1);
            }

            return strContent;
        }
    }



}
