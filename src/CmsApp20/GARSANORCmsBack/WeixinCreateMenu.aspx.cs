/*
 * Builds a menu definition from the QH_WeixinMenu table and posts it to the remote menu API, or
 * asks that API to delete the current menu. Both button handlers first check the site's
 * authorization code. They then get an access token through GetAccessToken, using the AppId and
 * AppSecret posted with the current request, and stop with an alert if the token reply carries an
 * error code. Results are reported by setting strAlertJS to an alert script, and the raw API reply
 * is written to the response when a call fails.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Net;
using CmsApp20.MemberManage;

namespace CmsApp20.GARSANORCmsBack
{
    public class WeixinCreateMenu : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Button BtnWeixinMenuCreate;
        protected Button BtnWeixinMenuD;

        /// <summary>
        /// Alert script text set by the click handlers; it stays empty when a request has nothing
        /// to report.
        /// </summary>
        protected string strAlertJS = "";
        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {
            // All work happens in the click handlers, so a successful login check leaves nothing
            // to do here.
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
                return;
        }

        void DataToBind()
        {
        }

        protected void BtnWeixinMenuCreate_Click(object sender, EventArgs e)
        {
            // The first AuthorCode in QH_SiteInfo decides whether publishing is allowed;
            // Convert.ToString turns a null scalar into an empty string before the check.
            if (!MemberCommen.IsAuthorized(Convert.ToString(Bll1.DAL1.ExecuteScalar("select top 1 AuthorCode from QH_SiteInfo "))))//授权检测
            {

                strAlertJS = "<script>alert('网站未授权，需授权后才能创建菜单。');</script>";
                return;
            }
            // The table is read once; the top-level and child selections below filter it in
            // memory.
            DataTable dt = Bll1.GetDataTable("select * from QH_WeixinMenu order by class asc,[order] asc,id asc");

            // A null table means the read failed, which is reported separately from an empty menu.
            if (dt == null) { strAlertJS = "<script>alert('读数据库错误！');</script>"; return; }

            if (dt.Rows.Count == 0)
            {
                strAlertJS = "<script>alert('菜单为空，请先添加菜单！');</script>";
                return;
            }

            // Leaf templates: str1 is a view button carrying a url, str2 a click button carrying a
            // key. Placeholders are filled with Replace using JSON-escaped column values.
            string str1 = "{\n" +
                           "\"type\":\"view\",\n" +
                           "\"name\":\"{name}\",\n" +
                           "\"url\":\"{url}\"\n" +
                           "}";
            string str2 = "{\n" +
                           "\"type\":\"click\",\n" +
                           "\"name\":\"{name}\",\n" +
                           "\"key\":\"{key}\"\n" +
                           "}";

            string strAllButton = "{\n\"button\":[\n{AllButton}]\n}";

            // Template for a parent entry; its sub_button array receives the comma-joined child
            // buttons built in strMenu3.
            string strMenu1 = "{\n\"name\":\"{name}\"," + "\"sub_button\":[\n{AllSubButton}]\n}";
            string strMenu2 = "";
            string strMenu3 = "";
            int nChiild = 0;
            DataTable dt1 = dt.Clone();
            // Top-level items are rows with class 1, ordered by order then id, and each child list
            // uses the same order, so the posted menu follows the listing page.
            DataRow[] drs = dt.Select("class='1'", "[order] asc, id asc");
            DataRow[] drs1;
            for (int j = 0; j < drs.Length; j++)
            {
                drs1 = dt.Select("ParentID='" + drs[j]["id"] + "'", "[order] asc, id asc");
                nChiild = drs1.Length;
                // A top-level row without children becomes a button itself; type "2" selects the
                // view template and any other type selects the click template.
                if (nChiild == 0)
                {
                    // A comma precedes every top-level entry after the first, whichever branch
                    // built the previous one.
                    if (j != 0)
                    {
                        strMenu2 += ",\n";
                    }

                    if (drs[j]["type"].ToString() == "2")
                    {
                        strMenu2 += str1.Replace("{name}", WxApi.JsonEscape(drs[j]["title"].ToString())).Replace("{url}", WxApi.JsonEscape(drs[j]["viewUrl"].ToString()));
                    }
                    else
                    {
                        strMenu2 += str2.Replace("{name}", WxApi.JsonEscape(drs[j]["title"].ToString())).Replace("{key}", WxApi.JsonEscape(drs[j]["clickKey"].ToString()));
                    }

                }
                else
                {

                    if (j != 0)
                    {
                        strMenu2 += ",\n";
                    }
                    // Reset for each parent so one parent's children never carry over into the
                    // next.
                    strMenu3 = "";
                    for (int k = 0; k < nChiild; k++)
                    {
                        if (k != 0)
                        {
                            strMenu3 += ",\n";
                        }
                        if (drs1[k]["type"].ToString() == "2")
                        {
                            strMenu3 += str1.Replace("{name}", WxApi.JsonEscape(drs1[k]["title"].ToString())).Replace("{url}", WxApi.JsonEscape(drs1[k]["viewUrl"].ToString()));
                        }
                        else
                        {
                            strMenu3 += str2.Replace("{name}", WxApi.JsonEscape(drs1[k]["title"].ToString())).Replace("{key}", WxApi.JsonEscape(drs1[k]["clickKey"].ToString()));
                        }

                    }
                    strMenu2 += strMenu1.Replace("{name}", WxApi.JsonEscape(drs[j]["title"].ToString())).Replace("{AllSubButton}", strMenu3);

                }

            }

            // Newlines are stripped before posting. For example, a childless view item A with url
            // u followed by parent B with click child C and key k gives
            // {"button":[{"type":"view","name":"A","url":"u"},{"name":"B","sub_button":[{"type":"click","name":"C","key":"k"}]}]}.
            string strPostdata = strAllButton.Replace("{AllButton}", strMenu2).Replace("\n", "");
            string Access_Token = GetAccessToken();
            // GetAccessToken returns the whole reply when it contains errcode, so the same
            // substring test detects failure here.
            if (Access_Token.Contains("errcode"))
            {
                strAlertJS = "<script>alert('获取access_token错误，请检查开发者凭据中的 AppId 和 AppSecret是否正确，或重置开发者凭据！');</script>";
                Response.Write(Access_Token);
                return;
            }

            string url = WxApi.ApiHost + @"/cgi-bin/menu/create?access_token=" + Access_Token;
            string postData = strPostdata;
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            Encoding encoding = Encoding.UTF8;
            // The body is sent as UTF-8 bytes, and ContentLength is set from the byte count before
            // the stream is opened.
            byte[] postBytes = encoding.GetBytes(postData);
            webRequest.ContentLength = postBytes.Length;
            webRequest.Method = "post";
            webRequest.ContentType = "application/x-www-form-urlencoded";
            using (Stream requestStream = webRequest.GetRequestStream())
            {
                requestStream.Write(postBytes, 0, postBytes.Length);
            }
            using (Stream responseStream = webRequest.GetResponse().GetResponseStream())
            {
                var str = new StreamReader(responseStream, encoding).ReadToEnd();
                // A reply containing the quoted token ok counts as success; anything else is shown
                // as failure with the reply echoed.
                if (str.Contains("\"ok\""))
                {
                    strAlertJS = "<script>alert('微信菜单设置成功！');</script>";
                }
                else
                {
                    strAlertJS = "<script>alert('设置微信菜单失败！');</script>";
                    Response.Write(str);
                }
            }
        }

        protected void BtnWeixinMenuDel_Click(object sender, EventArgs e)
        {
            if (!MemberCommen.IsAuthorized(Convert.ToString(Bll1.DAL1.ExecuteScalar("select top 1 AuthorCode from QH_SiteInfo "))))//授权检测
            {

                strAlertJS = "<script>alert('网站未授权，需授权后才能删除菜单。');</script>";
                return;
            }
            string Access_Token = GetAccessToken();
            if (Access_Token.Contains("errcode"))
            {
                strAlertJS = "<script>alert('获取access_token错误，请检查开发者凭据中的 AppId 和 AppSecret是否正确，或重置开发者凭据！');</script>";
                Response.Write(Access_Token);
                return;
            }

            WebClient wc = new WebClient();
            // Deletion is a plain GET carrying only the token, and the reply is judged by the same
            // "ok" test as creation.
            var Json = wc.DownloadData(string.Format(WxApi.ApiHost + "/cgi-bin/menu/delete?access_token=" + Access_Token));
            String str = Encoding.GetEncoding("utf-8").GetString(Json);
            if (str.Contains("\"ok\""))
            {
                strAlertJS = "<script>alert('删除微信菜单成功！');</script>";
            }
            else
            {
                strAlertJS = "<script>alert('删除微信菜单失败！');</script>";
                Response.Write(str);
            }
        }

        /// <summary>
        /// Returns either the full reply when it contains errcode, or the first value of the JSON
        /// reply, cut out by splitting. For {"access_token":"ABC","expires_in":7200}, the first
        /// comma piece is {"access_token":"ABC", its part after the colon is "ABC", and removing
        /// the quotes leaves ABC.
        /// </summary>
        public string GetAccessToken()
        {
            WebClient wc = new WebClient();
            var Json = wc.DownloadData(string.Format(WxApi.ApiHost + "/cgi-bin/token?grant_type=client_credential&appid={0}&secret={1}", Request.Form["AppId"], Request.Form["AppSecret"]));
            String str = Encoding.GetEncoding("utf-8").GetString(Json);
            if (str.Contains("errcode"))
            {
                return str;
            }

            string[] str1 = str.Split(',');
            string[] str2 = str1[0].Split(':');

            return str2[1].ToString().Replace("\"", "").ToString();

        }
    }
}
