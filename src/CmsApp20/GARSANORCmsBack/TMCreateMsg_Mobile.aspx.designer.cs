namespace CmsApp20.GARSANORCmsBack
{
public partial class TMCreateMsg_Mobile
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Msg;

    protected global::System.Web.UI.WebControls.Button Btn1;
}
}
