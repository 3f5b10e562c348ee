namespace CmsApp20.MemberManage
{
    public partial class orders
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;
        protected global::System.Web.UI.WebControls.DataGrid GgGrid;
        protected global::System.Web.UI.WebControls.Literal ProductNum;
        protected global::System.Web.UI.WebControls.Literal TotalPrice;
        protected global::System.Web.UI.HtmlControls.HtmlInputText UserName1;
        protected global::System.Web.UI.WebControls.Label LabelUserName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Phone1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Mobile1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Email1;
        protected global::System.Web.UI.WebControls.Label LabelEmail;
        protected global::System.Web.UI.HtmlControls.HtmlInputText AddOrder;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Postcode1;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Button ButtonCopy;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Receiver1;
        protected global::System.Web.UI.WebControls.Label LabelReceiver;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Phone2;
        protected global::System.Web.UI.WebControls.Label LabelPhone;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Mobile2;
        protected global::System.Web.UI.WebControls.Label LabelMobile;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Email2;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.HtmlControls.HtmlInputText AddReceiver;
        protected global::System.Web.UI.WebControls.Label LabelAdd;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Postcode2;
        protected global::System.Web.UI.WebControls.Label LabelPostcode;
        protected global::System.Web.UI.WebControls.Button Regist;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HiddenCheckErr;
        protected global::System.Web.UI.WebControls.HiddenField HiddenBasket;
        protected global::System.Web.UI.WebControls.HiddenField HiddenSubNum;
        protected global::System.Web.UI.WebControls.HiddenField HiddenBasketEmpty;
        protected global::System.Web.UI.WebControls.HiddenField HiddenTotleCash;
    }
}
