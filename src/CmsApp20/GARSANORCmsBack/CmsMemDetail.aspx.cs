/*
 * Shows one member record for back-office editing and writes changes back to the MemberUser table.
 * Page_Load checks the login and, on the first request, keeps the query-string ID in ViewState.
 * DataToBind then fills every control from a single select. Each handler reads the ID back from
 * ViewState, so the page needs a first load that carried an ID. Save, reset and password reset all
 * end in DataToBind, so the form shows what is stored after the action.
 */
using System;
using System.Data.OleDb;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CmsApp20.GARSANORCmsBack
{
    public class CmsMemDetail : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label UserName;
        protected System.Web.UI.WebControls.Image HeadPhoto;
        protected System.Web.UI.WebControls.Button BtnNewPW;
        protected System.Web.UI.WebControls.Label NewPassword;
        protected System.Web.UI.WebControls.Label Sex;
        protected System.Web.UI.WebControls.TextBox Phone;
        protected System.Web.UI.WebControls.TextBox Mobile;
        protected System.Web.UI.WebControls.TextBox Email;
        protected System.Web.UI.WebControls.TextBox CompanyName;
        protected System.Web.UI.WebControls.TextBox Homepage;
        protected System.Web.UI.WebControls.TextBox Receiver;
        protected System.Web.UI.WebControls.TextBox Add;
        protected System.Web.UI.WebControls.TextBox Postcode;
        protected System.Web.UI.WebControls.TextBox Fax;
        protected System.Web.UI.WebControls.Label logins;
        protected System.Web.UI.WebControls.Label RegDate;
        protected System.Web.UI.WebControls.CheckBox LockUser;
        protected System.Web.UI.WebControls.Button BtnSave;
        protected System.Web.UI.WebControls.Button BtnReset;
        protected System.Web.UI.WebControls.Button BtnGenCode;

        /// <summary>
        /// One business-layer instance per page request. Its DAL1 is also used directly for the
        /// member read and the password update.
        /// </summary>
        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            //验证用户是否合法
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
                return;

            // Only the first request reads the query string. Postbacks rely on the ID kept in
            // ViewState.
            if (!IsPostBack)
            {
                string sId = Request.QueryString["ID"] == null ? "" : Request.QueryString["ID"];
                // A missing or empty ID shows an alert and leaves the form unbound.
                if (string.IsNullOrEmpty(sId))
                {
                    ClientScript.RegisterStartupScript(this.Page.GetType(), "emp", "<script>alert('会员编号为空！');</script>");
                    return;
                }
                this.ViewState["UserID"] = sId;
                DataToBind();
            }
        }

        private void DataToBind()
        {
            OleDbHelper.DAL dal = Bll1.DAL1;
            // The 15 passed in matches the fifteen selected columns, and the indexes below follow
            // their order, from 0 UserName to 14 HeadPhoto. Sex is turned into text in SQL: codes
            // '1' and '2' get their own labels and anything else gets the third. RegDate comes
            // back already formatted as yyyy-MM-dd.
            string[] strArr = dal.ReadDataReaderStringArray("select UserName ,switch(Sex='1','男',Sex='2','女',true,'未知') as Sex,Phone, Mobile,Email,CompanyName,Homepage,Receiver,[Add],Postcode,Fax,Format(RegDate,'yyyy-MM-dd'),logins,LockUser,HeadPhoto from MemberUser where UserID=@UserID"
                , 15, new OleDbParameter("@UserID", (string)this.ViewState["UserID"]));

            UserName.Text = strArr[0];
            Sex.Text = strArr[1];
            Phone.Text = strArr[2];
            Mobile.Text = strArr[3];
            Email.Text = strArr[4];
            CompanyName.Text = strArr[5];
            Homepage.Text = strArr[6];
            Receiver.Text = strArr[7];
            Add.Text = strArr[8];
            Postcode.Text = strArr[9];
            Fax.Text = strArr[10];
            RegDate.Text = strArr[11];
            logins.Text = strArr[12];
            // An empty or blank HeadPhoto path falls back to the default image under the same
            // folder.
            if (strArr[14].Trim() != "")
                HeadPhoto.ImageUrl = "../MemberManage/" + strArr[14];
            else
                HeadPhoto.ImageUrl = "../MemberManage/images/touxiang.jpg";
            // LockUser arrives as text, so only the exact string "True" checks the box.
            LockUser.Checked = strArr[13] == "True" ? true : false;
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored values.
        /// </summary>
        protected void BtnReset_Click(object sender, System.EventArgs e)
        {
            DataToBind();
        }

        protected void BtnSave_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Names, values and the @ placeholders in sqlstr share one order, with UserID last
                // to match the WHERE clause. Keep all three aligned when adding a column. LockUser
                // is written as "1" or "0" from the checkbox.
                string sFields = "Phone,Mobile,Email,CompanyName,Homepage,Receiver,Add,Postcode,Fax,LockUser,UserID";
                string[] sValues ={ Phone.Text.Trim() 
                                    ,Mobile.Text.Trim() 
                                    ,Email.Text.Trim()  
                                    ,CompanyName.Text.Trim()  
                                    ,Homepage.Text.Trim()  
                                    ,Receiver.Text.Trim() 
                                    ,Add.Text.Trim()
                                    ,Postcode.Text.Trim()  
                                    ,Fax.Text.Trim()   
                                    ,LockUser.Checked?"1":"0"
                                    ,(string)this.ViewState["UserID"]
                                };

                string sqlstr = @"UPDATE MemberUser SET Phone=@Phone,Mobile=@Mobile ,Email=@Email,CompanyName=@CompanyName,Homepage=@Homepage,Receiver=@Receiver ,[Add]=@Add,Postcode=@Postcode,Fax=@Fax,LockUser=@LockUser WHERE UserID=@UserID";

                // Exactly one updated row counts as success. Zero rows, for example for an unknown
                // ID, shows the failure alert.
                if (Bll1.UpdateTable(sqlstr, sFields, sValues) == 1)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>alert('修改成功！');</script>");
                }
                else
                {
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
                }
            }
            catch (Exception ex)
            {
                SystemError.CreateErrorLog("修改会员信息数据库记录错误：" + ex.ToString());
                // The full exception is logged, while the user only sees a generic alert.
                Response.Write("<script>alert('修改会员信息错误！');</script>");
            }
            // Runs after success, failure and exceptions alike, so the form always reflects the
            // database.
            DataToBind();
        }

        protected void BtnNewPW_Click(object sender, System.EventArgs e)
        {
            // The default Guid string starts with eight hex digits, so this yields six lowercase
            // hex characters such as 3f2a9c.
            string sPwd = System.Guid.NewGuid().ToString().Substring(0, 6);
            // The plain value is shown on the page. Only its MD5 hash from FormsAuthentication is
            // stored in Password.
            NewPassword.Text = sPwd;
            Bll1.DAL1.ExecuteNonQuery("UPDATE MemberUser SET [Password]='" + FormsAuthentication.HashPasswordForStoringInConfigFile(sPwd, "MD5")
                + "' where UserID=@UserID", new OleDbParameter("@UserID", (string)this.ViewState["UserID"]));
            // DataToBind does not touch NewPassword, so the generated password stays visible after
            // the reload.
            DataToBind();
        }
    }
}
