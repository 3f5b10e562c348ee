public partial class ZhaoPinManage
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.DataGrid GgGrid;
    protected global::System.Web.UI.WebControls.LinkButton LBtnFirst;
    protected global::System.Web.UI.WebControls.LinkButton LBtnPrev;
    protected global::System.Web.UI.WebControls.LinkButton LBtnNext;
    protected global::System.Web.UI.WebControls.LinkButton LBtnLast;
    protected global::System.Web.UI.WebControls.Literal LtlPageIndex;
    protected global::System.Web.UI.WebControls.Literal LtlPageCount;
    protected global::System.Web.UI.WebControls.Literal LtlPageSize;
    protected global::System.Web.UI.WebControls.Literal LtlRecordCount;
    protected global::System.Web.UI.WebControls.CheckBox Checkboxslctall;
    protected global::System.Web.UI.WebControls.Button Buttondelete;
}
