namespace CmsApp20.CmsBack
{
    public partial class ZhaoPin_Set
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton On;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton Off;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea RepChar;
        protected global::System.Web.UI.WebControls.Button BtnSave;
        protected global::System.Web.UI.WebControls.Button BtnReset;
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
