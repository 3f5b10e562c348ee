/*
 * Shows and saves the site-wide settings row of QH_SiteInfo. On first load GetSiteInfoContents
 * copies the first row returned into the protected string fields and the ConfigID hidden field. On
 * save, BtnSave_Click reads each setting from the posted form, checks three length limits,
 * optionally stores up to three uploaded images under ../upload/, then updates the row whose id is
 * in ConfigID. Both methods open the connection held in the shared MyConn field, and any exception
 * while saving is logged and answered with a failure alert.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.IO;

public class QH_Config : System.Web.UI.Page
{
    private OleDbHelper.DAL DAL1 = new OleDbHelper.DAL();
    protected string SiteName = "";
    protected string SiteTitle = "";
    protected string SiteDescription = "";
    protected string SiteKeyword = "";
    protected string LiuyanQQNo = "";
    protected string ZaixianQQNo = "";
    protected string SitePath = "";
    protected string strLogoUrl = "";
    protected string strCopyrightInfo = "";
    protected string strTel = "";
    protected string strAddress = "";
    protected string strICPBackup = "";
    protected string strFax = "";
    protected string strMobile = "";
    protected string strEmail = "";
    protected string strContact = "";
    protected string strBak1 = "";
    protected string strBak2 = "";
    protected string strBakImg1 = "";
    protected string strBakImg2 = "";

    /// <summary>
    /// Shared by both methods; it stays null until CreateDB is called.
    /// </summary>
    private OleDbConnection MyConn;

    protected HtmlForm form1;
    protected HtmlInputFile myFile;
    protected HtmlInputFile ImgFile1;
    protected HtmlInputFile ImgFile2;
    protected Button Button1;
    protected HtmlInputHidden ConfigID;

    protected void Page_Load(object sender, EventArgs e)
    {
        // A failed login check stops before the settings are read, leaving every field at its
        // empty default.
        if (!Commen1.JudgeLogin(this.Page, DAL1)) return;

        if (!IsPostBack)
        {
            GetSiteInfoContents();
        }
    }

    protected void BtnSave_Click(object sender, EventArgs e)
    {
        try
        {
            // 取出用户数据
            SiteName = "";
            // Each field must be present in the post: a missing one makes Trim throw, which the
            // catch turns into the failure alert before anything is written.
            SiteTitle = Request["SiteTitle1"].Trim();
            SiteDescription = Request["SiteDescription1"].Trim();
            SiteKeyword = Request["SiteKeyword1"].Trim();
            LiuyanQQNo = Request["LiuyanQQNo1"].Trim();
            ZaixianQQNo = Request["ZaixianQQNo1"].Trim();
            SitePath = Request["SitePath1"].Trim();

            strLogoUrl = Request["LogoUrl"].Trim();
            strCopyrightInfo = Request["CopyrightInfo"].Trim();
            strTel = Request["Tel"].Trim();
            strAddress = Request["Address"].Trim();
            strICPBackup = Request["ICPBackup"].Trim();
            strFax = Request["Fax"].Trim();
            strMobile = Request["Mobile"].Trim();
            strEmail = Request["Email"].Trim();
            strContact = Request["Contact"].Trim();

            strBak1 = Request["Bak1"].Trim();
            strBak2 = Request["Bak2"].Trim();
            strBakImg1 = Request["BakImg1"].Trim();
            strBakImg2 = Request["BakImg2"].Trim();

            //限定网站描述
            if (SiteDescription.Length > 200)
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "descript", "<script language=javascript> window.alert('网站描述输入字符不能大于200（汉字100个）。');</script>");
                return;
            }

            //限定网站关键词
            if (SiteKeyword.Length > 100)
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "keyword", "<script language=javascript> window.alert('网站关键词输入字符不能大于100（汉字50个）。');</script>");
                return;
            }

            if (SitePath.Length > 240)
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "SitePath", "<script language=javascript> window.alert('网站地址输入字符不能大于240。');</script>");
                return;
            }

            ///// 获取图片
            // 获取上传文件属性
            string myPath = myFile.Value;
            // myFile is the logo upload, ImgFile1 feeds BakImg1 and ImgFile2 feeds BakImg2; a
            // ContentLength of 0 means no file was chosen, and the posted path text is kept.
            HttpPostedFile fileInfo = myFile.PostedFile;
            // 获取文件大小
            int length = fileInfo.ContentLength;

            string strLogoPath = ImgFile1.Value;
            HttpPostedFile fileInfo1 = this.ImgFile1.PostedFile;
            int length1 = fileInfo1.ContentLength;

            string strBakPath = ImgFile2.Value;
            HttpPostedFile fileInfo2 = this.ImgFile2.PostedFile;
            int length2 = fileInfo2.ContentLength;

            // 检测Upload文件夹是否存在，不存在则创建一个文件夹
            string pUPath = Server.MapPath("/upload/");
            if (!Directory.Exists(pUPath))
            {
                // 创建文件夹
                Directory.CreateDirectory(pUPath);
            }

            // 保存上传的文件

            if (length != 0)
            {
                // 文件类型
                string typeName = myPath.Substring(myPath.LastIndexOf(".") + 1).ToUpper();
                // The type is the text after the last dot of the client file name, upper-cased:
                // photo.final.png gives PNG, while a name with no dot yields the whole name, such
                // as LOGO, and is rejected.
                if (typeName == "JPG" || typeName == "BMP" || typeName == "GIF" || typeName == "PNG")
                {
                    // 文件大小
                    if (length > 604800)
                    {
                        // Files over 604800 bytes are refused with an alert; the same limit
                        // applies to both spare images.
                        Response.Write("<script>alert('对不起，logo图片大小不能大于600K');</script>");
                        return;
                    }
                    else
                    {
                        // 新文件名

                        strLogoUrl = "../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + typeName;
                        // The new name is the current time to the millisecond plus the upper-cased
                        // type, so the stored URL becomes ../upload/<stamp>.PNG and replaces the
                        // posted LogoUrl value.
                        fileInfo.SaveAs(Server.MapPath(strLogoUrl));
                    }
                }
                else
                {
                    Response.Write("<script>alert('对不起，请选择正确的logo图片！');</script>");
                    return;
                }
            }

            // Uploads are checked and saved one at a time, so a rejected image here returns after
            // an accepted logo was already written to disk, and no database update follows.
            if (length1 != 0)
            {
                // 文件类型
                string typeName = strLogoPath.Substring(strLogoPath.LastIndexOf(".") + 1).ToUpper();
                if (typeName == "JPG" || typeName == "BMP" || typeName == "GIF" || typeName == "PNG")
                {
                    // 文件大小
                    if (length1 > 604800)
                    {
                        Response.Write("<script>alert('对不起，备用图片1大小不能大于600K');</script>");
                        return;
                    }
                    else
                    {

                        // 新文件名

                        strBakImg1 = "../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff1") + "." + typeName;
                        // The trailing 1 in the format string is copied literally, giving
                        // <stamp>1.TYPE, so this name cannot clash with a logo saved in the same
                        // millisecond; image 2 uses 2 the same way.
                        fileInfo1.SaveAs(Server.MapPath(strBakImg1));
                    }
                }
                else
                {
                    Response.Write("<script>alert('对不起，请选择正确的备用图片1！');</script>");
                    return;
                }
            }

            if (length2 != 0)
            {
                // 文件类型
                string typeName = strBakPath.Substring(strBakPath.LastIndexOf(".") + 1).ToUpper();
                if (typeName == "JPG" || typeName == "BMP" || typeName == "GIF" || typeName == "PNG")
                {
                    // 文件大小
                    if (length2 > 604800)
                    {
                        Response.Write("<script>alert('对不起，备用图片2大小不能大于600K');</script>");
                        return;
                    }
                    else
                    {
                        // 新文件名

                        strBakImg2 = "../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff2") + "." + typeName;
                        fileInfo2.SaveAs(Server.MapPath(strBakImg2));
                    }
                }
                else
                {
                    Response.Write("<script>alert('对不起，请选择正确的备用图片2！');</script>");
                    return;
                }
            }

            /////修改数据
            MyConn = DAL1.CreateDB();
            OleDbCommand MyCommand;
            MyConn.Open();
            // OleDb binds ? placeholders by position, so the values array must follow the SET list
            // in order, with ConfigID last for the WHERE clause.
            MyCommand = new OleDbCommand("Update QH_SiteInfo Set  SiteLogo=? ,SiteName=?, SiteTitle=?, SiteDescription=?,SiteKeyword=?,LiuyanQQNo=?,ZaixianQQNo=?,SitePath=?,CopyrightInfo=?,Tel=?,Address=?,ICPBackup=?,Fax=?,Mobile=?,Email=?,Contact=?,Bak1=?,Bak2=?,BakImg1=?,BakImg2=? where id=?", MyConn);
            string[] values = new string[] { strLogoUrl, SiteName, SiteTitle, SiteDescription, SiteKeyword, LiuyanQQNo, ZaixianQQNo, SitePath, strCopyrightInfo, strTel, strAddress, strICPBackup, strFax, strMobile, strEmail, strContact, strBak1, strBak2, strBakImg1, strBakImg2, ConfigID.Value };
            foreach (string value in values)
            {
                MyCommand.Parameters.AddWithValue("?", value);
            }
            MyCommand.ExecuteNonQuery();
            MyConn.Close();
            // Reloading document.URL issues a fresh GET, so Page_Load rereads the saved row.
            Response.Write("<script>alert('数据修改成功');location=document.URL;</script>");
        }
        catch (Exception ee)
        {
            SystemError.CreateErrorLog("修改系统配置错误： " + ee.ToString());
            Response.Write("<script>alert('数据修改失败');</script>");
        }
        finally
        {
            // Runs after the early returns too, when MyConn is still null, and after a failed
            // update, when the connection is still open.
            if (MyConn != null)
            {
                MyConn.Close();
            }
        }
    }

    /// <summary>
    /// Fills the fields from the first QH_SiteInfo row returned; with no row they stay empty and
    /// ConfigID is not set.
    /// </summary>
    private void GetSiteInfoContents()
    {
        MyConn = DAL1.CreateDB();

        MyConn.Open();

        OleDbDataReader dataReader;

        OleDbCommand MyCommand = new OleDbCommand("select top 1 * from QH_SiteInfo ", MyConn);
        try
        {
            // CloseConnection makes closing the reader close MyConn too; a failed query is logged
            // and leaves the fields empty.
            dataReader = MyCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }
        catch (Exception ee)
        {
            dataReader = null;
            SystemError.CreateErrorLog(ee.ToString());
        }

        if (dataReader != null)
        {
            if (dataReader.Read())
            {
                SiteTitle = dataReader["SiteTitle"].ToString();
                SiteDescription = dataReader["SiteDescription"].ToString();
                SiteKeyword = dataReader["SiteKeyword"].ToString();
                LiuyanQQNo = dataReader["LiuyanQQNo"].ToString();
                ZaixianQQNo = dataReader["ZaixianQQNo"].ToString();
                SitePath = dataReader["SitePath"].ToString();
                ConfigID.Value = dataReader["id"].ToString();

                strLogoUrl = dataReader["SiteLogo"].ToString().Trim();
                strCopyrightInfo = dataReader["CopyrightInfo"].ToString();
                strTel = dataReader["Tel"].ToString();
                strAddress = dataReader["Address"].ToString();
                strICPBackup = dataReader["ICPBackup"].ToString();
                strFax = dataReader["Fax"].ToString();
                strMobile = dataReader["Mobile"].ToString();
                strEmail = dataReader["Email"].ToString();
                strContact = dataReader["Contact"].ToString();

                strBak1 = dataReader["Bak1"].ToString();
                strBak2 = dataReader["Bak2"].ToString();
                strBakImg1 = dataReader["BakImg1"].ToString();
                strBakImg2 = dataReader["BakImg2"].ToString();



            }


            dataReader.Close();
        }
        // Covers the path where ExecuteReader threw, which leaves the opened connection without a
        // reader to close it.
        MyConn.Close();
    }
}
