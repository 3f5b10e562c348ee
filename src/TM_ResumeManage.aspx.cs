/*
 * Lists QH_Resume rows in a paged DataGrid, filtered by state and position, and deletes them one
 * at a time or as a checked batch. The filter travels in the query string.
 * DropDownListJobs_SelectedIndexChanged builds a WHERE fragment into W and the two list indexes
 * into S and J, then transfers to ResumeManage.aspx. When that page loads without a postback,
 * SetJobTitle, SetResumeState and DataToBind read these values back. DataToBind reloads the whole
 * result set on each call, computes recordCount and pageCount, clamps the grid's page index and
 * calls NavigationStateChange before binding, and the paging and delete handlers all end by
 * calling it.
 */
using System;
using System.Data;


using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Text;
using BLL1;

/// <summary>
///	简历管理
/// </summary>
public class ResumeManage : System.Web.UI.Page
{
    /// <summary>
    /// DAL1 runs the queries and Delete runs the batch delete.
    /// </summary>
    BLL1.BLL Bll1 = new BLL1.BLL();
    /// <summary>
    /// DataToBind sets these from the loaded rows and NavigationStateChange reads them. As page
    /// fields they start at 0 on every request.
    /// </summary>
    int recordCount;
    int pageCount;

    protected HtmlForm form1;
    protected DropDownList DropDownListJobs;
    protected DropDownList DropDownListState;
    protected DataGrid GgGrid;
    protected LinkButton LBtnFirst;
    protected LinkButton LBtnPrev;
    protected LinkButton LBtnNext;
    protected LinkButton LBtnLast;
    protected Literal LtlPageIndex;
    protected Literal LtlPageCount;
    protected Literal LtlPageSize;
    protected Literal LtlRecordCount;
    protected CheckBox Checkboxslctall;
    protected Button Buttondelete;

