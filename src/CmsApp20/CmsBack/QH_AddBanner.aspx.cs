/*
 * Adds a page banner, either an image or a Flash file, and records which site sections show it. On
 * first load the section tree from QH_Column is flattened depth-first into dtDsp. It is then
 * pruned of branches that cannot take the current banner mode and written as checkbox HTML into
 * clmnDsp, with the number of numbered checkboxes stored in HdnNum. On save the posted mode sets
 * chMode again and the upload is checked and stored. The ticked boxes are joined into a Belongs
 * string and a QH_BannerImg row is inserted; the uploaded file is removed again if the insert
 * fails.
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
using System.Xml.Linq;

using System.Data.SqlClient;
using System.IO;
using System.Data.OleDb;
using System.Text;
using System.Text.RegularExpressions;

namespace CmsApp20.CmsBack
{
    public partial class QH_AddBanner : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();

        /// <summary>
        /// Collects the checkbox-tree markup across ColumnDataBind; it starts empty on every
        /// request, which the emptiness checks there depend on.
        /// </summary>
        private StringBuilder sbCloumnDsp = new StringBuilder();
        /// <summary>
        /// Running index used to name the section checkboxes Chk_0, Chk_1 and so on.
        /// </summary>
        private int nRNum = 0;
        /// <summary>
        /// Flat copy of QH_Column rows in display order, filled by DisplayColumns and pruned by
        /// SelDspRow.
        /// </summary>
        DataTable dtDsp;

        /// <summary>
        /// Mode characters a section's BnrMode must contain to be selectable: '1' or '3' for
        /// images, '2' for Flash. A new page object is built for each request, so this must be set
        /// before ColumnDataBind runs, as Page_Load and BtnSave_Click both do.
        /// </summary>
        private char[] chMode;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
                return;
                
            if (!IsPostBack)
            {
                chMode = new char[] { '1', '3' };
                ColumnDataBind();
            }
        }

        private void ColumnDataBind()
        {
            // A single mode character means Flash mode: the title, image and link rows are hidden
            // and the Flash row is shown.
            if (chMode.Length == 1)
            {
                BnrMode.SelectedIndex = 1;
                title.Style.Add("display", "none");
                Img1.Style.Add("display", "none");
                LinkUrl.Style.Add("display", "none");
                Flsh.Style.Add("display", "");
            }

            // The mode stored for the QH_ClmnBanner row with id 2 decides whether the tree also
            // offers the all, default and home page choices.
            string strModel = Convert.ToString(Bll1.ExecuteScalar("select BnrMode from QH_ClmnBanner where id=2"));
            if (strModel.IndexOfAny(chMode) >= 0)
            {
                sbCloumnDsp.Append("<div class=\"Column\" >\n");
                sbCloumnDsp.Append("<div class =\"Ctitle\" ><input name=\"all\" id=\"all\" type=\"checkbox\" class=\"checkbox\" value=\"a\" onclick=AllSel() >以下所有栏目(除默认栏目外)</div>\n");
                sbCloumnDsp.Append("<div class=\"list\">\n");
                sbCloumnDsp.Append("<p><input name=\"default\" id=\"default\" type=\"checkbox\" class=\"checkbox\" value=\"D\"> 默认栏目</p>\n");
                sbCloumnDsp.Append("<p><input name=\"Home\" id=\"Home\" type=\"checkbox\" class=\"checkbox\" value=\"0\"> 网站首页</p>\n");
            }
            
            nRNum = 0;
            // CLNG converts the text columns to numbers, so parents, depths and Order1 sort
            // numerically.
            DataTable myTable = Bll1.GetDataTable("select id,ColumnName,ParentID,depth,childNum,BnrMode from QH_Column order by CLNG(ParentID) asc,CLNG(depth) asc, CLNG(Order1) asc,id asc");
            if (myTable == null)
                return;

            // The margin column is added before Clone so that dtDsp carries it too.
            myTable.Columns.Add("margin");
            dtDsp = myTable.Clone();
            DisplayColumns(myTable, "0", 0);
            //去除子栏目为0,且为非显示typeMode的栏目
            SelDspRow();
            // When no header was written but some sections survived pruning, a header with only
            // the all and default boxes is written.
            if (dtDsp.Rows.Count > 0 && sbCloumnDsp.Length == 0)
            {
                sbCloumnDsp.Append("<div class=\"Column\" >\n");
                sbCloumnDsp.Append("<div class =\"Ctitle\" ><input name=\"all\" id=\"all\" type=\"checkbox\" class=\"checkbox\" value=\"a\" onclick=AllSel() > 以下所有栏目(除默认栏目外)</div>\n");
                sbCloumnDsp.Append("<div class=\"list\">\n");
                sbCloumnDsp.Append("<p><input name=\"default\" id=\"default\" type=\"checkbox\" class=\"checkbox\" value=\"D\"> 默认栏目</p>\n");
            }
            for(int i=0;i<dtDsp.Rows.Count;i++)
            {
                // A section that does not match the mode but still has matching descendants is
                // shown as a plain label without a checkbox, indented 24 px more than its margin.
                if (dtDsp.Rows[i]["BnrMode"].ToString().IndexOfAny(chMode) < 0)
                {
                    sbCloumnDsp.Append("<p style=\"margin-left :" + (int.Parse(dtDsp.Rows[i]["margin"].ToString()) + 24) + "px\"> " + dtDsp.Rows[i]["ColumnName"] + "</p>\n");
                }
                else
                {
                    // Post-increment names the boxes from Chk_0; the final nRNum is the number of
                    // boxes, which BtnSave_Click reads back from HdnNum.
                    sbCloumnDsp.Append("<p style=\"margin-left :" + dtDsp.Rows[i]["margin"] + "px\"><input name=\"Chk_"+nRNum+++"\" type=\"checkbox\" class=\"checkbox\" value=\"" + dtDsp.Rows[i]["id"] + "\"> " + dtDsp.Rows[i]["ColumnName"] + "</p>\n");
                }
            }

            HdnNum.Value = nRNum.ToString();
            // An empty builder means no header and no section was written, so a notice replaces
            // the tree; otherwise the list and column divs are closed.
            if (sbCloumnDsp.Length == 0)
            {
                sbCloumnDsp.Append("<font color=red>暂时没有设置为图片的栏目，请设置后再编辑</font>");
            }
            else
            {
                sbCloumnDsp.Append("</div></div>");
            }
            clmnDsp.InnerHtml = sbCloumnDsp.ToString();
        }

        /// <summary>
        /// Appends the children of pid to dtDsp in pre-order, each one followed at once by its own
        /// subtree. blank sets the indent: 0 gives 0 px, 1 gives 22 px and 2 or more gives 42 px. A
        /// child's blank is its parent's depth plus one, so top-level rows get 0 px, their children
        /// 22 px and deeper rows 42 px.
        /// </summary>
        private void DisplayColumns(DataTable dt, string pid, int blank)
        {
            DataView dv = new DataView(dt);
            // ParentID is matched as a string, which is why the root call passes "0".
            dv.RowFilter = "ParentID = '" + pid + "'";
            string strMargin = "0";

            if (blank > 0)  //如果不是顶级栏目，在其前面添加合适的空格数 
            {
                if (blank == 1)
                {
                    strMargin = "22";
                }

                for (int i = 2; i <= blank; i++)
                {
                    strMargin = "42";
                }
            }

            int j = 0;
            foreach (DataRowView drv in dv)
            {
                string id = drv["ID"].ToString(); //每栏目的ID   
                string depth = drv["Depth"].ToString();
                j++;
                // The margin is written on the source row before ImportRow so the copy in dtDsp
                // carries it.
                drv["margin"] = strMargin;
                dtDsp.ImportRow(drv.Row);
                int row = int.Parse(depth) + 1;
                this.DisplayColumns(dt, id, row);

            }
        }

        /// <summary>
        /// Removes rows that cannot take the mode, working from the leaves up. Depth 2 rows that do
        /// not match go first, then depth 1 and then depth 0 rows that do not match and have no
        /// children left. Each removal lowers the parent's childNum so the next pass sees the
        /// reduced count, and i-- keeps the loop on the row that moved into the freed slot.
        /// </summary>
        private void SelDspRow()
        {
            for (int i = 0; i < dtDsp.Rows.Count; i++)
            {
                if (dtDsp.Rows[i]["depth"].ToString() == "2" && dtDsp.Rows[i]["BnrMode"].ToString().IndexOfAny(chMode) < 0)
                {
                    changeChildNum(dtDsp.Rows[i]["ParentID"].ToString());
                    dtDsp.Rows.Remove(dtDsp.Rows[i--]);
                }
            }
            for (int i = 0; i < dtDsp.Rows.Count; i++)
            {
                if (dtDsp.Rows[i]["depth"].ToString() == "1" && dtDsp.Rows[i]["BnrMode"].ToString().IndexOfAny(chMode) < 0
                  && dtDsp.Rows[i]["childNum"].ToString() == "0")
                {
                    changeChildNum(dtDsp.Rows[i]["ParentID"].ToString());
                    dtDsp.Rows.Remove(dtDsp.Rows[i--]);
                }
            }
            for (int i = 0; i < dtDsp.Rows.Count; i++)
            {
                if (dtDsp.Rows[i]["depth"].ToString() == "0" && dtDsp.Rows[i]["BnrMode"].ToString().IndexOfAny(chMode) < 0
                    && dtDsp.Rows[i]["childNum"].ToString() == "0")
                {
                    dtDsp.Rows.Remove(dtDsp.Rows[i--]);
                }
            }
        }
        /// <summary>
        /// Lowers childNum on the row whose id is strParentID; when that row is at depth 1, its own
        /// parent's count is lowered as well. Example: removing a depth 2 row under section 5
        /// (depth 1, parent 1) takes one off both 5 and 1.
        /// </summary>
        private void changeChildNum(string strParentID)
        {
            for (int j = 0; j < dtDsp.Rows.Count; j++)
            {
                if (dtDsp.Rows[j]["id"].ToString() == strParentID)
                {
                    dtDsp.Rows[j]["childNum"] = (int.Parse(dtDsp.Rows[j]["childNum"].ToString()) - 1).ToString();
                    if (dtDsp.Rows[j]["depth"].ToString() == "1")
                    {
                        changeChildNum(dtDsp.Rows[j]["ParentID"].ToString());
                    }
                }
            }
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            string strMode = Request.Form["BnrMode"];
            // Mode "0" means image and anything else means Flash; chMode is set here because the
            // redisplay after a bad extension calls ColumnDataBind, which needs it.
            chMode = strMode == "0" ? new char[] { '1', '3' } : new char[] { '2' };

            string strType = "图片";
            string checkExt = "JPG|BMP|GIF|PNG";
            string strUrl = strMode == "0" ? ImgUrl.Value : flashUrl.Value;
            string strPath = strMode == "0" ? Img.Value : Flash.Value;
            HttpPostedFile upFile = strMode == "0" ? Img.PostedFile : Flash.PostedFile;
            

            // Switches the accepted extension and the message word to Flash; the path and file
            // repeat the choices already made above.
            if (strMode != "0")
            {
                strType = "Flash";
                checkExt = "SWF";
                strPath = Flash.Value;
                upFile = Flash.PostedFile;
            }
            
            int upLen = upFile.ContentLength;
            if (upLen != 0)
            {
                string uppath = Server.MapPath("../upload/");
                if (!System.IO.Directory.Exists(uppath))
                {
                    System.IO.Directory.CreateDirectory(uppath);
                }
                string tName = strPath.Substring(strPath.LastIndexOf(".") + 1).ToUpper();
                // The list becomes an anchored alternation such as ^(?:JPG|BMP|GIF|PNG)$, so the
                // whole extension must equal one listed entry.
                if (Regex.IsMatch(tName, "^(?:" + checkExt + ")$"))
                {
                    string sizeInfo = "";
                    // Image and Flash uploads share the same limit from GetPicSize.
                    if (upLen > Bll1.GetPicSize(ref sizeInfo))
                    {

                        Page.ClientScript.RegisterStartupScript(Page.GetType(), "2big", string.Format("<script>alert('对不起，上传{0}文件大小不能大于" + sizeInfo + "');</script>",strType));
                        return;
                    }
                    // The saved path is kept in ViewState so the failure branches below can find
                    // and delete the file written during this request.
                    this.ViewState["Url"] = strUrl = "../upload/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "B." + tName;
                    upFile.SaveAs(Server.MapPath(strUrl));
                }
                else
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "FileExt", string.Format("<script>alert('对不起，请选择正确的{0}文件。');</script>", strType));
                    // The tree is rebuilt so the page shows the section checkboxes again after the
                    // error.
                    this.ColumnDataBind();
                    return;
                }
          
            }

            bool err = false;
            try
            {
                // Belongs is a comma list of the ticked home and section values, closed with a
                // comma, then the default mark. Example: Home 0, Chk_0 = 5 and Chk_2 = 7 with
                // default ticked give ,0,5,7,D; with only default ticked it is just D.
                StringBuilder strBelongs = new StringBuilder();
                string strTemp = Request.Form["Home"] == null ? "" : Request.Form["Home"];
                if (strTemp != "")
                {
                    strBelongs.Append("," + strTemp);
                }
                // Every index below the count in HdnNum is tried; unticked boxes are absent from
                // the form and are skipped.
                for (int i = 0; i < int.Parse(HdnNum.Value); i++)
                {
                    strTemp = Request.Form["Chk_" + i] == null ? "" : Request.Form["Chk_" + i];
                    if (strTemp != "")
                    {
                        strBelongs.Append("," + strTemp);
                    }
                }
                if(strBelongs.Length>0)
                {
                    strBelongs.Append(",");
                }
                strTemp = Request.Form["default"] == null ? "" : Request.Form["default"];
                if (strTemp != "")
                {
                    strBelongs.Append(strTemp);
                }

                string tableName, strArray;
                string[] strValue;
                // Image mode stores title, image path and link; Flash mode stores only the Flash
                // path, with the same belongs, order and type fields.
                if (strMode == "0")
                {
                    tableName = "Belongs,Title,ImgUrl,ImgLink,no_order,type";
                    strValue = new string[6] { strBelongs.ToString(), Request.Form["title"].Trim(),strUrl,
                                               Request.Form["img_link"].Trim(), Request.Form["no_order"].Trim(), Request.Form["BnrMode"] };
                    strArray = "insert into QH_BannerImg(Belongs,Title,ImgUrl,ImgLink,no_order,type) values(@Belongs,@Title,@ImgUrl,@ImgLink,@no_order,@type)";
                }
                else
                {
                    tableName = "Belongs,flashUrl,no_order,type";
                    strValue = new string[4] { strBelongs.ToString(), strUrl,  
                                               Request.Form["no_order"].Trim(), Request.Form["BnrMode"] };
                    strArray = "insert into QH_BannerImg(Belongs,flashUrl,no_order,type) values(@Belongs,@flashUrl,@no_order,@type)";
                }

                // Exactly one affected row counts as success.
                if (Bll1.UpdateTable(strArray, tableName, strValue) == 1)
                {
                    try
                    {
                        // If the transfer throws, err is set so that the outer catch, which may
                        // still receive the exception, keeps the saved file and writes no second
                        // log.
                        Server.Transfer("QH_BannerManage.aspx");
                    }
                    catch (System.Threading.ThreadAbortException)
                    {
                        err = true;
                        throw;
                    }
                    catch (Exception ex)
                    {
                        err = true;
                        SystemError.CreateErrorLog("QH_BannerManage.aspx错误：" + ex.ToString());
                    }
                }
                else
                {
                   
                    // Any other result deletes the file saved above before the failure alert.
                    string imgurl = (string)this.ViewState["Url"];
                    if (!string.IsNullOrEmpty(imgurl))
                    {
                        string fPath = Server.MapPath(imgurl);
                        if (System.IO.File.Exists(fPath))
                        {
                            System.IO.File.Delete(fPath);
                        }
                    }

                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "InsertFail", "<script>alert('添加失败！');</script>");
                }
            }
            catch (Exception ex)
            {
                // With err still false, the exception came from building the values or from the
                // insert, so the saved file is removed and the error logged.
                if (!err)
                {
                    string imgurl = (string)this.ViewState["Url"];
                    if (!string.IsNullOrEmpty(imgurl))
                    {
                        string fPath = Server.MapPath(imgurl);
                        if (System.IO.File.Exists(fPath))
                        {
                            System.IO.File.Delete(fPath);
                        }
                    }
                    SystemError.CreateErrorLog("添加banner数据库记录错误：" + ex.ToString());
                    Response.Write(string.Format("<script>alert('添加banner错误！');</script>", strType));
                }
            }
        }

        /// <summary>
        /// Returns to the banner list without saving.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            Server.Transfer("QH_BannerManage.aspx");
        }

    }
}
