/*
 * Stores a job application posted by a client-side script as a new QH_Resume row and answers with
 * a success or failure text. Page_Load reads the form fields as sent and normalizes the height and
 * the graduation date, so each can be stored either as a number or date or as a null. It then runs
 * a single positional-parameter insert with state fixed at 0.
 */
using System;
using System.Text;
using System.Data.OleDb;

/// <summary>
/// 功能描述：AJAX方式（客户端回调）提交个人简历信息。
/// 调 用 者：个人简历填写页
/// </summary>
using System.Text.RegularExpressions;
public partial class AjaxHrAccept : System.Web.UI.Page
{
    BLL1.BLL Bll1 = new BLL1.BLL();
    protected void Page_Load(object sender, EventArgs e)
    {
        int num = 0;
        string Position = Request.Form["Position"];
        string UserName = Request.Form["UserName"];
        string Sex = Request.Form["Sex"];
        string Marry = Request.Form["Marry"];
        string Birthday = Request.Form["Birthday"];
        string Stature = Request.Form["Stature"];
        string School = Request.Form["School"];
        string Studydegree = Request.Form["Studydegree"];
        string Specialty = Request.Form["Specialty"];
        string Gradyear = Request.Form["Gradyear"];
        string Residence = Request.Form["Residence"];
        string Edulevel = Request.Form["Edulevel"];
        string Experience = Request.Form["Experience"];
        string Phone = Request.Form["Phone"];
        string Mobile = Request.Form["Mobile"];
        string Email = Request.Form["Email"];
        string Add = Request.Form["Add"];
        string Postcode = Request.Form["Postcode"];

        // Height must be all digits after trimming; anything else becomes "0", which the parameter
        // list later turns into a database null, so an entered 0 is stored as null too.
        if (!Regex.IsMatch(Stature.Trim(), @"^\d+$"))
            Stature = "0";
        // The pattern accepts only a date with a four-digit year, optional hyphen separators and a
        // day that is valid for its month, including 29 February in leap years; any other input is
        // stored as null.
        if (!Regex.IsMatch(Gradyear.Trim(), @"^(?:(?!0000)[0-9]{4}([-]?)(?:(?:0?[1-9]|1[0-2])([-]?)(?:0?[1-9]|1[0-9]|2[0-8])|(?:0?[13-9]|1[0-2])([-]?)(?:29|30)|(?:0?[13578]|1[02])([-]?)31)|(?:[0-9]{2}(?:0[48]|[2468][048]|[13579][26])|(?:0[48]|[2468][048]|[13579][26])00)([-]?)0?2([-]?)29)$"))
            Gradyear = "";
        else
        {
            Gradyear = Gradyear.Trim();
            DateTime gd;
            // A value like "2008-7-1" is handled by the general parse under the current culture,
            // while a compact "20080701" is accepted by the exact yyyyMMdd parse; both are stored
            // as "2008-07-01".
            if (DateTime.TryParse(Gradyear, out gd) || DateTime.TryParseExact(Gradyear, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out gd))
                Gradyear = gd.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            else
                Gradyear = "";
        }
        try
        {
            StringBuilder sb = new StringBuilder("insert into QH_Resume([Position], [Name], Sex, Marry, Birthday, Stature, School, Studydegree, [Specialty], Gradyear, Residence, Edulevel, Experience, Phone,Mobile,Email,[Add],Postcode,state) ");
            sb.Append("values(@Position,@Name,@Sex,@Marry,@Birthday,@Stature,@School,@Studydegree, ");
            sb.Append("@Specialty,@Gradyear,@Residence,@Edulevel,@Experience,@Phone,@Mobile,@Email,@Add,@Postcode,0)");
            // OleDb matches these by position, so the padded names have no effect, but the order
            // must stay the same as the column list in the insert text.
            OleDbParameter[] para = new OleDbParameter[]{
                      new OleDbParameter("@Position   ",Position),	
                      new OleDbParameter("@Name   ",UserName),
                      new OleDbParameter("@Sex   ",Sex),
                      new OleDbParameter("@Marry     ",Marry),
                      new OleDbParameter("@Birthday        ",Birthday),
                      Stature=="0"? new OleDbParameter("@Stature   ",System.DBNull.Value) :new OleDbParameter("@Stature      ",Convert.ToInt32(Stature)),
                      new OleDbParameter("@School   ",School),
                      new OleDbParameter("@Studydegree",Studydegree),
                      new OleDbParameter("@Specialty        ",Specialty),
                      Gradyear==""? new OleDbParameter("@Gradyear   ",System.DBNull.Value) :new OleDbParameter("@Gradyear   ",Convert.ToDateTime(Gradyear)),
                      new OleDbParameter("@Residence   ",Residence),
                      new OleDbParameter("@Edulevel      ",Edulevel),
                      new OleDbParameter("@Experience     ",Experience),
                      new OleDbParameter("@Phone        ",Phone),
                      new OleDbParameter("@Mobile   ",Mobile),
                      new OleDbParameter("@Email      ",Email),
                      new OleDbParameter("@Add     ",Add),
                      new OleDbParameter("@Postcode        ",Postcode) };
            num = Bll1.DAL1.ExecuteNonQuery(sb.ToString(), para);
        }
        catch(Exception ex) {
            // Errors from building the parameters also land here, for example a digit-only height
            // too large for Convert.ToInt32, along with database errors; num stays 0, so the
            // failure text is written.
            SystemError.CreateErrorLog("添加简历错误： " + ex.ToString());
        }
        if (num > 0)
        {
            Response.Write("简历递交成功！\n我们会尽快与您取得联系，谢谢！");
        }
        else
            Response.Write("简历递交失败！");
        
    }
}
