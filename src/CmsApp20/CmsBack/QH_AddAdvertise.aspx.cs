/*
 * Adds an advertisement record. On first load it proposes the lowest free order number. On save it
 * rejects a duplicate or empty order, stores an optional image in the upload folder under a
 * timestamp name, and inserts the row. Both steps read the existing order numbers from
 * QH_Advertise through Bll1.DAL1, and a successful insert sends the browser on to the
 * advertisement list.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Data.SqlClient;
using System.IO;
using System.Data.OleDb;

namespace CmsApp20.CmsBack
{
    public partial class QH_AddAdvertise : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, EventArgs e)
        {
            // JudgeLogin decides whether the request may go on; when it returns false nothing else
            // on the page runs.
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
                return;
            if (!IsPostBack)
            {
                BindOrder();
            }
        }

        /// <summary>
        /// Proposes the first gap in the sorted order numbers, or one past the largest. Example:
        /// stored orders 1, 2, 4 give 3, because index 2 holds 4 instead of 3; orders 1, 2, 3 give
        /// 4; an empty table gives 1.
        /// </summary>
        private void BindOrder()
        {
            ArrayList alOrder = Bll1.DAL1.ReadDataReaderAL("select [order] from QH_Advertise order by CLNG([order]) asc");
            int count = alOrder.Count;
            if (count == 0)
            {
                order.Value = "1";
                return;
            }
            for (int i = 0; i < count; i++)
            {
                // Compared as text, so a stored value only counts as in place when it is written
                // exactly as the plain number.
                if (alOrder[i].ToString() != (i+1).ToString())
                {
                    order.Value =(i+1).ToString();
                    return;
                }
            }

            order.Value = (int.Parse(alOrder[count-1].ToString()) + 1).ToString();
        }


        protected void BtnSave_Click(object sender, EventArgs e)
        {
            string strImgUrl = ImageUrl.Value.Trim();
            string jsStr = "";
            string sOrder = order.Value.Trim();
            if (sOrder == "")
            {
                jsStr = "序号不能为空！";
            }
            // This check runs before the empty-order message is raised, so a duplicate is reported
            // first; each stored order is compared as exact text.
            ArrayList alOrders = Bll1.DAL1.ReadDataReaderAL("select [order] from QH_Advertise ");
            foreach (string o in alOrders)
            {
                if (o == sOrder)
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "Order", "<script>alert('广告序号不能相同！');</script>");
                    return;
                }
            }
            if (jsStr != "")
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "changto1", "<script language=javascript>alert('" + jsStr + "');</script>");
                return;
            }


            string upFilePath = upload1.Value;
            HttpPostedFile MyFile = upload1.PostedFile;
            // A zero length means no file was chosen, and the path typed into ImageUrl is kept as
            // the image address.
            int upLen = MyFile.ContentLength;
            string savePath = Server.MapPath("../upload/");
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }

            if (upLen != 0)
            {

                // The extension is whatever follows the last dot, upper-cased, so photo.jpg and
                // PHOTO.Jpg both give JPG.
                string TName = upFilePath.Substring(upFilePath.LastIndexOf(".") + 1).ToUpper();
                if(TName=="JPG"||TName=="BMP"||TName=="GIF"||TName=="PNG")
                {
                    string sizeInfo="";
                    // GetPicSize returns the byte limit and fills sizeInfo with the text shown in
                    // the alert.
                    if(upLen>Bll1.GetPicSize(ref sizeInfo))
                    {
                        Page.ClientScript.RegisterStartupScript(Page.GetType(), "2big", "<script>alert('对不起，广告图片大小不能大于" + sizeInfo + "');</script>");
                        return;
                    }
                    strImgUrl = "../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + TName;
                    MyFile.SaveAs(Server.MapPath(strImgUrl));
                }
                else
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "Ext", "<script>alert('对不起，请选择正确的广告图片！');</script>");
                    return;
                }
            }

            try
            {
                // Values are bound as parameters, matched by position to the comma-separated name
                // list. JsCode has its &lt; and &gt; entities turned back into angle brackets
                // before it is stored.
                Bll1.UpdateTable("insert into QH_Advertise([order],title,linkUrl,WordContent,ImageUrl,JsCode,LinkType,Width,Height) values(@order,@title,@linkUrl,@WordContent,@ImageUrl,@JsCode,@LinkType,@Width,@Height)",
                    "order,title,linkUrl,WordContent,ImageUrl,JsCode,LinkType,Width,Height",
                    new string[9] { sOrder, title.Value.Trim(), linkUrl.Value.Trim(), WordContent.Value.Trim(), strImgUrl,
                                    JsCode.Value.Replace("&lt;","<").Replace("&gt;",">"), Request.Form["LinkType"].Trim(), Width.Value.Trim(), Height.Value.Trim() });
            }
            catch (Exception ex)
            {
                SystemError.CreateErrorLog("添加广告链接错误： " + ex.ToString());
                Response.Write("<script>alert('数据添加失败，请查看错误日志！');</script>");
                return;
            }
            Response.Write("<script>alert('数据添加成功');window.location.href='QH_AdvertiseManage.aspx'</script>");

        }
    }
}
