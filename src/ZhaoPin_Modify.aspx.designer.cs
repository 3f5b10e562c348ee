public partial class ZhaoPin_Modify
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.TextBox TxtTitle;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected global::System.Web.UI.WebControls.TextBox TextBoxPlace;
    protected global::System.Web.UI.WebControls.TextBox TextBoxSalary;
    protected global::System.Web.UI.WebControls.TextBox TextBoxNumber;
    protected global::System.Web.UI.WebControls.TextBox TextBoxdate;
    protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
    protected global::System.Web.UI.WebControls.TextBox TextBoxPeriod;
    protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow Content;
    protected global::System.Web.UI.HtmlControls.HtmlTextArea TxtContent;
    protected global::System.Web.UI.WebControls.Button BtnSubmit;
    protected global::System.Web.UI.WebControls.Button BtnReset;
    protected global::System.Web.UI.WebControls.Button Button1;
}
