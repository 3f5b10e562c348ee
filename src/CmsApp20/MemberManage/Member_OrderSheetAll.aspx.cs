/*
 * Lists the logged-in member's orders in a paged DataGrid, optionally filtered by the State query
 * value. Page_Load checks the member cookie once and stores the name in ViewState. DataToBind
 * reads it back on every rebind, queries OrderSheet, clamps the current page, updates the
 * navigation links and labels, and binds the grid. The navigation links, grid paging, select-all
 * box and delete handlers change PageIndex, checkbox state or rows, and most of them then call
 * DataToBind.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace CmsApp20.MemberManage
{
	public class Member_OrderSheetAll : System.Web.UI.Page
	{
		#region "代码设计器生成的代码"
		OleDbConnection MyConn;
		private OleDbHelper.DAL dal1=new OleDbHelper.DAL();

		protected string strEcUserName="";
		protected string strUserName=null;
		/// <summary>
		/// Heading label. It stays 所有订单 without a State filter, and GetOrderType replaces it
		/// otherwise.
		/// </summary>
		protected string strOrderType="所有订单";
		protected string strTitle;

		private int recordCount;
		/// <summary>
		/// Computed in DataToBind from the row count before binding. NavigationStateChange reads
		/// it.
		/// </summary>
		private int pageCount;

		protected Top Top1;
		protected MemberLeft Left1;
		protected System.Web.UI.HtmlControls.HtmlForm form2;
		protected System.Web.UI.WebControls.DataGrid GgGrid;
		protected System.Web.UI.WebControls.LinkButton LBtnFirst;
		protected System.Web.UI.WebControls.LinkButton LBtnPrev;
		protected System.Web.UI.WebControls.LinkButton LBtnNext;
		protected System.Web.UI.WebControls.LinkButton LBtnLast;
		protected System.Web.UI.WebControls.Literal LtlPageIndex;
		protected System.Web.UI.WebControls.Literal LtlPageCount;
		protected System.Web.UI.WebControls.Literal LtlPageSize;
		protected System.Web.UI.WebControls.Literal LtlRecordCount;


		/// <summary>
		/// Binds only on the first request. Later requests rely on the ViewState name stored here.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			
			if (!(IsPostBack))
			{
				strUserName=MemberCommen.GetAndTestUserName();
				if (string.IsNullOrEmpty(strUserName))
				{
					return;
				}
				//检查cookie中的USerName是否唯一，是否有进入此页的合法性
				if (!MemberCommen.TestUserNameRandomCode(dal1, strUserName))
				{
					return;
				}

				this.ViewState["UserName"]=strUserName;

				// 绑定数据到控件
				DataToBind();
			}
		}

		/// <summary>
		/// Wires the four navigation links to one handler before base.OnInit runs.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		
		private void InitializeComponent()
		{   
			this.LBtnFirst.Click += new System.EventHandler(LBtnNavigation_Click);
			this.LBtnPrev.Click += new System.EventHandler(LBtnNavigation_Click);
			this.LBtnNext.Click += new System.EventHandler(LBtnNavigation_Click);
			this.LBtnLast.Click += new System.EventHandler(LBtnNavigation_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion


		/// <summary>
		/// CommandName picks the target page. Last uses the grid's PageCount from the previous
		/// bind, and DataToBind clamps any index past the end.
		/// </summary>
		private void LBtnNavigation_Click(object sender, EventArgs e)
		{
			//选择分页
			LinkButton lb=(LinkButton)sender;
			try
			{
				switch (lb.CommandName)
				{
					case "First":
						this.PageIndex = 0;
						break;
					case "Prev":
						this.PageIndex--;
						break;
					case "Next":
						this.PageIndex ++;
						break;
					case "Last":
						this.PageIndex = this.PageCount - 1;
						break;
				} 
				
			}
			catch(Exception err)
			{
				
				SystemError.CreateErrorLog("管理订单错误： "+err.ToString());
			}
			this.DataToBind();
		}
		

		/// <summary>
		/// Enables the links from the clamped index. For example, 25 records at 10 per page give 3
		/// pages: index 0 disables First and Prev, and index 2 disables Next and Last.
		/// </summary>
		public void NavigationStateChange()
		{
			//处理分页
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


			// With no records, both labels show "0". Otherwise the index is shown 1-based.
			if (this.RecordCount==0)
			{
				LtlPageCount.Text="0";

			}
			else
			{
				LtlPageCount.Text=this.pageCount.ToString();
			}

			if (this.RecordCount==0)
			{
				this.LtlPageIndex.Text="0";
 
			}
			else
			{
				this.LtlPageIndex.Text=(this.PageIndex+1).ToString();
			}
			

			this.LtlPageSize.Text=this.PageSize.ToString();
			this.LtlRecordCount.Text=this.RecordCount.ToString();
		}

		/// <summary>
		/// Reads the grid's own count, which is valid only after a DataBind, unlike the pageCount
		/// field.
		/// </summary>
		public int PageCount
		{
			//总的页数
			get{return this.GgGrid.PageCount;}
		}

		public int PageSize
		{
			//每页的记录数
			get{return this.GgGrid.PageSize;}
		}

		public int PageIndex
		{
			//当前页面
			get{return this.GgGrid.CurrentPageIndex;}
			set{this.GgGrid.CurrentPageIndex=value;}
		}


		public int RecordCount
		{
			//记录总数
			get
			{
				return recordCount;
			}
			set
			{
				recordCount = value;
			}
		}

		/// <summary>
		/// Runs the header, query, clamping, navigation and binding steps on every request that
		/// shows the list.
		/// </summary>
		private void DataToBind()
		{
			
			//设置Title和Logo
			string[] ResultArray=dal1.ReadDataReaderStringArray("select top 1 SiteTitle,SiteLogo,CompanyName,AuthorCode from QH_SiteInfo",4);

			strTitle=ResultArray[0];
			if (!MemberCommen.IsAuthorized(ResultArray[3]))
			{
				strTitle+="-示例企业网站管理系统";
			}

			Top1.strLogoUrl=ResultArray[1];
			Top1.strCompany=ResultArray[2];


			try 
			{

				MyConn=dal1.MyConn;
				MyConn.Open();

				strUserName=(string)this.ViewState["UserName"];

				strEcUserName=Server.UrlEncode(strUserName);

				//读订单状态
				string strGetState;
				strGetState = Request.QueryString["State"];

				string SQLInput;

                OleDbParameter[] sqlParams;
             
                // OleDb binds parameters by position, so their order must match the placeholders
                // in each SQL text.
                sqlParams = new OleDbParameter[]
					{						 	
						new OleDbParameter("@UserName", (string)this.ViewState["UserName"]), 
						new OleDbParameter("@sub_State", strGetState)
					};

			 

                if (string.IsNullOrEmpty(strGetState))
				{
                    // Format and switch are Access SQL functions that turn the date and the state
                    // code into display text.
                    SQLInput = "select sub_id,sub_number,Format(sub_date,'yyyy-MM-dd HH:mm:ss') as sub_date   ,switch(sub_State=0,'未处理',sub_State=1,'已完成',sub_State=2,'已付款',sub_State=3,'已发货') as sub_State from OrderSheet where sub_name=@UserName order by sub_date desc";
				}
				else
				{
                    SQLInput = "select sub_id,sub_number,Format(sub_date,'yyyy-MM-dd HH:mm:ss') as sub_date   ,switch(sub_State=0,'未处理',sub_State=1,'已完成',sub_State=2,'已付款',sub_State=3,'已发货') as sub_State from OrderSheet where sub_name=@UserName and sub_State=@sub_State order by sub_date desc";
					strOrderType=GetOrderType(strGetState);
				}				

				OleDbCommand MyCommand=new OleDbCommand(SQLInput,MyConn);
				MyCommand.Parameters.AddRange(sqlParams);
				DataSet ds=new DataSet();
				OleDbDataAdapter MyAdapter=new OleDbDataAdapter(MyCommand);
				MyAdapter.Fill(ds,"OrderSheet");

				recordCount=ds.Tables[0].Rows.Count;
				// For example, 11 rows at 10 per page give Ceiling(1.1) = 2 pages.
				pageCount=(int)Math.Ceiling((double)(recordCount)/(double)(this.PageSize));
				// 当有数据删除时，使PageIndex大于总的PageCount
				// 如PageSize=10，有11条数据，PageIndex=1，Count=2，当删除一条数据后，Count=1,就会出错。
				// 这时需要把PageIndex置为0
				if (recordCount==0)
				{
					GgGrid.CurrentPageIndex = 0;
				}
				else if (GgGrid.CurrentPageIndex >= pageCount)
				{
					GgGrid.CurrentPageIndex = pageCount-1;
				}

				// Runs after clamping, so the links and labels match the page that is about to be
				// bound.
				this.NavigationStateChange();

				GgGrid.DataKeyField="sub_id";
				GgGrid.DataSource=ds;
				GgGrid.DataBind(); 
				MyConn.Close();
				
			}
			catch(Exception err)
			{

				SystemError.CreateErrorLog("管理定单错误： "+err.ToString());
		
			}
			finally
			{
				if (MyConn!= null)
				{
					MyConn.Close();
				}

			}

		}
		
		/// <summary>
		/// Deletes the row keyed by the grid's sub_id at the clicked index, then rebinds, which
		/// recounts the records.
		/// </summary>
		protected void GgGrid_DeleteCommand(object source, DataGridCommandEventArgs e)
		{ 
			//删除记录
			
			string ssub_id=GgGrid.DataKeys[e.Item.ItemIndex].ToString();
			MyConn=dal1.MyConn;
			MyConn.Open();
			OleDbCommand MyCommand1=new OleDbCommand("delete from OrderSheet where id=" + ssub_id, MyConn);
			MyCommand1.ExecuteNonQuery();
			MyConn.Close();
			recordCount--;
			DataToBind();
		}

		
		/// <summary>
		/// Server.Transfer keeps the browser's URL while running the target page with the row id.
		/// </summary>
		protected void GgGrid_ItemCommand(object source, DataGridCommandEventArgs e)
		{ 
			// 执行修改和增加动作
			
			string ssub_id=GgGrid.DataKeys[e.Item.ItemIndex].ToString();
			if (e.CommandName=="XiuGai")
			{
				Server.Transfer("QH_News_Xiugai.aspx?id=" + ssub_id);
			}

			if (e.CommandName=="Create") 
			{	
				Server.Transfer("TM_ModifyNewsDetail.aspx?id=" + ssub_id);
			}

			

		}

		
		protected void GgGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
		
			// 添加鼠标经过特效

			if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
			{
				e.Item.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#1e90ff'");
				e.Item.Attributes.Add("onmouseout", "this.style.backgroundColor=c");
			}

			if (e.Item.ItemType == ListItemType.Footer)
			{
				DataSet ds1=(DataSet) GgGrid.DataSource;
				GgGrid.ShowFooter=false;

				// For an empty list, the footer collapses into one cell that spans all columns and
				// shows the empty message.
				if (ds1.Tables[0].Rows.Count == 0)
				{
					int count = e.Item.Cells.Count;
					for (int i=1; i<count; i++)
					{
						e.Item.Cells.RemoveAt(1);
					}
					e.Item.Cells[0].ColumnSpan = count;
                    StringBuilder sb = new StringBuilder();
                    sb.Append("共   ");
                    e.Item.Cells[0].Controls.Add(new LiteralControl("     暂且没有任何订单"));
					e.Item.Cells[0].Style.Add(" padding-left","20px");
	 
					GgGrid.ShowFooter=true;
				}

			}

		}

		

		protected void GgGrid_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
		{
			//数据分页
			GgGrid.CurrentPageIndex = e.NewPageIndex;
			DataToBind();
		}
		
		/// <summary>
		/// Copies the header checkbox state to every row's chkdeletornot box.
		/// </summary>
		public void Checkboxslctall_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckBox cb=(CheckBox) sender;
			
			if (cb.Checked)
			{
				foreach (DataGridItem d in GgGrid.Items)
				{	
					CheckBox chk=(CheckBox)d.FindControl("chkdeletornot");
					chk.Checked=true;
				}
			}
			else
			{
				foreach (DataGridItem d in GgGrid.Items)
				{
					CheckBox chk=(CheckBox)d.FindControl("chkdeletornot");
					chk.Checked=false;
				}
			}

		}


		/// <summary>
		/// Deletes each checked row by its hidden SelectedID value, limited to the ViewState user.
		/// DeleteCount counts checked rows, not rows actually removed.
		/// </summary>
		protected void Buttondelete_Clicked(object sender, System.EventArgs e)
		{
			
			MyConn=dal1.MyConn;


			int DeleteCount=0;
			foreach (DataGridItem d in GgGrid.Items)
			{
				CheckBox chk=(CheckBox)d.FindControl("chkdeletornot");
				if (chk.Checked)
				{
					string mydata= ((HtmlInputHidden)d.FindControl("SelectedID")).Value;
					MyConn.Open();
					OleDbCommand MyCommand1=new OleDbCommand("delete from OrderSheet where id=@id and sub_name=@UserName", MyConn);
					MyCommand1.Parameters.AddWithValue("@id", mydata);
					MyCommand1.Parameters.AddWithValue("@UserName", (string)this.ViewState["UserName"]);
					MyCommand1.ExecuteNonQuery();
					MyConn.Close();
					
					DeleteCount++;
				}
			}

			if (MyConn != null)
			{
				MyConn.Close();
			}

			recordCount-=DeleteCount;


			DataToBind();


        }



		public static string FunStrcolon(string str)
		{
			//将单双引号替换为空格
			str=str.Replace("'"," ");//单引号
			str=str.Replace("\""," ");//双引号
			str=str.Trim();
			return str;
		}

		//获取订单类型
		private string GetOrderType(string strGetState)
		{
			// Maps a State code to its label. Any code other than "0" to "3" gives an empty
			// string.
			string Temp = "";
			switch(strGetState)
			{
				case "0":
					Temp = "未处理订单";
					break;
				case "1":
					Temp = "已完成订单";
					break;
				case "2":
					Temp = "已付款订单";
					break;
				case "3":
					Temp = "已发货订单";
					break;
			}
			return Temp;
		}
		
	}
}
