/*
 * Returns one chunk of a waterfall image list as a JSON array. Page_Load reads the num, Page and
 * CID form values and goes on only when CID is all digits. GetAllImgNumber then loads the column's
 * QH_Img rows newest first and records in a Num column how many images each row holds.
 * ImgInfo2Json uses those counts to skip to an image offset and emit up to seven entries. Each
 * entry carries img, title, the row id, and Or, which is 0 for the main ImageUrl and 1 to 6 for
 * the display images.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.OleDb;
using System.Data;


namespace CmsApp20
{
    public partial class AjaxPubu : System.Web.UI.Page
    {
        private BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// Chunk size of each response; GetAllImgNumber counts at most one less, six, display
        /// images per row, which matches the six-item limit of the emitting loop.
        /// </summary>
        const int nTimesSize = 7;//瀑布流数量
        int nTimes = 0, CurrentPage;//CurrentPage是祖级传过来的，
        int PageSize = 48;
        string strColumnID;
        DataTable dt1;
        private StringBuilder sbJson = new StringBuilder();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                nTimes = Request.Form["num"]==null? 0: int.Parse(Request.Form["num"]);
                CurrentPage = Request.Form["Page"] == null ? 0 : int.Parse(Request.Form["Page"]);
                strColumnID = Request.Form["CID"] == null ? "" : Request.Form["CID"];
                if (!Regex.IsMatch(strColumnID, "^\\d+$"))  return;
                GetAllImgNumber();
                ImgInfo2Json();
            }
        }

        private void ImgInfo2Json()
        {
            if (dt1 == null)
                return;
            // Number of images to skip; for Page 1 and num 2 this is 1*48 + 6 + 2*7 = 68.
            int nNebeiji = CurrentPage * PageSize + 6+ nTimes* nTimesSize;
            int nCurrent = 0;
            int nJsonLen = 0;
            int nJson1 = 0;
            int nCount = 0;
            bool bTrueOrFalse = true;
            int nNums = 0;
            foreach (DataRow temp1 in dt1.Rows)
            {
                // Running totals of Num locate the row where the offset falls, and nJson1 is the
                // position within that row to start at. With Num values 3 and 4 and an offset of
                // 5, the first row is skipped and the second gives nJson1 = 4 - (7 - 5) = 2.
                if (bTrueOrFalse)
                {
                    nNums = int.Parse(temp1["Num"].ToString());
                    nCurrent += nNums;
                    if (nCurrent <= nNebeiji) continue;
                    nJson1 = nNums - (nCurrent - nNebeiji);
                    bTrueOrFalse = false;
                }
                if (temp1["ImageUrl"].ToString().Trim() != "")
                {
                    // nCount counts images from the start row onward, so only the first nJson1
                    // images of that row are skipped and every later image passes.
                    if (nCount++ >= nJson1)
                    {
                        sbJson.Append(",{\"img\":\"" + PageUrlSet(temp1[2].ToString()) + "\",\"title\":\"" + HttpUtility.JavaScriptStringEncode(temp1[1].ToString()) + "\",\"id\":\"" + temp1[0] + "\",\"Or\":\"0\"}");
                        nJsonLen++;
                    }
                }
                if (nJsonLen >= nTimesSize) break;
                if (temp1["displayImg"].ToString().Trim() != "")
                {
                    string[] str1 = temp1["displayImg"].ToString().Trim().Split(',');   
                    for (int i = 1; i <= str1.Length && i<7; i++)
                    {
                        if (nCount++ >= nJson1)
                        {
                            // Each display entry is title-url; splitting at the first hyphen only
                            // keeps any hyphens inside the URL.
                            string[] str2 = str1[i - 1].Split(new char[] { '-' }, 2);
                            sbJson.Append(",{\"img\":\"" + PageUrlSet(str2[1]) + "\",\"title\":\"" + HttpUtility.JavaScriptStringEncode(str2[0]) + "\",\"id\":\"" + temp1[0] + "\",\"Or\":\"" + i +"\"}");
                            nJsonLen ++;
                            if (nJsonLen >= nTimesSize) break;
                        }
                    }
                }
                if (nJsonLen >= nTimesSize) break;
            }
            if (sbJson.Length == 0)
            {
                Response.Write("[]");
                return;
            }
            // Every entry starts with a comma, so dropping the first character leaves a valid
            // list.
            Response.Write("["+sbJson.ToString().Substring(1)+"]");
        }

        private int GetAllImgNumber()
        {
            int nMaxPageSize = 0;
            dt1 = Bll1.GetDataTable("select id,title,ImageUrl,displayImg  from QH_Img where ColumnID='" + strColumnID + "' order by id desc");
            if (dt1 == null)
                return 0;
            dt1.Columns.Add("Num");
            foreach (DataRow temp1 in dt1.Rows)
            {
                int nnum = 0;
                if (temp1["ImageUrl"].ToString().Trim() != "")
                {
                    nnum++;
                }
                if (temp1["displayImg"].ToString().Trim() != "")
                {
                    string[] strdisImg = temp1["displayImg"].ToString().Trim().Split(',');//拆分需要调整每个img存储路径存储方式，
                    // More than six display images still count as six, because ImgInfo2Json emits
                    // at most six per row.
                    if (strdisImg.Length > nTimesSize - 1) nnum += nTimesSize - 1;
                    else
                        nnum += strdisImg.Length;
                }
                nMaxPageSize += nnum;
                temp1["Num"] = nnum.ToString();
            }
            return nMaxPageSize;

        }

        private string PageUrlSet(string str)
        {
            string temp1 = str.Trim();
            // A leading slash is dropped and a leading dot drops three characters, so
            // "../img/a.jpg" becomes "img/a.jpg"; other paths stay as they are.
            if (temp1 == "") return "";
            string temp;
            if (temp1[0] == '/') temp = temp1.Substring(1);///用户下的
            else if (temp1[0] == '.') temp = temp1.Substring(3);//缩略图用
            else temp = temp1;//展示、原图
            return temp;
        }
    }
}
