namespace CmsApp20.MemberManage
{
    public partial class RegistrationAll
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Question1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Answer1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Email1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText HomePage1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CompanyName1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Add1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Receiver1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Postcode1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Phone1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Mobile1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Fax1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CheckCode;
        protected global::System.Web.UI.WebControls.Button Regist;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HiddenCheckErr;
    }
}
