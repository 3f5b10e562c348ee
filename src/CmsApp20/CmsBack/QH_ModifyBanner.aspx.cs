/*
 * Loads one banner record, either an image or a Flash banner, into an edit form, renders a
 * checkbox tree of the site columns the banner may belong to, and saves the edited record along
 * with an optional replacement file. Page_Load stores the query id in ViewState and calls
 * DataToBind. DataToBind fills the form, sets the banner-type characters in chMode, then calls
 * ColumnDataBind. ColumnDataBind flattens the column tree into dtDsp through DisplayColumns,
 * prunes it with SelDspRow and changeChildNum, then builds the HTML. BtnSave_Click reads the
 * checkboxes back by the sequential names rendered and the count left in HdnNum, while ViewState
 * carries the id, type and old file URLs between the two requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Text.RegularExpressions;


namespace CmsApp20.CmsBack
{
    public partial class QH_ModifyBanner : System.Web.UI.Page
    {
        /// <summary>
        /// Data access object; its DAL1 member is also handed to the login check and used for the
        /// raw record read.
        /// </summary>
        BLL1.BLL Bll1 = new BLL1.BLL();

        /// <summary>
        /// A column accepts this banner when its BnrMode string contains any of these characters:
        /// '1' or '3' for image banners, '2' for Flash. It is set only by DataToBind and not kept
        /// across requests, so ColumnDataBind must run after DataToBind in the same request.
        /// </summary>
        private char[] chMode;
        /// <summary>
        /// The emptiness of this builder is what ColumnDataBind uses to tell whether the checkbox
        /// header has already been written.
        /// </summary>
        private System.Text.StringBuilder sbCloumnDsp = new System.Text.StringBuilder();
        /// <summary>
        /// Index order follows the SELECT in DataToBind: 0 Belongs, 1 Title, 2 ImgUrl, 3 ImgLink, 4
        /// flashUrl, 5 no_order, 6 type.
        /// </summary>
        private string[] astrBnr;     //广告数组
        /// <summary>
        /// Also numbers the Chk_ checkboxes; its final value goes to HdnNum so the save loop knows
        /// how many names to read.
        /// </summary>
        private int nRNum;             //栏目计数器
        /// <summary>
        /// Same schema as the column table plus margin, holding rows in display order; filled by
        /// DisplayColumns and pruned by SelDspRow.
        /// </summary>
        private DataTable dtDsp;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Nothing is loaded or bound when the login check fails.
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
            {
                return;
            }

            // The form is filled only on the first request; postbacks keep the user's edits and
            // the ViewState set here.
            if (!IsPostBack)
            {
                if (Request.QueryString["id"] == null)
                {
                    return;
                }
                else
                {
                    // Kept in ViewState because the save and reset handlers run on postbacks and
                    // read the id from here.
                    this.ViewState["id"] = Request.QueryString["id"].ToString();

                   DataToBind();
                }
            }
        }

        private void DataToBind()
        {
            int nId;
            // A non-numeric id leaves the form empty, and the parse keeps anything but an integer
            // out of the SQL text built below.
            if (!int.TryParse((string)this.ViewState["id"], out nId))
            {
                return;
            }
            // A null type at index 6 is treated as no matching record.
            astrBnr = Bll1.DAL1.ReadDataReaderStringArray("select Belongs,Title,ImgUrl,ImgLink,flashUrl,no_order,type from QH_BannerImg where id=" + nId, 7);
            if (astrBnr[6] == null)
            {
                return;
            }
            else
            {
                // Type "0" is an image banner: title, image and link rows shown, Flash row hidden;
                // any other type is Flash. Old URLs go to ViewState so the save can tell whether
                // the file changed and which old file to delete.
                if (astrBnr[6] == "0" )
                {
                    BnrMode.SelectedIndex = 0;
                    titletd.Style.Add("display", "");
                    Img1.Style.Add("display", "");
                    LinkUrl.Style.Add("display", "");
                    Flsh.Style.Add("display", "none");
                    title.Value = astrBnr[1];
                    this.ViewState["ImgUrl"] = ImgUrl.Value = astrBnr[2];
                    img_link.Value = astrBnr[3];
                }
                else
                {
                    BnrMode.SelectedIndex = 1;
                    titletd.Style.Add("display", "none");
                    Img1.Style.Add("display", "none");
                    LinkUrl.Style.Add("display", "none");
                    Flsh.Style.Add("display", "");
                    this.ViewState["FlashUrl"] =  flashUrl.Value = astrBnr[4];
                }

                no_order.Value = astrBnr[5];
                // The type cannot be changed here; BtnSave_Click reads it from ViewState instead
                // of this control.
                BnrMode.Disabled = true;
                // Must be set before ColumnDataBind, which filters columns by it.
                chMode = astrBnr[6] == "0" ? new char[] { '1', '3' } : new char[] { '2' };
                this.ViewState["BnrMode"] = astrBnr[6];
                ColumnDataBind();
            }
        }

        private void ColumnDataBind()
        {
            // Site-wide setting from row 2 of QH_ClmnBanner; when it contains a chMode character
            // the default-column and home checkboxes are offered. Convert.ToString turns a null
            // result into an empty string, so a missing row just hides them.
            string strMode = System.Convert.ToString(Bll1.ExecuteScalar("select BnrMode from QH_ClmnBanner where id=2"));
            if (strMode.IndexOfAny(chMode) >= 0)
            {
                #region "栏目复选框显示"

                sbCloumnDsp.Append("<div class=\"Column\" >\n");   //栏目标签
                sbCloumnDsp.Append("<div class =\"Ctitle\" ><input name=\"all\" id=\"all\" type=\"checkbox\" class=\"checkbox\" value=\"a\" onclick=AllSel() > 以下所有栏目(除默认栏目外)</div>\n");    //全部复选框
                sbCloumnDsp.Append("<div class=\"list\">\n");
                // Belongs is stored as column ids each wrapped in commas, followed by "D" for the
                // default column. For example, ",0,5,D" checks the home page, column 5 and the
                // default column.
                sbCloumnDsp.Append("<p><input name=\"default\" id=\"default\" type=\"checkbox\" class=\"checkbox\" " + (astrBnr[0].IndexOf("D") >= 0 ? "checked" : "") + " value=\"D\"> 默认栏目</p>\n");
                sbCloumnDsp.Append("<p><input name=\"Home\" id=\"Home\" type=\"checkbox\" class=\"checkbox\" " + (astrBnr[0].IndexOf(",0,") >= 0 ? "checked" : "") + " value=\"0\"> 网站首页</p>\n");

                #endregion
            }

            nRNum = 0;

            DataTable dt = Bll1.GetDataTable("select id,ColumnName,ParentID,depth,childNum,BnrMode from QH_Column order by CLNG(ParentID) asc,CLNG(depth) asc, CLNG(Order1) asc,id asc");     //得到栏目数据表，根据父ID 、深度 、 排序加ID的顺序
            if (dt == null) { return; }

            // Added before Clone so dtDsp inherits the column; it holds the pixel indent.
            dt.Columns.Add("margin");      //加入一列，用来保存缩进值
            dtDsp = dt.Clone();
            // Starts at the roots, ParentID "0", with zero indent.
            DisplayColumns(dt, "0", 0);    //调用显示数据表内所有栏目的方法

            // Pruning runs before rendering so only columns that accept this banner, or that still
            // have accepting descendants, remain.
            SelDspRow();          //把不用的行移除

            #region "栏目复选框显示"

            //默认栏目不能选择而其他栏目可选时，还没有出现栏目标签，需重新定义sbCloumnDsp
            if (dtDsp.Rows.Count > 0 && sbCloumnDsp.Length == 0)
            {
                // This header variant leaves out the home checkbox because the site-wide setting
                // did not allow it.
                sbCloumnDsp.Append("<div class=\"Column\" >\n");   //栏目标签
                sbCloumnDsp.Append("<div class =\"Ctitle\" ><input name=\"all\" id=\"all\" type=\"checkbox\" class=\"checkbox\" value=\"a\" onclick=AllSel() > 以下所有栏目(除默认栏目外)</div>\n");    //全部复选框
                sbCloumnDsp.Append("<div class=\"list\">\n");
                sbCloumnDsp.Append("<p><input name=\"default\" id=\"default\" type=\"checkbox\" class=\"checkbox\" " + (astrBnr[0].IndexOf("D") >= 0 ? "checked" : "") + " value=\"D\"> 默认栏目</p>\n");
            }

            //显示复选框
            for (int i = 0; i < dtDsp.Rows.Count; i++)
            {
                // Columns that don't accept this banner type remain only as parents of ones that
                // do, so they show as plain labels indented 24px more to line up with checkbox
                // text.
                if (dtDsp.Rows[i]["BnrMode"].ToString().IndexOfAny(chMode) < 0)
                {
                    sbCloumnDsp.Append("<p style=\"margin-left :" + (int.Parse(dtDsp.Rows[i]["margin"].ToString()) + 24) + "px\"> " + dtDsp.Rows[i]["ColumnName"] + "</p>\n");
                }
                else
                {
                    // Checkboxes are named Chk_0, Chk_1, ... in render order with the column id as
                    // value; BtnSave_Click joins these values back into Belongs.
                    sbCloumnDsp.Append("<p style=\"margin-left :" + dtDsp.Rows[i]["margin"] + "px\"><input name=\"Chk_" + (nRNum++) + "\" type=\"checkbox\" class=\"checkbox\" " + (astrBnr[0].IndexOf("," + dtDsp.Rows[i]["id"].ToString() + ",") >= 0 ? "checked" : "") + " value=\"" + dtDsp.Rows[i]["id"] + "\"> " + dtDsp.Rows[i]["ColumnName"] + "</p>\n");
                }
            }

            HdnNum.Value = nRNum.ToString();

            // Empty only when no header was written at all; otherwise the two divs opened by the
            // header are closed.
            if (sbCloumnDsp.Length == 0)
            {
                sbCloumnDsp.Append("<font color=red>暂时没有设置为图片的栏目，请设置后再编辑</font>");
            }
            else
            {
                sbCloumnDsp.Append("</div></div>");
            }
            clmnDsp.InnerHtml = sbCloumnDsp.ToString();

            #endregion
        }
        /// <summary>
        /// 显示所有栏目，可根据是否可以指定广告图来选择性显示，不出现的父栏有在过滤的
        /// </summary>
        /// <param name="dt">所有栏目的DataTable</param>
        /// <param name="pid">当前显示的Parenrid</param>
        /// <param name="blank">缩进级数</param>
        private void DisplayColumns(DataTable dt, string pid, int blank)
        {
            DataView dv = new DataView(dt);
            // ParentID is matched as a string, so pid must be passed in the same text form as
            // stored.
            dv.RowFilter = "ParentID = '" + pid + "'";  //筛选父栏ID为pid的行，现实该父栏下的所有子栏

            string strMargin = "0";
            #region "栏目margin赋值"
            // Indent by level: blank 0 gives 0px, 1 gives 22px, 2 or more gives 42px; every loop
            // pass sets the same value.
            if (blank > 0)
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
            #endregion

            int c = 0;   //行计数器
            foreach (DataRowView drv in dv)
            {
                string strID = drv["ID"].ToString();
                string strDepth = drv["Depth"].ToString();

                c++;
                // Set on the source row before ImportRow so the copy in dtDsp carries the indent.
                drv["margin"] = strMargin;
                dtDsp.ImportRow(drv.Row);    //drv.Row：与此 DataRowView 对应的 DataRow。

                // Recursing right after each row puts every parent directly before its descendants
                // in dtDsp. The level passed is this row's depth plus one, so children of a
                // depth-0 root get 22px.
                int iDepth = int.Parse(strDepth) + 1;      //获得当前深度+1
                DisplayColumns(dt, strID, iDepth);
            }
        }

        /// <summary>
        /// 把不需要的行选择性的移除
        /// </summary>
        private void SelDspRow()
        {
            //移除depth为2的孙子栏目
            for (int i = 0; i < dtDsp.Rows.Count; i++)
            {
                // Deepest level first, because removing a grandchild lowers the childNum values
                // the next two passes test. Remove(Rows[i--]) reads the row at i, then steps i
                // back so the loop's i++ revisits the index the next row shifts into.
                if (dtDsp.Rows[i]["depth"].ToString() == "2" && dtDsp.Rows[i]["BnrMode"].ToString().IndexOfAny(chMode) < 0)
                {
                    changeChildNum(dtDsp.Rows[i]["ParentID"].ToString()); //把父栏的子栏数减1
                    dtDsp.Rows.Remove(dtDsp.Rows[i--]);   //i-- 等价于 int n=i; i=i-1; return n;
                }
            }

            //移除depth为1的子栏目、且子栏目数为0
            for (int i = 0; i < dtDsp.Rows.Count; i++)
            {
                // A non-accepting depth-1 column stays while its childNum is above zero, because
                // remaining rows below it still need it as a parent.
                if (dtDsp.Rows[i]["depth"].ToString() == "1" && dtDsp.Rows[i]["BnrMode"].ToString().IndexOfAny(chMode) < 0 && dtDsp.Rows[i]["childNum"].ToString() == "0")
                {
                    changeChildNum(dtDsp.Rows[i]["ParentID"].ToString());  //把父栏的子栏数减1
                    dtDsp.Rows.Remove(dtDsp.Rows[i--]);
                }
            }

            //移除depth为0的跟栏目、且子栏目数为0
            for (int i = 0; i < dtDsp.Rows.Count; i++)
            {
                // Roots have no parent whose count needs adjusting.
                if (dtDsp.Rows[i]["depth"].ToString() == "0" && dtDsp.Rows[i]["BnrMode"].ToString().IndexOfAny(chMode) < 0 && dtDsp.Rows[i]["childNum"].ToString() == "0")
                {
                    dtDsp.Rows.Remove(dtDsp.Rows[i--]);
                }
            }
        }

        /// <summary>
        /// 用递归的方式重计算移除栏目的父栏的子栏数
        /// </summary>
        /// <param name="strParentID">父栏ID</param>
        private void changeChildNum(string strParentID)
        {
            // Scans the whole table and compares ids as strings.
            for (int i = 0; i < dtDsp.Rows.Count; i++)
            {
                if (dtDsp.Rows[i]["id"].ToString() == strParentID)
                {
                    dtDsp.Rows[i]["childNum"] = (int.Parse(dtDsp.Rows[i]["childNum"].ToString()) - 1).ToString();

                    // A depth-1 parent passes the decrement up to its own parent. For example,
                    // with root childNum 3 and child childNum 1, removing the child's only
                    // grandchild leaves the child at 0 and the root at 2.
                    if (dtDsp.Rows[i]["depth"].ToString() == "1")
                    {
                        changeChildNum(dtDsp.Rows[i]["ParentID"].ToString());
                    }
                }
            }
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // The type comes from ViewState rather than the disabled select.
            string mode = (string)ViewState["BnrMode"];
            string condition;
            string types;
            string UrlVal;
            HttpPostedFile PostedFile;
            string UploadPath;
            string File;
            int FileLength;
            string strOldFile = null;
            // Picks the control set, the allowed extension pattern and the word used in alerts.
            if (mode == "0")
            {
                condition = "图片";
                types = "JPG|BMP|GIF|PNG";
                UrlVal = ImgUrl.Value;
                File = Img.Value;
                PostedFile = Img.PostedFile;
            }
            else
            {
                condition = "Flash";
                types = "SWF";
                UrlVal = flashUrl.Value;
                File = Flash.Value;
                PostedFile = Flash.PostedFile;
            }

            // A ContentLength of 0 means no new file was chosen.
            FileLength = PostedFile.ContentLength;

            if (FileLength != 0)
            {
                #region 先保存新文件
                UploadPath = Server.MapPath("../upload/");
                if (!System.IO.Directory.Exists(UploadPath))
                {
                    System.IO.Directory.CreateDirectory(UploadPath);
                }
                // The extension after the last dot is uppercased so "jpg" matches the uppercase
                // pattern.
                string filenamebit = File.Substring(File.LastIndexOf(".") + 1).ToUpper();
                if (Regex.IsMatch(filenamebit, types))
                {

                    #region 检查上传文件大小
                    string strSQL = "";
                    // GetPicSize returns the size limit compared against the byte length and fills
                    // strSQL, by ref, with the text shown in the alert.
                    if (FileLength > Bll1.GetPicSize(ref strSQL))
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "2big", string.Format("<script>alert('对不起，上传{0}文件大小不能大于" + strSQL + "');</script>", condition));                       
                        return;
                    }
                    #endregion

                    #region 记下原来的物理文件
                    // The old file is only recorded here; it is deleted after the database update
                    // succeeds.
                    string strOldUrl = mode == "0" ? (string)ViewState["ImgUrl"] : (string)ViewState["FlashUrl"];
                    if(strOldUrl!="")
                    {
                        strOldFile = UploadFilePath(strOldUrl);
                    }
                    #endregion

                    // The name is the current time formatted as yyyyMMddHHmmssfff plus "B." and
                    // the extension. ViewState["Url"] remembers the new file so the failure paths
                    // can delete it.
                    ViewState["Url"] = UrlVal = "../upload/" + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + "B." + filenamebit;
                    PostedFile.SaveAs(Server.MapPath(UrlVal));
                }
                else
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "FileExt", string.Format("<script>alert('对不起，请选择正确的{0}文件。');</script>", condition));
                    // Reloads the stored record into the form before returning.
                    DataToBind();
                    return;
                }
                #endregion
            }
            else
            {
                // With no upload, the URL text box is saved as typed; if it differs from the
                // stored URL, the old file is queued for deletion, and UploadFilePath yields null
                // for anything outside the upload folder.
                string strOldUrl = mode == "0" ? (string)ViewState["ImgUrl"] : (string)ViewState["FlashUrl"];
                if(strOldUrl!=UrlVal)
                {
                    strOldFile = UploadFilePath(strOldUrl);
                }
            }

            bool bl = false;
            try
            {
                #region 保存得到的栏目值
                // Rebuilds Belongs in the format ColumnDataBind parses. For example, home, column
                // 5 and default give ",0,5,D", default alone gives "D", and nothing checked gives
                // an empty string.
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                string a = (Request.Form["Home"] == null ? "" : Request.Form["Home"]);
                if (a != "") { sb.Append("," + a); }

                // HdnNum holds the count from the render step, so the names read here match the
                // Chk_ names written.
                for (int i = 0; i < int.Parse(HdnNum.Value); i++)
                {
                    a = (Request.Form["Chk_" + i] == null ? "" : Request.Form["Chk_" + i]);
                    if (a != "") { sb.Append("," + a); }
                }
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }

                a = (Request.Form["default"] == null ? "" : Request.Form["default"]);
                if (a != "") { sb.Append(a); }
                #endregion

                if(mode=="0")
                {
                    // Values are in the same order as the field-name list passed to UpdateTable.
                    string[] FieldVal = { sb.ToString(), Request.Form["title"].Trim(), UrlVal, Request.Form["img_link"].Trim(), Request.Form["no_order"].Trim(), (string)ViewState["id"] };
                    if (Bll1.UpdateTable("UPDATE QH_BannerImg SET Belongs=@Belongs,Title=@Title ,ImgUrl=@ImgUrl,ImgLink=@ImgLink,no_order=@no_order WHERE ID=@id", "Belongs,Title,ImgUrl,ImgLink,no_order,id", FieldVal) == 1)
                    {
                        try
                        {
                            // The old file is deleted only after exactly one row was updated.
                            if (strOldFile != null && System.IO.File.Exists(strOldFile))
                            {
                                System.IO.File.Delete(strOldFile);
                            }

                            string strPageIndex = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
                            // Server.Transfer ends the request by throwing ThreadAbortException;
                            // it is rethrown with bl set so the outer catch keeps the newly saved
                            // file.
                            Server.Transfer("QH_BannerManage.aspx?Page=" + strPageIndex);
                        }
                        catch (System.Threading.ThreadAbortException)
                        {
                            bl = true;
                            throw;
                        }
                        catch (Exception ex)
                        {
                            // Other errors after a successful update are only logged; bl still
                            // keeps the outer catch from deleting the new file.
                            bl = true;
                            SystemError.CreateErrorLog("QH_BannerManage.aspx错误：" + ex.ToString());
                        }
                    }
                    else
                    {
                        // The update did not affect one row, so the newly uploaded file is removed
                        // while the old file stays.
                        string strUrl = (string)ViewState["Url"];
                        if (!string.IsNullOrEmpty(strUrl))
                        {
                            string strFile = Server.MapPath(strUrl);
                            if (System.IO.File.Exists(strFile))
                            {
                                System.IO.File.Delete(strFile);
                            }
                        }
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "InsertFail", "<script>alert('添加失败！');</script>");
                    }

                }
                else
                {
                    // Same flow as the image branch, without title and link.
                    string[] FieldVal = { sb.ToString(),UrlVal, Request.Form["no_order"].Trim(), (string)ViewState["id"] };
                    if (Bll1.UpdateTable("UPDATE QH_BannerImg SET Belongs=@Belongs,flashUrl=@flashUrl ,no_order=@no_order WHERE ID=@id", "Belongs,flashUrl,no_order,id", FieldVal) == 1)
                    {
                        try
                        {
                            if (strOldFile != null && System.IO.File.Exists(strOldFile))
                            {
                                System.IO.File.Delete(strOldFile);
                            }

                            string strPageIndex = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
                            Server.Transfer("QH_BannerManage.aspx?Page=" + strPageIndex);
                        }
                        catch (System.Threading.ThreadAbortException)
                        {
                            bl = true;
                            throw;
                        }
                        catch (Exception ex)
                        {
                            bl = true;
                            SystemError.CreateErrorLog("QH_BannerManage.aspx错误：" + ex.ToString());
                        }
                    }
                    else
                    {
                        string strUrl = (string)ViewState["Url"];
                        if (!string.IsNullOrEmpty(strUrl))
                        {
                            string strFile = Server.MapPath(strUrl);
                            if (System.IO.File.Exists(strFile))
                            {
                                System.IO.File.Delete(strFile);
                            }
                        }
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "InsertFail", "<script>alert('添加失败！');</script>");
                    }

                }
            }
            catch (Exception ex)
            {
                // Only failures before or during the update reach this cleanup of the new upload.
                if (!bl)
                {
                    string strUrl = (string)ViewState["Url"];
                    if (!string.IsNullOrEmpty(strUrl))
                    {
                        string strFile = Server.MapPath(strUrl);
                        if (System.IO.File.Exists(strFile))
                        {
                            System.IO.File.Delete(strFile);
                        }
                    }
                    SystemError.CreateErrorLog("添加banner数据库记录错误：" + ex.ToString());
                    Response.Write(string.Format("<script>alert('添加banner错误！');</script>", condition));
                }
            }
        }

        /// <summary>
        /// Reloads the stored record, discarding unsaved edits.
        /// </summary>
        protected void BtnReset_Click(object sender, EventArgs e)
        {
            DataToBind();
        }

        /// <summary>
        /// 取得上传目录内文件的物理路径，不在上传目录内时返回 null
        /// </summary>
        private string UploadFilePath(string strUrl)
        {
            // GetFullPath resolves "../" segments in both paths before they are compared.
            string strFile = System.IO.Path.GetFullPath(Server.MapPath(strUrl));
            string strBase = System.IO.Path.GetFullPath(Server.MapPath("../upload/"));
            // The trailing separator keeps a sibling folder whose name merely starts with "upload"
            // from passing the prefix test.
            if (!strBase.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                strBase += System.IO.Path.DirectorySeparatorChar;
            }
            return strFile.StartsWith(strBase, StringComparison.OrdinalIgnoreCase) ? strFile : null;
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            // Returns to the list, keeping the page number from the query string.
            string strPageIndex = Request.QueryString["Page"] == null ? "" : Request.QueryString["Page"];
            Server.Transfer("QH_BannerManage.aspx?Page=" + strPageIndex);
        }
    }
}
