/*
 * Builds an editable HTML table from the ProductContentFL rows and handles saving, deleting and
 * adding rows. DataToBind queries the table and writes one HTML row per record into sbTRows,
 * naming each input with a 1-based row number, then shows or hides the Add1 cell. Each button
 * handler reads hidden fields and posted inputs, runs one SQL command through Bll1 and queues an
 * alert script. It then calls DataToBind again so the response shows the current data. Nothing is
 * bound when the login check fails.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using BLL1;

namespace CmsApp20.GARSANORCmsBack
{
    public partial class ProductContentFL : System.Web.UI.Page
    {
        private BLL Bll1 = new BLL();
        private StringBuilder sbTRows = new StringBuilder();
        private DataTable dt;
        /// <summary>
        /// This is the 1-based row counter, and its value is the suffix of every input name in that
        /// row, so the save handler can find a row's posted fields by number.
        /// </summary>
        private int nRNum; //共 nRNum行数据
        protected string strField;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;
            // Postbacks rebind inside their handlers instead. sbTRows and nRNum only accumulate,
            // so binding twice in one request would output every row twice.
            if (!IsPostBack)
            {
                DataToBind();
            }
        }

        private void DataToBind()
        {
            // Rows are sorted by no_order converted to a whole number, so "10" comes after "9",
            // with ties broken by id.
            dt = Bll1.GetDataTable("select * from ProductContentFL order by CLNG(no_order) asc,id asc");

            if (dt == null) return;
            foreach (DataRow row in dt.Rows)
            {
                nRNum++;
                // Odd rows get e6e6e6 and even rows get f9f9f9, so rows 1, 2 and 3 are light grey,
                // near white, light grey.
                sbTRows.Append("<tr  bgcolor=\"#" + ((nRNum % 2 == 1) ? "e6e6e6" : "f9f9f9") + "\" onmouseover=\"this.style.backgroundColor='#9ec0fe'\" onmouseout=\"this.style.backgroundColor=''\"  >\n");
                // IDMark sits in a hidden cell, yet it still posts as IDM{n} and is written back
                // on save.
                sbTRows.Append(@"<td style='display:none'><input  name =""IDM" + nRNum + @""" id=""IDM" + nRNum + @""" type=""text"" class=or  maxlength=3 value='" + HttpUtility.HtmlEncode(Convert.ToString(row["IDMark"])) + @"' /></td>" + "\n");
                sbTRows.Append(@"<td ><input  name =""TOr" + nRNum + @""" id=""TOr" + nRNum + @""" type=""text"" class=or  maxlength=3 value='" + HttpUtility.HtmlEncode(Convert.ToString(row["no_order"])) + @"' /></td>" + "\n");
                sbTRows.Append(@"<td><input name=""TNm" + nRNum + @"""  id=""TNm" + nRNum + @""" type=""text""  class=or1 value='" + HttpUtility.HtmlEncode(Convert.ToString(row["name"])) + @"'/></td>" + "\n");
                // Save receives the row number, which locates the inputs, and the database ID,
                // which names the record to update.
                sbTRows.Append(@"<td align=""center"" ><a href =javascript:Save(" + nRNum + "," + row["ID"] + ")  >保存</a>&nbsp;&nbsp;&nbsp;&nbsp;" + "\n");
                sbTRows.Append("&nbsp;&nbsp;&nbsp;&nbsp;<a href =javascript:DelF(" + row["ID"] + ") >删除</a>" + "\n");

                sbTRows.Append("</td>\n");
                sbTRows.Append("</tr>\n");
            }

            strField = sbTRows.ToString();
            // The add row is hidden only when exactly five rows were listed, and it is shown for
            // any other count.
            if (nRNum == 5)
            {
                Add1.Style["display"] = "none";
            }
            else
            {
                Add1.Style["display"] = "block";
            }
        }

        protected void BSave1_Click(object sender, EventArgs e)
        {
            string cmdAction = HdSave.Value.Trim();
            // The expected format is "row|id". For example, "2|17" reads TNm2, TOr2 and IDM2 and
            // updates ID 17. Any value without exactly one bar does nothing and skips the rebind.
            string[] str = cmdAction.Split('|');
            if (str.Length != 2) return;

            string IDM = Request.Form["IDM" + str[0]];

            string paraName = "name,no_order,IDMark,id";
            string[] paraValue ={ Request.Form["TNm" + str[0]].Trim(), Request.Form["TOr" + str[0]].Trim(), IDM, str[1] };
            string sql = "UPDATE ProductContentFL SET name=@name,no_order=@no_order ,IDMark=@IDMark WHERE ID=@id";
            // A result of 1 row affected counts as success, and any other count shows the failure
            // alert.
            if (Bll1.UpdateTable(sql, paraName, paraValue) == 1)
            {
                this.Page.ClientScript.RegisterStartupScript(Page.GetType(), "saveOk", "<script>alert('修改成功！');</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(Page.GetType(), "saveFail", "<script>alert('修改失败！');</script>");
            }
            DataToBind();


        }

        /// <summary>
        /// 添加栏目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void BSaveN_Click(object sender, EventArgs e)
        {
            int RE = SaveNewColumn();
            // SaveNewColumn passes UpdateTable's result through unchanged. A result of 3 gets the
            // message that identifiers must differ.
            if (RE == 1)
            {
                this.Page.ClientScript.RegisterStartupScript(Page.GetType(), "AddOk", "<script>alert('添加成功！');</script>");
            }
            else if (RE == 3)
            {
                this.Page.ClientScript.RegisterStartupScript(Page.GetType(), "IDM", "<script>alert('标识不能相同！');</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(Page.GetType(), "AddFail", "<script>alert('添加失败！');</script>");
            }
            DataToBind();
        }

        protected void BDel_Click(object sender, EventArgs e)
        {
            int delId;
            // When HdDel is not an integer, the delete is skipped but the table is still rebuilt.
            // Parsing first means only an integer reaches the SQL text.
            if (int.TryParse(HdDel.Value, out delId))
            {
                Bll1.Delete("delete from ProductContentFL where id=" + delId);
            }

            DataToBind();
        }

        /// <summary>
        /// 插入产品栏目
        /// </summary>
        /// <returns></returns>
        private int SaveNewColumn()
        {
            // The add row uses fixed input names with an N suffix rather than a row number.
            string IDM = Request.Form["IDMN"];

            string paraName = "name,no_order,IDMark";
            string[] paraValue ={ Request.Form["TNmN"].Trim(), Request.Form["TOrN"].Trim(), IDM };
            string sql = "insert into ProductContentFL(name,no_order,IDMark) values(@name,@no_order,@IDMark)";
            return Bll1.UpdateTable(sql, paraName, paraValue);
        }
    }
}
