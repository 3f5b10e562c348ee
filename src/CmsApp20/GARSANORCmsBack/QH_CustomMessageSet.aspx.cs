/*
 * Edits the first row of QH_MsgSetCustom. On first load that row fills two on/off radio pairs, a
 * refresh-time box, a text area and a display checkbox, and its id is kept in ViewState. Saving
 * posts those values back to that id through an UPDATE with named parameters, Reset reloads them
 * from the database, and Button1 leaves for CustomMessageManage.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

namespace CmsApp20.GARSANORCmsBack
{
    public class QH_CustomMessageSet : System.Web.UI.Page
    {
        protected string strName;
        protected string strTel;
        protected string strEmail;
        protected string strContact;
        protected string strInfo;
        protected string strAddDate;
        protected string strIdentity;

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlInputRadioButton On;
        protected HtmlInputRadioButton Off;
        protected HtmlInputRadioButton ROn;
        protected HtmlInputRadioButton ROff;
        protected HtmlInputText rfTime;
        protected HtmlTextArea RepChar;
        protected HtmlInputCheckBox Dsp;
        protected Button BtnSave;
        protected Button BtnReset;
        protected Button Button1;

        BLL1.BLL Bll1 = new BLL1.BLL();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;

            if (!IsPostBack)
            {
                DataToBind();
            }
        }

        private void DataToBind()
        {
            DataTable dt = Bll1.GetDataTable("select top 1 * from QH_MsgSetCustom");
            if (dt == null) return;
            if (dt.Rows.Count == 0) return;
            // The casts require MsgOpen, RemindOpen and Display to be non-null booleans; each Off
            // button is set as the inverse, so exactly one of a pair is checked.
            On.Checked = (bool)dt.Rows[0]["MsgOpen"];
            Off.Checked = !On.Checked;

            ///在线消息提醒
            ROn.Checked = (bool)dt.Rows[0]["RemindOpen"];
            ROff.Checked = !ROn.Checked;
            
            rfTime.Value = dt.Rows[0]["rfTime"].ToString();
            RepChar.Value = dt.Rows[0]["RepChar"].ToString();
            Dsp.Checked =(bool)dt.Rows[0]["Display"];
            // BtnSave reads this id back on postback; if no row was found it is never set and the
            // saved id is null.
            ViewState["id"] = dt.Rows[0]["id"].ToString();

        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            string msg;
            msg = Request.Form["MOpen"];
            // A radio group with nothing selected posts no field, so the value defaults to 0;
            // otherwise it is the checked button's value attribute from the markup.
            msg = msg == null ? "0" : msg;

            string remind;
            remind = Request.Form["RemindOpen"];
            remind = remind == null ? "0" : remind;

            string columnArr = "MsgOpen,RemindOpen,rfTime,RepChar,Display,id";

            // Values pair with columnArr by position, so a new column needs its value at the same
            // index, with id last.
            string[] valueArr = new string[] { msg, remind, rfTime.Value.Trim(), RepChar.Value.Trim(), Dsp.Checked ? "1" : "0", (string)ViewState["id"] };
        
            string strSQL = "UPDATE QH_MsgSetCustom SET MsgOpen=@MsgOpen,RemindOpen=@RemindOpen,rfTime=@rfTime,RepChar=@RepChar,Display=@Display WHERE ID=@id";
            
            // A result of 1 is treated as success and redirects to the manage page; anything else,
            // including zero rows matched, only shows a failure alert.
            if (Bll1.UpdateTable(strSQL, columnArr, valueArr) == 1) {        
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateOk", "<script>alert('修改成功！');window .location ='CustomMessageManage.aspx';</script>");        
            } else {        
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");        
            }
        }


        protected void Button1_Click(object sender, EventArgs e)
        {
            Response.Redirect("CustomMessageManage.aspx");
            return;

        }

        protected void BtnReset_Click(object sender, EventArgs e)
        {
            DataToBind();
        }
    }
}
