/*
 * Loads the one settings row of PayOnlineSet into the form on first view, and writes the form back
 * on submit. SetData fills both gateways' switch, account, key and callback fields, then stores in
 * ViewState whether a row was found. ButtonSubmit_Click uses that flag to choose INSERT or UPDATE,
 * then calls SetData again, so the form ends up showing what the table holds. Each method opens
 * the connection taken from dal1 and closes it before the other one opens it again.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using OleDbHelper;


public class Admin_OnlineCashSet : System.Web.UI.Page
{
    DAL dal1 = new DAL();
    OleDbConnection MyConn;
    protected HtmlForm form1;
    protected HtmlInputRadioButton Online_Open;
    protected HtmlInputRadioButton Online_Close;
    protected HtmlGenericControl SetDiv;
    protected HtmlInputRadioButton tenpayOn;
    protected HtmlInputRadioButton tenpayOff;
    protected HtmlInputText tenpayAcount;
    protected HtmlInputText tenpayPw;
    protected HtmlInputText pay_url_tenpay;
    protected HtmlInputRadioButton chinaBankOn;
    protected HtmlInputRadioButton chinaBankOff;
    protected HtmlInputText chinaBankAcount;
    protected HtmlInputText chinaBankPw;
    protected HtmlInputText pay_url;
    protected HtmlInputText ReceiveUrl;
    protected Button ButtonSubmit;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Commen1.JudgeLogin(this.Page, dal1))
        {
            return;
        }
        if (!IsPostBack)
        {
            SetData();
        }

    }

    void SetData()
    {
       
        bool OnlineOpen = false;
        // Starts as true and becomes false only when a row is read. After a first save into an
        // empty table, the SetData call at the end of the click sets it to false, so the next save
        // updates the row instead of inserting another.
        this.ViewState["DataEmpty"] = true;
        MyConn=dal1.MyConn;
        MyConn.Open();
       
        string strSql = "select top 1  *  from PayOnlineSet ";
        OleDbCommand cmdSelect = new OleDbCommand(strSql, MyConn);
        OleDbDataReader dr;


        try
        {
            // CloseConnection makes dr.Close() close MyConn as well. The later MyConn.Close()
            // covers the case where the query threw and dr is null.
            dr = cmdSelect.ExecuteReader(CommandBehavior.CloseConnection);
        }
        catch (Exception ex)
        {
            dr = null;
            SystemError.CreateErrorLog(ex.ToString());
        }
        if (dr != null)
        {
            if (dr.Read())
            {
                // Only the text "1", after trimming, counts as on. An empty or NULL column reads
                // as off.
                tenpayOn.Checked = dr["pay_tenpayo"].ToString().Trim() == "1";
                tenpayOff.Checked = !tenpayOn.Checked;
                tenpayAcount.Value = dr["pay_tenpay"].ToString();
                tenpayPw.Value = dr["pay_tenpayp"].ToString();
                pay_url_tenpay.Value = dr["pay_url_tenpay"].ToString();


                chinaBankOn.Checked = dr["pay_chinabankon"].ToString().Trim() == "1";
                chinaBankOff.Checked = !chinaBankOn.Checked;
                chinaBankAcount.Value = dr["pay_chinabankaccount"].ToString();
                chinaBankPw.Value =dr["pay_chinabankpw"].ToString();
                pay_url.Value = dr["pay_url"].ToString();
                OnlineOpen=(bool)dr["OnlineOpen"];
                this.ViewState["DataEmpty"] = false;
            }
            dr.Close();

        }
        MyConn.Close();

        // When no row was read, OnlineOpen stays false, so the settings block starts hidden and
        // the save button starts disabled.
        Online_Open.Checked = OnlineOpen;
        Online_Close.Checked = !OnlineOpen;
        if (!OnlineOpen)
        {
            SetDiv.Style["display"] = "none";
            ButtonSubmit.Enabled = false;
        }
        else
        {
            SetDiv.Style["display"] = "";
            ButtonSubmit.Enabled = true;
        }

        Response.Write("<script></script>");
    }
    protected void ButtonSubmit_Click(object sender, EventArgs e)
    {
        try
        {




            MyConn = dal1.MyConn;
            MyConn.Open();
            string strSql = "";
            // The UPDATE has no WHERE clause, so every row in the table takes these values.
            if ((bool)this.ViewState["DataEmpty"] == true)
            {
                strSql = "insert into PayOnlineSet(pay_tenpay,pay_tenpayp,pay_url_tenpay ,pay_tenpayo,pay_chinabankaccount,pay_chinabankpw,pay_chinabankon,pay_url,OnlineOpen) values(@pay_tenpay,@pay_tenpayp,@pay_url_tenpay ,@pay_tenpayo,@pay_chinabankaccount,@pay_chinabankpw,@pay_chinabankon,@pay_url,@OnlineOpen)";
            }
            else
            {
                strSql = "Update PayOnlineSet Set pay_tenpay=@pay_tenpay,pay_tenpayp=@pay_tenpayp,pay_url_tenpay=@pay_url_tenpay ,pay_tenpayo=@pay_tenpayo,pay_chinabankaccount=@pay_chinabankaccount,pay_chinabankpw=@pay_chinabankpw,pay_chinabankon=@pay_chinabankon,pay_url=@pay_url,OnlineOpen=@OnlineOpen ";
            }
            OleDbCommand cmdInsert = new OleDbCommand(strSql, MyConn);
            // OleDb binds parameters by position, not by name. These Add calls must stay in the
            // same order as the placeholders in both SQL strings, and the padded names play no
            // part in binding.
            cmdInsert.Parameters.Add("@pay_tenpay        ", OleDbType.VarChar, 100).Value = tenpayAcount.Value.Trim();
            cmdInsert.Parameters.Add("@pay_tenpayp      ", OleDbType.VarChar, 100).Value = tenpayPw.Value.Trim();
            cmdInsert.Parameters.Add("@pay_url_tenpay", OleDbType.VarChar, 240).Value = pay_url_tenpay.Value.Trim();
            // Stored as 1 or 0, which matches the "1" test SetData uses when it reads the value
            // back.
            cmdInsert.Parameters.Add("@pay_tenpayo   ", OleDbType.Integer, 100).Value = tenpayOn.Checked ? 1 : 0;


            cmdInsert.Parameters.Add("@pay_chinabankaccount        ", OleDbType.VarChar, 100).Value = chinaBankAcount.Value.Trim();
            cmdInsert.Parameters.Add("@pay_chinabankpw      ", OleDbType.VarChar, 100).Value = chinaBankPw.Value.Trim();
            cmdInsert.Parameters.Add("@pay_chinabankon   ", OleDbType.Integer, 100).Value = chinaBankOn.Checked ? 1 : 0;

            cmdInsert.Parameters.Add("@pay_url", OleDbType.VarChar, 240).Value = pay_url.Value.Trim();

            // True only when the posted Online_Open field equals "1". A missing field stores
            // false.
            cmdInsert.Parameters.Add("@OnlineOpen", OleDbType.Boolean).Value = Request.Form["Online_Open"] == "1";
            cmdInsert.ExecuteNonQuery();
            MyConn.Close();
            Response.Write("<script>alert('数据添加成功');</script>");
        }
        catch (Exception ex)
        {
            // On failure the error is logged and no alert is shown. SetData below still reloads
            // the stored values, so what the user typed is lost.
            SystemError.CreateErrorLog("修改在线支付错误： " + ex.ToString());
            if (MyConn != null)
            {
                MyConn.Close();
            }
        }
        SetData();
    }
}
