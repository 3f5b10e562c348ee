/*
 * Serves the tracking Ajax call of site pages and needs a PUrl query value. The response joins, in
 * order: the new hit count of a details page named by PUrl when Dtl is 1, hit-count JSON for the
 * HitsID list, the block from SendQQData when the site enables it, and four &-separated hit-count
 * lists. When QH_StatisticSet row 1 turns statistics on, uv is given and today's total is under
 * PVMax, the visit is stored in QH_Statistics. It is also folded into today's QH_StatDay row,
 * whose ip and Keyword fields hold packed counters kept by SetIP and SetKeyword.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Text.RegularExpressions;
using System.Data.OleDb;

namespace CmsApp20
{
    public partial class AjaxStatistics1 : System.Web.UI.Page
    {      
        private BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// Holds [open], SaveData and PVMax from QH_StatisticSet row 1, read as strings.
        /// </summary>
        private string[] astrStat;
        protected void Page_Load(object sender, EventArgs e)
        {
            string strForDetail = Request.QueryString["Dtl"] == null ? "" : Request.QueryString["Dtl"];
            string strHitsID = Request.QueryString["HitsID"] == null ? "" : Request.QueryString["HitsID"];
            string strUrl = Request.QueryString["PUrl"] == null ? "" : Request.QueryString["PUrl"];
           //总点击数
            if (strUrl == "") return;
            if (strForDetail == "1") SendDetailsHits(strUrl); 
            if (strHitsID != "") SendHits(strHitsID);
            //QQ
            #region QQ客服
            string strQQStyle = Convert.ToString(Bll1.DAL1.ExecuteScalar("select top 1 QQStyle from QH_SiteInfo "));
            bool bHasQQ = false;
            // A QQStyle of "0" or empty means the floating block is off; bHasQQ then changes how
            // the hit lists start.
            if (strQQStyle != "0" && strQQStyle != "")//浮动不开启
            {
                SendQQData(strQQStyle);
                bHasQQ = true;
            }
            
            #endregion
            string[] astrHitsID = new string[4];
            // These query keys line up by position with the tables in SendLoopHitsID, so HDown
            // maps to QH_Download and HImg to QH_Img.
            string[] astrCheck = new string[4] { "HNew","HPrdt","HDown" , "HImg" };
            for (int i = 0; i < 4; i++)
            {
                astrHitsID[i] = Request.QueryString[astrCheck[i]];
            }
            SendLoopHitsID(astrHitsID, bHasQQ);
            astrStat = Bll1.DAL1.ReadDataReaderStringArray("select [open],SaveData,PVMax from QH_StatisticSet where id=1 ", 3);
            if (astrStat[2] == null)
                return;
            if (astrStat[0] == "False") //不开启统计
                return;
            string UV = Request.QueryString["uv"] == null ? "" : Request.QueryString["uv"]; //如果前面uv为空，那么就判定为同一IP,插入数据库大大减少
            // Requests without uv are not recorded; once a day row exists, uv is added to the
            // day's uv total, so it must parse as an integer.
            if (UV == "") return;
            string strRef = Request.QueryString["Ref"] == null ? "" : Request.QueryString["Ref"];

            strUrl = strUrl.Replace("\n", "").Replace("\r", "");//加入检测防止黑客恶意注入
            strRef = strRef.Replace("\n", "").Replace("\r", "");//加入检测防止黑客恶意注入
            //S:大量数据统计数据表操作,数据清理步骤1,把过期数据清理去掉;
            DateTime tempDate = new DateTime();
            // SaveData 1 to 4 keeps day rows for 1, 7, 30 or 365 days; any other value leaves
            // tempDate at DateTime's default of 0001-01-01.
            switch (astrStat[1])//时间的处理
            {
                case "1":tempDate = DateTime.Now.AddDays(-1);break;
                case "2":tempDate = DateTime.Now.AddDays(-7);break;
                case "3":tempDate = DateTime.Now.AddDays(-30);break;
                case "4":tempDate = DateTime.Now.AddDays(-365);break;
            }
            string strNow = DateTime.Now.ToString("yyyy-MM-dd");
            Bll1.DAL1.ExecuteNonQuery("delete from QH_StatDay where Day <=#" + tempDate.ToString("yyyy-MM-dd") + "# ");
            int NowCountNumber = Convert.ToInt32(Bll1.DAL1.ExecuteScalar("select count(*) from QH_Statistics where ATime>#" + strNow + " 00:00:00#"));
            int PVNumber = Convert.ToInt32(Bll1.DAL1.ExecuteScalar("select pv from QH_StatDay where Day=#" + strNow + "#"));
            // Today's detail rows plus today's stored pv are compared with PVMax; with PVMax 1000,
            // 40 rows and pv 960, the sum reaches 1000 and nothing is recorded.
            if (NowCountNumber + PVNumber >= int.Parse(astrStat[2])) return;//判断大量统计开放与关闭
            //E:大量数据统计数据表操作
            int nIDNumber = Convert.ToInt32(Bll1.DAL1.ExecuteScalar("select count(*) from QH_Statistics "));//得到统计数据表记录数
            string AccessIP = Bll1.GetClientIP();
            //得到统计数据表最旧的记录id数在以后更新的时候使用无须每次使用从新查找最近修改的记录值
            string[] sltTime = Bll1.DAL1.ReadDataReaderStringArray("select top 1 id from QH_Statistics order by ATime asc", 1);
            string strCmd = "", strIDs = "";//执行语句,执行那条语句根据nIdNumber记录个数而定  小于100使用的是Insert/大于100使用的是Update
            string[] values;    //填充参数（此参数指的是前面语句的values参数）
            // Below 100 rows a new row is inserted; from then on the oldest row is overwritten, so
            // the table stops growing once it holds 100 rows.
            if (nIDNumber < 100)
            {
                strIDs = "CIP,IsUV,CUrl,CRef,ATime";
                values = new string[5] { AccessIP, UV, strUrl, strRef, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
                strCmd = "insert into QH_Statistics(CIP,IsUV,CUrl,CRef,ATime) values(@CIP,@IsUV,@CUrl,@CRef,@ATime)";
            }
            else
            {
                strIDs = "CIP,IsUV,CUrl,CRef,ATime,id";
                values = new string[6] { AccessIP, UV, strUrl, strRef, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), sltTime[0] };
                strCmd = "UPDATE QH_Statistics SET CIP=@CIP,IsUV=@IsUV ,CUrl=@CUrl,CRef=@CRef ,ATime=@ATime WHERE ID=@id";
            }
            // UpdateTable takes the comma-separated field list with values in the same order; any
            // result other than one affected row is logged.
            if (Bll1.UpdateTable(strCmd, strIDs, values) != 1)
                SystemError.CreateErrorLog("Ajax统计插入或更新数据库记录错误。");  //更新数据表
            #region 分析来源网站和关键字
            string KeyName = "";
            string strKeyword = "";
            string strInstInfoSQL = "";
            if (strRef.Trim() != string.Empty)
            {
                // KeyName is put into the QH_StatDay statements as a column name, and that column
                // holds a per-day counter.
                KeyName = Bll1.isCrawler(strRef);   //分析来源网站
                strKeyword = Bll1.SearchKey(strRef);   //分析关键字
            }
            // A pv of 0 is taken to mean today's row does not exist yet. The inserted row gets pv
            // 1 and the IP as "IP-1", plus either KeyIn 1 or the keyword as "keyword~1" with the
            // KeyName column at 1.
            if (PVNumber == 0)//数据统计表里面记录不存在,PV要为1
            {
                if (strRef.Trim() == string.Empty)
                    strInstInfoSQL = "insert into QH_StatDay(pv,uv,ip,[Day],KeyIn) values('1','" + UV.Replace("'", "''") + "','" + AccessIP.Replace("'", "''") + "-1','" + strNow + "','1') "; //无关键字
                else
                    strInstInfoSQL = "insert into QH_StatDay(pv,uv,ip,Keyword,[Day]," + KeyName + ") values('1','" + UV.Replace("'", "''") + "','" + AccessIP.Replace("'", "''") + "-1','" + SetKeyword("", strKeyword).Replace("'", "''") + "','" + strNow + "','1') ";
            }
            else
            {
                if (strRef.Trim() == string.Empty)
                {
                    string[] strings = Bll1.DAL1.ReadDataReaderStringArray("select id,pv,uv,ip,KeyIn from QH_StatDay where Day=#" + strNow + "#", 5);

                    // With no referrer, pv and KeyIn grow by one, uv grows by the uv value, and
                    // the IP's counter goes through SetIP.
                    strInstInfoSQL = "update QH_StatDay set pv='" + (int.Parse(strings[1]) + 1) + "',uv='" + (int.Parse(strings[2]) + int.Parse(UV)) + "',ip='" + SetIP(strings[3], AccessIP).Replace("'", "''") + "',KeyIn='" + (int.Parse(strings[4]) + 1) + "' where id=" + strings[0];
                }
                else
                {
                    string[] values2 = Bll1.DAL1.ReadDataReaderStringArray("select id,pv,uv,ip,Keyword," + KeyName + " from QH_StatDay where Day=#" + strNow + "#", 6);

                    // With a referrer, the keyword list goes through SetKeyword and the KeyName
                    // column grows instead of KeyIn.
                    strInstInfoSQL = "update QH_StatDay set pv='" + (int.Parse(values2[1]) + 1) + "',uv='" + (int.Parse(values2[2]) + int.Parse(UV)) + "',ip='" + SetIP(values2[3], AccessIP).Replace("'", "''") + "',Keyword='" + SetKeyword(values2[4], strKeyword).Replace("'", "''") + "'," + KeyName + "='" + (int.Parse(values2[5]) + 1) + "' where id=" + values2[0];
                }
            }
            if (strInstInfoSQL != "") Bll1.DAL1.ExecuteNonQuery(strInstInfoSQL);
            #endregion 分析来源网站和关键字
        }

        private string SetIP(string strOldIPStr, string strCIP)
        {
            string[] str1 = strOldIPStr.Split(',');
            foreach (var str2 in str1)
            {
                string[] str4 = str2.Split('-');
                if (strCIP == str4[0])
                {
                    string strtemp33 = str4[0] + "-" + (int.Parse(str4[1]) + 1).ToString();
                    str1[Array.IndexOf(str1, str2)] = strtemp33;
                    strOldIPStr = string.Join(",", str1);
                    return strOldIPStr;
                }
            }
            return strOldIPStr + "," + strCIP + "-1";
        }

        /// <summary>
        /// The list is backtick-separated keyword~count pairs. A listed keyword has its count
        /// raised, as "a~3`b~1" with "b" gives "a~3`b~2". A new keyword is appended with ~1 only
        /// while fewer than 20 pairs exist, and an empty keyword leaves the list unchanged.
        /// </summary>
        private string SetKeyword(string strOldKWordStr, string strkeyWord)
        {
            if (strOldKWordStr == "")
            {
                if (strkeyWord != "")
                    return strkeyWord + "~1";
                return strOldKWordStr; ;
            }
            string[] str1 = strOldKWordStr.Split('`');
            foreach (var str2 in str1)
            {
                string[] str4 = str2.Split('~');
                if (strkeyWord == str4[0])
                {
                    string strtemp33 = str4[0] + "~" + (int.Parse(str4[1]) + 1).ToString();
                    str1[Array.IndexOf(str1, str2)] = strtemp33;
                    strOldKWordStr = string.Join("`", str1);
                    return strOldKWordStr;
                }
            }
            if (str1.Length < 20) // 20个表达式 ,设关键字不大于20
            {
                if (strkeyWord != "")
                    return strOldKWordStr + "`" + strkeyWord + "~1";
                return strOldKWordStr;
            }
            return strOldKWordStr;
        }
        //传送到内容的点击数
        private void SendDetailsHits(string strUrl)
        {
            string strDataBase = "";
            string strDId = "";

            // The first matching prefix picks the table. Each nIndex12 value is that prefix's
            // length, so the id is the text from there to the next dot: "NewsDetails_25.html"
            // gives id 25 in QH_News.
            string[] strType = { "QH_News", "QH_Product", "QH_Img", "QH_Download" };
            string[] strSearchBase = { "NewsDetails_", "ProductDetails_", "PictureDetails_", "DownloadDetails_" };
            int[] nIndex12 = {12,15,15,16 };
            for (int i = 0; i < 4; i++)
            {
                int nNumber=0;
                nNumber=strUrl.IndexOf(strSearchBase[i]);
                if (nNumber >= 0)
                {
                    nNumber += nIndex12[i];
                    int nNumber2 = strUrl.IndexOf(".", nNumber);
                    strDId = strUrl.Substring(nNumber, nNumber2 - nNumber);
                    strDataBase = strType[i];
                    break;
                }
            }

            if (strDataBase != "")
            {
                if (!Regex.IsMatch(strDId, "^\\d+$"))
                    return;
                string strHits = Convert.ToString(Bll1.ExecuteScalar("select Hits from " + strDataBase + " where id=" + strDId));
                // A missing or blank Hits counts as 0; non-digit values stop without writing.
                strHits = strHits == "" ? "0" : strHits;
                if (!Regex.IsMatch(strHits, "^\\d+$"))
                    return;
                strHits = (int.Parse(strHits) + 1).ToString();
                Bll1.DAL1.ExecuteNonQuery("Update " + strDataBase + " Set hits='" + strHits + "' where id=" + strDId);
                Response.Write(strHits);
            }
        }

        private void SendHits(string strHitsID)
        {
            string[] strHitsArr = strHitsID.Split('|');
            if (strHitsArr.Length < 2) return;

            // HitsID is a table name followed by |-separated ids: "QH_News|3|7" loses the name,
            // becomes ",3,7" and drops the first comma to give "3,7".
            string strHits2 = strHitsID.Replace(strHitsArr[0], "").Replace('|', ',').Substring(1);
            // Only the four listed table names are accepted, matched whole because of the
            // surrounding commas.
            if (!(",QH_News,QH_Product,QH_Download,QH_Img,".Contains("," + strHitsArr[0] + ",")))
            {
                return;
            }
            if (!Regex.IsMatch(strHits2, "^\\d+(,\\d+)*$"))
                return;
            Response.Write(Bll1.DAL1.GetJsonString("select id,hits from " + strHitsArr[0] + " where id in(" + strHits2 + ")", "id", "Hits"));
        }
        //循环以上的数据判断符合的数据加入数据流
        private void SendLoopHitsID(string[] astrHitsIdin, bool bHasQQ)
        {

            string[] strTable = { "QH_News", "QH_Product", "QH_Download", "QH_Img"};
            // Without a QQ block the output gets an extra leading &. Each table then adds & and
            // its JSON, or [] when its ids are missing or not a digit list, so nothing requested
            // and no QQ gives "&&[]&[]&[]&[]".
            string strJson = bHasQQ ? "" : "&";
            for (int i = 0; i < 4; i++) 
            {
                if (string.IsNullOrEmpty(astrHitsIdin[i]) || !Regex.IsMatch(astrHitsIdin[i], "^\\d+(,\\d+)*$")) strJson += "&[]";
                else
                strJson += "&"+Bll1.DAL1.GetJsonString("select id,hits from " + strTable[i] + " where id in(" + astrHitsIdin[i] + ")", "id", "Hits");
            }

            Response.Write(strJson);
        }
    }
}
