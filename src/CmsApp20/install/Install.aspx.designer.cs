namespace CmsApp20.install
{
    public partial class Install
    {
        protected global::System.Web.UI.WebControls.Label LbVersion;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Adminuser;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword PWord;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword PWordRe;
        protected global::System.Web.UI.HtmlControls.HtmlInputText AdminDir;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SiteTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SiteDescription;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SiteKeyword;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CopyrightInfo;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ICPBackup;
        protected global::System.Web.UI.HtmlControls.HtmlSelect TMShowType;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Tel;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Mobile;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Contact;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Email;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Author;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton NBtn3;
    }
}
