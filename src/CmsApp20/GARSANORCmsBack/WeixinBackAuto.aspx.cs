/*
 * Manages the automatic replies stored in QH_WeixinAuto: the welcome text, the default reply and
 * its on/off switch, the shared reply picture, and the list of keyword replies. After the login
 * check, the first load calls DataToBind, which reads all of these in one query and fills the
 * literals, the switch strings, the table rows in strTr and a JSON array of keys in HdnKey. Both
 * button handlers save their change and then call DataToBind again, because the rendered strings
 * are rebuilt on every request and are not kept in ViewState. DataToBind also sets the ViewState
 * flags HasDefaulte, PicUrl and OldPicUrl, and the handlers use them to choose between update and
 * insert and to find the old file to delete.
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
using OleDbHelper;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Data.OleDb;
using System.IO;

namespace CmsApp20.GARSANORCmsBack
{
    public partial class WeixinBackAuto : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        /// <summary>
        /// Text of a JSON array of every listed key, built up row by row during DataToBind and
        /// copied into HdnKey at the end.
        /// </summary>
        private string sAllKeys;
        /// <summary>
        /// These fields are protected so the markup can write them out; strWOn and strWOff hold the
        /// word Checked for whichever switch matches the stored KeyEff.
        /// </summary>
        protected string strTr = "";
        protected string strWOn = "";
        protected string strWOff = "";

        protected void Page_Load(object sender, EventArgs e)
        {

            if (!Commen1.JudgeLogin(Page, Bll1.DAL1)) return;
         
            if (!IsPostBack)
            {
                DataToBind();
            }
        }

        /// <summary>
        /// Row template filled by plain string replacement: {0} is the row number, {1} the
        /// background colour, {Eff} the checkbox state, {key} the key as a script argument,
        /// {keyText} the visible key, {type} the label, and {t} the kind flag passed to Edit and
        /// Del (1 for text, 0 for picture-text).
        /// </summary>
        private string strTextTr = "<tr bgcolor=\"#{1}\" onmouseover=\"this.style.backgroundColor='#9ec0fe'\" onmouseout=\"this.style.backgroundColor=''\">\n" +
            "<td>{0}</td>\n" +
            "<td><input  name =\"Eff{0}\" id=\"Eff{0}\" type=\"checkbox\" {Eff}  onclick=\"ChangeEff('{key}',{0})\" /></td>\n" +
            "<td>{keyText}</td>\n" +
            "<td>{type}</td>\n" +
            "<td><a href=\"javascript:Edit('{key}',{t})\">编辑</a>&nbsp;&nbsp;&nbsp;&nbsp;" +
            "<a href=\"javascript:Del('{key}',{t})\" style=\"margin-left:120px;\">删除</a></td>\n</tr>\n";
    

        private void DataToBind()
        {
            strTr = "";
            int i = 1;
            // The union returns every welcome (1), default (2) and picture (3) row, plus keyword
            // rows (0) only where their id is the smallest for that key, so each key is listed
            // once. Each row is indexed 0 to 5 in the selected column order.
            List<string[]> lt= Bll1.DAL1.ReadDataReaderListStr("select AutoType,Type,[key],[Text],KeyEff,PicUrl from QH_WeixinAuto "
                                                                + " where AutoType in('1','2','3') "
                                                                + " union "
                                                                + "select AutoType,Type,[key],[Text],KeyEff,PicUrl from QH_WeixinAuto"
                                                                + " where AutoType='0' and id in (select min(id) from QH_WeixinAuto group by [key])"
                                                                + " order by [key] asc", 6);
            sAllKeys = "[";
            foreach (string[] astr in lt)
            {
                if (astr[0]=="1")
                {
                    // Only a preview is shown: a 100-character text becomes its first 46
                    // characters plus "...", and a 10-character text is shown whole but still gets
                    // "...".
                    Welcome.Text = astr[3].Substring(0, Math.Min(46,astr[3].Length)) + "...";
                }
                else if (astr[0] == "2")
                {
                    Defaulte.Text = astr[3].Substring(0, Math.Min(46, astr[3].Length)) + "...";
                    // This marks that a default row exists, so BtnSaveDfltOn_Click updates that
                    // row instead of inserting one.
                    ViewState["HasDefaulte"] = "1";
                    // KeyEff arrives as text, so only the exact string True turns the switch on.
                    if (astr[4] == "True")
                    {
                        strWOn = "Checked";
                        strWOff = "";
                    }
                    else
                    {
                        strWOn = "";
                        strWOff = "Checked";
                    }
                }
                else
                {
                    if (astr[0] == "3")
                    {
                        // The stored URL is kept so that BtnSavePic_Click can delete the file it
                        // replaces.
                        ViewState["OldPicUrl"] = PicUrl.Value = astr[5];
                        ViewState["PicUrl"] = "1";
                    }
                    // Picture-text keyword rows are numbered in this first pass, so they always
                    // come before text rows in the table.
                    if (astr[1] == "1")//图文
                    {
                        SetTuwenRow(astr, i++);
                    }

                }

                
            }
            // Text keyword rows are added in a second pass and continue the count; with two
            // picture-text rows, the first text row is number 3.
            foreach (string[] astr in lt)
            {
                if (astr[0] == "0" && astr[1] == "0")
                {
                    SetTextRow(astr, i++);
                }                
            }

            // With no AutoType 3 row the flag is null, and the site's default picture is shown
            // instead.
            if ( (string)ViewState["PicUrl"] != "1")
            {
                PicUrl.Value = Bll1.GetDomainUrl(1) + "images/WeixinPic.jpg";
            }
            HdnKey.Value = sAllKeys.TrimEnd(',') + "]";
        }

        private void SetTextRow(string[] astr1,int nNum)
        {
            // JSON serialisation quotes and escapes the key, so keys that contain quotes or commas
            // stay single array items.
            sAllKeys += JsonConvert.SerializeObject(astr1[2]) + ",";
            // Odd row numbers get e6e6e6 and even ones f9f9f9, which makes the rows alternate in
            // colour.
            strTr += strTextTr.Replace("{0}", nNum.ToString())
                           .Replace("{1}", (nNum % 2 == 1) ? "e6e6e6" : "f9f9f9")
                           .Replace("{type}", "文本")
                           .Replace("{t}", "1")
                           .Replace("{Eff}", (astr1[4] == "True") ? "checked" : "")
                           .Replace("{key}", KeyScriptArg(astr1[2]))
                           .Replace("{keyText}", HttpUtility.HtmlEncode(astr1[2]));
        }

        private void SetTuwenRow(string[] astr1, int nNum)
        {
            strTr += strTextTr.Replace("{0}", nNum.ToString())
                  .Replace("{1}", (nNum % 2 == 1) ? "e6e6e6" : "f9f9f9")
                  .Replace("{type}", "图文")
                  .Replace("{t}", "0")
                  .Replace("{Eff}", (astr1[4] == "True") ? "checked" : "")
                  .Replace("{key}", KeyScriptArg(astr1[2]))
                  .Replace("{keyText}", HttpUtility.HtmlEncode(astr1[2]));
            sAllKeys += JsonConvert.SerializeObject(astr1[2]) + ",";
        }

        private static string KeyScriptArg(string strKey)
        {
            string strJs = HttpUtility.JavaScriptStringEncode(strKey ?? "").Replace("%", "\\u0025");
            return HttpUtility.HtmlAttributeEncode(strJs);
        }

        protected void BtnSavePic_Click(object sender, EventArgs e)
        {
            // When no file is uploaded, the URL typed in the PicUrl box is what gets saved.
            string strFilePicPath = Request.Form["PicUrl"].Trim();
            #region 保存图片
            string str1 = myFile.Value;
            HttpPostedFile imgfile = myFile.PostedFile;
            int intFileLen = imgfile.ContentLength;          
            // A length of zero means no file was chosen, so the upload step is skipped.
            if (intFileLen != 0)
            {
                #region 判断文件类型 所在路径文件夹是否存在 
                string strServerPath = Server.MapPath("../upload/");

                if (!Directory.Exists(strServerPath))
                {
                    Directory.CreateDirectory(strServerPath);
                }
                // The extension is taken from the client file name after the last dot, so
                // a.photo.png gives PNG.
                string str2 = str1.Substring(str1.LastIndexOf(".") + 1).ToUpper();
                if (str2 == "JPG" || str2 == "BMP" || str2 == "GIF" || str2 == "PNG")
                {
                    #region 判断文件大小
                    string str3 = "";
                    if (intFileLen > Bll1.GetPicSize(ref str3))
                    {
                        Page.ClientScript.RegisterStartupScript(Page.GetType(), "2big", "<script>alert('对不起，栏目图片大小不能大于" + str3 + "');</script>");
                        // This path and the other early returns rebind first, because strTr and
                        // the other output fields are empty on a postback.
                        DataToBind();
                        return;
                    }
                    #endregion
                    else
                    {
                        #region 删除老的图片
                        string strOldUrl = GetRelativeFile((string)ViewState["OldPicUrl"]).ToLower();
                        // The comparison is lower-cased on both sides so the shared default
                        // picture is never deleted.
                        if (strOldUrl != "" && strOldUrl != "../images/WeixinPic.jpg".ToLower())
                        {
                            string strFilePath = Server.MapPath(GetRelativeFile((string)ViewState["OldPicUrl"]));
                            if (System.IO.File.Exists(strFilePath))
                            {
                                System.IO.File.Delete(strFilePath);
                            }
                        }// end if
                        #endregion

                        // The new name is the current time down to milliseconds (17 digits) plus
                        // the upper-case extension.
                        strFilePicPath = "../upload/" + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + str2;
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

                // Page-relative paths become absolute site URLs before storing; a typed URL
                // without ../ is stored unchanged.
                strFilePicPath = strFilePicPath.Replace("../", Bll1.GetDomainUrl(1));
                string strSqlPicPath = strFilePicPath.Replace("'", "''");
                string strSql = "";
                // The PicUrl flag from DataToBind decides whether to update the existing AutoType
                // 3 row or insert the first one.
                if ( (string)ViewState["PicUrl"] == "1")
                {
                    strSql = "update QH_WeixinAuto set PicUrl='" + strSqlPicPath + "' where AutoType='3'";
                    
                }
                else
                {
                    strSql = "insert into QH_WeixinAuto(AutoType,PicUrl) values('3','" + strSqlPicPath + "')";
                }
                // Only exactly one affected row counts as success.
                if (Bll1.DAL1.ExecuteNonQuery(strSql) == 1)
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateOk", "<script>alert('保存成功！');</script>");
                }
                else
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateFail", "<script>alert('保存失败！');</script>");
                }

                                

            }
            catch (Exception ErrorGARSANOR)
            {
                SystemError.CreateErrorLog("修改微信设置数据库记录错误：" + ErrorGARSANOR.ToString());
                Response.Write("<script>alert('修改微信设置错误！');</script>");
            }
            #endregion
            DataToBind();

        }
        /// <summary>
        /// 得到指向站点内部文件的相对路径
        /// </summary>
        /// <param name="strUrl">数据库中记录的相对当前栏目的路径</param>
        /// <returns></returns>
        private string GetRelativeFile(string strUrl)
        {
            if (string.IsNullOrEmpty(strUrl)) return "";
            string strTemp = strUrl;
            int tag = strUrl.LastIndexOf('/');
            strUrl = strUrl.Substring(0, tag);
            tag = strUrl.LastIndexOf('/');
            return ".." + strTemp.Substring(tag);

        }

        protected void BtnSaveDfltOn_Click(object sender, EventArgs e)
        {
            string strSql;
            string strOn = Request.Form["DefaulteOn"];
            // Quotes are doubled for the SQL literal; a missing form value stays null and adds
            // nothing to the concatenation.
            string strSqlOn = (strOn == null) ? null : strOn.Replace("'", "''");
            if ((string)ViewState["HasDefaulte"] == "1")
            {
                strSql = "update QH_WeixinAuto set KeyEff='" + strSqlOn + "' where AutoType='2'";
            }
            else
            {
                // A default reply is created on first use. Its text invites the user, gives the
                // site path, and lists one numbered reply per top-level column, as built below.
                DataTable menuDataTable = Bll1.GetDataTable("select id,ColumnName,ParentID,depth,order1,[Module],folder,fileName,outLink,IsShow,BriefIntro,NavMobile from QH_Column"
                    + " order by CLNG(Order1) asc, CLNG(ParentID) asc,CLNG(depth) asc,id asc");

                // The computed Order column must exist before the Select below, because that sort
                // uses it.
                AddClmnOderInt(menuDataTable);
                DataRow[] foundRows = null;
                // Only depth-0 columns whose NavMobile is 1 or 3 are listed, in numeric order.
                foundRows = menuDataTable.Select(" depth='0' and (NavMobile='3' or NavMobile='1')", "order asc,id asc");
                string[] sval = Bll1.DAL1.ReadDataReaderStringArray("select top 1 SitePath,Tel, CompanyName from QH_SiteInfo", 3);

                // sval follows the select order: index 0 is SitePath and index 2 is CompanyName.
                string sDfltMsg =  "感谢您对"+ sval[2] + "的支持，我们将为您提供更便捷的服务，了解更多信息请登陆官网！\n" + sval[0] + "\n ";
                for (int i = 0; i < foundRows.Length; i++)
                {
                    // Each listed column adds a line with its position; two columns give replies 1
                    // and 2.
                    sDfltMsg += "\n 回复 " + (i + 1) + " " + foundRows[i]["ColumnName"];
                }
                strSql = "insert into QH_WeixinAuto(AutoType,Type,[text],KeyEff) values('2','0','" + sDfltMsg.Replace("'", "''") + "','" + strSqlOn + "')";
            }

            if (Bll1.DAL1.ExecuteNonQuery(strSql) == 1)
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateOk", "<script>alert('修改成功！');</script>");
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
            }
            DataToBind();
        }
        private void AddClmnOderInt(DataTable dTableClmn)
        {
            DataColumn OderInt = new DataColumn("Order");
            OderInt.DataType = System.Type.GetType("System.Int32");
            OderInt.Expression = "Convert(Order1, 'System.Int32')";
            dTableClmn.Columns.Add(OderInt);
        }
    }
}
