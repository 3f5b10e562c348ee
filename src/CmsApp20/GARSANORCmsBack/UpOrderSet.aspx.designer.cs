namespace CmsApp20.GARSANORCmsBack
{
    public partial class UpOrderSet
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton DD_Open;

        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton DD_Close;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl set;

        protected global::System.Web.UI.HtmlControls.HtmlInputText DDTransID;

        protected global::System.Web.UI.HtmlControls.HtmlInputText DDTransKey;

        protected global::System.Web.UI.HtmlControls.HtmlInputText DDTransUrl;

        protected global::System.Web.UI.WebControls.Button BtnSave;

        protected global::System.Web.UI.WebControls.Button BtnOpen;
    }
}
