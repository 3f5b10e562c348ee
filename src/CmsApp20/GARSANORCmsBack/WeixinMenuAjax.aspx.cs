/*
 * Serves the menu editor's background requests. After the login check, the Type query value picks
 * an action that edits QH_WeixinMenu or the staged picture-text items in QH_WeixinTemp. A menu
 * change that succeeds answers with SendMenu's script assignments rebuilding the editor's globals,
 * and a staged-item change answers with the full staged list from SendTuwenTemp; the other
 * outcomes answer with the text Wrong. Saving a picture-text menu item copies all staged items
 * into its clickTuwen field through GetTuwenTemp. SaveNewMenu and GetMenuType map in opposite
 * directions between editor type codes and the stored type and clickType columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.OleDb;

namespace CmsApp20.GARSANORCmsBack
{
	public partial class WeixinMenuAjax : System.Web.UI.Page
    {
        BLL1.BLL Bll1 = new BLL1.BLL();
        protected void Page_Load(object sender, EventArgs e)
        {
            // When the login check fails, the response body is left empty.
            if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
                return;
            // A missing Type becomes empty and, like any unknown value, matches no case and writes
            // nothing.
            string strType = Request.QueryString["Type"]==null?"":Request.QueryString["Type"];

            switch (strType)
            {
                case "ClearTemp":  //清空临时图文信息
                    // Empties all staged items and writes no reply body.
                    Bll1.DAL1.ExecuteNonQuery("delete * from QH_WeixinTemp"); break;                
                case "SaveTemp":
                    SaveNewTuwenTemp();break;
                case "ModifyTemp":
                    SaveModifyTuwenTemp(); break;
                case "DelTemp":
                    DelTuwenTemp(); break;
                case "SaveNewMenu":   //保存新菜单
                    SaveNewMenu(); break;
                case "DelMenu1": //删除一级菜单
                    DelMenu1(); break;
                case "SaveMenu":   //保存菜单的排序和名称
                    SaveMenu(); break;
                case "AddMenu2":   //添加子菜单
                    AddMenu2(); break;
            }
        }

        void SaveNewMenu()
        {
            string Mclass = Request.Form["class"] == null ? "" : Request.Form["class"];
            string Order = Request.Form["Order"] == null ? "" : Request.Form["Order"];
            string Title = Request.Form["Title"] == null ? "" : Request.Form["Title"];
            string type = Request.Form["Type"] == null ? "" : Request.Form["Type"];
            string strContent = Request.Form["Content"] == null ? "" : Request.Form["Content"];

            string strTwen = "";
            // Only editor type 3 reads the staged items, flattened into one pipe-separated string.
            if (type == "3")
            {
                strTwen = GetTuwenTemp(Bll1);
            }

            if (type == "3" && strTwen == "") { type = "0"; }//如果需要回复图文，但是用户没选取，则按默认文本处理
            
            string strSql = "";
            // OleDb binds parameters by position, so class, Order and Title come first in the
            // placeholders' order and each branch puts its one extra value fourth.
            OleDbParameter[] arra = new OleDbParameter[3]
                            {
                               new OleDbParameter("@class",Mclass),
                               new OleDbParameter("@Order",Order),
                               new OleDbParameter("@Title",Title)
                            };



            OleDbParameter[] arra2 = new OleDbParameter[4]
                            {
                               arra[0],
                               arra[1],
                               arra[2],
                               null
                            };
            // Code 0 stores type '0'; 1 stores type '2' with viewUrl; 2 stores type '1', clickType
            // '1' and clickText; 3 stores type '1', clickType '2' and clickTuwen. Both click kinds
            // also get a clickKey of VK_GARSANOR_ plus a random number from 100000 to 999998.
            switch (type)
            {
                case "0":
                    strSql = "insert into QH_WeixinMenu(class,[Order],Title,type) values(@class,@Order ,@Title ,'0')";
                    // Plain items have no fourth placeholder, so the three-entry array replaces
                    // arra2.
                    arra2 = arra;
                    break;
                case "1":
                    strSql = "insert into QH_WeixinMenu(class,[Order],Title,type,viewUrl) values(@class,@Order ,@Title ,'2',@viewUrl)";
                    arra2[3] = new OleDbParameter("@viewUrl", strContent);
                    break;
                case "2":
                    strSql = "insert into QH_WeixinMenu(class,[Order],Title,type,clickType,clickText,clickKey) values(@class,@Order ,@Title ,'1','1',@clickText,'VK_GARSANOR_" + new Random().Next(100000, 999999) + "')";

                    arra2[3] = new OleDbParameter("@clickText", strContent);
                    break;
                case "3":
                    strSql = "insert into QH_WeixinMenu(class,[Order],Title,type,clickType,clickTuwen,clickKey) values(@class,@Order ,@Title ,'1','2',@clickTuwen,'VK_GARSANOR_" + new Random().Next(100000, 999999) + "')";
                    
                    arra2[3] = new OleDbParameter("@clickTuwen", strTwen);
                    break;
            }

            int intN = Bll1.DAL1.ExecuteNonQuery(strSql, arra2);

            // Only exactly one inserted row counts as success and triggers the refreshed menu
            // reply.
            if (intN == 1)
            {
                SendMenu();
            }
            else { Response.Write("Wrong"); }
        }

        void SaveMenu()
        {
            // Order and Title come from the form and id from the query string, listed in
            // placeholder order.
            int intN = Bll1.DAL1.ExecuteNonQuery("update QH_WeixinMenu set [Order]=@Order,Title=@Title where id=@id",
                new OleDbParameter("@Order", Request.Form["Order"]), new OleDbParameter("@Title", Request.Form["Title"]), new OleDbParameter("@id", Request.QueryString["id"]));
            if (intN == 1) { SendMenu(); } else { Response.Write("Wrong"); }
        }

        void AddMenu2()
        {
            // Only a return of 1 from WeixinFuwuMenu.AddMenu counts as success.
            if (WeixinFuwuMenu.AddMenu(Bll1, Request.Form["Order"], Request.Form["Title"], Request.QueryString["id"], true) == 1) { SendMenu(); } else { Response.Write("Wrong"); }
        }

        void DelMenu1()
        {
            string strID = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
            if (strID == "") { Response.Write("Wrong"); return; }

            // Removes the top-level item and its children in one statement, so any positive count
            // means success.
            string strSql = "delete from QH_WeixinMenu where id=@id or ParentID=@id";


            OleDbParameter[] arr = new OleDbParameter[]
            { new OleDbParameter("@id", strID)
            };

            int intN = Bll1.DAL1.ExecuteNonQuery(strSql, arr);

            if (intN > 0)
            {
                SendMenu();
            }
            else { Response.Write("Wrong"); }

        }
        /// <summary>
        /// Rebuilds the same data that MenuDataDind puts into the page script, adding title to each
        /// JSON object. It writes the result as plain assignments to the existing globals instead
        /// of a script block.
        /// </summary>
        void SendMenu()
        {//刷新菜单      
            string strID = "";
            string strSql = "select * from QH_WeixinMenu order by class asc,[order] asc,id asc";

            DataTable dtBase = Bll1.GetDataTable(strSql);
            // A failed read answers Wrong instead of the menu data.
            if (dtBase == null) { Response.Write("Wrong"); return; }

            dtBase.Columns.Add("ChildNum");//子菜单数量
            dtBase.Columns.Add("SubOrderMax");//子菜单最大Order + 1

            DataTable dtDsp = dtBase.Clone();

            DataRow[] drArr1 = dtBase.Select("class='1'", "[order] asc, id asc");


            DataRow[] drArr2;
            string type;
            string strContent = "";
            string strJson = "";
            string ID;
            string strPMaxOs = "1";
            // E.g. top-level orders 1, 2 and 4 give 5; with no top-level items the value stays 1.
            if (drArr1.Length > 0)
            {
                //一级菜单最大Order + 1
                int tt=(int)dtBase.Compute("Max([order])", "ParentID='0'") + 1;
                strPMaxOs = tt.ToString();
            }
            for (int i = 0; i < drArr1.Length; i++)
            {
                drArr2 = dtBase.Select("ParentID='" + drArr1[i]["id"] + "'", "[order] asc, id asc");
                drArr1[i]["ChildNum"] = drArr2.Length;
                // The next child order is 1 with no children, otherwise the highest child order
                // plus one.
                drArr1[i]["SubOrderMax"] = drArr2.Length == 0 ? 1 : (int)dtBase.Compute("Max([" + "order])", "ParentID='" + drArr1[i]["id"] + "'") + 1;

                dtDsp.ImportRow(drArr1[i]);
                for (int j = 0; j < drArr2.Length; j++)
                {
                    dtDsp.ImportRow(drArr2[j]);
                }
            }

            for (int i = 0; i < dtDsp.Rows.Count; i++)
            {
                ID = dtDsp.Rows[i]["id"].ToString();
                //记录所有ID
                strID += ID + "|";
                //Json
                type = GetMenuType(dtDsp.Rows[i], out strContent);

                // Every value is a quoted string; title and content go through
                // JavaScriptStringEncode.
                strJson += "{\"id\":\"" + ID
                    + "\",\"Order\":\"" + dtDsp.Rows[i]["order"]
                    + "\",\"Mclass\":\"" + dtDsp.Rows[i]["class"]
                    + "\",\"title\":\"" + HttpUtility.JavaScriptStringEncode(dtDsp.Rows[i]["title"].ToString())
                    + "\",\"ChildNum\":\"" + dtDsp.Rows[i]["ChildNum"]
                    + "\",\"type\":\"" + type
                    + "\",\"content\":\"" + HttpUtility.JavaScriptStringEncode(strContent)
                    + "\",\"NewSubOrder\":\"" + dtDsp.Rows[i]["SubOrderMax"] + "\"},";

            }

            strJson = "[" + strJson.TrimEnd(',') + "]";

            // strSql is reused to hold the response text.
            strSql = "\n oJsonMenu=" + strJson
                + ";\n glbMenuID =\"" + strID.TrimEnd('|') + "\";\n glbMenu1Num=" + drArr1.Length + ";\n  blgMaxOrder=" + strPMaxOs + ";";

            Response.Write(strSql);
        }

        /// <summary>
        /// Flattens every staged row's order, title, description, picture URL and link into one
        /// string with | after each field, e.g. one row 1, A, B, p.jpg, u gives 1|A|B|p.jpg|u|. No
        /// rows give an empty string, which SaveNewMenu treats as nothing selected.
        /// </summary>
        internal static string GetTuwenTemp(BLL1.BLL Bll1)
        {
            string strReVal = "";
            List<string[]> list = Bll1.DAL1.ReadDataReaderListStr("select [order], Title,Descrpt,PicUrl,Url from QH_WeixinTemp order by [Order] asc,id asc", 5);

            foreach (string[] ss in list)
            {
                foreach (string s in ss)
                {
                    strReVal = strReVal + s + "|";
                }
            }
            return strReVal;
        }

        void SaveNewTuwenTemp()
        {
            // Missing form fields become empty strings rather than nulls.
            string Order = Request.Form["Order"] == null ? "" : Request.Form["Order"];
            string Title = Request.Form["Title"] == null ? "" : Request.Form["Title"];
            string Descrpt = Request.Form["Descrpt"] == null ? "" : Request.Form["Descrpt"];
            string PicUrl = Request.Form["PicUrl"] == null ? "" : Request.Form["PicUrl"];
            string Url = Request.Form["Url"] == null ? "" : Request.Form["Url"];
            string strSql = "insert into QH_WeixinTemp([Order],Title,Descrpt,PicUrl,Url) values(@Order ,@Title ,@Descrpt ,@PicUrl ,@Url)";
            OleDbParameter[] arra = new OleDbParameter[]
            {
                new OleDbParameter("@Order",Order),
                new OleDbParameter("@Title",Title),
                new OleDbParameter("@Descrpt",Descrpt),
                new OleDbParameter("@PicUrl",PicUrl),
                new OleDbParameter("@Url",Url)
            };
            int intN = Bll1.DAL1.ExecuteNonQuery(strSql, arra);
            // A single inserted row answers with the whole staged list so the client can redraw
            // it.
            if (intN == 1)
            {
                SendTuwenTemp();
            }
            else { Response.Write("Wrong"); }
        }

        void SaveModifyTuwenTemp()
        {
            string id = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
            // An edit needs an id in the query string; without one the reply is Wrong.
            if (id == "") { Response.Write("Wrong"); return; }


            string Order = Request.Form["Order"] == null ? "" : Request.Form["Order"];
            string Title = Request.Form["Title"] == null ? "" : Request.Form["Title"];
            string Descrpt = Request.Form["Descrpt"] == null ? "" : Request.Form["Descrpt"];
            string PicUrl = Request.Form["PicUrl"] == null ? "" : Request.Form["PicUrl"];
            string Url = Request.Form["Url"] == null ? "" : Request.Form["Url"];
            string strSql = "update QH_WeixinTemp set [Order]=@Order,Title=@Title,Descrpt=@Descrpt,PicUrl=@PicUrl,Url=@Url where id=@id";
            // @id comes last to match its position after the SET list, since OleDb binds by
            // position.
            OleDbParameter[] arra = new OleDbParameter[]
            {
                new OleDbParameter("@Order",Order),
                new OleDbParameter("@Title",Title),
                new OleDbParameter("@Descrpt",Descrpt),
                new OleDbParameter("@PicUrl",PicUrl),
                new OleDbParameter("@Url",Url),
                new OleDbParameter("@id",id)
            };
            int intN = Bll1.DAL1.ExecuteNonQuery(strSql, arra);
            if (intN == 1)
            {
                SendTuwenTemp();
            }
            else { Response.Write("Wrong"); }
        }

        void DelTuwenTemp()
        {
            string strID = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
            if (strID == "") { Response.Write("Wrong"); return; }

            string strSql = "delete from QH_WeixinTemp where id=@id";


            OleDbParameter[] arr = new OleDbParameter[]
            { new OleDbParameter("@id", strID)
            };

            int intN = Bll1.DAL1.ExecuteNonQuery(strSql, arr);

            // Only exactly one deleted row counts as success.
            if (intN == 1)
            {
                SendTuwenTemp();
            }
            else { Response.Write("Wrong"); }

        }


        void SendTuwenTemp()
        {
            string strReVal = "";
            // Uses the same flattening as GetTuwenTemp, but with id first, giving six fields per
            // row, e.g. 7|1|A|B|p.jpg|u|.
            List<string[]> list = Bll1.DAL1.ReadDataReaderListStr("select id, [Order],Title,Descrpt,PicUrl,Url from QH_WeixinTemp order by [Order] asc,id asc", 6);

            foreach (string[] ss in list)
            {
                foreach (string s in ss)
                {
                    strReVal = strReVal + s + "|";
                }
            }
            Response.Write(strReVal);
        }

        /// <summary>
        /// 获取菜单类型对应的大类ID：0自定义菜单；1跳转URL；2点击文本；3点击图文；
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        internal static string GetMenuType(DataRow dataRow, out string strContent)
        {
            string reVal = "";
            strContent = "";
            // Uses the same mapping as the editor page's GetMenuType, except that viewUrl content
            // also has its double quotes replaced with &quot;.
            switch (dataRow["type"].ToString())
            {
                case "0":
                    reVal = "0"; break;
                case "2":
                    reVal = "1"; strContent = dataRow["viewUrl"].ToString().Replace("\"", "&quot;"); break;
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
    }
}
