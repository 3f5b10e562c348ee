/*
 * Lets a logged-in member view and edit their profile. On the first load, Page_Load gets the user
 * name from MemberCommen and keeps it in ViewState. DataToBind then fills the form from the
 * MemberUser row that matches both that name and the RandomCode cookie, or writes a login redirect
 * when no row matches. On submit, Regist_Click runs ModifyMember, which reads the form into the
 * private fields (GetValue), validates them (CheckData) and updates MemberUser. After a successful
 * update, ModifyOrdersheet copies the contact fields onto the OrderSheet rows for the same name.
 * The private fields and the shared MyConn exist per request, so GetValue must run before
 * validation, the update and the OrderSheet sync.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace CmsApp20.MemberManage
{
    /// <summary>
    /// Member_ModifyInfo 的摘要说明。
    /// </summary>
    public class Member_ModifyInfo : System.Web.UI.Page
    {
        /// <summary>
        /// Data-access helper whose MyConn supplies the connection that each method opens and
        /// closes for itself.
        /// </summary>
        OleDbHelper.DAL dal1 = new OleDbHelper.DAL();

        protected void Page_Load(object sender, EventArgs e)
        {
            this.Page.MaintainScrollPositionOnPostBack = true;
            if (!IsPostBack)
            {
                // The name is fetched from MemberCommen only on the first request; postback
                // handlers get it back from ViewState through GetValue instead.
                strUserName = MemberCommen.GetAndTestUserName();
                if (string.IsNullOrEmpty(strUserName))
                {
                    // With no name the form is left unbound; any message to the user is left to
                    // GetAndTestUserName.
                    return;
                }
                ViewState["UserName"] = strUserName;
                DataToBind();
            }
        }
        private void DataToBind()
        {
            // Reads four columns of the first QH_SiteInfo row into a string array by select-list
            // position: index 0 is the title and index 3 is the code passed to IsAuthorized.
            string[] dr = dal1.ReadDataReaderStringArray("select top 1 SiteTitle,SiteLogo,CompanyName,AuthorCode from QH_SiteInfo", 4);
            strTitle = dr[0];
            bool b = MemberCommen.IsAuthorized(dr[3]);
            if (!b)
            {
                // When IsAuthorized returns false, a fixed suffix is appended to the page title.
                strTitle += "-创都启航企业网站管理系统";
            }
            MyConn = dal1.MyConn;
            MyConn.Open();
            // The row must match both the user name and the random code held in the RandomCode
            // cookie, so a name on its own does not load a profile.
            OleDbCommand myCommand = new OleDbCommand("select *  from MemberUser where UserName=@UserName and RndPsw=@RndPsw", MyConn);
            myCommand.Parameters.Add("@UserName", OleDbType.VarChar, 100).Value = strUserName;
            myCommand.Parameters.Add("@RndPsw", OleDbType.VarChar, 255).Value = Request.Cookies["RandomCode"].Value;

            OleDbDataReader myReader;
            // i stays true unless a matching row is read, and it decides whether the login prompt
            // is written at the end.
            bool i = true;
            try
            {
                // CloseConnection ties the reader to MyConn, so closing the reader also closes the
                // connection.
                myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception exce)
            {
                // A failed query is only logged; the reader stays null, i stays true, and the user
                // gets the login prompt.
                myReader = null;
                SystemError.CreateErrorLog(exce.Message);
            }
            if (myReader != null)
            {
                if (myReader.Read())
                {
                    i = false;
                    UserName1.Value = myReader["UserName"].ToString();
                    // Sex is stored as a code: "1" checks Sex1, "2" checks Sex2, and any other
                    // value leaves both unchecked.
                    if (myReader["Sex"].ToString().Trim() == "1")
                        Sex1.Checked = true;
                    if (myReader["Sex"].ToString().Trim() == "2")
                        Sex2.Checked = true;
                    Email1.Value = myReader["Email"].ToString();
                    HomePage1.Value = (myReader["HomePage"].ToString().Trim() == "") ? "http://" : myReader["HomePage"].ToString();
                    CompanyName1.Value = myReader["CompanyName"].ToString();
                    Add1.Value = myReader["Add"].ToString();
                    Receiver1.Value = myReader["Receiver"].ToString();
                    Postcode1.Value = myReader["Postcode"].ToString();
                    Phone1.Value = myReader["Phone"].ToString();
                    Mobile1.Value = myReader["Mobile"].ToString();
                    Fax1.Value = myReader["Fax"].ToString();
                }
                myReader.Close();
            }
            // Closes the connection on every path, including the one where ExecuteReader threw and
            // no reader exists.
            if (MyConn != null)
            {
                MyConn.Close();
            }
            if (i)
            {
                // Written straight into the response; it shows an alert and then navigates the
                // browser to Landing.aspx.
                HttpContext.Current.Response.Write("<script>alert('请先登陆！');" + "location='Landing.aspx';</script>");
            }
        }

        protected void CheckName_Click(object sender, EventArgs e)
        {
            int num = 0;
            if (num > 0)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "yes", "<script>alert('会员名已经存在！')</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "no", "<script>alert('可以注册')</script>");
            }
        }

        /// <summary>
        /// Save handler. ModifyMember does the validation and the update. Only on success is
        /// OrderSheet synced and a success script written; otherwise a generic alert is registered
        /// unless CheckData has already shown its own.
        /// </summary>
        protected void Regist_Click(object sender, EventArgs e)
        {
            int num = 0;
            if (num <= 0 || (num > 0 && strUserName == UserName1.Value))
            {
                bool flag = ModifyMember();
                if (flag == true)
                {
                    // OrderSheet is touched only after the MemberUser update reports at least one
                    // changed row.
                    ModifyOrdersheet();
                    try
                    {
                        if (strUserName != UserName)
                        {
                            // Expires the 95cUserName cookie by setting its expiry 24 hours in the
                            // past and re-adding it to the response, so the browser discards it
                            // before being sent to log in again.
                            HttpCookie myCookieVis = (HttpCookie)Request.Cookies["95cUserName"];
                            if (myCookieVis != null)
                            {
                                myCookieVis.Expires = DateTime.Now.AddHours(-24);
                                HttpContext.Current.Response.Cookies.Add(myCookieVis);
                            }
                            Response.Write("<script>alert('修改会员信息成功！由于您已更改用户名，请重新登陆！');" + "location='95cLanding.aspx';</script>");
                        }
                        else
                        {
                            // Writes an alert and reloads this page with the user name in the
                            // query string.
                            Response.Write("<script>alert('修改会员信息成功！');" + "location='Member_ModifyInfo.aspx?UserName=" + strUserName + "';</script>");
                        }
                    }
                    catch (Exception exce)
                    {
                        SystemError.CreateErrorLog("修改会员信息错误： " + exce.ToString());
                    }
                    finally
                    {
                        if (MyConn != null)
                        {
                            MyConn.Close();
                        }
                    }
                }
                else
                {
                    // CheckData sets HiddenCheckErr to "Error" after listing its problems, and
                    // this test skips the second, generic alert in that case.
                    if (this.HiddenCheckErr.Value != "Error")
                    {
                        this.HiddenCheckErr.Value = "";
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "add", "<script language=javascript> window.alert('修改会员信息失败！请检查是否有非法字符。');</script>");
                    }
                }
            }
            else
            {
                if (UserName1.Value != "")
                    this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "name", "<script language=javascript> window.alert('会员名已经存在！');</script>");
            }
        }
        /// <summary>
        /// Copies the trimmed form values into the fields. The name comes from ViewState and goes
        /// into both strUserName and UserName; the UserName1 box is not read here.
        /// </summary>
        private void GetValue()
        {
            strUserName = UserName = (string)ViewState["UserName"];
            // This value is replaced in ModifyMember by a code taken from which radio button is
            // checked.
            Sex = Sex1.Value;
            Email = Email1.Value.Trim();
            HomePage = HomePage1.Value.Trim();
            CompanyName = CompanyName1.Value.Trim();
            Add = Add1.Value.Trim();
            Receiver = Receiver1.Value.Trim();
            Postcode = Postcode1.Value.Trim();
            Phone = Phone1.Value.Trim();
            Mobile = Mobile1.Value.Trim();
            Fax = Fax1.Value.Trim();
        }
        /// <summary>
        /// Returns true when any field fails. Every pattern begins with ^$|, so each field may be
        /// left empty. On failure it marks HiddenCheckErr, registers one alert listing every
        /// problem, and rebinds the form from the database, which replaces the values the user
        /// typed.
        /// </summary>
        private bool CheckData()
        {
            System.Text.StringBuilder Err = new System.Text.StringBuilder("");
            bool i = false;
            if (!System.Text.RegularExpressions.Regex.IsMatch(Email, @"^$|^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$"))
            {
                i = true;
                Err.Append("      您的Email格式不对。                               \\n");
            }
            if (!System.Text.RegularExpressions.Regex.IsMatch(HomePage, @"^$|^http://$|^http://([\w-]+\.)+[\w-]+(/[\w-./?%&=]*)?$"))
            {
                i = true;
                Err.Append("      公司网址格式不对。                               \\n");
            }
            // Six digits with a non-zero first digit: "100080" passes, "012345" and "10008" fail.
            if (!System.Text.RegularExpressions.Regex.IsMatch(Postcode, @"^$|^[1-9]\d{5}(?!\d)$"))
            {
                i = true;
                Err.Append("      邮政编码格式不对。                               \\n");
            }
            // An optional "+", one digit, then at least six more digits or hyphens: "010-1234"
            // passes (0, then seven characters), while "12345" is too short.
            if (!System.Text.RegularExpressions.Regex.IsMatch(Phone, @"^$|^\+?\d[-\d]{6,}$"))
            {
                i = true;
                Err.Append("      电话格式不对。                               \\n");
            }
            // Exactly eleven digits starting with 1.
            if (!System.Text.RegularExpressions.Regex.IsMatch(Mobile, @"^$|^1[0-9]{10}$"))
            {
                i = true;
                Err.Append("      手机号格式不对。                               \\n");
            }
            if (!System.Text.RegularExpressions.Regex.IsMatch(Fax, @"^$|^\+?\d[-\d]{6,}$"))
            {
                i = true;
                Err.Append("      传真格式不对。                               \\n");
            }
            if (i)
            {
                //根据页面验证，如果出现错误，则继续返回修改信息
                HiddenCheckErr.Value = "Error";
                // The \\n sequences reach the script as \n escapes, so each problem appears on its
                // own line in the alert.
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "Windows", "<script language=javascript> window.alert('由于以下的原因不能修改会员信息！\\n\\n" + Err.ToString() + "');</script>");
                DataToBind();
            }
            return i;
        }
        /// <summary>
        /// Returns true only when validation passes and the UPDATE changes at least one row. A
        /// validation failure, zero changed rows, or a caught exception (which is logged) all
        /// return false.
        /// </summary>
        private bool ModifyMember()
        {
            GetValue();
            if (!CheckData())
            {
                if (HomePage == "http://")
                {
                    HomePage = "";
                }
                // Stores "1" for Sex1, "2" for Sex2, and "0" when neither button is checked.
                if (Sex1.Checked == true)
                {
                    Sex = "1";
                }
                else
                {
                    Sex = Sex2.Checked ? "2" : "0";
                }
                try
                {
                    MyConn = dal1.MyConn;
                    MyConn.Open();
                    // OLE DB binds parameters by position, not by name, so the Add calls below
                    // must follow the placeholder order in this text; the padded parameter names
                    // play no part.
                    System.Text.StringBuilder myCommandStr = new System.Text.StringBuilder("Update MemberUser Set UserName=@UserName,Sex=@Sex,Email=@Email,HomePage=@HomePage,CompanyName=@CompanyName,[Add]=@Add,Receiver=@Receiver,Postcode=@Postcode,Phone=@Phone,Mobile=@Mobile,Fax=@Fax  where  UserName=@OldUserName");
                    OleDbCommand myCommand = new OleDbCommand(myCommandStr.ToString(), MyConn);
                    myCommand.Parameters.Add("@UserName   ", OleDbType.VarChar, 100).Value = UserName;
                    myCommand.Parameters.Add("@Sex        ", OleDbType.VarChar, 100).Value = Sex;
                    myCommand.Parameters.Add("@Email      ", OleDbType.VarChar, 100).Value = Email;
                    myCommand.Parameters.Add("@HomePage   ", OleDbType.VarChar, 100).Value = HomePage;
                    myCommand.Parameters.Add("@CompanyName", OleDbType.VarChar, 100).Value = CompanyName;
                    myCommand.Parameters.Add("@Add        ", OleDbType.VarChar, 100).Value = Add;
                    myCommand.Parameters.Add("@Receiver   ", OleDbType.VarChar, 100).Value = Receiver;
                    myCommand.Parameters.Add("@Postcode   ", OleDbType.VarChar, 100).Value = Postcode;
                    myCommand.Parameters.Add("@Phone      ", OleDbType.VarChar, 100).Value = Phone;
                    myCommand.Parameters.Add("@Mobile     ", OleDbType.VarChar, 100).Value = Mobile;
                    myCommand.Parameters.Add("@Fax        ", OleDbType.VarChar, 100).Value = Fax;
                    // The row is found by the name read from ViewState, which is also the value
                    // written to UserName above.
                    myCommand.Parameters.Add("@OldUserName", OleDbType.VarChar, 100).Value = strUserName ?? "";
                    // ExecuteNonQuery returns the number of affected rows, and that number decides
                    // success.
                    int i = Convert.ToInt32(myCommand.ExecuteNonQuery());
                    MyConn.Close();
                    if (i > 0)
                    {
                        return true;
                    }
                    else
                    {
                        // Zero changed rows: this registers its own alert and returns false, so
                        // Regist_Click takes its failure branch.
                        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "add1", "<script language=javascript> window.alert('修改会员信息失败！请检查是否含有非法字符。');</script>");
                        return false;
                    }
                }
                catch (Exception exce)
                {
                    SystemError.CreateErrorLog("修改会员信息错误： " + exce.ToString());
                }
                finally
                {
                    if (MyConn != null)
                    {
                        MyConn.Close();
                    }

                }
            }
            else
            {
                return false;
            }
            // Reached only after an exception was caught and logged.
            return false;
        }

        protected void Reset_Click(object sender, EventArgs e)
        {
            // Reloads the page; the appended Math.random() makes each URL different.
            Response.Write("<script>location='Member_ModifyInfo.aspx?UserName=" + strUserName + "&'+Math.random();</script>");
        }

        /// <summary>
        /// Copies mobile, receiver and address onto every OrderSheet row whose sub_name is the user
        /// name. Phone and Postcode are written only when non-empty, so an empty value leaves the
        /// stored one as it was. Four branches build the matching statement and parameter list, and
        /// errors are only logged.
        /// </summary>
        private void ModifyOrdersheet()
        {
            try
            {
                MyConn = dal1.MyConn;
                MyConn.Open();
                string strUpdate;
                OleDbCommand myCommand = null;
                // Example: Phone "" with Postcode "100080" takes the second branch, which sets
                // sub_topost but leaves sub_fromtel alone.
                if (Phone == ""
                && Postcode == "")
                {
                    strUpdate = "Update OrderSheet Set sub_frommobile=@sub_frommobile, sub_to=@sub_to, sub_toadds=@sub_toadds where sub_name=@sub_name";
                    myCommand = new OleDbCommand(strUpdate, MyConn);
                    myCommand.Parameters.Add("@sub_frommobile      ", OleDbType.VarChar, 100).Value = Mobile;
                    myCommand.Parameters.Add("@sub_to   ", OleDbType.VarChar, 100).Value = Receiver;
                    myCommand.Parameters.Add("@sub_toadds", OleDbType.VarChar, 100).Value = Add;
                }
                else if (Phone == "")
                {
                    strUpdate = "Update OrderSheet Set sub_frommobile=@sub_frommobile, sub_to=@sub_to, sub_toadds=@sub_toadds,sub_topost=@sub_topost where sub_name=@sub_name";
                    myCommand = new OleDbCommand(strUpdate, MyConn);
                    myCommand.Parameters.Add("@sub_frommobile      ", OleDbType.VarChar, 100).Value = Mobile;
                    myCommand.Parameters.Add("@sub_to   ", OleDbType.VarChar, 100).Value = Receiver;
                    myCommand.Parameters.Add("@sub_toadds", OleDbType.VarChar, 100).Value = Add;
                    myCommand.Parameters.Add("@sub_topost        ", OleDbType.VarChar, 100).Value = Postcode;
                }
                else if (Postcode == "")
                {
                    strUpdate = "Update OrderSheet Set sub_fromtel=@sub_fromtel ,sub_frommobile=@sub_frommobile, sub_to=@sub_to, sub_toadds=@sub_toadds where sub_name=@sub_name";
                    myCommand = new OleDbCommand(strUpdate, MyConn);
                    myCommand.Parameters.Add("@sub_fromtel        ", OleDbType.VarChar, 100).Value = Phone;
                    myCommand.Parameters.Add("@sub_frommobile      ", OleDbType.VarChar, 100).Value = Mobile;
                    myCommand.Parameters.Add("@sub_to   ", OleDbType.VarChar, 100).Value = Receiver;
                    myCommand.Parameters.Add("@sub_toadds", OleDbType.VarChar, 100).Value = Add;
                }
                else
                {
                    strUpdate = "Update OrderSheet Set sub_fromtel=@sub_fromtel ,sub_frommobile=@sub_frommobile, sub_to=@sub_to, sub_toadds=@sub_toadds,sub_topost=@sub_topost where  sub_name=@sub_name";
                    myCommand = new OleDbCommand(strUpdate, MyConn);
                    myCommand.Parameters.Add("@sub_fromtel        ", OleDbType.VarChar, 100).Value = Phone;
                    myCommand.Parameters.Add("@sub_frommobile      ", OleDbType.VarChar, 100).Value = Mobile;
                    myCommand.Parameters.Add("@sub_to   ", OleDbType.VarChar, 100).Value = Receiver;
                    myCommand.Parameters.Add("@sub_toadds", OleDbType.VarChar, 100).Value = Add;
                    myCommand.Parameters.Add("@sub_topost        ", OleDbType.VarChar, 100).Value = Postcode;

                }
                // Added after the branch because the WHERE placeholder comes last in all four
                // statements, and parameters bind by position.
                myCommand.Parameters.Add("@sub_name", OleDbType.VarChar, 100).Value = strUserName ?? "";
                myCommand.ExecuteNonQuery();
                MyConn.Close();
            }
            catch (Exception exce)
            {
                SystemError.CreateErrorLog("修改定单信息错误： " + exce.ToString());
            }
            finally
            {
                if (MyConn != null)
                {
                    MyConn.Close();
                }
            }
        }

        /// <summary>
        /// Shared connection field; each method reassigns it from dal1 and closes it in its finally
        /// block.
        /// </summary>
        OleDbConnection MyConn;
        /// <summary>
        /// Protected so the page markup can read the name and the title.
        /// </summary>
        protected string strUserName;
        protected string strTitle;
        private string UserName;
        private string Sex;
        private string Email;
        private string HomePage;
        private string CompanyName;
        private string Add;
        private string Receiver;
        private string Postcode;
        private string Phone;
        private string Mobile;
        private string Fax;

        /// <summary>
        /// Server controls declared for the markup; the form fields are the ones GetValue reads and
        /// DataToBind fills.
        /// </summary>
        protected Top Top1;
        protected MemberLeft Left1;
        protected HtmlForm form1;
        protected HtmlInputText UserName1;
        protected Label LabelUserName;
        protected HtmlInputRadioButton Sex1;
        protected HtmlInputRadioButton Sex2;
        protected HtmlInputText Email1;
        protected Label LabelEmail;
        protected HtmlInputText HomePage1;
        protected Label LabelHomePage;
        protected HtmlInputText CompanyName1;
        protected Label LabelCompanyName;
        protected HtmlInputText Add1;
        protected Label LabelAdd;
        protected HtmlInputText Receiver1;
        protected Label LabelReceiver;
        protected HtmlInputText Postcode1;
        protected Label LabelPostcode;
        protected HtmlInputText Phone1;
        protected Label LabelPhone;
        protected HtmlInputText Mobile1;
        protected Label LabelMobile;
        protected HtmlInputText Fax1;
        protected Label LabelFax;
        protected Button Regist;
        protected Button Reset;
        protected HtmlInputHidden HiddenCheckErr;
    }
}
