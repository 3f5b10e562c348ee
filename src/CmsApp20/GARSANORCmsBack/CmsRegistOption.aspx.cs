/*
 * Loads the single row of MemberEmptySet, which holds one required-flag per sign-up field. Each
 * set flag shows as an asterisk beside its label and as a ticked checkbox, and the boxes are
 * written back on save. Page_Load checks the login first and fills the page only on the first
 * request; on later requests the controls keep their posted state. SetEmptyValue must run before
 * SetCheckbox, because it fills the bool fields that SetCheckbox copies into the boxes. Save and
 * reset both end by rereading the table, so the page shows the stored values after either action.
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
using System.Data.OleDb;

namespace CmsApp20.GARSANORCmsBack
{
    public partial class CmsRegistOption : System.Web.UI.Page
    {
        /// <summary>
        /// Created and opened in SetEmptyValue; the reader's CloseConnection behaviour closes it
        /// when the reader closes.
        /// </summary>
        OleDbConnection MyConn;
        /// <summary>
        /// Its DAL1 supplies the login check, the connection and the update call used below.
        /// </summary>
        BLL1.BLL Bll1 = new BLL1.BLL();     //操作MemberEmptySet数据表

        #region
        /// <summary>
        /// Per-request copies of the stored flags, false until SetEmptyValue reads them; each
        /// request builds a new page instance, so they never carry over between requests.
        /// </summary>
        bool bUserName = false;
        bool bPassword = false;
        bool bPwdConfirm = false;
        bool bQuestion = false;
        bool bAnswer = false;
        bool bSex = false;
        bool bEmail = false;
        bool bHomePage = false;
        bool bCompanyName = false;
        bool bAdd = false;
        bool bReceiver = false;
        bool bPostcode = false;
        bool bPhone = false;
        bool bMobile = false;
        bool bFax = false;
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            // When JudgeLogin returns false, nothing is loaded from the database.
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
                return;
            // On postback the checkboxes keep the values the browser submitted, so only the first
            // request loads them from the table.
            if (!IsPostBack)
            {
                SetEmptyValue();    //设置数据
                SetCheckbox();      //从数据库中得到设置给Checkbox
            }
        }

        //设置必填项,从数据库得到
        private void SetEmptyValue()
        {
            MyConn = Bll1.DAL1.CreateDB();
            MyConn.Open();
            OleDbCommand com = new OleDbCommand("select *  from MemberEmptySet ", MyConn);
            OleDbDataReader dr;
            // A query failure is logged and leaves dr null, so every flag keeps its default false
            // and no asterisk is shown.
            try
            {
                dr = com.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
            }
            catch (Exception ex)
            {
                dr = null;
                SystemError.CreateErrorLog(ex.ToString());
            }
            if (dr != null)
            {
                // Only the first row is read; an empty table leaves all flags false.
                if (dr.Read())
                {
                    // Each cast needs a non-null boolean column; a DBNull value throws
                    // InvalidCastException here.
                    bUserName = (bool)dr["UserName"];
                    bPassword = (bool)dr["Password"];
                    bPwdConfirm = (bool)dr["PwdConfirm"];
                    bQuestion = (bool)dr["Question"];
                    bAnswer = (bool)dr["Answer"];
                    bSex = (bool)dr["Sex"];
                    bEmail = (bool)dr["Email"];
                    bHomePage = (bool)dr["HomePage"];
                    bCompanyName = (bool)dr["CompanyName"];
                    bAdd = (bool)dr["Add"];
                    bReceiver = (bool)dr["Receiver"];
                    bPostcode = (bool)dr["Postcode"];
                    bPhone = (bool)dr["Phone"];
                    bMobile = (bool)dr["Mobile"];
                    bFax = (bool)dr["Fax"];
                }
                dr.Close();
            }
            MyConn.Close();

            // A required field gets an asterisk: for example, bEmail true sets LabelEmail to "*",
            // and false sets it to an empty string.
            LabelUserName.Text = bUserName ? "*" : "";
            LabelPassword.Text = bPassword ? "*" : "";
            LabelPwdConfirm.Text = bPwdConfirm ? "*" : "";
            LabelQuestion.Text = bQuestion ? "*" : "";
            LabelAnswer.Text = bAnswer ? "*" : "";
            LabelEmail.Text = bEmail ? "*" : "";
            LabelHomePage.Text = bHomePage ? "*" : "";
            LabelCompanyName.Text = bCompanyName ? "*" : "";
            LabelAdd.Text = bAdd ? "*" : "";
            LabelReceiver.Text = bReceiver ? "*" : "";
            LabelPostcode.Text = bPostcode ? "*" : "";
            LabelPhone.Text = bPhone ? "*" : "";
            LabelMobile.Text = bMobile ? "*" : "";
            LabelFax.Text = bFax ? "*" : "";
        }
        //为Checkbox赋值
        private void SetCheckbox()
        {
            CheckboxUserName.Checked = bUserName ? true : false;
            CheckboxPassword.Checked = bPassword ? true : false;
            CheckboxPwdConfirm.Checked = bPwdConfirm ? true : false;
            CheckboxQuestion.Checked = bQuestion ? true : false;
            CheckboxAnswer.Checked = bAnswer ? true : false;
            CheckboxEmail.Checked = bEmail ? true : false;
            CheckboxHomePage.Checked = bHomePage ? true : false;
            CheckboxCompanyName.Checked = bCompanyName ? true : false;
            CheckboxAdd.Checked = bAdd ? true : false;
            CheckboxReceiver.Checked = bReceiver ? true : false;
            CheckboxPostcode.Checked = bPostcode ? true : false;
            CheckboxPhone.Checked = bPhone ? true : false;
            CheckboxMobile.Checked = bMobile ? true : false;
            CheckboxFax.Checked = bFax ? true : false;
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // These locals shadow the bool fields of the same names and hold the text "1" or "0"
            // that goes into the SQL.
            string bUserName="1", bPassword="1", bPwdConfirm="1", bQuestion="1", bAnswer="1",
            bEmail="1", bHomePage="1", bCompanyName="1", bAdd="1", bReceiver="1", bPostcode="1",
            bPhone="1", bMobile="1", bFax="1";
            bUserName = CheckboxUserName.Checked ? "1" : "0";
            bPassword = CheckboxPassword.Checked ? "1" : "0";
            bPwdConfirm = CheckboxPwdConfirm.Checked ? "1" : "0";
            bQuestion = CheckboxQuestion.Checked ? "1" : "0";
            bAnswer = CheckboxAnswer.Checked ? "1" : "0";
            bEmail = CheckboxEmail.Checked ? "1" : "0";
            bHomePage = CheckboxHomePage.Checked ? "1" : "0";
            bCompanyName = CheckboxCompanyName.Checked ? "1" : "0";
            bAdd = CheckboxAdd.Checked ? "1" : "0";
            bReceiver = CheckboxReceiver.Checked ? "1" : "0";
            bPostcode = CheckboxPostcode.Checked ? "1" : "0";
            bPhone = CheckboxPhone.Checked ? "1" : "0";
            bMobile = CheckboxMobile.Checked ? "1" : "0";
            bFax = CheckboxFax.Checked ? "1" : "0";
            
            // Every save writes MobileVerify as "0"; no checkbox on this page sets it.
            string bMobileVerify = "0";
            try
            {
                // Updates the row with UserID=1. The brackets around Password and Add keep those
                // column names from being read as SQL keywords.
                Bll1.DAL1.ExecuteNonQuery("Update MemberEmptySet Set UserName='" + bUserName + "',[Password]='" + bPassword + "',PwdConfirm='"
                + bPwdConfirm + "',Question='" + bQuestion + "',Answer='" + bAnswer + "',"
                + "Email='" + bEmail + "',HomePage='" + bHomePage + "',CompanyName='" + bCompanyName + "',[Add]='"
                + bAdd + "',Receiver='" + bReceiver + "',Postcode='" + bPostcode + "',Phone='"
                + bPhone + "',Mobile='" + bMobile + "',Fax='" + bFax + "',MobileVerify='"
                + bMobileVerify + "' where UserID=1");

                // The alert is registered only when the update raises no exception.
                Page.ClientScript.RegisterStartupScript(GetType(), "OK", "<script>alert('数据设置成功');</script>");
            }
            catch (Exception ex)
            {
                // On failure no alert is shown, and the reload below replaces the submitted ticks
                // with the stored values.
                SystemError.CreateErrorLog("设置注册选项错误： " + ex.ToString());
            }
            // Rereading after the update shows what the table actually holds, not what was
            // submitted.
            SetEmptyValue();
            SetCheckbox();
        }
        /// <summary>
        /// Discards unsaved ticks by reloading the flags, then rewriting the labels and the boxes
        /// in that order.
        /// </summary>
        protected void BtnReset_Click(object sender, EventArgs e)
        {
            SetEmptyValue();
            SetCheckbox();
        }
    }
}
