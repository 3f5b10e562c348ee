namespace CmsApp20.CmsBack
{
    public partial class QH_QQModify
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton Type1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton Type2;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton Type3;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton Type4;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton Type5;
        protected global::System.Web.UI.HtmlControls.HtmlInputText no_order;
        protected global::System.Web.UI.HtmlControls.HtmlInputText title;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trNum;
        protected global::System.Web.UI.HtmlControls.HtmlInputText QQNum;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trQrcode;
        protected global::System.Web.UI.HtmlControls.HtmlInputText columnimg;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile upload1;
        protected global::System.Web.UI.WebControls.Button BtnSave;
        protected global::System.Web.UI.WebControls.Button BtnReset;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.HiddenField HdnNum;
    }
}
