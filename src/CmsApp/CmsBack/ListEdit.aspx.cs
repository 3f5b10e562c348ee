/*
 * Lists the options stored in QH_List under one parent id and lets staff reorder, rename, add and
 * delete them. On first load, Page_Load checks the login and copies the id and Mdl query values
 * into ViewState. DataToBind then writes each option as raw table-row HTML into strField, which
 * the markup emits. Each row's links pass a row number and a record ID to the client functions
 * Save and DelF. The postback handlers read HdSave as "row|ID" and HdDel as an ID, and every
 * handler calls DataToBind again so the grid matches the database after each change.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BLL1;
using CmsApp;

namespace CmsApp.CmsBack
{
    public partial class ListEdit : System.Web.UI.Page
    {
        BLL Bll1 = new BLL();
        /// <summary>
        /// Empty at the start of each request, and DataToBind runs once per request, so rows are
        /// not appended twice.
        /// </summary>
        System.Text.StringBuilder sbTRows = new StringBuilder();
        DataTable dt;
        /// <summary>
        /// Row HTML read by the markup; it stays null when the parameters are rejected or no table
        /// comes back.
        /// </summary>
        protected string strField;
        protected string strMdlBack;


        /// <summary>
        /// Starts at 0 in each request, so rows are numbered 1, 2, 3 in table order.
        /// </summary>
        private int nRNum;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
            {
                return;
            }
            if (!this.IsPostBack)
            {
                // Kept in ViewState so the postback handlers see the same id and Mdl; a missing
                // query key becomes an empty string.
                this.ViewState["id"] = Request.QueryString["id"] == null ? "" : Request.QueryString["id"];
                this.ViewState["Mdl"] = Request.QueryString["Mdl"] == null ? "" : Request.QueryString["Mdl"];

                string strTM = (string)this.ViewState["id"];
                string s = (string)this.ViewState["Mdl"];
                // Only a non-empty id with Mdl 3, 4 or 5 is accepted; otherwise an alert is
                // written and nothing is bound.
                if (strTM == "" || s == "" || (s != "3" && s != "4" && s != "5"))
                {
                    Response.Write("<script>alert('参数错误！');</script>");
                    return;
                }

                DataToBind();
            }
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void DataToBind()
        {
            // OLE DB binds parameters by position, so the single parameter fills the one
            // placeholder even though the names differ in case.
            dt = Bll1.GetDataTable("select * from QH_List where BigID=@id", new OleDbParameter("@ID", (string)this.ViewState["id"]));
            if (dt == null)
            {
                return;
            }
            foreach (DataRow tR in dt.Rows)
            {
                // The number ties a row's inputs to its Save link: row 2 gets Ck2, TOr2 and TNm2
                // and calls Save(2, ID), so the save handler can look up TNm2 and TOr2.
                nRNum++;

                sbTRows.Append("<tr  onmouseover=\"this.style.backgroundColor='#eeeeee'\" onmouseout=\"this.style.backgroundColor=''\"  >\n");

                sbTRows.Append("<td><input name=\"Ck" + nRNum + "\" id=\"Ck" + nRNum + "\" type=\"checkbox\" /></td>\n");

                // HtmlEncode turns quotes in the stored text into entities, so the text cannot end
                // the single-quoted value attribute.
                sbTRows.Append("<td ><input  name =\"TOr" + nRNum + "\" id=\"TOr" + nRNum + "\" type=\"text\" class=or  maxlength=3 value='" + HttpUtility.HtmlEncode(Convert.ToString(tR["no_order"])) + "' /></td>\n");
                sbTRows.Append("<td align=left ><input name=\"TNm" + nRNum + "\"  id=\"TNm" + nRNum + "\" type=\"text\"  class=or1 value='" + HttpUtility.HtmlEncode(Convert.ToString(tR["info"])) + "'/></td>\n");

                sbTRows.Append("<td align=left ><a href =javascript:Save(" + nRNum + "," + tR["ID"] + ")  >保存</a>&nbsp;&nbsp;&nbsp;&nbsp;\n");
                sbTRows.Append("&nbsp;&nbsp;&nbsp;&nbsp;<a href =javascript:DelF(" + tR["ID"] + ") >删除</a>\n");
                sbTRows.Append("</td>\n");

                sbTRows.Append("</tr>\n");
                

            }
            strField = sbTRows.ToString();
            // The back link keeps the Mdl value so the field list reopens on the same module.
            strMdlBack = "CustomField.aspx?Mdl=" + (string)this.ViewState["Mdl"];
        }

        protected void BSave1_Click(object sender, EventArgs e)
        {
            // Expected as "row|ID". For example, "3|17" reads TNm3 and TOr3 and updates the record
            // with ID 17.
            string[] sIDM = HdSave.Value.ToString().Trim().Split('|');

            if (sIDM.Length != 2)// 参数必须为2个
            {
                this.DataToBind();//重新绑定
                return;
            }

            // Names and values are paired by position and follow the placeholder order in the
            // UPDATE.
            string strF = "info,no_order,id";
            string[] strV = { Request.Form["TNm" + sIDM[0]].ToString().Trim(), Request.Form["TOr" + sIDM[0]].ToString().Trim(), sIDM[1] };
            string sqlstr = "UPDATE QH_List SET info=@info,no_order=@no_order  WHERE ID=@id";

            // A return of exactly 1 counts as success; any other count shows the failure alert.
            if (this.Bll1.UpdateTable(sqlstr, strF, strV) == 1)
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveOk", "<script>alert('修改成功！');</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "saveFail", "<script>alert('修改失败！');</script>");
            }

            // Page_Load binds only on first load and strField is not kept across postbacks, so
            // without this call the table would render empty.
            this.DataToBind();//重新绑定
        }

        protected void BSaveN_Click(object sender, EventArgs e)
        {
            if (this.SaveNewColumn() == 1)// 更新表成功
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "AddOk", "<script>alert('添加成功！');</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "AddFail", "<script>alert('添加失败！');</script>");
            }

            this.DataToBind();//重新绑定
        }

        private int SaveNewColumn()
        {
            string strF = "BigID,info,no_order";
            // The new option hangs under the parent id kept in ViewState and takes its text and
            // order from the blank TNmN and TOrN inputs.
            string[] strV = { (string)this.ViewState["id"], Request.Form["TNmN"].ToString().Trim(), Request.Form["TOrN"].ToString().Trim() };
            string sqlstr = "insert into QH_List(BigID,info,no_order) values(@BigID,@info,@no_order)";


            return this.Bll1.UpdateTable(sqlstr, strF, strV);
        }

        protected void BDel_Click(object sender, EventArgs e)//删除
        {
            int nDelID;
            // Only an integer value deletes. An empty or non-numeric value skips the delete
            // without any alert but still rebinds.
            if (int.TryParse(this.HdDel.Value, out nDelID))
            {
                this.Bll1.Delete("delete from QH_List where id=" + nDelID);
            }
            this.DataToBind();
        }
    }
}
