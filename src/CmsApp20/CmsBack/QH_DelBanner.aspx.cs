/*
 * Deletes one banner record chosen by the numeric id query value, first removing its image and
 * flash files from disk, then returns to the banner list at the page number passed in Page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;

namespace CmsApp20.CmsBack
{
    public class QH_DelBanner : System.Web.UI.Page
    {
        protected HtmlForm form1;

        BLL1.BLL Bll1 = new BLL1.BLL();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;

            string Myid = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
            if (Myid == "") return;
            int numericId;
            // Only an id that parses as an int reaches the SQL text below; anything else ends the
            // request with no output.
            if (!int.TryParse(Myid, out numericId)) return;
            string Page1 = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            
            string[] Strs = Bll1.DAL1.ReadDataReaderStringArray("select  ImgUrl,flashUrl from QH_BannerImg where id=" + numericId, 2);
            // A null in either of the two returned slots stops before deleting anything and sends
            // the parent frame back to the list.
            if (Strs[0]==null||Strs[1]==null)
            {
                Response .Write("<script>alert('删除失败！'); window .parent .location ='QH_BannerManage.aspx?Page=" + Server.UrlEncode(Page1) + "';</script>");
                return;
            }
            foreach (string s in Strs)
            {
                // Empty paths and the literal <NULL> marker are skipped; other values are site
                // paths mapped to disk.
                if (s != "" && s != "<NULL>")
                {
                    string tmpPath = Server.MapPath(s);
                    if (File.Exists(tmpPath))
                    {
                        File.Delete(tmpPath);
                    }
                }
            }
            Bll1.Delete("delete from QH_BannerImg where id=" + numericId);
            Server.Transfer("QH_BannerManage.aspx?Page=" + Page1);
        }
    }
}
