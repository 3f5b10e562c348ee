/*
 * On first load, downloads a news HTML page and writes it straight into the response, after
 * removing script blocks and every "../". The address comes from the NewsFeedUrl app setting, with
 * a built-in fallback.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CmsApp20.CmsBack
{
    public partial class ClientNewsFrom95c :System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                DataToBind();
            }
        }
        void DataToBind()
        {
            string str = "";
            System.Net.WebClient client = new System.Net.WebClient();

            try
            {
                client.Encoding = System.Text.Encoding.UTF8;
                // The body is decoded as UTF-8.
                str = client.DownloadString(System.Configuration.ConfigurationManager.AppSettings["NewsFeedUrl"] ?? "http://www.news-provider.example/ClientNews/NewsForSystemInfo.html");
            }
            catch (Exception ex)
            {
                // A failed download is logged and treated as empty text, so the no-connection
                // message is shown instead.
                SystemError.CreateErrorLog(ex.ToString());
                str = "";
            }
            if (str == string.Empty)
            {
                Response.Write("未能读取新闻。请检查网络是否连接。");
                return;
            }
            // The greedy match removes everything from the first <script to the last </script>,
            // including content in between.
            Response.Write(System.Text.RegularExpressions.Regex.Replace(
                str, "<script[\\s\\S]+</script>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase
                ).Replace("../",""));
        }

    }
}