    /// <summary>
    /// The four pager links share LBtnNavigation_Click and are told apart by CommandName. Page_Load
    /// is attached to Load here as well.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        //
        // 必需的设计器支持
        //
        InitializeComponent();
        base.OnInit(e);
    }

    /// <summary>
    ///设计器支持所需的方法 - 不要使用
    /// 代码编辑器修改此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {
        LBtnFirst.Click += new EventHandler(LBtnNavigation_Click);
        LBtnPrev.Click += new EventHandler(LBtnNavigation_Click);
        LBtnNext.Click += new EventHandler(LBtnNavigation_Click);
        LBtnLast.Click += new EventHandler(LBtnNavigation_Click);
        this.Load += new System.EventHandler(this.Page_Load);

    }
    #region 页导航

    private void LBtnNavigation_Click(object sender, EventArgs e)
    {
        LinkButton s = (LinkButton)sender;

        try
        {
            // Only First, Prev, Next and Last change the index; any other CommandName leaves it as
            // it is.
            switch (s.CommandName)
            {
                case "First":
                    this.PageIndex = 0;
                    break;
                case "Prev":
                    // On page 0 this would be -1. The grid's CurrentPageIndex setter rejects
                    // negative values, and the catch logs the error and leaves the index as it
                    // was.
                    this.PageIndex = this.PageIndex - 1;
                    break;
                case "Next":
                    this.PageIndex = this.PageIndex + 1;
                    break;
                case "Last":
                    // This uses the grid's PageCount property, not the pageCount field, which
                    // DataToBind sets only after this switch.
                    this.PageIndex = this.PageCount - 1;
                    break;
            }
        }
        catch (Exception ex)
        {
            SystemError.CreateErrorLog("管理新闻页导航错误： " + ex.ToString());
        }
        // Rebinding applies the new index, and DataToBind pulls it back if it is past the last
        // page.
        this.DataToBind();
    }

    /// <summary>
    /// 根据页导航状态,设置控件
    /// </summary>
    public void NavigationStateChange()
    {
        //控制导航按钮的状态
        if (this.pageCount <= 1)
        {
            // With zero or one page, all four links are off. The later branches cover the first,
            // last and middle pages; for example, pageCount 3 with PageIndex 2 enables only First
            // and Prev.
            LBtnFirst.Enabled = false;
            LBtnPrev.Enabled = false;
            LBtnNext.Enabled = false;
            LBtnLast.Enabled = false;
        }
        else if (this.PageIndex == 0)
        {
            LBtnFirst.Enabled = false;
            LBtnPrev.Enabled = false;
            LBtnNext.Enabled = true;
            LBtnLast.Enabled = true;
        }
        else if (this.PageIndex == this.pageCount - 1)
        {
            LBtnFirst.Enabled = true;
            LBtnPrev.Enabled = true;
            LBtnNext.Enabled = false;
            LBtnLast.Enabled = false;
        }
        else
        {
            LBtnFirst.Enabled = true;
            LBtnPrev.Enabled = true;
            LBtnNext.Enabled = true;
            LBtnLast.Enabled = true;
        }

        // With no records, both literals show 0 instead of page 1 of 0.
        if (this.RecordCount == 0)
        {
            LtlPageCount.Text = "0";
        }
        else
        {
            LtlPageCount.Text = this.pageCount.ToString();
        }
        if (this.RecordCount == 0)
        {
            LtlPageIndex.Text = "0";
        }
        else
        {
            LtlPageIndex.Text = (this.PageIndex + 1).ToString();
        }
        LtlPageSize.Text = this.PageSize.ToString();
        LtlRecordCount.Text = this.RecordCount.ToString();
        // Every rebind clears the select-all box, because the row checkboxes are recreated
        // unchecked.
        CheckBox CK = (CheckBox)this.form1.FindControl("Checkboxslctall");
        CK.Checked = false;
    }

    #endregion

    #region 属性

    /// <summary>
    /// PageCount and PageSize come from the grid, and PageIndex reads and writes CurrentPageIndex
    /// directly.
    /// </summary>
    public int PageCount
    {
        get { return this.GgGrid.PageCount; }
    }

    public int PageSize
    {
        get { return this.GgGrid.PageSize; }
    }

    public int PageIndex
    {
        get { return this.GgGrid.CurrentPageIndex; }
        set { this.GgGrid.CurrentPageIndex = value; }
    }
    public int RecordCount
    {
        get { return this.recordCount; }
        set { this.recordCount = value; }
    }

    #endregion

    #region 绑定

    protected void Page_Load(object sender, System.EventArgs e)
    {
        if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1))//判断是否成功登陆
            return;
        if (!this.IsPostBack)
        {
            SetJobTitle();
            SetResumeState();
            this.DataToBind();
        }
    }

    protected void SetJobTitle()
    {
        try
        {
            // Positions are the distinct 职位名称 values of QH_ZhaoPin. A 全部岗位 row is inserted at
            // index 0, so index 0 means no position filter.
            DataSet ds = Bll1.DAL1.GetDataSet("select distinct 职位名称 from QH_ZhaoPin ");
            DataRow dr = ds.Tables[0].NewRow();
            dr["职位名称"] = "全部岗位";
            ds.Tables[0].Rows.InsertAt(dr, 0);
            DropDownListJobs.DataSource = ds;
            DropDownListJobs.DataTextField = "职位名称";
            DropDownListJobs.DataBind();
            // J is restored as an index, not as a name. A non-numeric or out-of-range J throws and
            // is logged by the catch.
            DropDownListJobs.SelectedIndex = Request.QueryString["J"] == null ? 0 : int.Parse(Request.QueryString["J"]);
        }
        catch (Exception ex)
        {
            SystemError.CreateErrorLog("读职位名称错误： " + ex.ToString());
        }
    }

    private void SetResumeState()
    {
        string[] s = { "全部简历", "未处理", "已处理" };
        DropDownListState.DataSource = s;
        DropDownListState.DataBind();
        // Indexes 0, 1 and 2 match 全部简历, 未处理 and 已处理. With no catch here, a non-numeric S throws
        // out of Page_Load.
        DropDownListState.SelectedIndex = Request.QueryString["S"] == null ? 0 : int.Parse(Request.QueryString["S"]);
    }

    /// <summary>
    /// 绑定
    /// </summary>
    private void DataToBind()
    {
        string strWhere = Request.QueryString["W"] == null ? "" : Request.QueryString["W"];
        // W is used only when it has the exact shape built in
        // DropDownListJobs_SelectedIndexChanged: an optional ' where state=0 ' or '=1 ' part, then
        // an optional where/and [Position] part with no quote inside the name. For example, '
        // where state=1  and [Position]='X' ' passes, and anything else falls back to no filter.
        if (!System.Text.RegularExpressions.Regex.IsMatch(strWhere, @"^( where state=[01] )?( (where|and) \[Position\]='[^']*' )?$"))
        {
            strWhere = "";
        }
        try
        {
            // DateDiff('yyyy', ...) with Now() and switch are Access SQL functions. The query adds
            // age as the difference in years between Birthday and now, and returns state as 未处理 or
            // 已处理 text.
            string SelectSql = "select *, DateDiff( 'yyyy',  Birthday,   Now()) as age,switch(state=0,'未处理',True,'已处理') as state  from QH_Resume  " + strWhere + " order by id asc";
            DataSet ds = Bll1.DAL1.GetDataSet(SelectSql);
            // The four text columns the grid shows are HTML-encoded in the DataSet before binding.
            foreach (DataRow r in ds.Tables[0].Rows) foreach (string c in new[] { "Position", "Name", "Sex", "Studydegree" }) r[c] = HttpUtility.HtmlEncode(r[c].ToString());
            recordCount = ds.Tables[0].Rows.Count;
            // This is ceiling division: 23 rows with PageSize 10 give 3 pages, and 0 rows give 0
            // pages.
            pageCount = (int)Math.Ceiling((recordCount * 1.0) / this.PageSize);

            // After deletions or a shorter filtered list, the current index can point past the
            // end. For example, index 4 with 3 pages becomes 2.
            if (recordCount == 0)
            {
                this.GgGrid.CurrentPageIndex = 0;
            }
            else if (this.GgGrid.CurrentPageIndex >= pageCount)
            {
                GgGrid.CurrentPageIndex = pageCount - 1;
            }

            // NavigationStateChange runs after the clamp, so the links and literals match the
            // index the grid will use.
            this.NavigationStateChange();

            this.GgGrid.DataKeyField = "id";
            this.GgGrid.DataSource = ds;
            this.GgGrid.DataBind();
        }
        catch (Exception ex)
        {
            SystemError.CreateErrorLog("管理定单错误： " + ex.ToString());
        }
    }
    #endregion

    #region 事件处理

    protected void GgGrid_DeleteCommand(object source, DataGridCommandEventArgs e)
    {
        // DataKeys holds id values because DataToBind sets DataKeyField to "id".
        string 简历编号 = this.GgGrid.DataKeys[e.Item.ItemIndex].ToString();
        Bll1.DAL1.ExecuteNonQuery("delete from QH_Resume where id=" + 简历编号);
        DataToBind();
    }
    protected void GgGrid_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
        string id = GgGrid.DataKeys[e.Item.ItemIndex].ToString();
        // Both commands pass the row id to another page through Server.Transfer; any other command
        // name does nothing here.
        if (e.CommandName == "XiuGai")
        {
            Server.Transfer("QH_News_Xiugai.aspx?id=" + id);
        }
        if (e.CommandName == "Create")
        {
            Server.Transfer("TM_ModifyNewsDetail.aspx?id=" + id);
        }
    }
    protected void GgGrid_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
    {
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            e.Item.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#9ec0fe'");
            e.Item.Attributes.Add("onmouseout", "this.style.backgroundColor=c");

            // The delete link is the first control in the tenth cell. If the user cancels confirm,
            // it returns false and the postback stops.
            LinkButton btnDel = (LinkButton)e.Item.Cells[9].Controls[0];
            btnDel.Attributes.Add("onclick", "return confirm('确认删除?')");

        }

        // The footer stays hidden unless the bound data has no rows. In that case it is collapsed
        // into one cell spanning every column that holds a no-results message.
        if (e.Item.ItemType == ListItemType.Footer)
        {
            DataSet ds = (DataSet)GgGrid.DataSource;
            GgGrid.ShowFooter = false;
            if (ds.Tables[0].Rows.Count == 0)
            {
                int cells = e.Item.Cells.Count;
                for (int i = 1; i < cells; i++)
                {
                    // RemoveAt(1) is called cells-1 times because each removal shifts the next
                    // cell into index 1.
                    e.Item.Cells.RemoveAt(1);
                }
                e.Item.Cells[0].ColumnSpan = cells;

                e.Item.Cells[0].Controls.Add(new LiteralControl("     暂且没有符合条件的简历。"));
                e.Item.Cells[0].Style.Add(" padding-left", "20px");
                GgGrid.ShowFooter = true;
            }
        }
    }

    protected void GgGrid_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
    {
        this.GgGrid.CurrentPageIndex = e.NewPageIndex;

        this.DataToBind();
    }

    public void Checkboxslctall_CheckedChanged(object sender, System.EventArgs e)
    {
        CheckBox CK = (CheckBox)sender;
        // Every row's chkdeletornot box is set to the new select-all value.
        if (CK.Checked)
        {
            foreach (DataGridItem dgr in GgGrid.Items)
            {
                CheckBox CheckboxSelect = (CheckBox)dgr.FindControl("chkdeletornot");
                CheckboxSelect.Checked = true;
            }
        }
        else
        {
            foreach (DataGridItem dgr in GgGrid.Items)
            {
                CheckBox CheckboxSelect = (CheckBox)dgr.FindControl("chkdeletornot");
                CheckboxSelect.Checked = false;
            }
        }

    }

    protected void Buttondelete_Clicked(object sender, System.EventArgs e)
    {
        int num = 0;
        StringBuilder sb = new StringBuilder();
        string sbb;

        foreach (DataGridItem dgr in GgGrid.Items)
        {
            CheckBox CheckboxSelect = (CheckBox)dgr.FindControl("chkdeletornot");
            if (CheckboxSelect.Checked == true)
            {
                // The collected ids build a string such as ',1,5,9', and Substring(1) drops the
                // leading comma before the single IN delete.
                sbb = GgGrid.DataKeys[dgr.ItemIndex].ToString();
                sb.Append("," + sbb);
                num += 1;
            }
        }
        if (sb.Length > 0)
        {
            // From here on, num holds the value returned by Bll1.Delete, not the count of checked
            // rows.
            num = Bll1.Delete("delete from QH_Resume where id in(" + sb.ToString().Substring(1) + ")");
        }
        recordCount -= num;
        DataToBind();
    }
    #endregion

    //过率替换字符
    public static string FunStrcolon(string str)
    {
        // Single and double quotes become spaces and the result is trimmed, so " O'Neil " becomes
        // "O Neil".
        str = str.Replace("'", " ");
        str = str.Replace("\"", " ");
        str = str.Trim();
        return str;
    }
    protected void DropDownListJobs_SelectedIndexChanged(object sender, EventArgs e)
    {
        string whereState = "";
        switch (DropDownListState.Text)
        { 
            case "未处理":
                whereState=" where state=0 ";
                break;
            case "已处理":
                whereState=" where state=1 ";
                break;
        }
        string whereJob;
        whereJob = DropDownListJobs.Text;
        // The position part starts with where when no state part came before it, and with and
        // otherwise. For example, 已处理 with position X gives ' where state=1  and [Position]='X' ',
        // and 全部岗位 adds nothing.
        whereJob = whereJob == "全部岗位" ? "" : whereState == "" ? " where [Position]='" + whereJob + "' " : " and [Position]='" + whereJob + "' ";

        // The fragment is URL-encoded, and both list indexes are sent along so SetJobTitle and
        // SetResumeState can restore the selections.
        Server.Transfer("ResumeManage.aspx?W=" + HttpUtility.UrlEncode(whereState+whereJob)+"&S="+DropDownListState.SelectedIndex+"&J="+DropDownListJobs.SelectedIndex);
    }
}
