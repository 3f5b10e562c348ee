/*
 * Loads one QH_Column row chosen by the "id" query value into the form controls and writes the
 * edited values back to that row. Page_Load checks the login and, on the first request only,
 * stores the id in ViewState and calls DataToBind. DataToBind also keeps the old template names,
 * image paths and module code in ViewState, then calls SetDisplayItem to show or hide table rows
 * by module. BtnSave_Click reads those ViewState values on postback, saves up to three uploaded
 * images and runs a parameterized UPDATE. Only when that UPDATE returns 1 does it delete replaced
 * images and call CreateTFile, which uses IsInFolder to confine each template file it creates or
 * deletes to the folder named by TemplateInfo.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace CmsApp.CmsBack
{
	/// <summary>
	/// The HtmlTableRow fields are form rows that SetDisplayItem and DataToBind hide or reveal
	/// through their inline display style. The radio buttons only show stored values, because
	/// BtnSave_Click reads each choice from the posted group name in Request.Form.
	/// </summary>
	public class ColumnEdit : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.HtmlControls.HtmlInputText name;
		protected System.Web.UI.HtmlControls.HtmlInputText IDMark;
		protected System.Web.UI.HtmlControls.HtmlInputText no_order;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton nav0;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton nav1;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton nav2;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton nav3;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton new_win1;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton new_win2;
		protected System.Web.UI.HtmlControls.HtmlTableRow list_order;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton list_order2;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton list_order1;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton list_order3;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton list_order4;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton list_order5;
		protected System.Web.UI.HtmlControls.HtmlGenericControl POrder;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton list_order6;
		protected System.Web.UI.HtmlControls.HtmlTableRow ListContent;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton ListContent1;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton ListContent2;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton ListContent3;
		protected System.Web.UI.HtmlControls.HtmlTableRow trDspPrice;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton DspPrice1;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton DspPrice2;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton isshow1;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton isshow0;
		protected System.Web.UI.HtmlControls.HtmlSelect access;
		protected System.Web.UI.HtmlControls.HtmlTableRow PtIDPre;
		protected System.Web.UI.HtmlControls.HtmlInputText TIDPre;
		protected System.Web.UI.HtmlControls.HtmlInputText ctitle;
		protected System.Web.UI.HtmlControls.HtmlInputText keywords;
		protected System.Web.UI.HtmlControls.HtmlTextArea description;
		protected System.Web.UI.HtmlControls.HtmlInputText TemplateName;
		protected System.Web.UI.HtmlControls.HtmlTableRow ProductTMInherit;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton Inherit1;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton Inherit0;
		protected System.Web.UI.HtmlControls.HtmlTableRow DetailTM;
		protected System.Web.UI.HtmlControls.HtmlInputText DetailTemplate;
		protected System.Web.UI.HtmlControls.HtmlInputText outLink;
		protected System.Web.UI.HtmlControls.HtmlInputText filename;
		protected System.Web.UI.HtmlControls.HtmlTableRow DspNum;
		protected System.Web.UI.HtmlControls.HtmlInputText TDspNum;
		protected System.Web.UI.HtmlControls.HtmlTableRow DspThumb;
		protected System.Web.UI.HtmlControls.HtmlInputText img_x;
		protected System.Web.UI.HtmlControls.HtmlInputText img_y;
		protected System.Web.UI.HtmlControls.HtmlInputText columnimg;
		protected System.Web.UI.HtmlControls.HtmlInputFile upload1;
		protected System.Web.UI.HtmlControls.HtmlTextArea BriefIntro;
		protected System.Web.UI.HtmlControls.HtmlInputText columnimg2;
		protected System.Web.UI.HtmlControls.HtmlInputFile upload2;
		protected System.Web.UI.HtmlControls.HtmlInputText C_EnTitle;
		protected System.Web.UI.HtmlControls.HtmlTableRow Content;
		protected System.Web.UI.HtmlControls.HtmlTextArea TxtContent;
		protected System.Web.UI.HtmlControls.HtmlTableRow MblDsp;
		protected System.Web.UI.HtmlControls.HtmlTableRow MblImg;
		protected System.Web.UI.HtmlControls.HtmlInputText Mbl_Img;
		protected System.Web.UI.HtmlControls.HtmlInputFile upload3;
		protected System.Web.UI.WebControls.Button BtnSave;
		/// <summary>
		/// SetDisplayItem sets strType only for modules 2, 3, 4, 5 and 8, so it stays null for any
		/// other module. strID is set only after DataToBind finds the row.
		/// </summary>
		protected string strType;
		protected string strID;
		/// <summary>
		/// One business-layer instance serves the whole request, and its DAL1 is also handed to the
		/// login check.
		/// </summary>
		BLL1.BLL Bll1 = new BLL1.BLL();
		

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// This check runs before the IsPostBack test, so it applies to postbacks as well as
			// the first request.
			if(!Commen1.JudgeLogin(Page,Bll1.DAL1))
				return;
			if(!IsPostBack)
			{
				if(Request.QueryString["id"] == null)
					return;
				// ViewState carries the id across postbacks, so BtnSave_Click reads it from here
				// and not from the query string.
				ViewState["id"] = Request.QueryString["id"].ToString();
				DataToBind();
				
			}
		}

		private void DataToBind()
		{
			int nId;
			// A non-numeric id leaves the form empty. Only the parsed integer, never the raw query
			// text, is placed into the SQL string.
			if(!int.TryParse((string)ViewState["id"], out nId))
				return;
			string strSql = "select ColumnName,order1,IDMark,Nav,[Module],TemplateName,fileName,outLink,NewWin,ListOrder,ListContent,IsShow,Access,ctitle,KeyW,Description,C_img,C_EnTitle,"
				+ "content,PtIDPre,DspPrice,NumInPage,BriefIntro,ImageUrl,DetailTemplate,ProductTMInherit,ThumbSize,Mbl_Img from QH_Column where id="
				+ nId.ToString();
			DataTable dt = Bll1.GetDataTable(strSql);
			if(dt == null)
				return;
			if(dt.Rows.Count == 0)
				return;
			strID = (string)ViewState["id"];
			// Turns "&#39;" back into "'", reversing the encoding BtnSave_Click applies to
			// ColumnName before saving.
			name.Value = dt.Rows[0]["ColumnName"].ToString().Replace("&#39;","'");
			
			no_order.Value = dt.Rows[0]["order1"].ToString();
			IDMark.Value = dt.Rows[0]["IDMark"].ToString();
			// Each switch maps a stored code to one radio button. A value outside the listed cases
			// leaves that group's Checked states as declared.
			switch(dt.Rows[0]["Nav"].ToString())
			{
					case "0":
						nav0.Checked = true;
						break;
					case "1":
						nav1.Checked = true;
						break;
					case "2":
						nav2.Checked = true;
						break;
					case "3":
						nav3.Checked = true;
						break;
			}
			// This mapping is inverted: "0" checks new_win2 and "1" checks new_win1. DspPrice
			// below follows the same pattern.
			switch(dt.Rows[0]["NewWin"].ToString())
			{
				case "0":
					new_win2.Checked = true;
					break;
				case "1":
					new_win1.Checked = true;
					break;
			}
			// Code n checks list_order(n+1), so a stored "3" checks list_order4.
			switch(dt.Rows[0]["ListOrder"].ToString())
			{
				case "0":
					list_order1.Checked = true;
					break;
				case "1":
					list_order2.Checked = true;
					break;
				case "2":
					list_order3.Checked = true;
					break;
				case "3":
					list_order4.Checked = true;
					break;
				case "4":
					list_order5.Checked = true;
					break;
				case "5":
					list_order6.Checked = true;
					break;
			}
			switch(dt.Rows[0]["ListContent"].ToString())
			{
				case "0":
					ListContent1.Checked = true;
					break;
				case "1":
					ListContent2.Checked = true;
					break;
				case "2":
					ListContent3.Checked = true;
					break;
			}
			switch(dt.Rows[0]["DspPrice"].ToString())
			{
				case "0":
					DspPrice2.Checked = true;
					break;
				case "1":
					DspPrice1.Checked = true;
					break;
			}
			switch(dt.Rows[0]["IsShow"].ToString())
			{
				case "0":
					isshow0.Checked = true;
					break;
				case "1":
					isshow1.Checked = true;
					break;
			}
			// Unlike the other groups, this switch has a default, so any value but "1", including
			// an empty one, checks Inherit0.
			switch(dt.Rows[0]["ProductTMInherit"].ToString())
			{
				case "1":
					Inherit1.Checked = true;
					break;
				default:
					Inherit0.Checked = true;
					break;
			}
			// ThumbSize is stored as width "x" height. For example, "120x90" splits into img_x
			// "120" and img_y "90", the same format BtnSave_Click builds on save.
			string strImgSize = dt.Rows[0]["ThumbSize"].ToString().Trim();
			if(strImgSize != "")
			{
				string[] strYY = strImgSize.Split('x');
				img_x.Value = strYY[0];
				img_y.Value = strYY[1];
			}
			// An empty Access becomes "0". Otherwise the stored number is used directly as the
			// select index, so "2" picks the third option.
			string access = dt.Rows[0]["Access"].ToString();
			access = access == ""?"0":access;
			this.access.SelectedIndex = int.Parse(access);
			this.ctitle.Value = dt.Rows[0]["ctitle"].ToString();
			this.keywords.Value = dt.Rows[0]["KeyW"].ToString();
			this.description.Value = dt.Rows[0]["Description"].ToString();
			// The old template names are kept in ViewState. BtnSave_Click uses them to detect a
			// changed name, and CreateTFile uses them to locate the old file to remove.
			ViewState["OldTmplt"] = TemplateName.Value = dt.Rows[0]["TemplateName"].ToString();
			ViewState["OldDetailTmplt"] = DetailTemplate.Value = dt.Rows[0]["DetailTemplate"].ToString();

			this.filename.Value = dt.Rows[0]["fileName"].ToString();
			this.outLink.Value = dt.Rows[0]["outLink"].ToString();
			// The stored image paths are kept in ViewState so that BtnSave_Click can find the file
			// to delete when an image is replaced or its box is cleared.
			ViewState["ImgUrl"] = columnimg.Value = dt.Rows[0]["C_img"].ToString();
			ViewState["ImgUrl2"] = columnimg2.Value = dt.Rows[0]["ImageUrl"].ToString();
			ViewState["Mbl_Img"] = Mbl_Img.Value = dt.Rows[0]["Mbl_Img"].ToString();
							
			this.BriefIntro.Value = dt.Rows[0]["BriefIntro"].ToString();
			this.C_EnTitle.Value = dt.Rows[0]["C_EnTitle"].ToString();
			this.TxtContent.Value = dt.Rows[0]["content"].ToString();
			this.TIDPre.Value = dt.Rows[0]["PtIDPre"].ToString();
			TDspNum.Value = dt.Rows[0]["NumInPage"].ToString();
			// An empty NumInPage is shown as 20 items per page.
			TDspNum.Value = TDspNum.Value == ""?"20":TDspNum.Value;

			// The module code is kept for BtnSave_Click, which passes it to CreateTFile and maps
			// it to a detail-template code.
			string strModule = dt.Rows[0]["Module"].ToString();
			ViewState["Module"] = strModule;
			SetDisplayItem(strModule);
			if(strModule == "7")
			{
				TemplateName.Disabled = true;
			}
			// The mobile rows are revealed only when the first QH_SiteInfo row has MobileOn true.
			// Convert.ToBoolean turns a null result into false.
			if(Convert.ToBoolean(Bll1.DAL1.ExecuteScalar("select top 1 MobileOn from QH_SiteInfo")))
			{
				MblDsp.Style["display"] = "";
				MblImg.Style["display"] = "";
			}
		}


		/// <summary>
		/// Setting display to an empty string removes the inline hiding so a row shows, while
		/// adding "none" hides it. Module codes not listed here change no rows.
		/// </summary>
		private void SetDisplayItem(string strModule)
		{
			switch(strModule)
			{
				case "1":
					//单页
					list_order.Style.Add("display","none");
					Content.Style.Add("display","none");
					ListContent.Style.Add("display","none");
					break;
				case "2":
					//新闻
					strType = "新闻";
					DspNum.Style["display"] = "";
					DetailTM.Style["display"] = "";
					DspThumb.Style["display"] = "";
					break;
				case "3":
					//产品
					strType = "产品";
					DspNum.Style["display"] = "";
					DetailTM.Style["display"] = "";
					DspThumb.Style["display"] = "";
					ProductTMInherit.Style["display"] = "";
					trDspPrice.Style.Add("display","none");
					PtIDPre.Style.Add("display","");
					break;
				case "4":
					//下载
					strType = "下载";
					DspNum.Style["display"] = "";
					DetailTM.Style["display"] = "";
					break;
				case "5":
					//图片
					strType = "图片";
					DspNum.Style["display"] = "";
					DetailTM.Style["display"] = "";
					DspThumb.Style["display"] = "";
					break;
				case "8":
					//招聘
					strType = "招聘";
					DspNum.Style["display"] = "";
					break;
				// Modules 6 and 7 hide the same three rows as module 1.
				case "6"://外部链接
				case "7"://系统默认频道
					list_order.Style.Add("display","none");
					Content.Style.Add("display","none");
					ListContent.Style.Add("display","none");
					break;
			}
		}

		/// <summary>
		/// Template checks run first, then each of the three uploads in turn. Any rejected upload
		/// writes an alert and returns before the UPDATE, although images already saved by earlier
		/// blocks stay on disk.
		/// </summary>
		protected void BtnSave_Click(object sender, System.EventArgs e)
		{
			// This flag becomes true when the new name already appears in some column's
			// TemplateName, and then CreateTFile is skipped. An unchanged or empty name leaves it
			// false, so CreateTFile still runs: it returns at once for an existing file, or
			// deletes the old file when the name was cleared.
			bool OldTmpltExist = false;
			string NewTmplt = TemplateName.Value.Trim();
			if(NewTmplt != "" && NewTmplt != (string)ViewState["OldTmplt"])
			{
				ArrayList al = Bll1.DAL1.ReadDataReaderAL("select TemplateName from QH_Column ");
				foreach(string strTmpName in al)
				{
					if(strTmpName == NewTmplt)
					{
						OldTmpltExist = true;
						break;
					}
				}
			}

			bool OldTmpltDetailExist = false;
			string NewTmpltDetail = DetailTemplate.Value.Trim();
			if(NewTmpltDetail != "" && NewTmpltDetail != (string)ViewState["OldDetailTmplt"])
			{
				ArrayList al = Bll1.DAL1.ReadDataReaderAL("select DetailTemplate from QH_Column ");
				foreach(string strTmpName in al)
				{
					if(strTmpName == NewTmpltDetail)
					{
						OldTmpltDetailExist = true;
						break;
					}
				}
			}
				
			// These defaults apply when a radio group posts nothing: new_win "0", list_order "1",
			// ListContent "0", DspPrice "1", isshow "1" and isInherit "1".
			string sNewwin = Request.Form["new_win"];
			sNewwin = sNewwin == null ? "0" : sNewwin;
			string sListOrder = Request.Form["list_order"];
			sListOrder = sListOrder == null ? "1" : sListOrder;
			string sListContent = Request.Form["ListContent"];
			sListContent = sListContent == null ? "0" : sListContent;
			string sDspPrice = Request.Form["DspPrice"];
			sDspPrice = sDspPrice == null ? "1" : sDspPrice;
			string sIsShow = Request.Form["isshow"];
			sIsShow = sIsShow == null ? "1" : sIsShow;
			string sInherit = Request.Form["isInherit"];
			sInherit = sInherit == null ? "1" : sInherit;
						
			string strPath,DelFilePath,strSql;

			string columnimg_1 = columnimg.Value;
			string strOldImg1 = null, strOldImg2 = null, strOldImg3 = null;
			string filename = this.upload1.Value;
			HttpPostedFile imgFile1;
			imgFile1 = this.upload1.PostedFile;
			// A ContentLength of 0 means no file was chosen for this slot.
			int imgLen1=imgFile1.ContentLength;
			if(imgLen1!=0)
			{
				strPath=Server.MapPath("../upload/");
				if(!System.IO.Directory.Exists(strPath))
					System.IO.Directory.CreateDirectory(strPath);
				// The extension is the text after the last dot, in upper case. "photo.jpeg" gives
				// "JPEG" and is rejected. A name with no dot gives LastIndexOf -1, so the whole
				// name is used as the extension.
				String extendName=filename.Substring(filename.LastIndexOf(".")+1).ToUpper();
				switch(extendName)
				{
					case "JPG":
					case "BMP":
					case "GIF":
					case "PNG":
						string strPicMB = "";
						// The size in bytes is compared with GetPicSize's return value, and
						// strPicMB receives the text shown in the alert.
						if(imgLen1 > Bll1.GetPicSize(ref strPicMB))
						{
							Response.Write("<script>alert('对不起，栏目导航图片大小不能大于"+strPicMB+"');</script>");
							return;
						}
						// The old file's path is only remembered here. It is deleted after the
						// UPDATE succeeds, so a failed save keeps the image the row still points
						// to.
						string imageurl = (string)ViewState["ImgUrl"];
						if(imageurl!="")
						{
							strOldImg1 = Server.MapPath(imageurl);
						}
						// The name combines a timestamp down to milliseconds with a trailing
						// format character that differs between the three upload slots. This keeps
						// files saved in the same millisecond distinct.
						string modNum = DateTime.Now.ToString("yyyyMMddHHmmssfffL");
						string path1="../upload/"+modNum+"."+extendName;
						columnimg_1 = path1;
						imgFile1.SaveAs(Server.MapPath(path1));
						break;
					default:
						Response.Write("<script>alert('对不起，请选择正确的栏目导航图片！');</script>");
						return;
				}				
			}
			else
			{
				// With no upload, clearing the text box of a stored image deletes that file right
				// away, before the UPDATE runs rather than after it.
				string imageurl=(string)ViewState["ImgUrl"];
				if(imageurl!=""&&columnimg_1.Trim()=="")
				{
					DelFilePath = Server.MapPath(imageurl);
					if(File.Exists(DelFilePath))
						File.Delete(DelFilePath);
				}
			}
		
			string columnimg_2=columnimg2.Value;
			filename = this.upload2.Value;
			imgFile1 = this.upload2.PostedFile;
			imgLen1=imgFile1.ContentLength;
						
			if(imgLen1!=0)
			{
				strPath=Server.MapPath("../upload/");
				if(!System.IO.Directory.Exists(strPath))
					System.IO.Directory.CreateDirectory(strPath);
				String extendName=filename.Substring(filename.LastIndexOf(".")+1).ToUpper();
				switch(extendName)
				{
					case "JPG":
					case "BMP":
					case "GIF":
					case "PNG":
						string strPicMB = "";
						if(imgLen1 > Bll1.GetPicSize(ref strPicMB))
						{
							Response.Write("<script>alert('对不起，栏目图片大小不能大于"+strPicMB+"');</script>");
							return;
						}
						string imageurl = (string)ViewState["ImgUrl2"];
						if(imageurl!="")
						{
							strOldImg2 = Server.MapPath(imageurl);
						}
						string modNum = DateTime.Now.ToString("yyyyMMddHHmmssfffI");
						string path1="../upload/"+modNum+"."+extendName;
						columnimg_2 = path1;
						imgFile1.SaveAs(Server.MapPath(path1));
						break;
					default:
						Response.Write("<script>alert('对不起，请选择正确的栏目图片！');</script>");
						return;
				}				
			}
			else
			{
				string imageurl=(string)ViewState["ImgUrl2"];
				if(imageurl!=""&&columnimg_2.Trim()=="")
				{
					DelFilePath = Server.MapPath(imageurl);
					if(File.Exists(DelFilePath))
						File.Delete(DelFilePath);
				}
			}

			// This local variable hides the Mbl_Img field, which is why the control is read
			// through this.Mbl_Img.
			string Mbl_Img = this.Mbl_Img.Value;
			filename = this.upload3.Value;
			imgFile1 = this.upload3.PostedFile;
			imgLen1=imgFile1.ContentLength;
			
			if(imgLen1!=0)
			{
				strPath=Server.MapPath("../upload/");
				if(!System.IO.Directory.Exists(strPath))
					System.IO.Directory.CreateDirectory(strPath);
				String extendName=filename.Substring(filename.LastIndexOf(".")+1).ToUpper();
				switch(extendName)
				{
					case "JPG":
					case "BMP":
					case "GIF":
					case "PNG":
						string strPicMB = "";
						if(imgLen1 > Bll1.GetPicSize(ref strPicMB))
						{
							Response.Write("<script>alert('对不起，手机栏目图片大小不能大于"+strPicMB+"');</script>");
							return;
						}
						string imageurl = (string)ViewState["Mbl_Img"];
						if(imageurl!="")
						{
							strOldImg3 = Server.MapPath(imageurl);
						}
						string modNum = DateTime.Now.ToString("yyyyMMddHHmmssfffM");
						string path1="../upload/"+modNum+"."+extendName;
						imgFile1.SaveAs(Server.MapPath(path1));
						Mbl_Img = path1;
						break;
					default:
						Response.Write("<script>alert('对不起，请选择正确的手机栏目图片！');</script>");
						return;
				}				
			}
			else
			{
				string imageurl=(string)ViewState["Mbl_Img"];
				if(imageurl!="" && Mbl_Img.Trim() == "")
				{
					DelFilePath = Server.MapPath(imageurl);
					if(File.Exists(DelFilePath))
						File.Delete(DelFilePath);
				}
			}

			// The 28 parameter names line up by position with the 28 values in prefixValue. A new
			// column must be added at the same place in both lists and in the UPDATE text.
			string prefix = "ColumnName,order1,IDMark,Nav,TemplateName,fileName,outLink,NewWin,ListOrder,ListContent,IsShow,Access,ctitle,KeyW,Description,C_img,C_EnTitle,"
				+ "content,PtIDPre,DspPrice,NumInPage,BriefIntro,ImageUrl,DetailTemplate,ProductTMInherit,ThumbSize,Mbl_Img,id";
			// The name's quotes are encoded as "&#39;" and decoded again by DataToBind. Two empty
			// size boxes save ThumbSize as "x", which DataToBind splits into two empty strings.
			string[] prefixValue = {name.Value.Replace("'","&#39;"),
				no_order.Value,
				IDMark.Value,
				Request.Form["nav"],
				NewTmplt,
				this.filename.Value.Trim(),
				this.outLink.Value.Trim(),
				sNewwin,
				sListOrder,
				sListContent,
				sIsShow,
				Request.Form["access"],
				this.ctitle.Value,
				this.keywords.Value,
				this.description.Value,
				columnimg_1,
				this.C_EnTitle.Value,
				this.TxtContent.Value.Replace("&lt;","<").Replace("&gt;",">").Replace("&#39;","'"),
				this.TIDPre.Value,
				sDspPrice,
				this.TDspNum.Value.Trim(),
				Request.Form["BriefIntro"].Trim().Replace("&lt;","<").Replace("&gt;",">"),
				columnimg_2,
				NewTmpltDetail,
				sInherit,
				img_x.Value.Trim()+"x"+img_y.Value.Trim(),
				Mbl_Img,
				(string)ViewState["id"]
			};
			strSql="UPDATE QH_Column SET ColumnName=@ColumnName,order1=@order1 ,IDMark=@IDMark,Nav=@Nav,TemplateName=@TemplateName,fileName=@fileName,outLink=@outLink,NewWin=@NewWin,ListOrder=@ListOrder,ListContent=@ListContent,IsShow=@IsShow,Access=@Access,ctitle=@ctitle,KeyW=@KeyW,Description=@Description,C_img=@C_img,C_EnTitle=@C_EnTitle,content=@content,PtIDPre=@PtIDPre,DspPrice=@DspPrice,NumInPage=@NumInPage,BriefIntro=@BriefIntro,ImageUrl=@ImageUrl,DetailTemplate=@DetailTemplate,ProductTMInherit=@ProductTMInherit,ThumbSize=@ThumbSize,Mbl_Img=@Mbl_Img WHERE ID=@id";
			// Success here means UpdateTable returned exactly 1.
			if (Bll1.UpdateTable(strSql,prefix,prefixValue)==1)
			{
				// Replaced images are deleted only at this point, after the row already points to
				// the new files.
				if(strOldImg1 != null && File.Exists(strOldImg1))
					File.Delete(strOldImg1);
				if(strOldImg2 != null && File.Exists(strOldImg2))
					File.Delete(strOldImg2);
				if(strOldImg3 != null && File.Exists(strOldImg3))
					File.Delete(strOldImg3);
				
				if(!OldTmpltExist)
				{
					CreateTFile((string)ViewState["OldTmplt"],(string)ViewState["Module"],TemplateName.Value.Trim());
				}
				if(!OldTmpltDetailExist)
				{
					// Modules 2 to 5 map to the detail codes ND, PD, DD and MD. Any other module
					// passes an empty code to CreateTFile.
					string strModule = "";
					switch((string)ViewState["Module"])
					{
						case "2":
							strModule = "ND";
							break;
						case "3":
							strModule = "PD";
							break;
						case "4":
							strModule = "DD";
							break;
						case "5":
							strModule = "MD";
							break;
					}
					CreateTFile((string)ViewState["OldDetailTmplt"],strModule,DetailTemplate.Value.Trim());
				}
				// On success, the script reloads the menu frame and navigates to column.aspx.
				Page.ClientScript.RegisterStartupScript(Page.GetType(),"saveOk","<script>alert('修改成功！');window .parent .frames['menu-frame'].location='Left_ContentNew.aspx';location='column.aspx';</script>");
			}			
			else 
			{
				// On failure, the form is rebound from the database, which replaces the values the
				// user just entered.
				DataToBind();
				Page.ClientScript.RegisterStartupScript(Page.GetType(),"saveFail","<script>alert('修改失败！');</script>");
			}
		}


		//根据频道设置文件名，生成模板文件
		private void CreateTFile(string strOldTmplt,string strModule,string strNewTemplate)
		{
			// Every path in this method is built under the template folder named by the
			// TemplateInfo row with IsUsed true and IsMobile false.
			string userBackTmpPath = System.Convert.ToString(Bll1.DAL1.ExecuteScalar("select TemplatePath from TemplateInfo where IsUsed=true and IsMobile=false"));
			string strTemplatePath = Server.MapPath("..\\template\\"+userBackTmpPath);
			if(!Directory.Exists(strTemplatePath))
			{
				Page.ClientScript.RegisterStartupScript(Page.GetType(),"Dir","<script>alert('模板路径/template/"+userBackTmpPath+"不存在！');</script>");
				return;
			}
			// An empty new name means the template was cleared, so the old file is deleted if it
			// lies inside the folder.
			if(strNewTemplate=="")
			{
				string strDel = strTemplatePath+"/"+strOldTmplt;
				if(IsInFolder(strTemplatePath,strDel) && File.Exists(strDel))
				{
					File.Delete(strDel);
				}
				return;
			}
			string strMdFile = Server.MapPath("..\\template\\"+userBackTmpPath+"/"+strNewTemplate);
			if(!IsInFolder(strTemplatePath,strMdFile))
			{
				return;
			}
			// An existing file is never overwritten, so an unchanged template name ends here.
			if(File.Exists(strMdFile))
			{
				return;
			}
			string sErrCol = null;
			// GetTmpltFileName returns the base template file for the module code and fills
			// sErrCol with text used in the messages.
			string fileName = Bll1.GetTmpltFileName(strModule,ref sErrCol);
			string srcFile = strTemplatePath+"/"+fileName;
			// If the base file is missing, a placeholder file containing an explanation is created
			// under the new name, so the file exists anyway.
			if(!File.Exists(srcFile))
			{
				using(FileStream fs = File.Create(Server.MapPath("..\\template\\"+userBackTmpPath+"/"+strNewTemplate)))
				{
					Byte[] data = new UTF8Encoding().GetBytes(
						"由于"+
						sErrCol+"模板文件/template/"+
						userBackTmpPath+"/"+
						fileName+"不存在，此模板文件为新建空模板。");
					fs.Write(data, 0, data.Length);
				}
				Page.ClientScript.RegisterStartupScript(Page.GetType(),"File","<script>alert('"+sErrCol+"模板文件/template/"+
					userBackTmpPath+"/"+
					fileName+"不存在！');</script>");
				return;
			}
			System.Text.Encoding ec;
			ec = System.Text.Encoding.UTF8;
			StreamReader sr=null;
			StreamWriter sw=null;
			string content=null;
			try
			{
				sr = new StreamReader(srcFile, ec);
				content =sr.ReadToEnd();
				//保存模板Text必须用StreamWriter类
			}
			catch(Exception e)
			{
				SystemError.CreateErrorLog("读模版错误： "+e.ToString());
			}
			finally
			{
				if (sr!=null)
					sr.Close();
			}
			// Content is null only when the read threw, and that error has already been logged.
			if (content==null)
			{
				Response.Write("<script language=javascript>window.alert('"+sErrCol+"模板文件/template/"+
					userBackTmpPath+"/"+
					fileName+"不存在！');</script>");
				return;
			}
			bool succ=true;
			try
			{
				// Passing false overwrites rather than appends, and the file is written as UTF-8
				// like the source.
				sw = new StreamWriter(Server.MapPath("..\\template\\"+userBackTmpPath+"/"+strNewTemplate),false,ec);
				sw.Write(content);
				sw.Flush();
			}
			catch(Exception e)
			{
				succ=false;
				SystemError.CreateErrorLog("写模板文件错误： "+e.ToString());
			}
			finally
			{
				if (sw!=null)
					sw.Close();
			}
			if(!succ)
			{
				Page.ClientScript.RegisterStartupScript(Page.GetType(),"C","<script>alert('写模板文件错误,未能生成/template/"+
					userBackTmpPath+"/"+
					strNewTemplate+"！');</script>");
				return;
			}
			// The old file is removed only after the new one is written, and only when the names
			// differ ignoring case. Renaming "List.html" to "list.html" therefore keeps the file.
			string strDelOld = strTemplatePath+"/"+strOldTmplt;
			if(!string.Equals(strOldTmplt,strNewTemplate,StringComparison.OrdinalIgnoreCase) && IsInFolder(strTemplatePath,strDelOld) && File.Exists(strDelOld))
			{
				File.Delete(strDelOld);
			}
		}

		//判断文件是否位于指定目录之内
		private static bool IsInFolder(string strFolder,string strFile)
		{
			// GetFullPath resolves "..", so "tpl/../web.config" falls outside the folder and
			// returns false. The appended separator stops a folder "C:\t\abc" from matching a path
			// under "C:\t\abc2". Invalid paths throw and are treated as outside.
			try
			{
				string strBase = Path.GetFullPath(strFolder).TrimEnd(Path.DirectorySeparatorChar,Path.AltDirectorySeparatorChar)+Path.DirectorySeparatorChar;
				string strFull = Path.GetFullPath(strFile);
				return strFull.StartsWith(strBase,StringComparison.OrdinalIgnoreCase);
			}
			catch(Exception)
			{
				return false;
			}
		}

	}
}
