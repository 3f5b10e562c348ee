/*
 * Writes the static pages of the site from the template files of the template in use
 * (web/template/<TemplateInfo.TemplatePath>/) and the database:
 *   the home page       index.html
 *   the detail pages    NewsDetails/NewsDetails_{id}.html, ProductDetails/..., DownloadDetails/..., PictureDetails/...
 *   a single page       <folders of the column>/<fileName>.html (the column page of the JianJie module)
 *   the message page    <folders of the message column>/<fileName>.html
 * and the mobile copies of them under m/ (prefix "m").
 *
 * Tags filled in every page:
 *   [GALVEBEX:SiteTitle] [GALVEBEX:SiteDescription] [GALVEBEX:SiteKeyword]   from QH_SiteInfo
 *   [GALVEBEX:Favicon] [GALVEBEX:JSStatistic] [GALVEBEX:GARSANORLink]       icon, statistics script, copyright
 *   [GALVEBEX:loopList ...] [GALVEBEX:loopLanmu ...] [GALVEBEX:loopProductListBig ...]   see BLL
 * and in a detail or single page [GALVEBEX:<field>] for every field of its row (Title, Content, AddDate, ...).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Web;

namespace TProcess
{
    public class CreateStatic
    {
        private BLL1.BLL Bll1 = new BLL1.BLL();
        private string siteUrl = HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/') + "/";
        private string sitePath = HttpRuntime.AppDomainAppPath;

        /// <summary>Module code, table, folder of the detail pages, condition of the items shown in lists.</summary>
        private static readonly string[,] Details = {
            { "2", "QH_News", "NewsDetails", " and TitleNews=true" },
            { "3", "QH_Product", "ProductDetails", " and Passed=true" },
            { "4", "QH_Download", "DownloadDetails", "" },
            { "5", "QH_Img", "PictureDetails", " and Passed=true" } };

        /// <summary>requestUrl: the URL of the calling page; the pages link from the site root path, whatever host they are read under.</summary>
        public CreateStatic(string requestUrl)
        {
        }

        /// <summary>mode "Mobile": for the mobile site, whose pages the methods write under their prefix "m".</summary>
        public CreateStatic(string requestUrl, string mode) : this(requestUrl)
        {
        }

        public void CreateHome(string templatePath, string prefix)
        {
            string err = "";
            Create(templatePath, null, prefix, "index.html", ref err);
        }

        public void CreateNewsDetailsOne(string templatePath, string id, string columnId, ref string message, bool disabled, bool onlyThis, string prefix)
        {
            CreateDetails(0, templatePath, id, ref message, disabled, prefix);
        }

        public void CreateProductDetailsOne(string templatePath, string id, string columnId, ref string message, bool disabled, bool onlyThis, string prefix)
        {
            CreateDetails(1, templatePath, id, ref message, disabled, prefix);
        }

        public void CreateDownloadDetailsOne(string templatePath, string id, string columnId, ref string message, bool disabled, bool onlyThis, string prefix)
        {
            CreateDetails(2, templatePath, id, ref message, disabled, prefix);
        }

        public void CreateImageDetailsOne(string templatePath, string id, string columnId, ref string message, bool disabled, bool onlyThis, string prefix)
        {
            CreateDetails(3, templatePath, id, ref message, disabled, prefix);
        }

        /// <summary>The single pages of the columns whose ids are given.</summary>
        public void CreateJianJie(string templatePath, string s2, string s3, ArrayList ids)
        {
            string err = "";
            foreach (object id in ids)
            {
                DataTable dt = Bll1.GetDataTable("select * from QH_Column where id=@id", new OleDbParameter("@id", Convert.ToString(id)));
                if (dt != null && dt.Rows.Count == 1) Create(templatePath, dt.Rows[0], "", ColumnPage(dt.Rows[0]), ref err);
            }
        }

        /// <summary>The page of the first message column; gives the outcome as text.</summary>
        public string CreateMessageMobile(string templatePath, string prefix)
        {
            string msg = "生成成功！";
            DataTable dt = Bll1.GetDataTable("select top 1 * from QH_Column where [Module]='6' order by id");
            if (dt == null || dt.Rows.Count == 0) return "没有留言栏目！";
            Create(templatePath, dt.Rows[0], prefix, ColumnPage(dt.Rows[0]), ref msg);
            return msg;
        }

        /// <summary>A disabled item gets no page; its caller deletes the old one.</summary>
        private void CreateDetails(int i, string templatePath, string id, ref string message, bool disabled, string prefix)
        {
            if (disabled) return;
            DataTable dt = Bll1.GetDataTable("select * from " + Details[i, 1] + " where id=@id", new OleDbParameter("@id", id));
            if (dt == null || dt.Rows.Count == 0)
            {
                message = "生成失败，没有这条记录！";
                return;
            }
            Create(templatePath, dt.Rows[0], prefix, Details[i, 2] + "/" + Details[i, 2] + "_" + id + ".html", ref message);
        }

        /// <summary>Fills the template with the site's tags and the fields of row, and writes it to prefix/page.</summary>
        private void Create(string templatePath, DataRow row, string prefix, string page, ref string message)
        {
            try
            {
                string html = File.ReadAllText(templatePath, Encoding.UTF8);
                if (row != null)
                {
                    foreach (DataColumn c in row.Table.Columns)
                        html = html.Replace("[GALVEBEX:" + c.ColumnName + "]", Convert.ToString(row[c]));
                }
                string[] site = Bll1.DAL1.ReadDataReaderStringArray("select top 1 SiteTitle,SiteDescription,SiteKeyword,CopyrightInfo from QH_SiteInfo", 4);
                html = html.Replace("[GALVEBEX:SiteTitle]", site[0]).Replace("[GALVEBEX:SiteDescription]", site[1])
                    .Replace("[GALVEBEX:SiteKeyword]", site[2]).Replace("[GALVEBEX:GARSANORLink]", site[3])
                    .Replace("[GALVEBEX:Favicon]", siteUrl + "favicon.ico")
                    .Replace("[GALVEBEX:JSStatistic]", "<script>var uv=document.cookie.indexOf('StatUV=1')<0?1:0,d=new Date();d.setHours(24,0,0,0);document.cookie='StatUV=1;path=/;expires='+d.toUTCString();"
                        + "new Image().src='" + siteUrl + "AjaxStatistics1.aspx?Dtl=" + (row == null ? "0" : "1")
                        + "&uv='+uv+'&PUrl='+encodeURIComponent(location.href)+'&Ref='+encodeURIComponent(document.referrer);</script>");
                string link = siteUrl + (prefix == "" ? "" : prefix + "/");
                html = FillList(html, link);
                html = FillTag(html, "[GALVEBEX:loopLanmu ", "select * from QH_Column where IDMark=@m", link);
                html = FillTag(html, "[GALVEBEX:loopProductListBig ", "select * from QH_Column where ParentID in (select id from QH_Column where IDMark=@m) order by CLng(Order1)", link);
                string file = Path.Combine(sitePath, Path.Combine(prefix, page));
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, html, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                message = "生成失败：" + ex.Message;
                SystemError.CreateErrorLog("生成静态页错误：" + page + " " + ex.ToString());
            }
        }

        /// <summary>Each list tag becomes links to the newest Num items of its module in the columns of its IDMarks.</summary>
        private string FillList(string html, string link)
        {
            foreach (string[] tag in Bll1.ReadListModule(html))
            {
                int i = 0, num;
                while (i < 4 && Details[i, 0] != (tag[0] == "" ? "2" : tag[0])) i++;
                if (i == 4)
                {
                    html = ReplaceTag(html, "[GALVEBEX:loopList ", "");
                    continue;
                }
                if (!int.TryParse(tag[2], out num)) num = 10;
                List<OleDbParameter> ps = new List<OleDbParameter>();
                foreach (string m in tag[1].Split('|'))
                    ps.Add(new OleDbParameter("@m" + ps.Count, m.Trim()));
                string marks = "@m0";
                for (int k = 1; k < ps.Count; k++) marks += ",@m" + k;
                DataTable dt = Bll1.GetDataTable("select top " + num + " id,Title from " + Details[i, 1] + " where ColumnID in (select id from QH_Column where IDMark in (" + marks + "))" + Details[i, 3] + " order by id desc", ps.ToArray());
                StringBuilder sb = new StringBuilder("<ul>");
                if (dt != null)
                {
                    foreach (DataRow r in dt.Rows)
                        sb.Append("<li><a href=\"" + link + Details[i, 2] + "/" + Details[i, 2] + "_" + r["id"] + ".html\">" + HttpUtility.HtmlEncode(r["Title"]) + "</a></li>");
                }
                html = ReplaceTag(html, "[GALVEBEX:loopList ", sb.Append("</ul>").ToString());
            }
            return html;
        }

        /// <summary>Each tag with prefix tagPrefix becomes links to the columns that sql finds for its IDMark.</summary>
        private string FillTag(string html, string tagPrefix, string sql, string link)
        {
            foreach (string mark in Bll1.ReadColumnID(html, tagPrefix))
            {
                DataTable dt = Bll1.GetDataTable(sql, new OleDbParameter("@m", mark));
                StringBuilder sb = new StringBuilder();
                if (dt != null)
                {
                    foreach (DataRow r in dt.Rows)
                        sb.Append("<a href=\"" + link + ColumnPage(r) + "\">" + HttpUtility.HtmlEncode(r["ColumnName"]) + "</a> ");
                }
                html = ReplaceTag(html, tagPrefix, sb.ToString());
            }
            return html;
        }

        /// <summary>Replaces the first tag that starts with tagPrefix, up to its ']'.</summary>
        private static string ReplaceTag(string html, string tagPrefix, string text)
        {
            int start = html.IndexOf(tagPrefix, StringComparison.Ordinal);
            int end = start < 0 ? -1 : html.IndexOf(']', start);
            return end < 0 ? html : html.Substring(0, start) + text + html.Substring(end + 1);
        }

        /// <summary>The page of a column: the folders of its parents and its own, then its fileName (.html when it has no extension; index.html when empty).</summary>
        private string ColumnPage(DataRow col)
        {
            string fileName = Convert.ToString(col["fileName"]);
            if (fileName == "") fileName = "index";
            string page = Convert.ToString(col["folder"]) + "/" + (fileName.IndexOf('.') < 0 ? fileName + ".html" : fileName);
            string parent = Convert.ToString(col["ParentID"]);
            while (parent != "0" && parent != "")
            {
                string[] p = Bll1.DAL1.ReadDataReaderStringArray("select folder,ParentID from QH_Column where id=@id", 2, new OleDbParameter("@id", parent));
                if (p[0] == null) break;
                page = p[0] + "/" + page;
                parent = p[1];
            }
            return page;
        }
    }
}
