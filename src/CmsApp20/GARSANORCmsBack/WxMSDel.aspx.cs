/*
 * Deletes one WeChat mass-send record, chosen by the id query value, and reports the result with a
 * startup alert. With t=1 only the QH_WxMassSend row is deleted. Otherwise the picture files
 * listed for that record in QH_WxMSContent are first removed from disk, with GetRelativeFile
 * mapping each stored URL to a site path. On success the script returns to WxMassSend.aspx with
 * the Page and Sel values.
 */
using BLL1;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CmsApp20.GARSANORCmsBack
{
    public class WxMSDel : System.Web.UI.Page
    {
        protected HtmlForm form1;

        private BLL Bll1 = new BLL();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Stops when JudgeLogin reports no valid login, so nothing is deleted.
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
            {
                return;
            }

            bool isDel = false;
            // The id is concatenated into SQL, so it is reduced to an integer literal first: "15"
            // stays "15" and "15x" becomes "0".
            string sID = ToSqlId(Request.QueryString["id"]);

            string sState = Request.QueryString["state"];
            string strPage = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            string strSel = Request.QueryString["Sel"] == null ? "" : Request.QueryString["Sel"];

            if (Request.QueryString["t"]=="1")//全部删除
            {
                int i=0;
                i= Bll1.DAL1.ExecuteNonQuery("delete from  QH_WxMassSend where id=" + sID);

                if (i == 1)
                {
                    isDel = true;
                }
            }
            else
            {
                string idIn = Bll1.DAL1.GetDelIDINString("select PicUrl from QH_WxMSContent where MID=" + sID);//先删除内容

                if (idIn != "")//删除多图文中多个文件
                {
                    // The result is treated as a comma-separated URL list, and empty entries such
                    // as the middle of "a.jpg,,b.jpg" are skipped.
                    string[] picUrls = idIn.Split(',');
                    foreach (string picUrl in picUrls)
                    {
                        if (picUrl == "")
                            continue;
                        string tmpPicUrl = GetRelativeFile(picUrl).ToLower();
                        // Only files under a weixinpic folder are removed, so pictures stored
                        // elsewhere stay on disk.
                        if (tmpPicUrl.Contains("/weixinpic/"))
                        {
                            string fileName = Server.MapPath(GetRelativeFile(picUrl));
                            if (System.IO.File.Exists(fileName))
                            {
                                System.IO.File.Delete(fileName);
                            }
                        }
                    }
                }

                int i = 0;//删除QH_WxMassSend

                i = Bll1.DAL1.ExecuteNonQuery("delete from  QH_WxMassSend where id=" + sID);

                if (i > 0)
                {
                    isDel = true;
                }

            }
            if (isDel)
            {
                // Page and Sel are URL-encoded and then JavaScript-escaped so that they fit inside
                // the quoted location string.
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>alert('删除成功！');location='WxMassSend.aspx?Page=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(strPage)) + "&Sel=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(strSel)) + "';</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('删除失败！');</script>");
            }
        }

        /// <summary>
        /// Keeps the last folder and the file name and prefixes "..": "/site/weixinpic/a.png" gives
        /// "../weixinpic/a.png", and "" gives "".
        /// </summary>
        private string GetRelativeFile(string strUrl)
        {
            if (strUrl == "")
                return "";

            string filename = strUrl;
            int i = strUrl.LastIndexOf('/');
            strUrl = strUrl.Substring(0, i);
            i = strUrl.LastIndexOf('/');

            return ".." + filename.Substring(i);
        }

        /// <summary>
        /// Returns the parsed integer as text, or "0" for null or non-integer input; for example
        /// "007" gives "7".
        /// </summary>
        private static string ToSqlId(string id)
        {
            int value;
            return int.TryParse(id, out value) ? value.ToString() : "0";
        }
    }
}
