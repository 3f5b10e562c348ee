/*
 * Loads one floating-contact row, chosen by the id in the query string, into the edit form, and
 * writes the edited title, number or QR image path, sort order and type back to QH_FloatQQ.
 * Page_Load keeps the id in ViewState, so later postbacks still know which row is being edited.
 * For type 5, DataToBind also puts the current image path in ViewState, so BtnSave_Click can
 * delete the old file when a new one is uploaded. Saving and cancelling both transfer to the
 * management page with the caller's Page number.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;

namespace CmsApp20.CmsBack
{
    public partial class QH_QQModify : System.Web.UI.Page
    {

        BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// Holds the columns read by DataToBind, in select order: title, number or image path, sort
        /// order, type.
        /// </summary>
        private string[] astrBnr;

        public QH_QQModify()
        {

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // When the login check fails, nothing else on the page runs, including the binding
            // below.
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
            if (!IsPostBack)
            {
                if (Request.QueryString["id"] == null)
                { return; }
                // Kept in ViewState because the save handler and the reset rebind read the row id
                // from there on postback.
                ViewState["id"] = Request.QueryString["id"].ToString();
                DataToBind();
            }
        }


        private void DataToBind()
        {
            int id;
            // A missing or non-numeric id parses to 0, so only an integer ever reaches the
            // concatenated SQL.
            int.TryParse((string)ViewState["id"], out id);
            astrBnr = Bll1.DAL1.ReadDataReaderStringArray("select Title,QQNum,no_order,Type from QH_FloatQQ where id=" + id, 4);
            // A null type column leaves the form unfilled instead of filling it partly.
            if (astrBnr[3] == null)
            { return; }
            this.title.Value = astrBnr[0];
            this.QQNum.Value = astrBnr[1];
            this.no_order.Value = astrBnr[2];
            switch (astrBnr[3])
            {
                case "1":
                    Type1.Checked = true;
                    break;
                case "2":
                    Type2.Checked = true;
                    break;
                case "3":
                    Type3.Checked = true;
                    break;
                case "4":
                    Type4.Checked = true;
                    break;
                // Type 5 keeps the QR image path in the QQNum column, so the number box is
                // cleared, the path goes to the image field and to ViewState, and the number row
                // is swapped for the upload row.
                case "5":
                    Type5.Checked = true;
                    this.QQNum.Value = "";
                    ViewState["ImgUrl"] = this.columnimg.Value = astrBnr[1];
                    this.trNum.Style["display"] = "none";
                    this.trQrcode.Style["display"] = "";
                    break;
                default:
                    break;
            }

        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {

            string Type = Request.Form["Type"];
            string upload2 = this.columnimg.Value;
            // Only type 5 handles an upload; other types save the typed number, and type 5 with no
            // new file keeps the path already in columnimg.
            if (Type == "5")
            {

                string filepath = this.upload1.Value;
                System.Web.HttpPostedFile filess = this.upload1.PostedFile;
                int ImgSize = filess.ContentLength; //文件大小
                if (ImgSize != 0)
                {
                    string serverPath = Server.MapPath("../upload/");
                    if (!Directory.Exists(serverPath))
                    {
                        Directory.CreateDirectory(serverPath);
                    }
                    // Takes the text after the last dot and upper-cases it, so "code.png" gives
                    // "PNG"; a name with no dot gives the whole name upper-cased.
                    string extension1 = filepath.Substring(filepath.LastIndexOf(".") + 1).ToUpper(); // 最后一位.后面的内容
                    if (extension1 == "JPG" || extension1 == "BMP" || extension1 == "GIF" || extension1 == "PNG")
                    {
                        string MaxSizeAllow = "";
                        // GetPicSize returns the limit compared with ContentLength and fills
                        // MaxSizeAllow with the text shown in the alert.
                        if (ImgSize > Bll1.GetPicSize(ref MaxSizeAllow))
                        {
                            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "2big", "<script>alert('对不起，栏目图片大小不能大于" + MaxSizeAllow + "');</script>");
                            return;
                        }
                        // The old file is deleted before the new one is saved, and only when it
                        // resolves inside the upload folder and exists.
                        string oldimg = (string)ViewState["ImgUrl"];
                        if (oldimg != "")
                        {
                            string fullFilename = Server.MapPath(oldimg);
                            if (IsInFolder(fullFilename, serverPath) && File.Exists(fullFilename)) //删除旧图片
                            {
                                File.Delete(fullFilename);
                            }                           
                        }
                        // The new name comes from the current time down to milliseconds and keeps
                        // the checked extension.
                        string ColumnImage = "../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + extension1;//定义文件的存储文件名
                        filess.SaveAs(Server.MapPath(ColumnImage));//保存文件
                        upload2 = ColumnImage;//赋值图片链接
                    }
                    else
                    {
                        Response.Write("<script>alert('对不起，请选择正确的图片！');</script>");
                        return;
                    }
                }
            }
                      

            bool success1 = false;

            try
            {
                string str_Fileds = "Title,QQNum,no_order,Type,id";
                // Values line up by position with the names in str_Fileds and the @ parameters;
                // for type 5 the image path goes into QQNum.
                string[] str_Value = { Request.Form["title"].Trim(),
                                     Type =="5"? upload2:Request.Form["QQNum"].Trim(),
                                     Request.Form["no_order"].Trim(),
                                     Type,
                                      (string)ViewState["id"]
                                 
                                   };

                string str_Cmd = @"UPDATE QH_FloatQQ SET Title=@Title ,QQNum=@QQNum,no_order=@no_order,Type=@Type WHERE ID=@id";


                // Exactly one changed row counts as success; any other count shows the failure
                // alert and stays on this page.
                if (Bll1.UpdateTable(str_Cmd, str_Fileds, str_Value) == 1)
                {

                }
                else
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "InsertFail", "<script>alert('添加失败！');</script>");
                    return;
                }
            }
            catch (Exception ef)
            {
                if (!success1)
                {
                     SystemError.CreateErrorLog("修改QQ数据库记录错误：" + ef.ToString());                    
                    Response.Write("<script>alert('修改banner错误！');</script>");
                    
                    return;
                }
            }

            // Carries the list page number back so the management page reopens on it.
            string n = (Request.QueryString["Page"] == null) ? "" : Request.QueryString["Page"];
            Server.Transfer("QH_QQManage.aspx?Page=" + n);
        }

        private static bool IsInFolder(string path, string folder)
        {
            string root = Path.GetFullPath(folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        protected void BtnReset_Click(object sender, EventArgs e)
        {
            // Re-reads the stored row, discarding unsaved edits.
            DataToBind();
        }
        protected void Button1_Click(object sender, EventArgs e)
        {
            string n = (Request.QueryString["Page"] == null) ? "" : Request.QueryString["Page"];
            Server.Transfer("QH_QQManage.aspx?Page=" + n);
        }
    }
}
