/*
 * Adds one job posting. The first load prefills today's date as the release date and a date one
 * year later as the expiry. Submit cleans each field with FunStr, uses today when the release date
 * is empty, and inserts the row through UpdateTable with names and values in matching order. On a
 * one-row success it redirects to the listing. Reset clears the fields, and Cancel transfers back
 * to the listing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


public partial class ZhaoPin_Add : System.Web.UI.Page
{
    BLL1.BLL Bll1 = new BLL1.BLL();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
        {
            return;
        }

        if (!this.Page.IsPostBack)
        {
            TextBoxdate.Text = DateTime.Now.ToString("yyyy-MM-dd");
            TextBoxPeriod.Text = DateTime.Now.AddYears(1).ToString("yyyy-MM-dd");
        }
    }

    protected void BtnSubmit_Click(object sender, EventArgs e)
    {
        try
        {
            string Titles = FunStr(TxtTitle.Text);
            string WorkPlace = FunStr(TextBoxPlace.Text);
            string Salary = FunStr(TextBoxSalary.Text);
            string People = FunStr(TextBoxNumber.Text);
            string Releasedate = FunStr(TextBoxdate.Text);
            string Expiration = FunStr(TextBoxPeriod.Text);
            // The textarea's encoded <, > and apostrophe are decoded first. FunStr then turns the
            // restored apostrophe into a curly quote.
            string Contents = FunStr(TxtContent.Value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&#39;", "'"));

            if (Releasedate.Trim() == "")
            {
                Releasedate = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            // The names in this list must match colValue and the @ placeholders in order.
            string colName = "职位名称,工作地点,工资待遇,需求人数,发布日期,有效期限,具体要求";

            string[] colValue = { Titles, WorkPlace, Salary, People, Releasedate, Expiration, Contents };
            string sqltext = "insert into QH_ZhaoPin(职位名称,工作地点,工资待遇,需求人数,发布日期,有效期限,具体要求) values(@职位名称,@工作地点,@工资待遇,@需求人数,@发布日期,@有效期限,@具体要求)";
            // Only exactly one inserted row counts as success. Any exception is logged and shown
            // with the same failure alert.
            int RetVal = Bll1.UpdateTable(sqltext, colName, colValue);
            if (RetVal == 1)
            {
                Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>alert('招聘信息添加成功！');location='ZhaoPinManage.aspx';</script>");
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('添加失败！');</script>");
            }
        }
        catch (Exception exp)
        {
            SystemError.CreateErrorLog("添加招聘信息错误： "+exp.ToString());
            Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('添加失败！');</script>");
        }
    }
    protected void Btnreset_Click(object sender, EventArgs e)
    {
        this.TxtTitle.Text = "";
        this.TextBoxPlace.Text = "";
        this.TextBoxSalary.Text = "";
        this.TextBoxNumber.Text = "";
        // Reset fills the release date in unpadded year-month-day form and leaves the expiry
        // empty.
        this.TextBoxdate.Text = System.DateTime.Now.ToString("yyyy-M-d");
        this.TextBoxPeriod.Text = "";
        this.TxtContent.Value = "";
        Page.DataBind();
    }
    
    /// <summary>
    /// 替换单引号
    /// </summary>
    /// <param name="str"></param>
    /// <returns>str</returns>
    public static string FunStr(string str)
    {
        str = str.Replace("'", "‘");
        str = str.Replace("   ", "&nbsp;");
        str = str.Trim();
        return str;
    }
    protected void Btncancel_Click(object sender, EventArgs e)
    {
        string url = "ZhaoPinManage.aspx";
        Server.Transfer(url);
    }
}
