public partial class QH_RelateLinkModify
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.TextBox TagsName;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected global::System.Web.UI.WebControls.TextBox TbLink;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
    protected global::System.Web.UI.WebControls.Button BtnSubmit;
    protected global::System.Web.UI.WebControls.Button BtnReset;
    protected global::System.Web.UI.WebControls.Button Button2;
}
