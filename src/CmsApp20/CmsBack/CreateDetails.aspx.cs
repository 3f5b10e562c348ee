/*
 * Regenerates the static detail page of one item, then the home page, for a logged-in user.
 * Page_Load checks the login and reads the query string. GetDetails maps the module number to a
 * two-letter detail code, and Bll1 resolves that code to a template file. The matching
 * CreateStatic method then writes the page. Afterwards the home page is rebuilt from the same
 * template folder, and a script reports the outcome and reloads the navigation frame with the
 * incoming navigation values.
 */
using System; 
using System.Data.SqlClient;  
using System.IO; 
namespace CmsApp20.CmsBack
{
	public class CreateDetails : System.Web.UI.Page
	{
		private BLL1.BLL Bll1 = new BLL1.BLL();
		/// <summary>
		/// Built in Page_Load from the request's absolute URL, and only after the login check
		/// passes.
		/// </summary>
		private TProcess.CreateStatic CS;

		#region 自动生成代码
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		#endregion
		
		protected void Page_Load(object sender, System.EventArgs e)
		{ 
			// Requests without a valid login stop here, so nothing is generated.
			if(!Commen1.JudgeLogin(Page,Bll1.DAL1))
			{
				return;
			}
			CS = new TProcess.CreateStatic(Request.Url.AbsoluteUri); 
			//生成静态文件
			string strID = Request.QueryString["id"]==null?"":Request.QueryString["id"]; 
			string strMdl = Request.QueryString["Mdl"]==null?"":Request.QueryString["Mdl"]; 
			string strColumnID = Request.QueryString["ColumnID"] == null ? "" : Request.QueryString["ColumnID"];
			// id, Mdl and ColumnID are all required, and Mdl must contain at least one of the
			// characters 2 to 5.
			if(strID =="" || strMdl =="" || strMdl.IndexOfAny(new char[] {'2','3','4','5'})== -1 ||strColumnID=="")
			{
				this.Response.Write("<script language=javascript>window.alert('参数错误！');</script>");
				return;
			}
			string strPrimTmpltName = "";
			string strDetails = GetDetails(strMdl);
			string strTmpltFileName = Bll1.GetTmpltFileName(strDetails, ref strPrimTmpltName); 
			string strAbsTmpltName,strErrMessage,strTmpltPath;
			// An empty result means the template could not be resolved, and strErrMessage holds
			// the reason. strTmpltPath receives the template folder that is reused below for the
			// home page.
			string strTmpltFilePath  = Bll1.getTemplateAbsPath(strTmpltFileName, Server.MapPath("..\\template\\"), strPrimTmpltName, out strTmpltPath, out strErrMessage); 
			if(strTmpltFilePath == "") 
			{
				Page.ClientScript.RegisterStartupScript(Page.GetType(),"File","<script>alert('" + strErrMessage + "');</script>");
				Response.Write( strErrMessage);
				return;
			}

			// Starts as the success text; the Create methods may replace it through ref.
			string strErr = "生成成功！";
            switch (strDetails)
			{
				case "ND":
					CS.CreateNewsDetailsOne(strTmpltFilePath, strID,strColumnID ,ref strErr,false,false,"");
					break;
				case "PD":
					CS.CreateProductDetailsOne(strTmpltFilePath, strID, strColumnID, ref strErr,false,false,"");
					break;
				case "DD":
					CS.CreateDownloadDetailsOne(strTmpltFilePath, strID,strColumnID ,ref strErr,false,false,"");
					break;
				case "MD":
					CS.CreateImageDetailsOne(strTmpltFilePath, strID, strColumnID, ref strErr,false,false,"");
					break;
			}

		    // If strTmpltPath is "default", this gives the mapped template directory followed by
		    // default/Module_home.aspx.
		    string htm = Server.MapPath("..\\template\\") + strTmpltPath + "/Module_home.aspx";
            CS.CreateHome(htm,""); 
			string strID1 = Request.QueryString["id1"]==null?"":Request.QueryString["id1"];
			string strID2 = Request.QueryString["id2"]==null?"":Request.QueryString["id2"];
			string strID3 = Request.QueryString["id3"]==null?"":Request.QueryString["id3"];

			string strPageClass = Request.QueryString["Page"]==null?"":Request.QueryString["Page"];
			string temp = Request.QueryString["Sel"]==null?"":Request.QueryString["Sel"];
			string strSelectClass =  temp;


			string strAdd = Request.QueryString["Add"]==null ? "":Request.QueryString["Add"];

			
			// With Add equal to 1 the alert sits inside a JavaScript comment, so only the
			// navigation frame reloads.
			if(strAdd == "1")
			{
				Response.Write("<script> /*alert('"+ strErr +"');*/window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1="+Server .UrlEncode (strID1)+"&id2="+Server .UrlEncode (strID2)+"&id3="+Server .UrlEncode (strID3)+"&Mdl="+Server .UrlEncode (strMdl)+"&Page="+Server .UrlEncode (strPageClass)+"&Sel="+Server .UrlEncode (strSelectClass)+"';</script>");
			}
			else
			{
				Response.Write("<script> alert('"+ strErr +"');window .parent .frames['Nav-frame'].location ='ContentManageNav.aspx?id1="+Server .UrlEncode (strID1)+"&id2="+Server .UrlEncode (strID2)+"&id3="+Server .UrlEncode (strID3)+"&Mdl="+Server .UrlEncode (strMdl)+"&Page="+Server .UrlEncode (strPageClass)+"&Sel="+Server .UrlEncode (strSelectClass)+"';</script>");
			}

		}

		/// <summary>
		/// Maps "2", "3", "4" and "5" to ND, PD, DD and MD. Any other value returns an empty
		/// string, which matches no case in Page_Load.
		/// </summary>
		private string GetDetails(string strMdl) 
		{ 
			string ArticleSpell  = "";
			switch (strMdl ) 
			{ 
				case"2": 
					ArticleSpell  = "ND"; 
					break; 
				case"3": 
					ArticleSpell = "PD"; 
					break; 
				case"4": 
					ArticleSpell = "DD"; 
					break; 
				case"5": 
					ArticleSpell = "MD"; 
					break; 
			} 
			return ArticleSpell; 
		} 
	}
}
