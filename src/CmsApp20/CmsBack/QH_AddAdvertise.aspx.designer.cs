namespace CmsApp20.CmsBack
{
    public partial class QH_AddAdvertise
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText order;
        protected global::System.Web.UI.HtmlControls.HtmlInputText title;
        protected global::System.Web.UI.HtmlControls.HtmlInputText linkUrl;
        protected global::System.Web.UI.HtmlControls.HtmlInputText WordContent;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ImageUrl;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile upload1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Width;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Height;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea JsCode;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton LinkType1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton LinkType2;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton LinkType3;
        protected global::System.Web.UI.WebControls.Button BtnSave;
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
