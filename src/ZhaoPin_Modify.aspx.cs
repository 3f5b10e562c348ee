/*
 * Edits the one posting named by the id query string. Load reads seven columns into the form, and
 * Submit cleans and writes them back in the same way the add page builds its insert. Reset reloads
 * the stored values over any edits, and Cancel returns to the listing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class ZhaoPin_Modify : System.Web.UI.Page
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
            DataToBind();

        }
    }

    private void DataToBind()
    {
        string sid = Request.QueryString["id"];
        int id;
        // A missing or non-numeric id leaves the fields empty. The query is built from the parsed
        // integer.
        if (!string.IsNullOrEmpty(sid) && int.TryParse(sid, out id))
        {
            // The array follows the select order. Empty date strings stay empty, and other dates
            // are parsed and reformatted as yyyy-MM-dd.
            string[] str = Bll1.DAL1.ReadDataReaderStringArray("select 职位名称,工作地点,工资待遇,需求人数,发布日期,有效期限,具体要求 from QH_ZhaoPin where id=" + id, 7);
            TxtTitle.Text = str[0];
            TextBoxPlace.Text = str[1];
            TextBoxSalary.Text = str[2];
            TextBoxNumber.Text = str[3];
            TextBoxdate.Text = str[4]==""?"": DateTime.Parse(str[4]).ToString("yyyy-MM-dd");
            TextBoxPeriod.Text = str[5]==""?"":DateTime.Parse(str[5]).ToString("yyyy-MM-dd");
            TxtContent.Value = str[6];
        }
    }
    protected void BtnSubmit_Click(object sender, EventArgs e)
    {
        try
        {
            // On submit, the id is read again from the query string as raw text and bound as the
            // @id parameter.
            string sid = Request.QueryString["id"];
            string Titles = FunStr(TxtTitle.Text);
            string WorkPlace = FunStr(TextBoxPlace.Text);
            string Salary = FunStr(TextBoxSalary.Text);
            string People = FunStr(TextBoxNumber.Text);
            string Releasedate = FunStr(TextBoxdate.Text);
            string Expiration = FunStr(TextBoxPeriod.Text);
            string Contents = FunStr(TxtContent.Value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&#39;", "'"));

            if (Releasedate.Trim() == "")
            {
                Releasedate = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            // The id comes last because WHERE ID=@id is the last placeholder in the SQL.
            string colName = "职位名称,工作地点,工资待遇,需求人数,发布日期,有效期限,具体要求,id";

            string[] colValue = { Titles, WorkPlace, Salary, People, Releasedate, Expiration, Contents,sid };
            string sqltext = "update QH_ZhaoPin set 职位名称=@职位名称,工作地点=@工作地点,工资待遇=@工资待遇,需求人数=@需求人数,发布日期=@发布日期,有效期限=@有效期限,具体要求=@具体要求 WHERE ID=@id";
            // Any result other than exactly one row, including an id that matches nothing, shows
            // the failure alert.
            int RetVal = Bll1.UpdateTable(sqltext, colName, colValue);
            if (RetVal == 1)
            {
                Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>alert('招聘信息修改成功！');location='ZhaoPinManage.aspx';</script>");
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
            }
        }
        catch (Exception exp)
        {
            SystemError.CreateErrorLog("添加招聘信息错误： "+exp.ToString());
            Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
        }
    }
    protected void Btnreset_Click(object sender, EventArgs e)
    {
        this.DataToBind();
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
