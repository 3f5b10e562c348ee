/*
 * Lists every job posting in a paged DataGrid and supports deleting one row, opening a row for
 * editing, checking all rows and deleting the checked ones. DataToBind reloads all rows, clamps
 * the grid's current page into range, refreshes the pager buttons and labels through
 * NavigationStateChange, and then binds. Every handler that changes data or the page ends by
 * calling it. The page position lives in the grid's CurrentPageIndex, which survives postbacks,
 * while recordCount and pageCount are plain fields. They start at zero on each request and are
 * recomputed on each bind.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;

public partial class ZhaoPinManage : System.Web.UI.Page
{
    BLL1.BLL Bll1 = new BLL1.BLL();

    private int recordCount;
    private int pageCount;//总页数  
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))
        {
            return;
        }

        if (!IsPostBack)
        {
            DataToBind();
        }
    }

    private void DataToBind()
    {
        try
        {
            // Adds the two date columns formatted as yyyy-MM-dd text. Row binding later parses the
            // expiry value from this form.
            DataSet ds = Bll1.DAL1.GetDataSet("select * ,Format([发布日期],'yyyy-MM-dd') as 发布日期,Format([有效期限],'yyyy-MM-dd') as 有效期限 from QH_ZhaoPin order by id asc");

            this.recordCount = ds.Tables[0].Rows.Count;
            // Rounds up, for example 23 rows with PageSize 10 gives 2.3, which becomes 3 pages.
            this.pageCount = (int)Math.Ceiling((double)this.recordCount / (double)(this.PageSize));//计算总页数   
            // After deletes, the current page can lie past the end. For example, index 2 with 20
            // rows (2 pages) becomes index 1, and an empty list goes to index 0.
            if (recordCount == 0)
            {
                this.GgGrid.CurrentPageIndex = 0;
            }
            else if (this.GgGrid.CurrentPageIndex >= this.pageCount)
            {
                this.GgGrid.CurrentPageIndex = this.pageCount - 1;
            }
            this.NavigationStateChange();//翻页控件状态修改

            GgGrid.DataKeyField = "id";
            GgGrid.DataSource = ds;
            GgGrid.DataBind();
        }
        catch (Exception exp)
        {
            // Failures are only logged, and the grid keeps whatever it showed before.
            SystemError.CreateErrorLog("管理招聘错误： "+exp.ToString());
        }
    }

    protected override void OnInit(EventArgs e)
    {
        // Wires the pager handlers and Page_Load before Load fires.
        InitializeComponent();
        base.OnInit(e);
    }

    private void InitializeComponent()
    {
        this.LBtnFirst.Click += new EventHandler(this.LBtnNavigation_Click);
        this.LBtnPrev.Click += new EventHandler(this.LBtnNavigation_Click);
        this.LBtnNext.Click += new EventHandler(this.LBtnNavigation_Click);
        this.LBtnLast.Click += new EventHandler(this.LBtnNavigation_Click);

        this.Load += new System.EventHandler(this.Page_Load);

    }

    private void LBtnNavigation_Click(object sender, System.EventArgs e)
    {
        // All four pager buttons share this handler, which dispatches on CommandName. Prev and
        // Next rely on NavigationStateChange having disabled them at the ends. Last uses the
        // grid's PageCount, because the pageCount field is still zero at this point in a postback.
        LinkButton btn = (LinkButton)sender;
        try
        {
            switch (btn.CommandName)
            {
                case "First":
                    this.PageIndex = 0; break;
                case "Prev":
                    this.PageIndex--; break;
                case "Next":
                    this.PageIndex++; break;
                case "Last":
                    this.PageIndex = this.PageCount - 1; break;
            }
        }
        catch (Exception exp)
        {

            SystemError.CreateErrorLog("管理新闻页导航错误： "+exp.ToString());
        }

        this.DataToBind();

    }

    /// <summary>
    /// Must run after DataToBind has set pageCount. With one page or none, all four buttons are
    /// disabled. On the first page, First and Prev are disabled. On the last page, Next and Last
    /// are disabled. Otherwise all four are enabled.
    /// </summary>
    public void NavigationStateChange()
    {
        //首页和末页LinkButton状态
        if (this.pageCount <= 1)
        {
            this.LBtnFirst.Enabled = false;
            this.LBtnPrev.Enabled = false;
            this.LBtnNext.Enabled = false;
            this.LBtnLast.Enabled = false;
        }
        else if (this.PageIndex == 0)
        {
            this.LBtnFirst.Enabled = false;
            this.LBtnPrev.Enabled = false;
            this.LBtnNext.Enabled = true;
            this.LBtnLast.Enabled = true;
        }
        else if (this.PageIndex == this.pageCount - 1)
        {
            this.LBtnFirst.Enabled = true;
            this.LBtnPrev.Enabled = true;
            this.LBtnNext.Enabled = false;
            this.LBtnLast.Enabled = false;
        }
        else
        {
            this.LBtnFirst.Enabled = true;
            this.LBtnPrev.Enabled = true;
            this.LBtnNext.Enabled = true;
            this.LBtnLast.Enabled = true;

        }

        //总页数
        if (this.RecordCount == 0)
        {
            this.LtlPageCount.Text = "0";
        }
        else
        {
            this.LtlPageCount.Text = this.pageCount.ToString();
        }

        //当前页
        if (this.RecordCount == 0)
        {
            this.LtlPageIndex.Text = "0";
        }
        else
        {
            this.LtlPageIndex.Text = (this.PageIndex + 1).ToString();
        }

        //每页显示数
        this.LtlPageSize.Text = this.PageSize.ToString();

        //记录数
        this.LtlRecordCount.Text = this.RecordCount.ToString();

        // The check-all box is cleared on every rebind, so it does not stay checked over freshly
        // bound rows.
        CheckBox checkall = (CheckBox)form1.FindControl("Checkboxslctall");
        checkall.Checked = false;
    }

    /// <summary>
    /// Delegates to the grid, unlike the pageCount field that DataToBind computes.
    /// </summary>
    public int PageCount
    {
        get
        {
            return this.GgGrid.PageCount;
        }
    }
    public int PageSize
    {
        get
        {
            return this.GgGrid.PageSize;
        }
    }
    public int PageIndex
    {
        get
        {
            return this.GgGrid.CurrentPageIndex;
        }
        set
        {
            this.GgGrid.CurrentPageIndex = value;
        }
    }
    public int RecordCount
    {
        get
        {
            return this.recordCount;
        }
        set
        {
            recordCount = value;
        }
    }

    protected void GgGrid_DeleteCommand(object source, DataGridCommandEventArgs e)
    {
        // The key comes from DataKeys, which DataToBind fills from the id column. Rebinding
        // afterwards clamps the page if the last row of the last page was removed.
        string id = GgGrid.DataKeys[e.Item.ItemIndex].ToString();
        Bll1.DAL1.ExecuteNonQuery("delete from QH_ZhaoPin where id=" + id);
        recordCount--;
        DataToBind();
    }

    protected void GgGrid_ItemCommand(object source, DataGridCommandEventArgs e)
    {
        // Only the XiuGai command is handled here. The modify page reads the id from the query
        // string.
        string id = GgGrid.DataKeys[e.Item.ItemIndex].ToString();
        if (e.CommandName == "XiuGai")
        {
            Server.Transfer("ZhaoPin_Modify.aspx?id=" + id);
        }
    }
    protected void GgGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
    {
        // Cells[8] must hold the delete LinkButton and Cells[6] the expiry column. The expiry
        // parses to midnight, so a posting that expires today is marked as expired from the start
        // of that day.
        if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
        {
            e.Item.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#9ec0fe'");
            e.Item.Attributes.Add("onmouseout", "this.style.backgroundColor=c");
            ((LinkButton)e.Item.Cells[8].Controls[0]).Attributes.Add("onclick", "return confirm('确认删除?')");
            if (DateTime.Parse(((DataRowView)e.Item.DataItem)["有效期限"].ToString()).CompareTo(DateTime.Now) < 0)
            {
                e.Item.Cells[6].Text += "(已过期)";
            }
        }
        // The footer is normally hidden. With no rows, the footer is shown instead as one spanning
        // cell with a message.
        if (e.Item.ItemType == ListItemType.Footer)
        {
            DataSet ds = (DataSet)GgGrid.DataSource;

            GgGrid.ShowFooter = false;
            if (ds.Tables[0].Rows.Count == 0)
            {
                int count = e.Item.Cells.Count;
                // Removing index 1 count-1 times leaves only cell 0. For example, 9 cells need 8
                // removals.
                for (int i = 1; i < count; i++)
                {
                    e.Item.Cells.RemoveAt(1);
                }
                e.Item.Cells[0].ColumnSpan = count;
                e.Item.Cells[0].Controls.Add(new LiteralControl("     暂且没有任何招聘"));
                e.Item.Cells[0].Style.Add(" padding-left", "20px");
                GgGrid.ShowFooter = true;
            }
        }
    }

    protected void GgGrid_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
    {
        // Page changes from the grid's own pager go through the same rebind and clamp.
        this.GgGrid.CurrentPageIndex = e.NewPageIndex;
        this.DataToBind();
    }
    public void Checkboxslctall_CheckedChanged(object sender, System.EventArgs e)
    {
        CheckBox checkall = (CheckBox)sender;

        // Sets or clears the row checkbox in every bound row. The control ID must match the grid's
        // item template.
        if (checkall.Checked == true)
        {
            foreach (DataGridItem items in this.GgGrid.Items)
            {

                CheckBox checklist = (CheckBox)items.FindControl("chkdeletornot");
                checklist.Checked = true;
            }
        }
        else
        {
            foreach (DataGridItem items in this.GgGrid.Items)
            {

                CheckBox checklist = (CheckBox)items.FindControl("chkdeletornot");
                checklist.Checked = false;
            }
        }
    }

    protected void Buttondelete_Clicked(Object sender, System.EventArgs e)
    {
        int delcount = 0;
        StringBuilder delid = new StringBuilder();
        foreach (DataGridItem items in this.GgGrid.Items)
        {


            CheckBox checklist = (CheckBox)items.FindControl("chkdeletornot");

            if (checklist.Checked)
            {
                string id = GgGrid.DataKeys[items.ItemIndex].ToString();
                // Each id gets a leading comma, and Substring(1) drops the first one. For example,
                // ",3,7" becomes "3,7".
                delid.Append("," + id);
                delcount++;
            }
        }
        if (delid.Length > 0)
        {

            // The count of checked rows is replaced by the count that Delete returns.
            delcount = Bll1.Delete("delete from QH_ZhaoPin where id in(" + delid.ToString().Substring(1) + ")");
        }
        this.recordCount -= delcount;
        this.DataToBind();
    }


    /// <summary>
    /// 替换单双引号
    /// </summary>
    /// <param name="str"></param>
    /// <returns>str</returns>
    public static string FunStrcolon(string str)
    {
        str = str.Replace("'", " ");
        str = str.Replace("\"", " ");
        str = str.Trim();
        return str;
    }
}
