namespace CmsApp.CmsBack
{
    public partial class QH_ModifyProduct
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText no_order;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Weixin;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Product_id;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Price;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Tags;
        protected global::System.Web.UI.WebControls.DropDownList DDLTags;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Brand;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BrandList;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea Memo1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SpecialName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText LinkUrl;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ctitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputText keywords;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea description;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow Content;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea TxtContent;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell PCList;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow MainUE;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea TxtContent1;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow MobileTr;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow ContentMbl;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea TxtContentMbl;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox Passed;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea UE1;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea UE2;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea UE3;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea UE4;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea UE5;
        protected global::System.Web.UI.WebControls.Button BtnSave;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.HiddenField HdID;
        protected global::System.Web.UI.WebControls.HiddenField HdnPlist;
        protected global::System.Web.UI.WebControls.HiddenField HdnValue;
        protected global::System.Web.UI.WebControls.HiddenField HdnUpNum;
        protected global::System.Web.UI.WebControls.HiddenField HdnImg;
        protected global::System.Web.UI.WebControls.HiddenField HdnUENum;
    }
}
