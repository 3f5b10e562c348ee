/*
 * Loads the one member-messaging settings row from QH_MsgSetMember into the form on first load and
 * writes the edited values back to that row on save. DataToBind fills the two radio pairs, the
 * time box and the replacement text, and stores the row id in ViewState. BtnSave_Click reads that
 * id back, so a save only finds its row after a bind on an earlier request has stored it. Reset
 * rebinds from the database, and Button1 leaves for the message list page.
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
using System.Data.SqlClient;
using System.Data.OleDb;
using BLL1;

namespace CmsApp20.GARSANORCmsBack
{
    public class CmsMemberMessageSet : System.Web.UI.Page
    {
        protected string strName;
        protected string strTel;
        protected string strEmail;
        protected string strContact;
        protected string strInfo;
        protected string strAddDate;
        protected string strIdentity;

        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton On;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton Off;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton ROn;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton ROff;
        protected System.Web.UI.HtmlControls.HtmlInputText rfTime;
        protected System.Web.UI.HtmlControls.HtmlTextArea RepChar;
        protected System.Web.UI.WebControls.Button BtnSave;
        protected System.Web.UI.WebControls.Button BtnReset;
        protected System.Web.UI.WebControls.Button Button1;


        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // When the login check returns false, the first-load bind below is skipped.
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;

            if (!IsPostBack)
            {
                DataToBind();
            }

        }


        /// <summary>
        /// Reads only the first row. With no table or no rows it returns early, leaving the
        /// controls as rendered and no id in ViewState.
        /// </summary>
        private void DataToBind()
        {
            //表
            DataTable dt = Bll1.GetDataTable("select top 1 * from QH_MsgSetMember");
            if (dt == null) return;
            if (dt.Rows.Count == 0) return;


            // The columns are cast straight to bool, so they must hold non-null bit values. Each
            // Off button is set to the inverse, so exactly one button of a pair is checked.
            On.Checked = (bool) dt.Rows[0]["MsgOpen"];
            Off.Checked = !On.Checked;

            ROn.Checked = (bool)dt.Rows[0]["RemindOpen"];
            ROff.Checked = !ROn.Checked;

            rfTime.Value = dt.Rows[0]["rfTime"].ToString();
            RepChar.Value = dt.Rows[0]["RepChar"].ToString();

            // This id is the WHERE key for the save, and ViewState keeps it across postbacks
            // without another read.
            this.ViewState["id"] = dt.Rows[0]["id"].ToString();


        }




        protected void BtnSave_Click(object sender, System.EventArgs e)
        {


            //开关
            string MOpen = Request.Form["MOpen"];
            // An unchecked radio group posts no field, so null becomes "0"; otherwise the posted
            // value of the checked button is used as is.
            MOpen = (MOpen == null) ? "0" : MOpen;


            string ROpen = Request.Form["RemindOpen"];
            ROpen = (ROpen == null) ? "0" : ROpen;


            //数据库
            string strSql;
            string strArray;
            strArray = "MsgOpen,RemindOpen,rfTime,RepChar,id";

            string[] strArray2;
            // Values follow the order of the name list above: MsgOpen, RemindOpen, rfTime,
            // RepChar, id.
            strArray2 = new string[] { MOpen, ROpen, rfTime.Value.Trim(),
                RepChar.Value.Trim(),(string)ViewState["id"]};

            strSql = "UPDATE QH_MsgSetMember SET MsgOpen=@MsgOpen,RemindOpen=@RemindOpen,rfTime=@rfTime,RepChar=@RepChar WHERE ID=@id";

            //AND UPDATE ALL
            if (Bll1.UpdateTable(strSql, strArray, strArray2) == 1)
            {
                // Only a return of 1 counts as success; the script then alerts and goes to
                // CmsMemberMessage.aspx. Any other result shows the failure alert.
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>alert('修改成功！');window .location ='CmsMemberMessage.aspx';</script>");
            }

            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");

            }

        }

        protected void Button1_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("CmsMemberMessage.aspx");
        }


        protected void BtnReset_Click(object sender, System.EventArgs e)
        {
            // Reset drops edits by re-reading the stored row, not by clearing the fields.
            DataToBind();
        }


    }
}
