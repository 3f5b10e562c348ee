/*
 * Adds a friend link from the back-office form. Page_Load checks the login and prefills the next
 * sort order. BtnSave_Click validates the name and URL, stores an optional logo image, inserts the
 * row, logs any failure, then redirects to the link list.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using OleDbHelper;
using System.Data.OleDb;
using System.IO;
using BLL1;

namespace CmsApp20.CmsBack
{
    public partial class QH_AddFriendLink : System.Web.UI.Page
    {
        private BLL Bll1 = new BLL();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1)) return;

            if (!IsPostBack)
            {
                // An empty table gives a null maximum, which converts to "", so numbering starts
                // at 1. Otherwise it is the maximum plus one.
                no_order.Value = Convert.ToString(Bll1.DAL1.ExecuteScalar("select max(Order1) from QH_FriendLinks"));
                if (no_order.Value == "")
                    no_order.Value = "1";
                else
                    no_order.Value = (int.Parse(no_order.Value) + 1).ToString();
            }
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // Typed logo URL; it is used unless a file is uploaded.
            string strImg = LogoUrl.Value.Trim();

            string msg = "";
            // Both messages can accumulate. The \\n becomes a line break inside the JavaScript
            // alert.
            if (SiteName.Value.Trim() == "")
                msg = "网站名称不能为空！";
            if ((SiteUrl.Value.Trim() == "") || (SiteUrl.Value.Trim() == "http://"))
                msg = msg + "\\n网站地址不能为空！";
            if (msg != "")
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "changto1", "<script language=javascript>alert('" + msg + "');</script>");
                return;
            }

            string strU = upload1.Value;//原图片
            HttpPostedFile oFile = upload1.PostedFile;
            int nFileLen = oFile.ContentLength;
            string LogoPath = Server.MapPath("../upload/");
            if (!System.IO.Directory.Exists(LogoPath))
                System.IO.Directory.CreateDirectory(LogoPath);
            if (nFileLen != 0)
            {
                // A file named "logo.gif" gives "GIF"; anything outside the four image types is
                // rejected.
                string Extension = strU.Substring(strU.LastIndexOf(".") + 1).ToUpper();
                if (Extension == "JPG" || Extension == "BMP" || Extension == "GIF" || Extension == "PNG")
                {
                    string p = "";
                    if (nFileLen > Bll1.GetPicSize(ref p))
                    {
                        Page.ClientScript.RegisterStartupScript(Page.GetType(), "2big", "<script>alert('对不起，logo图片大小不能大于" + p + "');</script>");
                        return;
                    }
                    strImg = "../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + Extension;

                    oFile.SaveAs(Server.MapPath(strImg));
                }
                else
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "Ext", "<script>alert('对不起，请选择正确的logo图片！');</script>");
                    return;
                }
            }
            try
            {
                string Cmdnames = "SiteName,SiteUrl,SiteIntro,LogoUrl,LinkType,Order1";
                // Values are matched to Cmdnames by position. Order1 is read from the posted
                // no_order field.
                string[] Cmdvalues = new string[] { SiteName.Value.Trim(), SiteUrl.Value.Trim(), Request.Form["SiteIntro"].Trim(), strImg, Request.Form["LinkType"].Trim(), Request.Form["no_order"].Trim() };
                // Any count other than one row is turned into an exception, so it is logged the
                // same way as a database error.
                if (Bll1.UpdateTable("insert into QH_FriendLinks(SiteName,SiteUrl,SiteIntro,LogoUrl,LinkType,Order1) values(@SiteName,@SiteUrl,@SiteIntro,@LogoUrl,@LinkType,@Order1)", Cmdnames, Cmdvalues) != 1)
                    throw new Exception("插入友情链接失败");
            }
            catch (Exception ex)
            {
                SystemError.CreateErrorLog("添加友情链接错误： " + ex.ToString());
                Response.Write("<script>alert('数据添加失败，请查看错误日志！');</script>");
                return;
            }
            Response.Write("<script>alert('数据添加成功');window.location.href='QH_FriendLinkManage.aspx'</script>");
        }
    }
}
