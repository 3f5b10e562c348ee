namespace CmsApp.CmsBack
{
    public partial class QH_AddDownload
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText no_order;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Author;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Tags;
        protected global::System.Web.UI.WebControls.DropDownList DDLTags;
        protected global::System.Web.UI.HtmlControls.HtmlInputText columnimg;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile upload1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ctitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputText keywords;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea description;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow Content;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea TxtContent;
        protected global::System.Web.UI.WebControls.Button BtnSave;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.HiddenField HdID;
        protected global::System.Web.UI.WebControls.HiddenField HdnPlist;
        protected global::System.Web.UI.WebControls.HiddenField HdnValue;
        protected global::System.Web.UI.WebControls.HiddenField HdnUpNum;
        protected global::System.Web.UI.WebControls.HiddenField HdnImg;
    }
}
