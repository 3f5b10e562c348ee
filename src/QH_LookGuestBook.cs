/*
 * Lists every guestbook row, newest first, in a paged DataGrid keyed by id, and lets staff delete
 * an entry or write or change its reply. DataToBind reloads the whole table each time and runs
 * again after every change, page move or cancel. While the grid binds, ItemDataBound reads each
 * row's reply from that same DataSet and stores a state in the item's HiddenState field. That
 * state decides which of the DspReply, modifyReply and WantReply cells is shown. ItemCommand
 * handles the reply buttons, and ModifyGBook writes the reply.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

public class QH_LookGuestBook : System.Web.UI.Page
{
    protected HtmlForm form1;
    protected DataGrid GuestList;

    BLL1.BLL Bll1 = new BLL1.BLL();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Commen1.JudgeLogin(Page, Bll1.DAL1)) //judge has login
            return;
        if (!IsPostBack)
        {
            DataToBind();
        }
    
    }
     public void DataToBind()
    {
        // The whole table is loaded and the DataGrid picks out the current page itself, so the
        // DataSet row for an item is ItemIndex + CurrentPageIndex * PageSize.
        DataSet GuestListDS = Bll1.DAL1.GetDataSet("select * from QH_guestbook order by id desc");
        GuestList.DataSource = GuestListDS;
        // DataKeys then holds the id of each shown row, which ItemCommand uses to find the record.
        GuestList.DataKeyField = "id";
        // calculate the pageindex
        if (GuestList.PageSize > 0)
        {
            // Example: 20 rows with PageSize 10 give pageCount 2 and remainder 0. This happens
            // after the only row on the last page is deleted. Index 2 then lies past pages 0 and
            // 1, so it drops to 1. The pageCount > 0 test keeps an empty table from setting the
            // index to -1.
            int pageCount = GuestListDS.Tables[0].Rows.Count / GuestList.PageSize;
            int pageRemder = GuestListDS.Tables[0].Rows.Count % GuestList.PageSize;
            if ((GuestList.CurrentPageIndex == pageCount) && (pageRemder == 0) && (pageCount > 0))
            {
                GuestList.CurrentPageIndex = GuestList.CurrentPageIndex - 1;
            }
        }

        GuestList.DataBind();   
    }
       protected void GuestList_ItemDataBound(object sender, DataGridItemEventArgs e)
    {
        // Header, footer and pager items have no data row, so they are skipped.
        if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
        {
            DataSet ds = (DataSet)GuestList.DataSource;
            if (ds != null)
            {
                // Example: page 2, PageSize 10, item 3 reads row 23. A DBNull reply is not null,
                // so it passes this test and its ToString gives "", which counts as no reply.
                if (ds.Tables[0].Rows[e.Item.ItemIndex + (GuestList.CurrentPageIndex * GuestList.PageSize)]["reply"] != null)
                {
                    if (ds.Tables[0].Rows[e.Item.ItemIndex + (GuestList.CurrentPageIndex * GuestList.PageSize)]["reply"].ToString() == "")
                    {
                        ((HiddenField)e.Item.Cells[0].FindControl("HiddenState")).Value = "WantReply";
                    }
                    else
                    {
                        ((HiddenField)e.Item.Cells[0].FindControl("HiddenState")).Value = "DspReply";

                    }
                }
            }
                 //Show need modified area
                string strState = ((HiddenField)e.Item.Cells[0].FindControl("HiddenState")).Value;
                switch (strState)
                {
                    case "DspReply":
                        ((HtmlTableCell)e.Item.Cells[0].FindControl("DspReply")).Style.Add("display", "");
                        ((HtmlTableCell)e.Item.Cells[0].FindControl("modifyReply")).Style.Add("display", "none");
                        ((HtmlTableCell)e.Item.Cells[0].FindControl("WantReply")).Style.Add("display", "none");
                        break;
                    case "modifyReply":
                        ((HtmlTableCell)e.Item.Cells[0].FindControl("DspReply")).Style.Add("display", "none");
                        ((HtmlTableCell)e.Item.Cells[0].FindControl("modifyReply")).Style.Add("display", "");
                        ((HtmlTableCell)e.Item.Cells[0].FindControl("WantReply")).Style.Add("display", "none");
                        break;
                    case "WantReply":
                        ((HtmlTableCell)e.Item.Cells[0].FindControl("DspReply")).Style.Add("display", "none");
                        ((HtmlTableCell)e.Item.Cells[0].FindControl("modifyReply")).Style.Add("display", "none");
                        ((HtmlTableCell)e.Item.Cells[0].FindControl("WantReply")).Style.Add("display", "");
                        break;
                    default:
                        break;
                }

        }
    }
    protected void GuestList_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
    {
        // The new index is set before rebinding so that the clamp check and DataBind use it.
        GuestList.CurrentPageIndex = e.NewPageIndex;
        DataToBind();
    }
    protected void BtnDelete_Command(Object sender, CommandEventArgs e)
    {
        // The argument is parsed as an Int32, so only a number goes into the SQL text. A
        // non-numeric argument throws a FormatException.
        int ID = Int32.Parse(e.CommandArgument.ToString()); 
        Bll1.ExecuteNonQuery("delete from QH_guestbook where id=" + ID);
        // Rebinding removes the deleted row and moves off a last page that is now empty.
        DataToBind();
        
    }
    protected void GuestList_ItemCommand(object source, DataGridCommandEventArgs e)
    {

       // Header, footer and pager items have ItemIndex -1 and no DataKeys entry.
       if(e.Item.ItemIndex != -1)
        {
        string strID =GuestList.DataKeys[e.Item.ItemIndex].ToString();
        if (e.CommandName== "SubmitReply")
        {
             //操作回复
            string strReply=((TextBox)e.Item.Cells[0].FindControl("TextBoxReply")).Text ;
            // Rebinding afterwards lets ItemDataBound recompute the item's state from the saved
            // reply.
            ModifyGBook(strID,strReply);
            DataToBind();
        }
        #region 2065
        //操作回复  
            if (e.CommandName == "ChangeOrAddReply")
            {
                // This uses the same query and order as DataToBind, so the position-based index
                // reaches the same row only if no rows were added or removed in between.
                DataSet ds = Bll1.DAL1.GetDataSet("select * from QH_guestbook order by id desc");
                if (ds.Tables[0].Rows[e.Item.ItemIndex + (GuestList.CurrentPageIndex * GuestList.PageSize)]["reply"] != null)
                {
                    ((TextBox)e.Item.Cells[0].FindControl("TextBoxReply")).Text = ds.Tables[0].Rows[e.Item.ItemIndex + (GuestList.CurrentPageIndex * GuestList.PageSize)]["reply"].ToString(); ;
                }
                ((HtmlTableCell)e.Item.Cells[0].FindControl("DspReply")).Style.Add("display", "none");
                ((HtmlTableCell)e.Item.Cells[0].FindControl("modifyReply")).Style.Add("display", "");
                ((HtmlTableCell)e.Item.Cells[0].FindControl("WantReply")).Style.Add("display", "none");
            }
      
        if (e.CommandName == "CancelReply")
        {
            // Cancel only rebinds, which restores each item's display from its stored reply.
            DataToBind();
        }
        #endregion
        }
    }
    private bool ModifyGBook(string ID, string strReply)
    {
        try
        {
            OleDbParameter[] param = new OleDbParameter[]{
                new OleDbParameter("@reply",strReply)};
            // The reply goes in as a parameter, and the id is appended to the SQL text.
            int i = Bll1.DAL1.ExecuteNonQuery("Update QH_guestbook Set reply=@reply  where id=" + ID, param);
            // Zero affected rows means no row matched the id. In that case it shows an alert and
            // returns false.
            if (i <= 0)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "add1", "<script language=javascript> window.alert('添加留言回复失败！请检查是否含有非法字符。');</script>");
                return (false);
            }
            else
                return true;
        }
        catch (Exception ex)
        {

            // Quotes are removed so that the message can sit inside the single-quoted alert
            // literal.
            string info = FunStrcolon( ex.Message);
            Response.Write("<script>alert('" + info + " \\n\\n 请检查是否包含非法字符。')</script>");
            return false;
        }
    }
    /// <summary>
    /// Replaces single and double quotes with spaces and then trims, so it's "bad" becomes it s
    /// bad.
    /// </summary>
    public static string FunStrcolon(string str)
    {
        str = str.Replace("'", " ");
        str = str.Replace("\"", " ");
        str = str.Trim();

        return str;
    }
}
