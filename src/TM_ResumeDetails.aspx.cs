/*
 * Shows one QH_Resume row, picked by the id query-string value, and lets a logged-in user change
 * its state, delete it or go back to ResumeManage.aspx. Page_Load checks the login with
 * Commen1.JudgeLogin and fills the labels through DataToBind only on the first request.
 * ChangeState_Click stores the state chosen in SubState and then calls DataToBind again so the
 * shown state matches the stored one. Every handler and DataToBind read the id from the query
 * string, not from view state.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BLL1;

/// <summary>
///简历详细
/// </summary>
public class ResumeDetails : System.Web.UI.Page
{
    protected HtmlHead Head1;
    protected HtmlForm form1;
    protected Label jobname;
    protected Label LabelName;
    protected Label LabelSex;
    protected Label LabelMarry;
    protected Label LabelBirthday;
    protected Label LabelStature;
    protected Label LabelSchool;
    protected Label LabelStudydegree;
    protected Label LabelSpecialty;
    protected Label LabelGradyear;
    protected Label LabelResidence;
    protected HtmlTextArea Edulevel1;
    protected HtmlTextArea Experience1;
    protected Label LabelPhone;
    protected Label LabelMobile;
    protected Label LabelEmail;
    protected Label LabelPostcode;
    protected Label LabelAdd;
    protected Label Labelstate;
    protected HtmlSelect SubState;
    protected Button ChangeState;
    protected Button ButtonDel;
    protected Button ButtonReturn;

    protected void Page_Load(object sender, EventArgs e)
    {
        // When JudgeLogin returns false, loading stops here and nothing is bound on this request.
        if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))//判断是否成功登陆
            return;

        // Binding only on the first request keeps the SubState choice the user posted back from
        // being overwritten before ChangeState_Click reads it.
        if (!IsPostBack)
        {
            DataToBind();
        }
    }

    #region 绑定

    private void DataToBind()
    {
        string id = Request.QueryString["id"];

        if (!string.IsNullOrEmpty(id))
        {
            try
            {
                // The column order fixes the array indexes used below: 0 is Position, 4 Birthday,
                // 9 Gradyear and 18 state. The 19 passed to ReadDataReaderStringArray matches this
                // count of columns.
                string sql = "[Position],[Name],[Sex],[Marry],[Birthday],[Stature],[School],Studydegree,Specialty,Gradyear,[Residence],Edulevel,[Experience],[Phone],[Mobile],[Email],[Postcode],[Add],[state]";
                string[] colums = Bll1.DAL1.ReadDataReaderStringArray("select " + sql + " from QH_Resume where id=" + int.Parse(id), 19);
                // A null state in the last slot makes the method return with no label filled.
                if (null == colums[18]) return;
                jobname.Text = HttpUtility.HtmlEncode(colums[0]);
                LabelName.Text = HttpUtility.HtmlEncode(colums[1]);
                LabelSex.Text = HttpUtility.HtmlEncode(colums[2]);
                LabelMarry.Text = HttpUtility.HtmlEncode(colums[3]);
                // The pattern accepts a real calendar date, with optional '-' separators and Feb
                // 29 only in leap years, followed by ' 0:00:00'. Only such text is parsed and cut
                // to yyyy-MM-dd, so '1990-5-3 0:00:00' becomes '1990-05-03'; any other text is
                // shown HTML-encoded as stored.
                if (!System.Text.RegularExpressions.Regex.IsMatch(colums[4].Trim(), @"^(?:(?!0000)[0-9]{4}([-]?)(?:(?:0?[1-9]|1[0-2])([-]?)(?:0?[1-9]|1[0-9]|2[0-8])|(?:0?[13-9]|1[0-2])([-]?)(?:29|30)|(?:0?[13578]|1[02])([-]?)31)|(?:[0-9]{2}(?:0[48]|[2468][048]|[13579][26])|(?:0[48]|[2468][048]|[13579][26])00)([-]?)0?2([-]?)29) 0:00:00$"))
                {
                    LabelBirthday.Text = HttpUtility.HtmlEncode(colums[4].Trim());
                }
                else
                {
                    LabelBirthday.Text = DateTime.Parse(colums[4].Trim()).ToString("yyyy-MM-dd");
                }
                LabelStature.Text = HttpUtility.HtmlEncode(colums[5]) + "cm";
                LabelSchool.Text = HttpUtility.HtmlEncode(colums[6]);
                LabelStudydegree.Text = HttpUtility.HtmlEncode(colums[7]);
                LabelSpecialty.Text = HttpUtility.HtmlEncode(colums[8]);
                // Gradyear follows the same date rule as Birthday.
                if (!System.Text.RegularExpressions.Regex.IsMatch(colums[9].Trim(), @"^(?:(?!0000)[0-9]{4}([-]?)(?:(?:0?[1-9]|1[0-2])([-]?)(?:0?[1-9]|1[0-9]|2[0-8])|(?:0?[13-9]|1[0-2])([-]?)(?:29|30)|(?:0?[13578]|1[02])([-]?)31)|(?:[0-9]{2}(?:0[48]|[2468][048]|[13579][26])|(?:0[48]|[2468][048]|[13579][26])00)([-]?)0?2([-]?)29) 0:00:00$"))
                {
                    LabelGradyear.Text = HttpUtility.HtmlEncode(colums[9].Trim());
                }
                else
                {
                    LabelGradyear.Text = DateTime.Parse(colums[9].Trim()).ToString("yyyy-MM-dd");
                }
                LabelResidence.Text = HttpUtility.HtmlEncode(colums[10]);
                Edulevel1.Value = colums[11];
                Experience1.Value = colums[12];
                LabelPhone.Text = HttpUtility.HtmlEncode(colums[13]);
                LabelMobile.Text = HttpUtility.HtmlEncode(colums[14]);
                LabelEmail.Text = HttpUtility.HtmlEncode(colums[15]);
                LabelPostcode.Text = HttpUtility.HtmlEncode(colums[16]);
                LabelAdd.Text = HttpUtility.HtmlEncode(colums[17]);
                
                // Only the exact string "0" counts as 未处理 and selects the first SubState option.
                // Any other value, such as "1", shows 已处理 and selects the second.
                Labelstate.Text = colums[18] == "0" ? "未处理" : "已处理";
                SubState.SelectedIndex = colums[18] == "0" ? 0 : 1;
            }
            catch (Exception ex)
            {
                // Exceptions from the query, from int.Parse of a non-numeric id or from
                // DateTime.Parse are logged. The page then renders with whatever labels were set
                // before the failure.
                SystemError.CreateErrorLog("读简历错误： " + ex.ToString());
            }
        }
    }
    #endregion

    #region 事件处理

    protected void ChangeState_Click(object sender, EventArgs e)
    {
        string id = Request.QueryString["id"];
        if (string.IsNullOrEmpty(id)) return;
        try
        {
            // Both values go through int.Parse, so a non-numeric option value or id throws and is
            // handled by the catch below.
            Bll1.DAL1.ExecuteNonQuery("Update QH_Resume Set state=" + int.Parse(SubState.Value) + "  where id=" + int.Parse(id));
        }
        catch (Exception ex)
        {
            SystemError.CreateErrorLog("修改简历状态错误： " + ex.ToString());
            // The alert is registered as a startup script, so it runs when the returned page
            // loads. DataToBind still runs afterwards and shows the unchanged state.
            ClientScript.RegisterStartupScript(GetType(), "ChangeStateError", "alert('修改简历状态失败');", true);
        }
        DataToBind();
    }
    #endregion

    /// <summary>
    /// No catch surrounds this handler, so a non-numeric id throws from int.Parse before the delete
    /// and the redirect.
    /// </summary>
    protected void ButtonDel_Click(object sender, EventArgs e)
    {
        string id = Request.QueryString["id"];
        if (string.IsNullOrEmpty(id)) return;
        Bll1.DAL1.ExecuteNonQuery("delete from QH_Resume where id=" + int.Parse(id));
        Response.Redirect("ResumeManage.aspx");
    }
    protected void ButtonReturn_Click(object sender, EventArgs e)
    {
        Response.Redirect("ResumeManage.aspx");
    }

    #region Web 窗体设计器生成的代码

    /// <summary>
    /// Every query on this page goes through the DAL1 member of this per-page instance.
    /// </summary>
    BLL1.BLL Bll1 = new BLL1.BLL();

    #endregion


}
