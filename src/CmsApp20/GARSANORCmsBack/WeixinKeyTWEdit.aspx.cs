/*
 * Edits one picture-text keyword reply, chosen by the id in the query string. After the login
 * check, the first load stores the id in ViewState, or disables saving if there is none, and
 * DataToBind copies the row's fields into the controls. BtnSave_Click stores any new image under
 * ../weixinpic/, removes the image it replaces, writes the fields back with a parameterised UPDATE
 * and rebinds. BtnReset_Click just rebinds, which discards unsaved edits. ViewState carries the id
 * and the old picture URL between requests.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using OleDbHelper;
using Newtonsoft.Json;
using System.Data.OleDb;

namespace CmsApp20.GARSANORCmsBack
{
    public partial class WeixinKeyTWEdit : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        protected string sKey;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1)) return;

            if (!IsPostBack)
            {
                string strid = Request.QueryString["id"]==null?"":Request.QueryString["id"];
                if (string.IsNullOrEmpty(strid))
                {
                    ClientScript.RegisterStartupScript(Page.GetType(), "emp", "<script>alert('编号为空！');</script>");
                    BtnSave.Enabled = false;
                    return;
                }
                ViewState["id"] = strid;
                DataToBind();
            }
        }

        private void DataToBind()
        {

            // sKey is taken from the K query value on every bind and is exposed to the markup.
            sKey = Request.QueryString["K"];
            string strid = (string)ViewState["id"];
            // The id goes in as a parameter, and the seven fields come back in the order they are
            // selected.
            string[] asRs = Bll1.DAL1.ReadDataReaderStringArray("select Title,Descrpt,PicUrl,Url,effect,ColumnID,Order1 from QH_WeixinAuto where id=@id", 7, 
                new OleDbParameter("@id", strid));
            title.Text = asRs[0];
            Descrpt.Value = asRs[1];
            ViewState["OldPicUrl"] = PicUrl.Value = asRs[2];
            Url.Text = asRs[3];
            string[] arrType={"栏目","新闻","产品","图片","自定义"};
            string strOrderType = "$NPIS";
            EffN.Checked = (asRs[4] == "True") ? true : false;
            // The first character of ColumnID is looked up in strOrderType, and its position picks
            // the label; for example, P is at index 2 and gives the third label.
            Type.Text = arrType[strOrderType.IndexOf(asRs[5][0])];
            order1.Text = asRs[6];
            // A blank stored picture shows the default image but leaves the PicUrl box blank.
            if (asRs[2].Trim() == "")
            {
                HeadPhoto.ImageUrl = Bll1.GetDomainUrl(1)+"images/WeixinPic.jpg";
            }
            else
            {
                HeadPhoto.ImageUrl = asRs[2];
            }

        }

        protected void BtnReset_Click(object sender, EventArgs e)
        {
            // Reloading from the database replaces any values typed since the last save.
            DataToBind();
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // The typed PicUrl value is used when no file is uploaded.
            string strFilePicPath = Request.Form["PicUrl"].Trim();
            #region 保存图片
            string str1 = myFile.Value;
            HttpPostedFile imgfile = myFile.PostedFile;
            int intFileLen = imgfile.ContentLength;
            if (intFileLen != 0)
            {
                #region 判断文件类型 所在路径文件夹是否存在 
                string strServerPath = Server.MapPath("../weixinpic/");

                if (!System.IO.Directory.Exists(strServerPath))
                {
                    System.IO.Directory.CreateDirectory(strServerPath);
                }
                // The extension comes from the text after the last dot of the client file name.
                string str2 = str1.Substring(str1.LastIndexOf(".") + 1).ToUpper();
                if (str2 == "JPG" || str2 == "BMP" || str2 == "GIF" || str2 == "PNG")
                {
                    #region 判断文件大小
                    string str3 = "";
                    if (intFileLen > Bll1.GetPicSize(ref str3))
                    {
                        Page.ClientScript.RegisterStartupScript(Page.GetType(), "2big", "<script>alert('对不起，栏目图片大小不能大于" + str3 + "');</script>");
                        DataToBind();
                        return;
                    }
                    #endregion
                    else
                    {
                        #region 删除老的图片
                        string strOldUrl = GetRelativeFile((string)ViewState["OldPicUrl"]).ToLower();
                        // Only old files under /weixinpic/ are deleted, so default or outside
                        // images are kept.
                        if (strOldUrl.Contains("/weixinpic/"))
                        {
                            string strFilePath = Server.MapPath(GetRelativeFile((string)ViewState["OldPicUrl"]));
                            if (System.IO.File.Exists(strFilePath))
                            {
                                System.IO.File.Delete(strFilePath);
                            }
                        }// end if
                        #endregion

                        // The file is named by the current time down to milliseconds.
                        strFilePicPath = "../weixinpic/" + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + str2;
                        imgfile.SaveAs(Server.MapPath(strFilePicPath)); //保存图片
                    }
                }
                #endregion
                else
                {
                    Response.Write("<script>alert('对不起，请选择正确的图片！');</script>");
                    DataToBind();
                    return;
                }
            }
            #endregion
            #region 数据库修改记录
            try
            {
                
                // Relative ../ paths are turned into absolute site URLs before storing.
                strFilePicPath = strFilePicPath.Replace("../",Bll1.GetDomainUrl(1));
                string strFeildName = "Title,Descrpt,PicUrl,Url,effect,Order1,id";
                // The values are in the same order as the names in strFeildName. The description
                // has &lt; and &gt; turned back into < and >, and the effect flag is stored as 1
                // or 0.
                string[] strFeildValue={title.Text.Trim(),
                                   Descrpt.Value.Trim().Replace("&lt;","<").Replace("&gt;",">"),
                                   strFilePicPath,
                                   Url.Text.Trim(),
                                   (EffN.Checked ?"1":"0"),
                                   order1.Text.Trim(),
                                    (string)ViewState["id"]
                                   };
                string strsql = "UPDATE QH_WeixinAuto SET Title=@Title,Descrpt=@Descrpt ,"
                          + "PicUrl=@PicUrl,Url=@Url,effect=@effect,Order1=@Order1 WHERE id=@id";

                // Only exactly one updated row counts as success.
                if (Bll1.UpdateTable(strsql, strFeildName, strFeildValue) == 1)
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateOk", "<script>alert('修改成功！');</script>");
                }
                else
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
                }

                                

            }
            catch (Exception ErrorGARSANOR)
            {
                SystemError.CreateErrorLog("修改图文回复内容错误：" + ErrorGARSANOR.ToString());
                Response.Write("<script>alert('修改图文回复内容错误！');</script>");
            }
            #endregion
            // Rebinding shows the values as stored, including the absolute picture URL.
            DataToBind();
        }
        /// <summary>
        /// 得到指向站点内部文件的相对路径
        /// </summary>
        /// <param name="strUrl">数据库中记录的相对当前栏目的路径</param>
        /// <returns></returns>
        private string GetRelativeFile(string strUrl)
        {
            if (strUrl == "") return "";
            string strTemp = strUrl;
            int tag = strUrl.LastIndexOf('/');
            strUrl = strUrl.Substring(0, tag);
            tag = strUrl.LastIndexOf('/');
            return ".." + strTemp.Substring(tag);

        }
    }
}
