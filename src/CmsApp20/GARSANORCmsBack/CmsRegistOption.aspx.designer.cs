namespace CmsApp20.GARSANORCmsBack
{
    public partial class CmsRegistOption
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox CheckboxUserName;

        protected global::System.Web.UI.WebControls.Label LabelUserName;

        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox CheckboxPassword;

        protected global::System.Web.UI.WebControls.Label LabelPassword;

        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox CheckboxPwdConfirm;

        protected global::System.Web.UI.WebControls.Label LabelPwdConfirm;

        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox CheckboxQuestion;

        protected global::System.Web.UI.WebControls.Label LabelQuestion;

        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox CheckboxAnswer;

        protected global::System.Web.UI.WebControls.Label LabelAnswer;

        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox CheckboxEmail;

        protected global::System.Web.UI.WebControls.Label LabelEmail;

        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox CheckboxHomePage;

        protected global::System.Web.UI.WebControls.Label LabelHomePage;

        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox CheckboxCompanyName;

        protected global::System.Web.UI.WebControls.Label LabelCompanyName;

        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox CheckboxAdd;

        protected global::System.Web.UI.WebControls.Label LabelAdd;

        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox CheckboxReceiver;

        protected global::System.Web.UI.WebControls.Label LabelReceiver;

        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox CheckboxPostcode;

        protected global::System.Web.UI.WebControls.Label LabelPostcode;

        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox CheckboxPhone;

        protected global::System.Web.UI.WebControls.Label LabelPhone;

        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox CheckboxMobile;

        protected global::System.Web.UI.WebControls.Label LabelMobile;

        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox CheckboxFax;

        protected global::System.Web.UI.WebControls.Label LabelFax;

        protected global::System.Web.UI.WebControls.Button BtnSave;

        protected global::System.Web.UI.WebControls.Button BtnReset;
    }
}
