public partial class QH_RelateLinkDel
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
