/*
 * Manages administrator accounts in the admin table: the grid lists every row, a form adds a new
 * account, and grid commands edit a password, delete a row or change page. Passwords are stored as
 * MD5 digests on both the insert path and the update path. Each command handler rebinds the grid
 * through BindToDataGrid. BindToDataGrid refreshes nCount before binding, so ItemDataBound can
 * hide the delete link when only one account is left.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class Admin_Admin_User : System.Web.UI.Page
{

    /// <summary>
    /// One instance per page request; DAL1 runs raw SQL text, while UpdateTable takes SQL with @
    /// placeholders, a comma-separated field list and a value array in matching order.
    /// </summary>
    BLL1.BLL Bll1 = new BLL1.BLL();
    /// <summary>
    /// Row count from the latest bind; stays 0 until BindToDataGrid runs.
    /// </summary>
    int nCount = 0;

    protected void Page_Load(object sender, EventArgs e)
    {
        // When JudgeLogin returns false, no further load work happens.
        if (!Commen1.JudgeLogin(Page, Bll1.DAL1))
            return;

        if (!this.Page.IsPostBack)
        {
            // Binds only on the first request; postbacks rely on the grid's view state, and each
            // command handler rebinds itself.
            BindToDataGrid();
        }

    }


    #region 添加管理员

    protected void Button1_Click(object sender, EventArgs e)
    {
        // False if any page validator failed, including CustomValidator1 when findAdmin reports
        // the name already exists.
        if (IsValid)
        {
            // Reads the posted fields by name; ToString throws if a field is absent from the post.
            string user = Request["UserName"].ToString();
            string pwd = Request["UserPwd"].ToString();
            // Stored as the MD5 hex digest, the same format that DataGrid1_UpdateCommand writes.
            string pwdMD5 = FormsAuthentication.HashPasswordForStoringInConfigFile(pwd, "MD5");
            // The field order must match the values in bb and the @ placeholders.
            string sFields = "admin,pwd";
            string[] bb = { user, pwdMD5 };
            string sSql = "insert into admin(admin,pwd) values(@admin,@pwd)";
            // Counts as success only when exactly one row is reported.
            if (Bll1.UpdateTable(sSql, sFields, bb) == 1)
            {
                // The alert is followed by a reload, so the new account appears through a fresh
                // first-load bind.
                Response.Write("<script language=javascript>window.alert('添加成功！');window.location.href='Admin_User.aspx';</script>");
            }
            else
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "InsertFail", "<script>alert('添加失败！');</script>");
        }
    }

    protected void Button2_Click(object sender, EventArgs e)
    {
        // Clears only the user name box; the password boxes keep their text.
        UserName.Text = "";
    }

    #endregion

    #region 搜索管理员是否已经存在
    public bool findAdmin(string UserName)
    {
        // Apostrophes are doubled, so O'Neil becomes 'O''Neil'; a null name is searched as an
        // empty string.
        int count = Convert.ToInt32(Bll1.DAL1.ExecuteScalar("select count(*) from admin where admin='" + (UserName ?? "").Replace("'", "''") + "'"));
        if (count > 0)
            return true;

        return false;
    }
    
    protected void CustomValidator1_ServerValidate(object source, ServerValidateEventArgs args)
    {
        string mail = args.Value;
        // args.Value holds the validated control's text; a match makes the page invalid, so
        // Button1_Click skips the insert.
        if (findAdmin(mail))
        {
            args.IsValid = false;
        }
        else
            args.IsValid = true;
    }
    #endregion

    #region 绑定 DataGrid
    private void BindToDataGrid()
    {
        DataSet ds = Bll1.DAL1.GetDataSet("select id,admin,pwd from admin");

        // Must be set before DataBind, because ItemDataBound runs during DataBind and reads it.
        nCount = ds.Tables[0].Rows.Count;

        // Lets DataKeys[ItemIndex] in the delete and update handlers return the row id.
        DataGrid1.DataKeyField = "id";

        DataGrid1.DataSource = ds.Tables[0];
        DataGrid1.DataBind();

    }
    #endregion

    #region 样式

    protected void DataGrid1_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
        string id = DataGrid1.DataKeys[e.Item.ItemIndex].ToString();
        Bll1.DAL1.ExecuteNonQuery("delete from admin where id=" + id);
        // Returns to page 0, since after a delete the current page index could lie past the last
        // page.
        DataGrid1.CurrentPageIndex = 0;
        this.BindToDataGrid();
    }
    protected void dgBoxList_ItemCreated(object sender, DataGridItemEventArgs e)
    {
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            // Assumes cell 4 holds the delete column with a LinkButton as its first control;
            // otherwise the cast throws.
            LinkButton delButton = (LinkButton)e.Item.Cells[4].Controls[0];
            delButton.CssClass = "buttoncss";
        }

        if (e.Item.ItemType == ListItemType.Pager)
        {
            // The pager cell spans 6 columns only while the first row is in edit mode.
            if (DataGrid1.EditItemIndex == 0)
                e.Item.Cells[0].Attributes.Add("colspan", "6");
        }
    }

    protected void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
    {

        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            // Saves the old colour in the script variable c so onmouseout can restore it.
            e.Item.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#9ec0fe'");
            e.Item.Attributes.Add("onmouseout", "this.style.backgroundColor=c");
            ((LinkButton)e.Item.Cells[4].Controls[0]).Attributes.Add("onclick", "return confirm('确认删除?')");

            ((LinkButton)e.Item.Cells[3].FindControl("editLButton")).Style.Add("color", "#333333");

            // With a single account left, its delete link is not displayed.
            if (nCount == 1)
                ((LinkButton)e.Item.Cells[4].Controls[0]).Style["display"] = "none";

        }

        if (e.Item.ItemType == ListItemType.EditItem)
        {
            ((TextBox)e.Item.Cells[2].Controls[0]).Style.Add("Width", "270px");
        }
    }


    #endregion

    #region 修改
    protected void DataGrid1_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
        // Rebinding is needed so the chosen row renders as text boxes.
        DataGrid1.EditItemIndex = e.Item.ItemIndex;
        this.BindToDataGrid();
    }
    protected void DataGrid1_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
        DataGrid1.EditItemIndex = -1;
        this.BindToDataGrid();
    }

    protected void DataGrid1_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
        string id = DataGrid1.DataKeys[e.Item.ItemIndex].ToString();
        // In edit mode, cell 2 holds a TextBox with the new plain-text password.
        string newPwd = ((TextBox)e.Item.Cells[2].Controls[0]).Text;
        // Both checks return without clearing EditItemIndex, so the row stays editable; a
        // 21-character password is rejected.
        if (newPwd == "")
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Empty", "<script>alert('密码不能为空！');</script>");
            return;
        }
        if (newPwd.Length > 20)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Length", "<script>alert('密码长度不能超过20！');//window.location.href='Admin_User.aspx'</script>");
            return;
        }

        string pwdMD5 = FormsAuthentication.HashPasswordForStoringInConfigFile(newPwd, "MD5");
        string sFields = "pwd,id";
        string[] str11 = { pwdMD5, id };
        string strSql = "UPDATE admin SET pwd=@pwd WHERE ID=@id";
        // The result is not checked; the grid leaves edit mode either way.
        Bll1.UpdateTable(strSql, sFields, str11);
        DataGrid1.EditItemIndex = -1;
        this.BindToDataGrid();
    }
    #endregion

    #region 换页

    protected void DataGrid1_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
    {

        DataGrid1.CurrentPageIndex = e.NewPageIndex;
        this.BindToDataGrid();
    }
    #endregion

  

    #region 处理字符串
    /// <summary>
    /// Replaces apostrophes with ‘ and each run of three spaces with &amp;nbsp;, then trims; "  a
    /// b " becomes "a&amp;nbsp;b", and blank text becomes "无".
    /// </summary>
    public static string FunStr(string str)
    {
        str = str.Replace("'", "‘");
        str = str.Replace("   ", "&nbsp;");
        str = str.Trim();
        if (str.Trim().ToString() == "")
            str = "无";

        return str;
    }
    #endregion
}
