/*
 * After the login check, deletes the QH_WeixinAuto rows whose key equals the K query value, then
 * reports the result through a startup alert script; on success the browser moves to
 * WeixinBackAuto.aspx. With t=1, success requires exactly one deleted row. Otherwise, picture URLs
 * are first read from PicUrl, each is turned into a relative path by GetRelativeFile, and files
 * under a weixinpic folder are deleted before the rows. In that branch, any positive row count is
 * a success.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace CmsApp20.GARSANORCmsBack
{ 
    /// <summary>
    /// WeixinDelKey 的摘要说明
    /// </summary>
    public class WeixinDelKey : System.Web.UI.Page
    {
        protected HtmlForm form1;
        private BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
            {
                return;
            }
            bool bOk = false;

            string sID = Request.QueryString["K"];
            // Doubling single quotes keeps the value inside the quoted literal of the SQL strings
            // built below.
            if (sID != null) sID = sID.Replace("'", "''");

            if (Request.QueryString["t"] == "1")   //关键词回复 
            {
                int iCount = Bll1.DAL1.ExecuteNonQuery("delete from  QH_WeixinAuto where [key]='" + sID + "'");
                // Zero deleted rows, or more than one, report failure in this branch.
                if (iCount == 1)
                {
                    bOk = true;
                }
            }
            else    //单图文、多图文
            {
                // The result is treated as a comma-separated list of URLs; an empty result skips
                // file deletion entirely.
                string strImgs = Bll1.DAL1.GetDelIDINString("select PicUrl from QH_WeixinAuto where [key]='" + sID + "'");
                if (strImgs != "")
                {
                    string[] strI = strImgs.Split(',');
                    foreach (string s in strI)
                    {
                        // Empty entries, such as those produced by consecutive or trailing commas,
                        // are skipped.
                        if (s != "")
                        {
                            string strPath = GetRelativeFile(s).ToLower();
                            // The folder test runs on the lower-cased path, while the file itself
                            // is mapped from the path in its original case.
                            if (strPath.Contains("/weixinpic/"))
                            {
                                string stmp = Server.MapPath(GetRelativeFile(s));
                                if (System.IO.File.Exists(stmp))
                                {
                                    System.IO.File.Delete(stmp);
                                }
                            }

                        }
                    }
                }


                // The rows are removed even when no picture files were found or deleted.
                int iCount = Bll1.DAL1.ExecuteNonQuery("delete from  QH_WeixinAuto where [key]='" + sID + "'");
                if (iCount > 0)
                {
                    bOk = true;
                }
            }

            if (bOk)
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateOk", "<script>alert('删除成功！');location='WeixinBackAuto.aspx';</script>");
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateFail", "<script>alert('删除失败！');</script>");
            }
        }

        /// <summary>
        /// 获取文件全路径对应的相对路径
        /// </summary>
        /// <param name="strUrl">完整url</param>
        /// <returns></returns>
        private string GetRelativeFile(string strUrl)
        {
            // Keeps the last two path segments and prefixes "..". For "/site/weixinpic/x.jpg", the
            // first cut leaves "/site/weixinpic", the second slash search finds the one before
            // "weixinpic", and the result is "../weixinpic/x.jpg".
            if (strUrl == "") return "";
            string strB = strUrl;
            int n = strUrl.LastIndexOf('/');
            strUrl = strUrl.Substring(0, n);   //删除最后一个
            n = strUrl.LastIndexOf('/');
            return ".."+strB.Substring(n);

        }
    }
}
