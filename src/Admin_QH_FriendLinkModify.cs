/*
 * Loads one partner-link row, chosen by the id query value, into the form, and on save checks the
 * name and address, replaces the logo file in the upload folder when a new image is posted, then
 * updates that row. Page_Load checks the login before anything else. The first load fills the form
 * through DataToBind, which also keeps the stored logo path in ViewState so that a later save can
 * delete the old file. BtnSave_Click reads the id from the query string again, and Button2 re-runs
 * DataToBind to discard edits.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

public class Admin_QH_FriendLinkModify : System.Web.UI.Page
{
    protected HtmlHead Head1;
    protected HtmlForm form1;
    protected HtmlInputText no_order;
    protected HtmlInputText SiteName;
    protected HtmlInputText SiteUrl;
    protected HtmlTextArea SiteIntro;
    protected HtmlInputText LogoUrl;
    protected HtmlInputFile upload1;
    protected HtmlInputRadioButton LinkType1;
    protected HtmlInputRadioButton LinkType2;
    protected Button BtnSave;
    protected Button Button2;
    protected Button Button1;

    BLL1.BLL Bll1 = new BLL1.BLL();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Commen1.JudgeLogin(Page, Bll1.DAL1)) //judge has login
            return;
        // Binding only on the first request keeps a postback from overwriting the posted edits
        // with database values.
        if (!IsPostBack)
        {
            DataToBind();
        }
    
    }
    private void DataToBind()
    {
        string id = Request.QueryString["id"]; //get need to modify ID
        if (string.IsNullOrEmpty(id))
        {
            this.Page.ClientScript.RegisterStartupScript(Page.GetType(),"changtoiderr", "<script language=javascript>alert('读取ID错误！');</script>");
            return;
        }
        // The 6 matches the number of selected columns, and strReads indexes 0 to 5 follow the
        // column order in the select list.
        string[] strReads = Bll1.DAL1.ReadDataReaderStringArray("select SiteName,"+
        "SiteUrl,SiteIntro,LogoUrl,LinkType ,Order1 from QH_FriendLinks where id=@id",6,
         new System.Data.OleDb.OleDbParameter("@id",id));
        SiteName.Value = strReads[0];
        SiteUrl.Value = strReads[1];
        SiteIntro.Value = strReads[2]; 
        // The loaded path is kept in ViewState so that the save handler still finds the old file
        // after the LogoUrl text has been edited.
        ViewState["ImgUrl"]=LogoUrl.Value = strReads[3];
        // LinkType is compared as text with "True", so any other value, including an empty one,
        // selects LinkType2.
        if (strReads[4] == "True")
        {
            LinkType1.Checked = true;
            LinkType2.Checked = false;
        }
        else
        {
            LinkType2.Checked = true;
            LinkType1.Checked = false;
        }
        no_order.Value = strReads[5];
    }
    protected void BtnSave_Click(object sender, EventArgs e)
    {
        //取得图片上传前的路径
        string strImgUrl1 = LogoUrl.Value.Trim();
        
        string strInfo = "";

        //网站名称和地址不能为空
        if (SiteName.Value.Trim() == "") 
        {
            strInfo ="网站名称不能为空！";
        }
        if (SiteUrl.Value.Trim() == "" ||SiteUrl.Value.Trim()=="http://")
        {
            // The escaped "\\n" becomes a line break inside the JavaScript literal, so each
            // message shows on its own line in the alert.
            strInfo += "\\n网站地址不能为空！";
        }
        if (strInfo != "")  //输入信息有误，返回
        {
            this.Page.ClientScript.RegisterStartupScript(Page.GetType(), "changto1", "<script language=javascript>alert('" + strInfo + "');</script>");
            return;
        }
        
        //上传文件了
        string strFilePath = upload1.Value;
        HttpPostedFile postFile = upload1.PostedFile;
        int intFileLength = postFile.ContentLength; ;
        string strDir = Server.MapPath("../upload/");
        if (!System.IO.Directory.Exists(strDir))
        {
            System.IO.Directory.CreateDirectory(strDir);
        }
 
        // A ContentLength of 0 means no file was chosen, so the whole upload and replace step is
        // skipped.
        if (intFileLength != 0)  //表示上传文件了
        {
            // The extension is the text after the last dot, upper-cased, so "logo.Png" gives
            // "PNG". With no dot, LastIndexOf returns -1 and the whole name is taken, so "logo"
            // gives "LOGO" and the file is rejected.
            string strFileEx = strFilePath.Substring(strFilePath.LastIndexOf(".") + 1).ToUpper();

            if (strFileEx == "JPG" || strFileEx == "BMP" || strFileEx == "GIF" || strFileEx == "PNG")//是有效文件类型
            {
                string strCmsPicSize="";
                // The returned byte limit is compared with ContentLength. strCmsPicSize, filled
                // through ref, is used only in the message.
                int intPicMaxSize=Bll1.GetPicSize(ref strCmsPicSize);
                if (intFileLength > intPicMaxSize)
                {
                    this.Page.ClientScript.RegisterStartupScript(Page.GetType(), "2big", "<script>alert('对不起，logo图片大小不能大于"+strCmsPicSize+"');</script>");
                    return;
                }
               //Delete OLD File
               string strFileOldName =(string) ViewState["ImgUrl"];
               //如果存在原来的图片URL，删除原来的图片文件
                if (strFileOldName != "") 
                {
                    string strOldImagePath = Server.MapPath(strFileOldName);
                    if (System.IO.File.Exists(strOldImagePath)) //如果存在这个图片文件，删除
                    {
                        System.IO.File.Delete(strOldImagePath);
                    }
                }

                //得到新的Url
                strImgUrl1 = "../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + strFileEx;
                
                //保存到服务器
                postFile.SaveAs(Server.MapPath(strImgUrl1));
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(Page.GetType(), "Ext", "<script>alert('对不起，请选择正确的logo图片！');</script>");
                return;
            }
        }
        try
        {
            // The id is read again from the query string, which stays on the page address across
            // postbacks.
            string strID = Request.QueryString["id"];
            if (string.IsNullOrEmpty(strID))
            {
                this.Page.ClientScript.RegisterStartupScript(Page.GetType(),"changtoiderr", "<script language=javascript>alert('读取ID错误！');</script>");
                return;
            }
            // OLE DB binds parameters by position, not by name, so this array must keep the order
            // of the placeholders in the UPDATE, with @ID last. SiteIntro, LinkType and no_order
            // are read from Request.Form by field name.
            OleDbParameter[] objPart={
                new OleDbParameter("@SiteName", SiteName.Value.Trim()),
                new OleDbParameter("@SiteUrl", SiteUrl.Value.Trim()),
                new OleDbParameter("@SiteIntro", Request.Form["SiteIntro"].Trim()),
                new OleDbParameter("@LogoUrl", strImgUrl1),
                new OleDbParameter("@LinkType", Request.Form["LinkType"].Trim()),
                new OleDbParameter("@Order1", Request.Form["no_order"].Trim()),
                new System.Data.OleDb.OleDbParameter("@ID", strID) };
            Bll1.DAL1.ExecuteNonQuery("Update QH_FriendLinks Set SiteName=@SiteName,"+
               "SiteUrl=@SiteUrl,"+
                "SiteIntro=@SiteIntro,"+
               "LogoUrl=@LogoUrl,"+
               "LinkType=@LinkType,"+
               "Order1=@Order1"+
               " where id=@ID", objPart);
            Response.Write("<script>alert('数据修改成功');window.location.href='QH_FriendLinkManage.aspx'</script>");
        }
        catch (Exception ex)
        {
            // The full exception text goes to the error log, and the user sees only a generic
            // alert.
            SystemError.CreateErrorLog("修改友情链接错误： " + ex.ToString());
            Response.Write("<script>alert('数据修改失败，请查看错误日志！');</script>");
        }
     }

    /// <summary>
    /// Reloads the stored values, which discards any unsaved edits in the form.
    /// </summary>
    protected void Button2_Click(object sender, EventArgs e)
    {
        DataToBind();
    }
}
