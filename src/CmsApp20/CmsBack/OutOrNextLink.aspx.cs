/*
 * Builds a one-line notice in strText that tells an editor where a section points, chosen by the
 * Type query value.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using OleDbHelper;
using BLL1;

namespace CmsApp20.CmsBack
{
    public class OutOrNextLink : System.Web.UI.Page
    {

        protected string strText;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected void Page_Load(object sender, EventArgs e)
        {
            BLL1.BLL Bll1 = new BLL1.BLL();
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
            {
                return;
            }
            if (!IsPostBack)
            {
                string Type = Request.QueryString["Type"]==null?"":Request.QueryString["Type"];
                string Name = Request.QueryString["Name"] == null ? "" : Request.QueryString["Name"];
                string Link = Request.QueryString["Link"] == null ? "" : Request.QueryString["Link"];


                // With no Type, strText stays null and the page shows no notice.
                if (string.IsNullOrEmpty(Type))
                {
                    return;
                }

                if (System.Text.RegularExpressions.Regex.IsMatch(Link, @"^[^/?#]*:") && !System.Text.RegularExpressions.Regex.IsMatch(Link, @"^\s*(https?|ftp|mailto):", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    Link = "#";
                }

                // "Out" gives a link to Link (# for a scheme other than http, https, ftp or mailto),
                // labelled Name, with both HTML-encoded. "Jump" says
                // the section links to its child section. Any other value says the section shows
                // all child content and cannot take content of its own.
                strText=Type=="Out"?"本栏目链接到外部地址<a href=\""+HttpUtility.HtmlAttributeEncode(Link)+"\">"+HttpUtility.HtmlEncode(Name)+"</a>":(Type=="Jump"?"本栏目链接到下级子栏目！":"本栏目显示所有子栏目内容，,不允许添加内容！");
                

            }

        }
    }
}
