/*
 * Renders the back-office editor for the custom menu on a first, logged-in request. It lists the
 * site's columns as double-clickable entries, and it turns the stored menu rows into editable HTML
 * rows plus a script that carries the same data as JSON. ColumnDataBind walks the column tree
 * recursively through DisplayColumns into the shared dtDsp field. It then asks GetLink for each
 * entry's URL, and GetLink reads the shared dt field and strDomainURL, so both must be set first.
 * MenuDataDind groups each top-level menu row with its children and uses GetMenuType to turn
 * stored types into the editor's codes.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Data;

namespace CmsApp20.GARSANORCmsBack
{
    public partial class WeixinFuwuSet : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();

        /// <summary>
        /// The menu and script strings are protected so the .aspx markup can read them; they stay
        /// empty on postbacks and when the login check fails.
        /// </summary>
        protected string strMenu = "";
        protected string strMenuJson = "";
        protected string strJS = "";
        /// <summary>
        /// Column rows in tree display order, filled by DisplayColumns; MenuDataDind declares a
        /// local of the same name and leaves this field alone.
        /// </summary>
        DataTable dtDsp;
        /// <summary>
        /// All columns as read from QH_Column; GetLink looks up parents and children here.
        /// </summary>
        DataTable dt;

        /// <summary>
        /// Heading for the column list; ColumnDataBind appends one paragraph per column and then
        /// assigns the whole text to clmnDsp.
        /// </summary>
        StringBuilder sbCloumnDsp = new StringBuilder("\n<p style=\"text-align:center;background:blue;color:white;height:30px; line-height:30px;\">可添加的栏目（双击选择）</p>\n");

        /// <summary>
        /// Base for every relative link GetLink builds; it is empty until ColumnDataBind sets it.
        /// </summary>
        string strDomainURL = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // A failed login check ends the handler without building anything.
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) { return; }
      
            // Both lists are built only on the first request, so a postback renders empty menu and
            // script strings.
            if (!IsPostBack) 
            {
               ColumnDataBind();
               MenuDataDind();
            }


        }
        void MenuDataDind()
        {
            string strID = "";
            string strSql = "select * from QH_WeixinMenu order by class asc,[order] asc,id asc";
            
            DataTable dtBase = Bll1.GetDataTable(strSql);
            // A failed read shows an error text in place of the menu and leaves strJS empty, so no
            // script variables are emitted.
            if (dtBase == null) { strMenu = "读数据库错误。"; return; }

            // The two extra columns are filled only on top-level rows; child rows keep DBNull,
            // which ToString turns into empty strings in the JSON.
            dtBase.Columns.Add("ChildNum");//子菜单数量
            dtBase.Columns.Add("SubOrderMax");//子菜单最大Order + 1

            // Receives rows in display order, each top-level item followed by its children, so the
            // editor shows children under their parent.
            DataTable dtDsp = dtBase.Clone();

            DataRow[] drArr1 = dtBase.Select("class='1'", "[order] asc, id asc");

            strMenuJson = "";
            DataRow[] drArr2;
            string type;
            string strContent="";
            string strPMaxOs = "1";
            // The next top-level order is the highest order among rows with ParentID '0' plus one,
            // e.g. orders 1, 2 and 4 give 5; it stays 1 when no top-level item exists.
            if (drArr1.Length > 0)
            {
                //一级菜单最大Order + 1
                strPMaxOs = ((int)dtBase.Compute("Max([order])", "ParentID='0'") + 1).ToString();
            }

            for (int i = 0; i < drArr1.Length; i++)
            {
                drArr2 = dtBase.Select("ParentID='"+drArr1[i]["id"] + "'", "[order] asc, id asc");
                drArr1[i]["ChildNum"] = drArr2.Length;
                // The next child order is 1 with no children, otherwise the highest child order
                // plus one, e.g. children at 1 and 3 give 4.
                drArr1[i]["SubOrderMax"] = drArr2.Length == 0 ? 1 : (int)dtBase.Compute("Max(["+"order])", "ParentID='" + drArr1[i]["id"] + "'")+1;

                // ImportRow copies the row with the two values just set, so the display table
                // carries ChildNum and SubOrderMax.
                dtDsp.ImportRow(drArr1[i]);
                for (int j = 0; j < drArr2.Length; j++)
                {
                    dtDsp.ImportRow(drArr2[j]);
                }
            }

            string ID;

            for (int i = 0; i < dtDsp.Rows.Count; i++)
            {
                ID = dtDsp.Rows[i]["id"].ToString();
                //记录所有ID
                strID += ID + "|";
                //Json
                type = GetMenuType(dtDsp.Rows[i],out strContent);

                // One JSON object per row, with every value quoted as a string and only content
                // passed through JavaScriptStringEncode; the trailing comma is trimmed after the
                // loop.
                strMenuJson += "{\"id\":\"" + ID
                    + "\",\"Order\":\"" + dtDsp.Rows[i]["order"]
                    + "\",\"Mclass\":\"" + dtDsp.Rows[i]["class"]
                    + "\",\"ChildNum\":\"" + dtDsp.Rows[i]["ChildNum"]
                    + "\",\"type\":\"" + type
                    + "\",\"content\":\"" + HttpUtility.JavaScriptStringEncode(strContent)
                    + "\",\"NewSubOrder\":\"" + dtDsp.Rows[i]["SubOrderMax"]
                    + "\"},";
                if (dtDsp.Rows[i]["class"].ToString() == "1")
                {//主菜单
                    // This compares the first character of the child count, so a top-level item
                    // whose count text starts with 5 to 9 gets an add-child link calling Only5
                    // instead of AddMenu2.
                    if (dtDsp.Rows[i]["ChildNum"].ToString()[0] >= '5')
                    {
                        // The {id} placeholders are replaced with the row id after the whole
                        // fragment is assembled; the title is attribute-encoded because it sits
                        // inside a quoted value attribute.
                        strMenu += ("<p class=\"pMenu\" id=\"p{id}\" ><input name =\"TOr{id}\" id =\"TOr{id}\" type=\"text\" value="
                        + dtDsp.Rows[i]["order"] + " class=or  maxlength=3 />&nbsp;&nbsp;<input name=\"Title{id}\" id=\"Title{id}\" type=\"text\" value="
                        + "\"" + HttpUtility.HtmlAttributeEncode(dtDsp.Rows[i]["title"].ToString()) + "\" class=or1 /><span  style=\"margin-left:38px;\"><a href =javascript:Save1('{id}')  >保存</a></span>"                        
                        + "<span  style=\"margin-left:16px;\"><a href =javascript:Only5() disabled >添加子菜单</a></span>"
                        + "<span  style=\"margin-left:16px;\"><a href =javascript:del1('{id}') >删除</a></span></p>").Replace("{id}", ID);
                    }
                    else
                    {
                        // AddMenu2 receives the item id and the precomputed next child order.
                        strMenu += ("<p class=\"pMenu\" id=\"p{id}\" ><input name =\"TOr{id}\" id =\"TOr{id}\" type=\"text\" value="
                        + dtDsp.Rows[i]["order"] + " class=or  maxlength=3 />&nbsp;&nbsp;<input name=\"Title{id}\" id=\"Title{id}\" type=\"text\" value="
                        + "\"" + HttpUtility.HtmlAttributeEncode(dtDsp.Rows[i]["title"].ToString()) + "\" class=or1 /><span  style=\"margin-left:38px;\"><a href =javascript:Save1('{id}')  >保存</a></span>"                        
                        + "<span  style=\"margin-left:16px;\"><a href =javascript:AddMenu2('{id}',"+dtDsp.Rows[i]["SubOrderMax"]+")  >添加子菜单</a></span>"
                        + "<span  style=\"margin-left:16px;\"><a href =javascript:del1('{id}') >删除</a></span></p>").Replace("{id}", ID);
                    }
                }
                else
                {//子菜单
                    // Child rows have no add link and call Save2 and del2 instead of the top-level
                    // handlers.
                    strMenu += ("<p class=\"pSubMenu\" id=\"p{id}\" ><input name =\"TOr{id}\" id =\"TOr{id}\" type=\"text\" value="
                    + dtDsp.Rows[i]["order"] + " class=or  maxlength=3 />&nbsp;&nbsp;<input name=\"Title{id}\" id=\"Title{id}\" type=\"text\" value="
                    + "\"" + HttpUtility.HtmlAttributeEncode(dtDsp.Rows[i]["title"].ToString()) + "\" class=or1 /><span  style=\"margin-left:65px;\"><a href =javascript:Save2('{id}')  >保存</a></span>"
                    + "<span  style=\"margin-left:51px;\"><a href =javascript:del2('{id}') >删除</a></span></p>").Replace("{id}", ID);
                }
            }

            strMenuJson = "[" + strMenuJson.TrimEnd(',') + "]";

            // Exposes the JSON array, all ids joined by |, the number of top-level items and the
            // next top-level order as global script variables.
            strJS = "<script type =\"text/javascript\" >\n var oJsonMenu=" + strMenuJson
                + ";\n var glbMenuID =\""+ strID.TrimEnd('|') +"\";\n var glbMenu1Num="+drArr1.Length
                + ";\n var blgMaxOrder="+ strPMaxOs +";</script>";
        }

        /// <summary>
        /// 获取菜单类型对应的大类ID：0自定义菜单；1跳转URL；2点击文本；3点击图文；
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        string GetMenuType(DataRow dataRow,out string strContent)
        {
            string reVal = "";
            strContent = "";
            // Stored type '0' gives code '0'; '2' gives '1' with viewUrl as content; '1' gives '2'
            // with clickText when clickType is '1', otherwise '3' with clickTuwen. Any other value
            // returns an empty code and empty content. Only the click contents have double quotes
            // turned into &quot;.
            switch (dataRow["type"].ToString())
            {
            case "0":
                reVal = "0"; break;            
            case "2":
                reVal = "1";strContent = dataRow["viewUrl"].ToString(); break;            
            case "1":
                if (dataRow["clickType"].ToString() == "1")
                {
                    reVal = "2"; strContent = dataRow["clickText"].ToString().Replace("\"", "&quot;");
                }
                else 
                {
                    reVal = "3"; strContent = dataRow["clickTuwen"].ToString().Replace("\"", "&quot;");
                }                
                break;
            }
            
            return reVal;
        }



        void ColumnDataBind()
        {
            // Prefix for relative links: the domain URL from GetDomainUrl(1) with m/ appended.
            strDomainURL = Bll1.GetDomainUrl(1) + "m/";

            // CLNG converts the key columns to numbers so that the ordering is numeric rather than
            // textual.
            dt = Bll1.GetDataTable("select id,ColumnName,ParentID,depth,childNum,folder,fileName,outLink,IsShow from QH_Column order by"
                + " CLNG(ParentID) asc,CLNG(depth) asc, CLNG(Order1) asc,id asc");
            // Without data, the list keeps only its heading and clmnDsp is never assigned.
            if (dt == null)
            { return; }
            // Holds the left indent in pixels, which DisplayColumns sets per level.
            dt.Columns.Add("margin");

            dtDsp = dt.Clone();

            // Starts from the root columns, ParentID '0', at level 0.
            DisplayColumns(dt, "0", 0);

            for (int i = 0; i < dtDsp.Rows.Count; i++)
            {
                // For the SetAutoMenu argument the name is HTML-decoded, cut to 10 by
                // GetSubString, then JavaScript- and attribute-encoded; the visible text is
                // decoded and re-encoded whole. The link from GetLink is inserted as it is.
                sbCloumnDsp.Append("<p style=\"margin-left :"+dtDsp.Rows[i]["margin"].ToString()
                + "px;\" ondblclick=\"SetAutoMenu('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(BLL1.BLL.GetSubString(HttpUtility.HtmlDecode(dtDsp.Rows[i]["ColumnName"].ToString()),10))) 
                    + "','"+GetLink(dtDsp.Rows[i]) + "')\" > " 
                    + HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(dtDsp.Rows[i]["ColumnName"].ToString())) + "</p>\n");
            }
            if (dtDsp.Rows.Count == 0)
            { sbCloumnDsp.Append("<font color=red>暂时没有设置栏目</font>"); }

            clmnDsp.InnerHtml = sbCloumnDsp.ToString();
        }

        //子栏目的显示方式 
        void DisplayColumns(DataTable dt, string pid, int blank)
        {

            DataView myView = new DataView(dt);
            myView.RowFilter = "ParentID = '" + pid + "'";

            // Indent by level: 0 gives 3px, 1 gives 22px, 2 or deeper gives 42px, since each loop
            // pass assigns the same value.
            string tstr = "3";
            if (blank > 0)
            {
                if (blank == 1)
                {
                    tstr = "22";
                }
                for (int i = 2; i <= blank; i++)
                {
                    tstr = "42";
                }
            }
            foreach (DataRowView RowView in myView)
            {
                string id = RowView["ID"].ToString();
                string Depth = RowView["Depth"].ToString();

                // Setting margin on dt's row before ImportRow carries it into dtDsp; each parent
                // is appended before its children, giving tree order.
                RowView["margin"] = tstr;
                dtDsp.ImportRow(RowView.Row);

                // The child level comes from the stored Depth plus one, not from blank, e.g. a
                // depth 0 column's children get level 1 and a 22px indent.
                int i = int.Parse(Depth) + 1;
                DisplayColumns(dt, id, i);
            }
        }
        string GetLink(DataRow dRow)
        {
            string strFolder = "";
            DataRow[] drArr;


            // The parent folder path depends on depth: depth 1 uses the parent's folder, depth 2
            // uses grandparent/parent, and any other depth uses none.
            switch (dRow["depth"].ToString())
            {
                case "1":
                    drArr = dt.Select("id=" + dRow["ParentID"]);
                    strFolder = drArr[0]["folder"].ToString();
                    break;
                case "2":
                    drArr = dt.Select("id=" + dRow["ParentID"]);  //二级栏目
                    DataRow[] drArr2 = dt.Select("id=" + drArr[0]["ParentID"]);   //一级栏目
                    strFolder = drArr2[0]["folder"] + "/" + drArr[0]["folder"];
                
                    break;
            }

            strFolder = strFolder == "" ? "" : strFolder + "/";
            string strLink = dRow["outLink"].ToString().Trim();
            string strfileName = dRow["fileName"].ToString().Trim();
            if (strfileName != String.Empty)
            {
                // A file name without a dot gets .html, e.g. list becomes list.html; an empty name
                // stays empty, so the link ends at the folder slash.
                strfileName = strfileName.IndexOf(".") < 0 ? strfileName + ".html" : strfileName;
            }

            if (strLink != "")
            {
                if (strLink.Contains("http://") || strLink.Contains("https://"))
                {//外部链接
                    return strLink;
                }
                else
                {//相对链接                        
                    return strDomainURL + strLink;
                }
            }


            // For a level 0 or 1 column with IsShow '0', the link follows the first child found by
            // Select, recursively; depth 2 columns and columns without children link to their own
            // page.
            if (dRow["IsShow"].ToString() == "0" && dRow["depth"].ToString() != "2")
            {//显示子级目录
                drArr = dt.Select("ParentID='" + dRow["ID"] + "'");
                if (drArr.Length > 0)
                {
                    return GetLink(drArr[0]);
                }
                else
                {
                    return strDomainURL + strFolder + dRow["folder"] + "/" + strfileName;
                }

            }
            else
            {
                // E.g. folder news with fileName list at depth 0 gives strDomainURL +
                // news/list.html, and at depth 1 under folder site it gives strDomainURL +
                // site/news/list.html.
                return strDomainURL + strFolder + dRow["folder"] + "/" + strfileName;
            }
        }
    }
}
