/*
 * Lets a logged-in user view and edit the column markers inside the active mobile template file
 * selected by the Mdl query value. On the first request, ReadTemplate resolves the file from Mdl
 * and the template path of the row flagged as used and mobile. It reads the text into strTemp,
 * stores the relative path in ViewState["TPath"] and loads the column table. DataToBind then
 * builds the title links and three blocks of input rows, each with advice about its marker. Each
 * save button collects the posted inputs by row index, rereads the file from the ViewState path,
 * rewrites it through Bll1, saves it, then reads and binds again. When the file is missing, a
 * client confirm can trigger BtnCreateEmp to write a blank template.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text;
using System.Collections.Generic;


namespace CmsApp20.CmsBack
{
    public class TemplateMng_Mobile : System.Web.UI.Page
    {
        /// <summary>
        /// Used by every handler for database queries, template file names, and parsing or
        /// rewriting markers in the template text.
        /// </summary>
        BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// UTF-8 is used for every template read and write here; BtnCreateEmp_Click declares its
        /// own local UTF-8 encoding instead.
        /// </summary>
        System.Text.Encoding code = System.Text.Encoding.UTF8;
        /// <summary>
        /// Filled during binding: strMdl is the Mdl query value, strMdlFName is a label with the
        /// template path, and strList, strLanmu and strClass hold the HTML rows built by the three
        /// bind methods.
        /// </summary>
        protected string strMdlFName, strMdl, strList, strLanmu, strClass;
        /// <summary>
        /// Column order matters: column 0 is ColumnName, so drs[0][0] below is the column's display
        /// name. It must be loaded before any DataToBind* call, because they all call Select on it.
        /// </summary>
        private DataTable dtColumn;
        private StreamReader sr;
        private StreamWriter sw;
        /// <summary>
        /// Whole template text. It stays null when a read fails, which the read methods check. The
        /// save handlers rewrite it in place through ref calls before writing it back.
        /// </summary>
        private string strTemp;
        /// <summary>
        /// Concatenation of the astrTitle entries after DataToBind adjusts them.
        /// </summary>
        protected string strTemplate;
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HiddenField HdnNumList;
        protected Button BtnSaveList;
        protected HiddenField HdnNumLM;
        protected Button BtnSaveLM;
        protected HiddenField HdnNumClass;
        protected Button BtnSaveClass;
        protected HtmlGenericControl Btn;
        protected Button BtnEdit;
        protected HiddenField HdnPath;
        protected Button BtnCreateEmp;
        /// <summary>
        /// Twelve entries, indexed as GetFileOrder maps Mdl values (0 to 6, 8, ND, PD, DD, MD). The
        /// initializer runs for each page instance, so DataToBind's changes do not carry over
        /// between requests.
        /// </summary>
        string[] astrTitle = {
            "<a href=\"TemplateMng_Mobile.aspx?Mdl=0\">首页模板</a>",
            "<a href=\"TemplateMng_Mobile.aspx?Mdl=1\" > - 简介模块模板</a>",
            "<a href=\"TemplateMng_Mobile.aspx?Mdl=2\" > - 新闻模块模板</a>",
            "<a href=\"TemplateMng_Mobile.aspx?Mdl=3\" > - 产品模块模板</a>",
            "<a href=\"TemplateMng_Mobile.aspx?Mdl=4\" > - 下载模块模板</a>",
            "<a href=\"TemplateMng_Mobile.aspx?Mdl=5\" > - 图片模块模板</a>",
            "<a href=\"TemplateMng_Mobile.aspx?Mdl=6\" > - 留言模块模板</a>",
            "<a href=\"TemplateMng_Mobile.aspx?Mdl=8\" > - 招聘模块模板</a>",
            "<a href=\"TemplateMng_Mobile.aspx?Mdl=ND\" > - 新闻内容页模板</a>",
            "<a href=\"TemplateMng_Mobile.aspx?Mdl=PD\" > - 产品内容页模板</a>",
            "<a href=\"TemplateMng_Mobile.aspx?Mdl=DD\" > - 下载内容页模板</a>",
            "<a href=\"TemplateMng_Mobile.aspx?Mdl=MD\" > - 图片内容页模板</a>"
        };

        /// <summary>
        /// The login check runs first on every request. Reading and binding happen here only on the
        /// first request; postback handlers reread the file themselves.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
                return;

            if (!IsPostBack)
            {
                // A false result means strTemp or dtColumn is not usable, so binding is skipped.
                if (!ReadTemplate())
                    return;
                DataToBind();
            }
        }

        private void DataToBind()
        {

            // Assumes ReadTemplate or ReadTemplatePostBack has already filled strTemp and
            // dtColumn.
            strMdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            string strFileName;
            Bll1.GetTmpltFileName_mobile(strMdl, out strFileName);
            // Mdl "0" gets no separator and other modules get " - ", matching the texts of the
            // static links. For example, Mdl "2" produces " - " + file name + "模板".
            string strFenGeFu = strMdl == "0" ? "" : " - ";
            // Replaces the current module's link with plain text. An unrecognised Mdl maps to
            // index 0, so it replaces the home entry.
            astrTitle[GetFileOrder(strMdl)] = strFenGeFu + strFileName + "模板";
            // Runs after the current entry is set, so for Mdl 4, 5 or 8 the current label is
            // emptied as well.
            astrTitle[4] = "";
            astrTitle[5] = "";
            astrTitle[7] = "";
            StringBuilder strTitle = new StringBuilder();
            foreach (string s in astrTitle)
                strTitle.Append(s);
            strTemplate = strTitle.ToString();

            // Each bind method fills its own HTML string and its own hidden row count, so their
            // order does not matter.
            DataToBindList();
            DataToBindLM();
            DataToBindClass();
        }

        /// <summary>
        /// Returns true only when Mdl is present, the directory and file exist, the text is read,
        /// and the column table loads. The relative path goes into ViewState so postback handlers
        /// reread the same file shown on this request.
        /// </summary>
        private bool ReadTemplate()
        {
            strMdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            if (strMdl == "")
            {
                Response.Write("<script language=javascript>window.alert('参数错误！');</script>");
                return false;
            }

            string strFileName;
            string sFileName = Bll1.GetTmpltFileName_mobile(strMdl, out strFileName);
            // Convert.ToString turns a null scalar into an empty string, so with no matching row
            // the path segment is empty rather than null.
            string strTemplatePath = Convert.ToString(Bll1.DAL1.ExecuteScalar("select TemplatePath from TemplateInfo where IsUsed=true and IsMobile=true"));
            ViewState["TPath"] = strTemplatePath + "/" + sFileName;
            strMdlFName = strFileName + "模板：" + strTemplatePath + "/" + sFileName;

            #region 模板存在性检查、读取
            string sPath = Server.MapPath("..\\template\\" + strTemplatePath + "/");
            // A missing directory hides Btn and all three save buttons, so nothing can be saved
            // from this page.
            if (!Directory.Exists(sPath))
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "Dir", "<script>alert('模板路径/template/" + strTemplatePath + "/不存在！');</script>");
                Response.Write("模板路径/template/" + strTemplatePath + "/不存在！");
                Btn.Style.Add("display", "none");
                BtnSaveList.Visible = false;//列表
                BtnSaveLM.Visible = false;//栏目
                BtnSaveClass.Visible = false;//分类
                return false;
            }
            string sFilePathName = sPath + "/" + sFileName;
            // On a missing file the client confirm either puts the relative path into HdnPath and
            // clicks BtnCreateEmp, or goes back in history.
            if (!File.Exists(sFilePathName))
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "File",
                    "<script>var con=confirm('" + strFileName + "模板文件/template/" + strTemplatePath + "/" + sFileName
                    + "不存在！是否生成空白模板？');if(con==true){$('HdnPath').value='" + strTemplatePath + "/" + sFileName + "';$('BtnCreateEmp').click();} else history.back();</script>");
                return false;
            }
            // Read errors are logged, not rethrown; strTemp stays null and the check below reports
            // the failure.
            try
            {
                sr = new StreamReader(sFilePathName, code);
                strTemp = sr.ReadToEnd();
            }
            catch (Exception ex)
            {
                SystemError.CreateErrorLog("读自定义模版错误： " + ex.ToString());
            }
            finally
            {
                if (sr != null) sr.Close();
            }
            if (strTemp == null)
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "File", "<script>alert('未能读取" + strFileName + "模板文件/template/" + strTemplatePath + "/" + sFileName + "！');</script>");
                Response.Write("未能读取" + strFileName + "模板文件/template/" + strTemplatePath + "/" + sFileName + "！");
                BtnSaveList.Visible = false;//列表
                BtnSaveLM.Visible = false;//栏目
                BtnSaveClass.Visible = false;//分类
                return false;
            }
            #endregion

            // Shared by all three bind methods to look up columns by IDMark.
            dtColumn = Bll1.GetDataTable("select ColumnName,IDMark,[Module],depth from QH_Column ");
            if (dtColumn == null) return false;
            return true;
        }

        /// <summary>
        /// Each entry from ReadListModule is read as [0] module code, [1] pipe-separated markers
        /// and [2] display count. Row i renders inputs IDM{i} and Count{i}, which BtnSaveList_Click
        /// reads back by the same index up to HdnNumList.
        /// </summary>
        private void DataToBindList()//列表
        {
            List<string[]> sList = Bll1.ReadListModule(strTemp);
            System.Text.StringBuilder sbList = new System.Text.StringBuilder();
            int Irow = 0;
            DataRow[] drs;
            string strAdvise, sM;
            string[] sTemp;
            string strID = "空";
            string strOne;
            foreach (string[] strRow in sList)
            {
                strID = "空";
                // An empty module code is treated as "2" for both the label and the Module
                // comparison below.
                if (strRow[0] == "") strRow[0] = "2";
                sM = Bll1.GetTmpltFileName(strRow[0]);
                sTemp = strRow[1].Split('|');
                #region get strID
                // Takes the first non-blank marker; strID stays "空" when all markers are blank.
                // For example, "|a1|a2" splits into "", "a1", "a2", so strID is "a1".
                foreach (String strTempID in sTemp)
                {
                    if (strTempID.Trim() != "")
                    {
                        strID = strTempID.Trim();
                        break;
                    }
                }
                #endregion

                // Three cases: no column has the marker; the first column's Module differs from
                // the row's module; or every non-blank marker is listed by name.
                drs = dtColumn.Select("IDMark in('" + strID + "')");
                if (drs.Length == 0) strAdvise = "当前栏目设置中没有标识为" + strID + "的栏目";
                else if (drs[0]["Module"].ToString() != strRow[0])
                    strAdvise = "当前栏目设置中标识在" + strRow[1] + "中的第一个栏目是《" + drs[0][0] + "》,但不是" + sM;
                else
                {
                    #region
                    strOne = "";
                    foreach (String s in sTemp)
                    {
                        if (s.Trim() != "")
                        {
                            drs = dtColumn.Select("IDMark in('" + s.Trim() + "')");
                            if (drs.Length == 0) strOne += "|未设置";
                            else strOne += "|《" + drs[0][0] + "》";
                        }
                    }
                    // strOne starts with "|", so Substring(1) drops it. For example, markers a1
                    // (named X) and a2 (unset) give "《X》|未设置".
                    strAdvise = "当前栏目设置中标识为" + strRow[1] + "的栏目是" + strOne.Substring(1) + ",为" + sM;
                    #endregion

                }

                #region
                // The marker string and count are placed directly into value attributes, so the
                // save handler gets back exactly what the user leaves in each box.
                sbList.Append(sM + "：标识&nbsp;<input  name =\"IDM" + Irow + "\" id=\"IDM" + Irow + "\" type=\"text\" class=or1" + "  maxlength=30" + " value='" + strRow[1] + "' />"
                    + "&nbsp;&nbsp;显示条数&nbsp;<input  name =\"Count" + Irow + "\" id=\"Count" + Irow + "\" type=\"text\" class=or" + "  maxlength=3" + " value='" + strRow[2] + "' />&nbsp;&nbsp;"
                    + strAdvise + "<br />\n");
                Irow++;
                #endregion
            }
            // With no rows, a message replaces the list and the save button is hidden; HdnNumList
            // becomes "0".
            strList = sbList.Length == 0 ? "此模板没有列表模块。" : sbList.ToString();
            if (sbList.Length == 0) BtnSaveList.Visible = false;
            HdnNumList.Value = Irow.ToString();
        }

        /// <summary>
        /// ReadColumnID returns the markers that follow each loopLanmu tag in the text. Row i
        /// renders input IDMLM{i}, and the advice only reports whether a column with that marker
        /// exists.
        /// </summary>
        private void DataToBindLM()//栏目显示
        {
            ArrayList sList = Bll1.ReadColumnID(strTemp, "[GALVEBEX:loopLanmu ");
            System.Text.StringBuilder sbLM = new System.Text.StringBuilder();
            int Irow = 0;
            DataRow[] drs;
            string strAdvise;
            foreach (string strID in sList)
            {
                drs = dtColumn.Select("IDMark='" + strID + "'");
                if (drs.Length == 0) strAdvise = "当前栏目设置中没有标识为" + strID + "的栏目";
                else strAdvise = "当前栏目设置中标识为" + strID + "的栏目是《" + drs[0][0] + "》";


                sbLM.Append("栏目标识&nbsp;<input  name =\"IDMLM" + Irow + "\" id=\"IDMLM" + Irow + "\" type=\"text\" class=or" + "  maxlength=3" + " value='" + strID + "' />&nbsp;&nbsp;"
                    + strAdvise + "<br />\n");

                Irow++;
            }
            strLanmu = sbLM.Length == 0 ? "此模板没有栏目显示。" : sbLM.ToString();
            if (sbLM.Length == 0) BtnSaveLM.Visible = false;
            HdnNumLM.Value = Irow.ToString();
        }

        /// <summary>
        /// Same scheme as DataToBindLM, but for the loopProductListBig tag with IDMCL{i} inputs. A
        /// matching column must also have depth "0" to avoid the top-level warning.
        /// </summary>
        private void DataToBindClass()//分类显示
        {
            ArrayList sList = Bll1.ReadColumnID(strTemp, "[GALVEBEX:loopProductListBig ");
            System.Text.StringBuilder sbLM = new System.Text.StringBuilder();
            int Irow = 0;
            DataRow[] drs;
            string strAdvise;
            foreach (string strID in sList)
            {
                drs = dtColumn.Select("IDMark='" + strID + "'");
                if (drs.Length == 0) strAdvise = "当前栏目设置中没有标识为" + strID + "的栏目";
                else if (drs[0]["depth"].ToString() != "0") strAdvise = "当前栏目设置中标识为" + strID + "的栏目是《" + drs[0][0] + "》,但不是一级栏目。（必须为一级栏目）";
                else strAdvise = "当前栏目设置中标识为" + strID + "的栏目是《" + drs[0][0] + "》";


                sbLM.Append("栏目标识&nbsp;<input  name =\"IDMCL" + Irow + "\" id=\"IDMCL" + Irow + "\" type=\"text\" class=or" + "  maxlength=3" + " value='" + strID + "' />&nbsp;&nbsp;"
                    + strAdvise + "<br />\n");

                Irow++;
            }
            strClass = sbLM.Length == 0 ? "此模板没有分类列表。" : sbLM.ToString();
            if (sbLM.Length == 0) BtnSaveClass.Visible = false;
            HdnNumClass.Value = Irow.ToString();
        }

        protected void BtnEdit_Click(object sender, EventArgs e)
        {
            // Passes the same Mdl value on to the module template page.
            Server.Transfer("ModuleTmplt_Mobile.aspx?Mdl=" + Request.QueryString["Mdl"]);
        }

        /// <summary>
        /// Postback version of ReadTemplate: reads the path stored in ViewState["TPath"] without
        /// the directory and file existence checks. Any read error is logged and reported through
        /// the strTemp null check.
        /// </summary>
        private bool ReadTemplatePostBack()
        {
            strMdl = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];
            if (strMdl == "")
            {
                Response.Write("<script language=javascript>window.alert('参数错误！');</script>");
                return false;
            }

            string strFileName;
            Bll1.GetTmpltFileName_mobile(strMdl, out strFileName);
            strMdlFName = strFileName + "模板：" + ViewState["TPath"];

            try
            {
                sr = new StreamReader(Server.MapPath("..\\template\\" + ViewState["TPath"]), code);
                strTemp = sr.ReadToEnd();
            }
            catch (Exception ex)
            {
                SystemError.CreateErrorLog("读自定义模版错误： " + ex.ToString());
            }
            finally
            {
                if (sr != null) sr.Close();
            }
            if (strTemp == null)
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "File", "<script>alert('未能读取模板文件/template/" + ViewState["TPath"] + "！');</script>");
                Response.Write("未能读取模板文件/template/" + ViewState["TPath"] + "！");
                Btn.Style.Add("display", "none");
                BtnSaveList.Visible = false;//列表
                BtnSaveLM.Visible = false;//栏目
                BtnSaveClass.Visible = false;//分类
                return false;
            }

            dtColumn = Bll1.GetDataTable("select ColumnName,IDMark,[Module],depth from QH_Column ");
            if (dtColumn == null) return false;
            return true;
        }

        /// <summary>
        /// Builds an n×2 array from the posted IDM{i} and Count{i} values, lets Bll1 rewrite those
        /// values into strTemp, and overwrites the file. It then reads and binds again so the page
        /// shows what was saved. For example, HdnNumList "2" reads IDM0, Count0, IDM1 and Count1.
        /// </summary>
        protected void BtnSaveList_Click(object sender, System.EventArgs e)
        {
            // int.Parse throws if the hidden value is not numeric.
            int Irow = int.Parse(HdnNumList.Value);
            string[,] a = new string[Irow, 2];
            for (int i = 0; i < Irow; i++)
            {
                a[i, 0] = Request.Form["IDM" + i];
                a[i, 1] = Request.Form["Count" + i];
            }
            #region 回帖根据相同的sFileName去读模板文件，然后解析
            // strTemp is not kept across requests, so the file must be read before it can be
            // rewritten.
            if (!ReadTemplatePostBack()) return;
            Bll1.ReadListModule(ref strTemp, a);
            #endregion

            #region 写文件
            bool bWrite = true;
            try
            {
                // Append is false, so the file is replaced entirely by strTemp.
                sw = new StreamWriter(Server.MapPath("..\\template\\" + ViewState["TPath"]), false, code);
                sw.Write(strTemp);
                sw.Flush();
            }
            catch (Exception ex)
            {
                bWrite = false;
                SystemError.CreateErrorLog("写模板文件错误： " + ex.ToString());
            }
            finally
            {
                if (sw != null) sw.Close();
            }
            // A failed write only registers an alert; the handler still rereads and rebinds, so
            // the page shows the file as it currently is.
            if (!bWrite)
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "C", "<script>alert('写模板文件错误,未能修改/template/" + ViewState["TPath"] + "！');</script>");
            }
            #endregion

            // Reloads the text just written, so the rows and advice reflect the saved file.
            if (!ReadTemplatePostBack()) return;
            DataToBind();
        }

        /// <summary>
        /// Same flow as BtnSaveList_Click, using the IDMLM{i} inputs counted by HdnNumLM and the
        /// loopLanmu tag.
        /// </summary>
        protected void BtnSaveLM_Click(object sender, EventArgs e)
        {
            int Irow = int.Parse(HdnNumLM.Value);
            string[] a = new string[Irow];
            for (int i = 0; i < Irow; i++)
            {
                a[i] = Request.Form["IDMLM" + i];
            }
            if (!ReadTemplatePostBack()) return;
            Bll1.ReadColumnID(ref strTemp, a, "[GALVEBEX:loopLanmu ");

            #region 写文件
            bool bWrite = true;
            try
            {
                sw = new StreamWriter(Server.MapPath("..\\template\\" + ViewState["TPath"]), false, code);
                sw.Write(strTemp);
                sw.Flush();
            }
            catch (Exception ex)
            {
                bWrite = false;
                SystemError.CreateErrorLog("写模板文件错误： " + ex.ToString());
            }
            finally
            {
                if (sw != null) sw.Close();
            }
            if (!bWrite)
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "C", "<script>alert('写模板文件错误,未能修改/template/" + ViewState["TPath"] + "！');</script>");
            }
            #endregion

            if (!ReadTemplatePostBack()) return;
            DataToBind();
        }

        /// <summary>
        /// Same flow as BtnSaveLM_Click, using the IDMCL{i} inputs counted by HdnNumClass and the
        /// loopProductListBig tag.
        /// </summary>
        protected void BtnSaveClass_Click(object sender, EventArgs e)
        {
            int Irow = int.Parse(HdnNumClass.Value);
            string[] a = new string[Irow];
            for (int i = 0; i < Irow; i++)
            {
                a[i] = Request.Form["IDMCL" + i];
            }
            if (!ReadTemplatePostBack()) return;
            Bll1.ReadColumnID(ref strTemp, a, "[GALVEBEX:loopProductListBig ");

            #region 写文件
            bool bWrite = true;
            try
            {
                sw = new StreamWriter(Server.MapPath("..\\template\\" + ViewState["TPath"]), false, code);
                sw.Write(strTemp);
                sw.Flush();
            }
            catch (Exception ex)
            {
                bWrite = false;
                SystemError.CreateErrorLog("写模板文件错误： " + ex.ToString());
            }
            finally
            {
                if (sw != null) sw.Close();
            }
            if (!bWrite)
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "C", "<script>alert('写模板文件错误,未能修改/template/" + ViewState["TPath"] + "！');</script>");
            }
            #endregion

            if (!ReadTemplatePostBack()) return;
            DataToBind();
        }

        /// <summary>
        /// Maps an Mdl value to its index in astrTitle. "8" maps to 7 because there is no entry for
        /// 7, and any unlisted value falls through to 0.
        /// </summary>
        private int GetFileOrder(string strMdl)
        {
            int ret = 0;
            switch (strMdl)
            {
                case "0":
                    ret = 0;
                    break;
                case "1":
                    ret = 1;
                    break;
                case "2":
                    ret = 2;
                    break;
                case "3":
                    ret = 3;
                    break;
                case "4":
                    ret = 4;
                    break;
                case "5":
                    ret = 5;
                    break;
                case "6":
                    ret = 6;
                    break;
                case "8":
                    ret = 7;
                    break;
                case "ND":
                    ret = 8;
                    break;
                case "PD":
                    ret = 9;
                    break;
                case "DD":
                    ret = 10;
                    break;
                case "MD":
                    ret = 11;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Writes a blank template to the path posted in HdnPath, then loads the column table and
        /// binds from the new content. No file read is needed, because strTemp already holds what
        /// was written.
        /// </summary>
        protected void BtnCreateEmp_Click(object sender, EventArgs e)
        {
            Encoding code = Encoding.UTF8;
            StreamWriter sw = null;
            bool bWrite = true;
            try
            {
                strTemp = SetNewTemplateContent();
                // GetTemplateFilePath throws when the path leaves the template folder; the catch
                // below logs it and the alert reports that the file was not created.
                sw = new StreamWriter(GetTemplateFilePath(HdnPath.Value), false, code);
                sw.Write(strTemp);
                sw.Flush();
            }
            catch (Exception ex)
            {
                bWrite = false;
                SystemError.CreateErrorLog("生成新模板文件错误： " + ex.ToString());
            }
            finally
            {
                if (sw != null) sw.Close();
            }
            if (!bWrite)
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "C", "<script>alert('写模板文件错误,未能生成/template/" + HdnPath.Value + "！');</script>");
                return;
            }

            // This postback did not go through ReadTemplate, so the column table must be loaded
            // here before binding.
            dtColumn = Bll1.GetDataTable("select ColumnName,IDMark,[Module],depth from QH_Column ");
            if (dtColumn == null) return;
            DataToBind();
        }

        /// <summary>
        /// Normalises both paths with GetFullPath so ".." segments are resolved before comparing. A
        /// trailing separator is added to the base so a sibling folder such as "template2" fails
        /// the prefix test. For example, "mob/index.html" resolves under the base and is returned,
        /// while "../x.html" resolves outside it and throws.
        /// </summary>
        private string GetTemplateFilePath(string sRelPath)
        {
            string sBase = Path.GetFullPath(Server.MapPath("..\\template\\"));
            if (!sBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                sBase += Path.DirectorySeparatorChar;
            string sFull = Path.GetFullPath(Server.MapPath("..\\template\\" + sRelPath));
            if (!sFull.StartsWith(sBase, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("模板文件路径不在模板目录内：" + sRelPath);
            return sFull;
        }

        /// <summary>
        /// Builds a minimal mobile page using "\n" line endings, with the title and two body
        /// markers as the only template tags.
        /// </summary>
        private string SetNewTemplateContent()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<!DOCTYPE html PUBLIC \"-//WAPFORUM//DTD XHTML Mobile 1.0//EN\" \"http://www.wapforum.org/DTD/xhtml-mobile10.dtd\">\n");
            sb.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\n");
            sb.Append("<head>\n");
            sb.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\n");
            sb.Append("<meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0, user-scalable=0, minimum-scale=1.0, maximum-scale=1.0\">\n");
            sb.Append("<meta name=\"apple-mobile-web-app-capable\" content=\"yes\">\n");
            sb.Append("<meta name=\"apple-mobile-web-app-status-bar-style\" content=\"black\">\n");
            sb.Append("<meta content=\"telephone=no\" name=\"format-detection\" />\n");
            sb.Append("<title>[GALVEBEX:SiteTitle]</title>\n");
            sb.Append("</head>\n<body>\n");
            sb.Append("\n\n");
            sb.Append("[GALVEBEX:JSStatistic]\n[GALVEBEX:GARSANORLink]\n");
            sb.Append("</body>\n</html>\n");
            return sb.ToString();
        }
    }
}
