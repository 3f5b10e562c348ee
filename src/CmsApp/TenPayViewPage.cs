/*
 * Renders watermark previews. Three page classes each load one settings row (id=1) of QH_ImgSet
 * into the string array astrRet. Each draws a sample image with either a logo picture or a text
 * watermark, saves it under the site's images folder and points its Image controls at the saved
 * file. WMarkPicThumb and WMarkTextThumb crop a 970×600 sample to one or three thumbnail sizes
 * chosen by the SizeSet column, while WMarkTextBig stamps text on a full-size sample. In each
 * class Page_Load must fill astrRet, and the text and font fields where used, before calling the
 * drawing method, which reads them by position.
 */
namespace CmsApp {
	using System;
	using System.Data.SqlClient;
	using System.Web;

	using System.IO;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Drawing.Text;
	using System.Globalization;
	using System.Drawing.Drawing2D;

	/// <summary>
	/// Previews a logo-image watermark on thumbnail-sized crops, one preview or three depending on
	/// the size mode.
	/// </summary>
	public class WMarkPicThumb : System.Web.UI.Page {
		
		/// <summary>
		/// Thumbnail sizes for the product (P), picture (I) and news (N) previews; in the unified
		/// mode all three pairs get the same value.
		/// </summary>
		private int nPwidth;
		private int nPheight;

		private int nIwidth;
		private int nIheight;

		private int nNwidth;
		private int nNheight;

		private BLL1.BLL Bll1 = new BLL1.BLL(2);
		/// <summary>
		/// Filled by ReadDataReader; the code reads it by position in the order of loadone: 0
		/// watermark image path, 1 opacity percent, 2 grid position, 3 size mode, 4–7 sizes for all
		/// modules, product, picture and news.
		/// </summary>
		private string[] astrRet = new string[8];

		protected string strPSize;
		protected string strISize;
		protected string strNSize;

		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Image ImageP;
		protected System.Web.UI.WebControls.Image ImageI;
		protected System.Web.UI.WebControls.Image ImageN;
		protected void Page_Load(object sender, System.EventArgs e)
		{
	
			string[] loadone = { "ThumbWtImg", "PicTransp", "waterPos", "SizeSet", "thumbAll", "thumbPt", "thumbImg", "thumbNews" }; 
            string eventnameall = "select ThumbWtImg,PicTransp,waterPos,SizeSet, thumbAll, thumbPt, thumbImg, thumbNews from QH_ImgSet where id=1";
				
			Bll1.ReadDataReader(eventnameall, ref astrRet, loadone);

			string strSYTW;
			// An empty or missing watermark path falls back to the default image at
			// ../images/1Thmb.gif and shows a browser alert; the page still renders.
			if(astrRet[0].Trim()==""){	
				Response.Write("<script>alert('大图水印图片为空，使用缺省图片，否则请先上传大图水印图片。');</script>"); 
				strSYTW = Server.MapPath("../images/1Thmb.gif");
			}else{
				strSYTW = Server.MapPath(astrRet[0]);
				
				if(!File.Exists(strSYTW)){
					Response.Write("<script>alert('大图水印图片不存在，使用缺省图片，否则请重新上传大图水印图片。');</script>"); 
					strSYTW = Server.MapPath("../images/1Thmb.gif");
				}
			}
			
			// One Random per request; its values are appended as query strings so each load asks
			// for the just-written file instead of a cached copy.
			Random ro = new Random();

            // Size mode "0" uses the single thumbAll size for every module and shows only the
            // product preview.
            if (astrRet[3].Trim() == "0")// 所有模块统一设置
            {
                //产品、图片、新闻图片设置
                string[] lmsA = astrRet[4].Split('x');
                // Sizes are stored as "WxH": "200x150" splits into width 200 and height 150; a
                // value without 'x' or with non-numeric parts throws here.
                nPwidth = nIwidth = nNwidth = int.Parse(lmsA[0]);
                nPheight = nIheight = nNheight = int.Parse(lmsA[1]);

                strPSize = "所有模块(统一设置)<br />(" + astrRet[4] + ")";
                strISize = "";
				strNSize = "";

				// Every preview is cut from the same Temp.jpg sample; this branch resolves paths
				// relative to the page, the other branch from the site root.
				AddWaterPic(Server.MapPath("../images/Temp.jpg"), Server.MapPath("../images/TempThumbPicP.jpg"), strSYTW, nPwidth, nPheight);

				this.ImageP.ImageUrl="/images/TempThumbPicP.jpg?" + ro.Next();

				// The picture and news Image controls are hidden with inline CSS in this mode.
				ImageI.Style.Add("display", "none");
				ImageN.Style.Add("display", "none");
			}
				
			else{
				//产品图片设置
				string[] lmsP=astrRet[5].Split('x');
				//图片模块图片设置
				string[] lmsI=astrRet[6].Split('x');
				//新闻模块图片设置
				string[] lmsN=astrRet[7].Split('x');

				// Per-module mode: thumbPt, thumbImg and thumbNews are each parsed the same way
				// and each produces its own preview file.
				nPwidth = int.Parse(lmsP[0]); nIwidth = int.Parse(lmsI[0]); nNwidth = int.Parse(lmsN[0]);
				nPheight = int.Parse(lmsP[1]); nIheight = int.Parse(lmsI[1]); nNheight = int.Parse(lmsN[1]);

				strPSize = "产品模块<br />(" + astrRet[5] + ")";
				strISize = "图片模块<br />(" + astrRet[6] + ")";
				strNSize = "新闻模块<br />(" + astrRet[7] + ")";

				AddWaterPic(Server.MapPath("/images/Temp.jpg"), Server.MapPath("/images/TempThumbPicP.jpg"), strSYTW, nPwidth, nPheight);
				AddWaterPic(Server.MapPath("/images/Temp.jpg"), Server.MapPath("/images/TempThumbPicI.jpg"), strSYTW, nIwidth, nIheight);
				AddWaterPic(Server.MapPath("/images/Temp.jpg"), Server.MapPath("/images/TempThumbPicN.jpg"), strSYTW, nNwidth, nNheight);


				this.ImageP.ImageUrl="/images/TempThumbPicP.jpg?" + ro.Next();
				this.ImageI.ImageUrl="/images/TempThumbPicI.jpg?" + ro.Next();
				this.ImageN.ImageUrl="/images/TempThumbPicN.jpg?" + ro.Next();
			}
			
		}
		/// <summary>
		/// Crops a thumbnail-sized block from the sample at Path, stamps the logo from Path_sypf at
		/// the configured grid cell with the configured opacity, and saves the result to Path_syp;
		/// astrRet must already be loaded.
		/// </summary>
		protected void AddWaterPic(string Path, string Path_syp, string Path_sypf, int nThbWidth, int nThbHeight)//缩略图加水印图片
		{
			// Opacity comes from astrRet[1] as a percent: 60 becomes an alpha factor of 0.6.
			int x = 0;int y = 0;
			// 透明度
			float alpha = float.Parse(astrRet[1].Trim()) / 100f;
			System.Drawing.Image Img_syp=null;
			System.Drawing.Graphics gp = null;	
			
			System.Drawing.Image Img=null;
			if(System.IO.File.Exists(Path))
			{
				Img = System.Drawing.Image.FromFile(Path);

				// The crop below assumes a source of at least 970×600; anything smaller is
				// replaced, like a missing file, by a plain gray canvas of exactly that size.
				if(Img.Width<970 || Img.Height<600)
				{
					Img.Dispose();
					Img = new System.Drawing.Bitmap(970, 600);
					Graphics gTemp=Graphics.FromImage(Img);
					gTemp.Clear(ColorTranslator.FromHtml("#d2d2d2"));
					gTemp.Dispose();
				}
			}
			else{
				Img = new System.Drawing.Bitmap(970, 600);
				Graphics gTemp=Graphics.FromImage(Img);
				gTemp.Clear(ColorTranslator.FromHtml("#d2d2d2"));
				gTemp.Dispose();
			}
			
			Img_syp=new System.Drawing.Bitmap(nThbWidth,nThbHeight);
			gp=Graphics.FromImage(Img_syp);
			// Copies, without scaling, the nThbWidth×nThbHeight block whose lower-right corner is
			// at (970, 600) of the source: for 200×150 the source rectangle starts at (770, 450).
			gp.DrawImage(Img, new Rectangle(0,0,nThbWidth, nThbHeight), 970-nThbWidth, 600-nThbHeight, nThbWidth, nThbHeight, GraphicsUnit.Pixel);
			// The source is released as soon as the crop is drawn; only Img_syp is used from here
			// on.
			Img.Dispose();

			System.Drawing.Image logoPic = null;	
			// A missing logo file yields a 48×48 solid blue square, so the placement logic still
			// has something to draw.
			if(System.IO.File.Exists(Path_sypf))
			{
				logoPic = System.Drawing.Image.FromFile(Path_sypf);
			}else{
				logoPic = new System.Drawing.Bitmap(48, 48);

				Graphics glogoPic = Graphics.FromImage(logoPic);
				glogoPic.Clear(ColorTranslator.FromHtml("#0000ff"));
				glogoPic.Dispose();
			}

			// The thumbnail is divided into a 3×3 grid; PW and PH are one cell's width and height.
			float PW = Img_syp.Width * 1f / 3;
			float PH = Img_syp.Height * 1f / 3;

			float SW = logoPic.Width * 1f;
			float SH = logoPic.Height * 1f;

			int pf = int.Parse(astrRet[2].Trim());
			
			// Grid position 0–8 counts row by row: the column is pf % 3 and the row is pf / 3
			// (integer division before the float conversion), so 5 means column 2, row 1.
			int xIndex = pf % 3;
			float yIndex = pf / 3;

			// A logo wider than the thumbnail is pinned to the left edge.
			if (SW > Img_syp.Width)
			{
				x = 0;
			}
			else
			{
				// A logo that fits a cell is centred in that cell; one wider than a cell but
				// narrower than the thumbnail goes left, centre or right for column 0, 1 or 2.
				// Example: width 300, logo 48, column 2 gives 2×100 + 26 = 226.
				x = (int)(PW < SW ? (Img_syp.Width - SW) / 2f * xIndex : xIndex * PW + (PW - SW) / 2f);
			}

			if (SH > Img_syp.Height)
			{
				y = 0;
			}
			else
			{
				// Same rule vertically: height 200, logo 48, row 1 gives 66.67 + 9.33 = 76 after
				// truncation.
				y = (int)(PH < SH ? (Img_syp.Height - SH) / 2f * yIndex : yIndex * PH + (PH - SH) / 2f);
			}
		
			//创建颜色矩阵
			float[][]array = { 
				new float[] { 1, 0, 0, 0, 0 }, 
				new float[] { 0, 1, 0, 0, 0 }, 
				new float[] { 0, 0, 1, 0, 0 }, 
				new float[] { 0, 0, 0, alpha, 0 }, 
				new float[] { 0, 0, 0, 0, 1 } 
			};

			// The matrix keeps red, green and blue unchanged and multiplies each logo pixel's
			// alpha by the opacity factor, so transparent logo areas stay transparent.
			ColorMatrix cmatrix=new ColorMatrix(array);
			ImageAttributes ia=new ImageAttributes();
			//修改颜色矩阵
			ia.SetColorMatrix(cmatrix);
			// The logo is drawn at its own pixel size, not scaled to the cell; parts beyond the
			// thumbnail's right or bottom edge are clipped.
			gp.DrawImage(logoPic, new Rectangle(x, y, logoPic.Width, logoPic.Height), 0, 0, logoPic.Width, logoPic.Height, GraphicsUnit.Pixel, ia);
			// Only the save is guarded: a write failure is logged, and the finally block disposes
			// all four GDI+ objects either way. Exceptions from earlier steps, such as parsing
			// settings, propagate to the page.
			try
			{
				Img_syp.Save(Path_syp);
			}
			catch(Exception ex){SystemError.CreateErrorLog("添加图片水印错误："+ex.ToString());}
			finally
			{
				Img_syp.Dispose();
				logoPic.Dispose();
				gp.Dispose();
				ia.Dispose();
			}
		}
	}

    /// <summary>
    /// Previews the text watermark on a full-size sample image at its natural dimensions.
    /// </summary>
    public class WMarkTextBig : System.Web.UI.Page
    {

        private BLL1.BLL Bll1 = new BLL1.BLL(2);
        /// <summary>
        /// Positions read: 0 text, 1 font size in pixels, 2 font file path, 3 angle in degrees, 4
        /// colour as "#RRGGBB", 5 opacity percent, 7 grid position.
        /// </summary>
        private string[] astrRet = new string[8];
        private string addText;
        /// <summary>
        /// Empty means the built-in font is used; Page_Load keeps a path here only after the file
        /// is confirmed to exist.
        /// </summary>
        private string strFontUrl;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Image ImgBigT;
        protected void Page_Load(object sender, System.EventArgs e)
        {

            string[] loadone = { "WaterText", "text_bigsize", "text_fonts", "text_angle", "text_color", "TextTransp", "TextTransp", "waterPos" };
            string eventnameall = "select WaterText, text_bigsize, text_fonts, text_angle, text_color, TextTransp, TextTransp,waterPos from QH_ImgSet where id=1";
            Bll1.ReadDataReader(eventnameall, ref astrRet, loadone);

            if (astrRet[0].Trim() == "")
            {
                Response.Write("<script>alert('您没有设置水印文字，使用缺省文字，否则请先设置水印文字。');</script>");
                // Default text used when none is configured, with an alert telling the user.
                addText = "星河创想";
            }
            else
            {
                addText = astrRet[0].Trim();
            }

            if (astrRet[2].Trim() == "")
            {
                Response.Write("<script>alert('没有设置字体，使用缺省字体，否则请先设置字体。');</script>");
                strFontUrl = "";
            }
            else
            {
                // Every "../" becomes "../../" before the path is resolved relative to this page
                // and checked on disk.
                strFontUrl = astrRet[2].Replace("../", "../../");

                if (!File.Exists(Server.MapPath(strFontUrl)))
                {
                    Response.Write("<script>alert('字体路径不对，使用缺省字体，请核对字体路径。');</script>");
                    strFontUrl = "";
                }
            }

            AddWater(Server.MapPath("../images/TempBig.jpg"), Server.MapPath("../images/TempBigText.jpg"));

            // The random query string makes the browser fetch the newly saved file.
            ImgBigT.ImageUrl = "../images/TempBigText.jpg?" + new Random().Next();

        }


        /// <summary>
        /// Draws addText on the sample at Path (or on a 400×400 gray canvas if it is missing),
        /// rotated by the configured angle and placed in the configured grid cell, then saves to
        /// Path_sy.
        /// </summary>
        protected void AddWater(string Path, string Path_sy)//大图加水印文字
        {
            //透明度
            int i = (int)((float.Parse(astrRet[5]) / 100) * 255);
            CultureInfo myCInfo = new CultureInfo("en-us");
            // The opacity byte is written as uppercase hex and replaces the '#' of the colour,
            // giving an ARGB hex string: opacity 50 gives 127, "7F", and "#FF0000" becomes
            // "7FFF0000". HexNumber parsing turns an eight-digit value whose top byte is 80 or
            // more into a negative int, which Color.FromArgb reads as the same ARGB bits.
            string text = i.ToString("X", myCInfo);

            //字体颜色
            int i2 = int.Parse(astrRet[4].Replace("#", text), NumberStyles.HexNumber);

            //位置
            float x = 0; float y = 0;

            //字体大小
            int fSizi = int.Parse(astrRet[1]);
            // A size of zero or less is raised to 1 pixel, so the font always gets a positive
            // size.
            fSizi = fSizi < 1 ? 1 : fSizi;

            int fAngle = int.Parse(astrRet[3]);

            System.Drawing.Image imgCanvas = null;
            Graphics g = null;

            // Unlike the thumbnail pages, an existing image is used at any size, without cropping.
            if (File.Exists(Path))
            {
                imgCanvas = System.Drawing.Image.FromFile(Path);
                g = Graphics.FromImage(imgCanvas);
            }
            else
            {
                imgCanvas = new System.Drawing.Bitmap(400, 400);
                g = Graphics.FromImage(imgCanvas);
                g.Clear(ColorTranslator.FromHtml("#d2d2d2"));
            }


            // Same 3×3 grid as the picture watermark, here over the whole canvas.
            float PW = imgCanvas.Width * 1f / 3;
            float PH = imgCanvas.Height * 1f / 3;
            int pf = int.Parse(astrRet[7]);

            int xIndex = pf % 3;
            float yIndex = pf / 3;

            g.DrawImage(imgCanvas, 0, 0, imgCanvas.Width, imgCanvas.Height);


            Font f = null;
            PrivateFontCollection pfc = null;
            if (strFontUrl == "")
            {
                // The default is a named system font; the size is in pixels to match fSizi in the
                // layout maths below.
                f = new Font("宋体", fSizi, GraphicsUnit.Pixel);
            }
            else
            {
                pfc = new PrivateFontCollection();

                // Loads the configured font file; the first family it contains is the one used.
                pfc.AddFontFile(Server.MapPath(strFontUrl));

                f = new Font(pfc.Families[0], fSizi, GraphicsUnit.Pixel);
            }

            SizeF strlenSS = new SizeF();
            // Only the measured width is used; the text height is taken as fSizi.
            strlenSS = g.MeasureString(addText, f);

            //弧度
            double radians = Math.PI / 180;

            // Bounding box of the rotated text: its length w projects onto the axes as w|cos| and
            // w|sin|, its height h as h|sin| and h|cos|. Example: w = 100, size 20, angle 30 gives
            // 86.6, 50, 10 and 17.3, so LWidth 96.6 and HWidth 67.3.
            float strLWidthX = 0; float strLWidthY = 0;
            strLWidthX = strlenSS.Width * (float)Math.Abs(Math.Cos(radians * fAngle));
            strLWidthY = strlenSS.Width * (float)Math.Abs(Math.Sin(radians * fAngle));

            float strHWidthX = 0; float strHWidthY = 0;
            strHWidthX = fSizi * (float)Math.Abs(Math.Sin(radians * fAngle));
            strHWidthY = fSizi * (float)Math.Abs(Math.Cos(radians * fAngle));

            float LWidth = strLWidthX + strHWidthX;//旋转后的字符串总长
            float HWidth = strLWidthY + strHWidthY;//旋转后的字符串总宽

            // The four blocks split the angle by quadrant, each negative range joining the
            // positive quadrant it equals, and shift the drawing origin so the rotated box lands
            // in the chosen cell. At 0 to 89 the text runs right and down, so the origin sits at
            // the box's left top. Angles beyond ±360 match no block, leaving the origin at (0, 0).
            if (((fAngle >= 0) && (fAngle < 90)) || ((fAngle < -270) && (fAngle >= -360)))//左对齐且位置在左上
            {
                if (LWidth > imgCanvas.Width)
                {
                    x = 0;
                }
                else if (PW < LWidth)
                {
                    x = (imgCanvas.Width - LWidth) / 2 * xIndex + strHWidthX;
                }
                else
                {
                    x = xIndex * PW + ((PW - LWidth) / 2) + strHWidthX;
                }

                if (HWidth > imgCanvas.Height)
                {
                    y = 0;
                }
                else if (PH < HWidth)
                {
                    y = ((imgCanvas.Height - HWidth) / 2) * yIndex;
                }
                else
                {
                    y = yIndex * PH + (PH - HWidth) / 2;
                }
            }

            // At 90 to 179 the text runs down and to the left, so the origin moves right by the
            // box's horizontal projections; text wider than the image anchors at the right edge.
            if (((fAngle >= 90) && (fAngle < 180)) || ((fAngle < -180) && (fAngle >= -270)))//右对齐且位置在右上
            {
                if (LWidth > imgCanvas.Width)
                {
                    x = imgCanvas.Width;
                }
                else if (PW < LWidth)
                {
                    x = (imgCanvas.Width - LWidth) / 2 * xIndex + strHWidthX + strLWidthX;
                }
                else
                {
                    x = xIndex * PW + ((PW - LWidth) / 2) + strHWidthX + strLWidthX;
                }

                if (HWidth > imgCanvas.Height)
                {
                    y = strHWidthY;
                }
                else if (PH < HWidth)
                {
                    y = ((imgCanvas.Height - HWidth) / 2) * yIndex + strHWidthY;
                }
                else
                {
                    y = (yIndex * PH + (PH - HWidth) / 2) + strHWidthY;
                }
            }

            // At 180 to 269 the text runs left and up, so the origin sits to the right and is
            // moved down by the text's vertical projection.
            if (((fAngle >= 180) && (fAngle < 270)) || ((fAngle < -90) && (fAngle >= -180)))//右对齐且位置在右下
            {
                if (LWidth > imgCanvas.Width)
                {
                    x = imgCanvas.Width;
                }
                else if (PW < LWidth)
                {
                    x = (imgCanvas.Width - LWidth) / 2 * xIndex + strLWidthX;
                }
                else
                {
                    x = xIndex * PW + ((PW - LWidth) / 2) + strLWidthX;
                }

                if (HWidth > imgCanvas.Height)
                {
                    y = imgCanvas.Height - strHWidthY * 4;
                }
                else if (PH < HWidth)
                {
                    y = ((imgCanvas.Height - HWidth) / 2) * yIndex + strLWidthY + strHWidthY / 2;
                }
                else
                {
                    y = (yIndex * PH + (PH - HWidth) / 2) + strLWidthY + strHWidthY / 2;
                }
            }

            // At 270 to 360 the text runs right and up, so y is pushed down by the text's vertical
            // length.
            if (((fAngle >= 270) && (fAngle <= 360)) || ((fAngle < 0) && (fAngle >= -90)))//左对齐且位置在左下
            {
                if (LWidth > imgCanvas.Width)
                {
                    x = 0;
                }
                else if (PW < LWidth)
                {
                    x = (imgCanvas.Width - LWidth) / 2 * xIndex + strHWidthX;
                }
                else
                {
                    x = xIndex * PW + ((PW - LWidth) / 2);
                }

                if (HWidth > imgCanvas.Height)
                {
                    y = imgCanvas.Height - strHWidthX;
                }
                else if (PH < HWidth)
                {
                    y = ((imgCanvas.Height - HWidth) / 2) * yIndex + strLWidthY - strHWidthY / 2;
                }
                else
                {
                    y = yIndex * PH + (PH - HWidth) / 2 + strLWidthY - strHWidthY / 2;
                }
            }

            // The brush carries the ARGB colour built above, so the opacity applies through the
            // colour's alpha.
            SolidBrush b1 = new SolidBrush(System.Drawing.Color.FromArgb(i2));


            // Translate first, then rotate, so the text turns around the computed origin; the
            // transform is reset after drawing.
            g.TranslateTransform(x, y);
            g.RotateTransform(fAngle);

            g.DrawString(addText, f, b1, 0, 0);
            g.ResetTransform();

            // Save errors are logged; the finally block disposes the font, any private font
            // collection, the brush, the image and the graphics.
            try
            {
                imgCanvas.Save(Path_sy);

            }
            catch (Exception ex) { SystemError.CreateErrorLog("添加文字水印错误：" + ex.ToString()); }
            finally
            {
                f.Dispose();
                if (pfc != null)
                {
                    pfc.Dispose();
                }

                b1.Dispose();
                imgCanvas.Dispose();
                g.Dispose();
            }
        }

    }

    /// <summary>
    /// Previews the text watermark on thumbnail-sized crops, using the same size modes as
    /// WMarkPicThumb and the same text layout as WMarkTextBig.
    /// </summary>
    public class WMarkTextThumb : System.Web.UI.Page
    {
        private int nPwidth;
        private int nPheight;

        private int nIwidth;
        private int nIheight;

        private int nNwidth;
        private int nNheight;

        private BLL1.BLL Bll1 = new BLL1.BLL(2);
        /// <summary>
        /// Thirteen values: 0–7 as in WMarkTextBig (1 being the thumbnail font size text_size), 8
        /// size mode, 9–12 sizes for all modules, product, picture and news.
        /// </summary>
        private string[] astrRet = new string[13];

        protected string strPSize;
        protected string strISize;
        protected string strNSize;
        private string addText;
        private string strFontUrl;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Image ImageP;
        protected System.Web.UI.WebControls.Image ImageI;
        protected System.Web.UI.WebControls.Image ImageN;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            string[] loadone = { "WaterText", "text_size", "text_fonts", "text_angle", "text_color", 
            "TextTransp", "TextTransp", "waterPos", "SizeSet", "thumbAll", "thumbPt", "thumbImg", "thumbNews" };
            string eventnameall = "select WaterText, text_size, text_fonts, text_angle, text_color, TextTransp, TextTransp,waterPos,SizeSet, thumbAll, thumbPt, thumbImg, thumbNews from QH_ImgSet where id=1";

            Bll1.ReadDataReader(eventnameall, ref astrRet, loadone);


            if (astrRet[0].Trim() == "")
            {
                Response.Write("<script>alert('您没有设置水印文字，使用缺省文字，否则请先设置水印文字。');</script>");
                addText = "星河创想";
            }
            else
            {
                addText = astrRet[0].Trim();
            }

            if (astrRet[2].Trim() == "")
            {
                Response.Write("<script>alert('没有设置字体，使用缺省字体，否则请先设置字体。');</script>");
                strFontUrl = "";
            }
            else
            {
                strFontUrl = astrRet[2].Replace("../", "../../");

                if (!File.Exists(Server.MapPath(strFontUrl)))
                {
                    Response.Write("<script>alert('字体路径不对，使用缺省字体，请核对字体路径。');</script>");
                    strFontUrl = "";
                }
            }
            Random ro = new Random();

            // Size mode "0": one thumbAll size, product preview only.
            if (astrRet[8].Trim() == "0")// 所有模块统一设置
            {
                //产品模块图片设置
                string[] lmsA = astrRet[9].Split('x');

                nPwidth = nIwidth = nNwidth = int.Parse(lmsA[0]);
                nPheight = nIheight = nNheight = int.Parse(lmsA[1]);

                strPSize = "所有模块(统一设置)<br />(" + astrRet[9] + ")";
                strISize = "";
                strNSize = "";

                // Saves to TempThumbTextP.jpg, separate from the picture-watermark previews.
                AddWater(Server.MapPath("../images/Temp.jpg"), Server.MapPath("../images/TempThumbTextP.jpg"), nPwidth, nPheight);

                ImageP.ImageUrl = "../images/TempThumbTextP.jpg?" + ro.Next();

                ImageI.Style.Add("display", "none");
                ImageN.Style.Add("display", "none");
            }
            else
            {
                //产品模块图片设置
                string[] lmsP = astrRet[10].Split('x');
                //图片模块图片设置
                string[] lmsI = astrRet[11].Split('x');
                //新闻模块图片设置
                string[] lmsN = astrRet[12].Split('x');

                nPwidth = int.Parse(lmsP[0]); nIwidth = int.Parse(lmsI[0]); nNwidth = int.Parse(lmsN[0]);
                nPheight = int.Parse(lmsP[1]); nIheight = int.Parse(lmsI[1]); nNheight = int.Parse(lmsN[1]);

                strPSize = "产品模块<br />(" + astrRet[10] + ")";
                strISize = "图片模块<br />(" + astrRet[11] + ")";
                strNSize = "新闻模块<br />(" + astrRet[12] + ")";

                AddWater(Server.MapPath("/images/Temp.jpg"), Server.MapPath("/images/TempThumbTextP.jpg"), nPwidth, nPheight);
                AddWater(Server.MapPath("/images/Temp.jpg"), Server.MapPath("/images/TempThumbTextI.jpg"), nIwidth, nIheight);
                AddWater(Server.MapPath("/images/Temp.jpg"), Server.MapPath("/images/TempThumbTextN.jpg"), nNwidth, nNheight);


                ImageP.ImageUrl = "/images/TempThumbTextP.jpg?" + ro.Next();
                ImageI.ImageUrl = "/images/TempThumbTextI.jpg?" + ro.Next();
                ImageN.ImageUrl = "/images/TempThumbTextN.jpg?" + ro.Next();
            }

        }
        /// <summary>
        /// Crops the 970×600 sample as AddWaterPic does, then lays out and draws the rotated text
        /// as WMarkTextBig.AddWater does, using the thumbnail's size for the grid.
        /// </summary>
        protected void AddWater(string Path, string Path_sy, int nThbWidth, int nThbHeight)//缩略图加水印文字
        {
            //透明度
            int i = (int)((float.Parse(astrRet[5]) / 100) * 255);
            CultureInfo myCInfo = new CultureInfo("en-us");
            string text = i.ToString("X", myCInfo);

            //字体颜色
            int i2 = int.Parse(astrRet[4].Replace("#", text), NumberStyles.HexNumber);

            //位置
            float x = 0; float y = 0;

            //字体大小
            int fSizi = int.Parse(astrRet[1]);
            fSizi = fSizi < 1 ? 1 : fSizi;

            int fAngle = int.Parse(astrRet[3]);

            Image img = null;
            Graphics g = null;
            Image Img=null;
            Graphics gtemp=null;

            if (File.Exists(Path))
            {
                Img = Image.FromFile(Path);

                // Samples smaller than 970×600 are replaced by a gray canvas so the fixed crop
                // offsets stay inside the source.
                if (Img.Width < 970 || Img.Height < 600)
                {
                    Img.Dispose();
                    Img = new System.Drawing.Bitmap(970, 600);
                    gtemp = Graphics.FromImage(Img);
                    gtemp.Clear(ColorTranslator.FromHtml("#d2d2d2"));
                    gtemp.Dispose();
                }
            }
            else
            {
                Img = new System.Drawing.Bitmap(970, 600);
                gtemp = Graphics.FromImage(Img);
                gtemp.Clear(ColorTranslator.FromHtml("#d2d2d2"));
                gtemp.Dispose();
            }

            img = new System.Drawing.Bitmap(nThbWidth, nThbHeight);
            g = Graphics.FromImage(img);

            // Same unscaled crop of the block ending at (970, 600).
            g.DrawImage(Img, new Rectangle(0, 0, nThbWidth, nThbHeight), 970 - nThbWidth, 600 - nThbHeight, nThbWidth, nThbHeight, GraphicsUnit.Pixel);
            Img.Dispose();

            // Grid cells are a third of the thumbnail, not of the sample.
            float PW = img.Width * 1f / 3;
            float PH = img.Height * 1f / 3;
            int pf = int.Parse(astrRet[7]);

            int xIndex = pf % 3;
            float yIndex = pf / 3;

            Font f = null;
            PrivateFontCollection pfc = null;
            if (strFontUrl == "")
            {
                f = new Font("宋体", fSizi, GraphicsUnit.Pixel);
            }
            else
            {
                pfc = new PrivateFontCollection();

                pfc.AddFontFile(Server.MapPath(strFontUrl));

                f = new Font(pfc.Families[0], fSizi, GraphicsUnit.Pixel);
            }

            SizeF strlenSS = new SizeF();
            strlenSS = g.MeasureString(addText, f);

            //弧度
            double radians = Math.PI / 180;

            float strLWidthX = 0; float strLWidthY = 0;
            strLWidthX = strlenSS.Width * (float)Math.Abs(Math.Cos(radians * fAngle));
            strLWidthY = strlenSS.Width * (float)Math.Abs(Math.Sin(radians * fAngle));

            float strHWidthX = 0; float strHWidthY = 0;
            strHWidthX = fSizi * (float)Math.Abs(Math.Sin(radians * fAngle));
            strHWidthY = fSizi * (float)Math.Abs(Math.Cos(radians * fAngle));

            float LWidth = strLWidthX + strHWidthX;//旋转后的字符串总长
            float HWidth = strLWidthY + strHWidthY;//旋转后的字符串总宽

            // Quadrant placement matches the large-image version, with img in place of the canvas.
            if (((fAngle >= 0) && (fAngle < 90)) || ((fAngle < -270) && (fAngle >= -360)))//左对齐且位置在左上
            {
                if (LWidth > img.Width)
                {
                    x = 0;
                }
                else if (PW < LWidth)
                {
                    x = (img.Width - LWidth) / 2 * xIndex + strHWidthX;
                }
                else
                {
                    x = xIndex * PW + ((PW - LWidth) / 2) + strHWidthX;
                }

                if (HWidth > img.Height)
                {
                    y = 0;
                }
                else if (PH < HWidth)
                {
                    y = ((img.Height - HWidth) / 2) * yIndex;
                }
                else
                {
                    y = yIndex * PH + (PH - HWidth) / 2;
                }
            }

            if (((fAngle >= 90) && (fAngle < 180)) || ((fAngle < -180) && (fAngle >= -270)))//右对齐且位置在右上
            {
                if (LWidth > img.Width)
                {
                    x = img.Width;
                }
                else if (PW < LWidth)
                {
                    x = (img.Width - LWidth) / 2 * xIndex + strHWidthX + strLWidthX;
                }
                else
                {
                    x = xIndex * PW + ((PW - LWidth) / 2) + strHWidthX + strLWidthX;
                }

                if (HWidth > img.Height)
                {
                    y = strHWidthY;
                }
                else if (PH < HWidth)
                {
                    y = ((img.Height - HWidth) / 2) * yIndex + strHWidthY;
                }
                else
                {
                    y = (yIndex * PH + (PH - HWidth) / 2) + strHWidthY;
                }
            }

            if (((fAngle >= 180) && (fAngle < 270)) || ((fAngle < -90) && (fAngle >= -180)))//右对齐且位置在右下
            {
                if (LWidth > img.Width)
                {
                    x = img.Width;
                }
                else if (PW < LWidth)
                {
                    x = (img.Width - LWidth) / 2 * xIndex + strLWidthX;
                }
                else
                {
                    x = xIndex * PW + ((PW - LWidth) / 2) + strLWidthX;
                }

                if (HWidth > img.Height)
                {
                    y = img.Height - strHWidthY * 4;
                }
                else if (PH < HWidth)
                {
                    y = ((img.Height - HWidth) / 2) * yIndex + strLWidthY + strHWidthY / 2;
                }
                else
                {
                    y = (yIndex * PH + (PH - HWidth) / 2) + strLWidthY + strHWidthY / 2;
                }
            }

            if (((fAngle >= 270) && (fAngle <= 360)) || ((fAngle < 0) && (fAngle >= -90)))//左对齐且位置在左下
            {
                if (LWidth > img.Width)
                {
                    x = 0;
                }
                else if (PW < LWidth)
                {
                    x = (img.Width - LWidth) / 2 * xIndex + strHWidthX;
                }
                else
                {
                    x = xIndex * PW + ((PW - LWidth) / 2);
                }

                if (HWidth > img.Height)
                {
                    y = img.Height - strHWidthX;
                }
                else if (PH < HWidth)
                {
                    y = ((img.Height - HWidth) / 2) * yIndex + strLWidthY - strHWidthY / 2;
                }
                else
                {
                    y = yIndex * PH + (PH - HWidth) / 2 + strLWidthY - strHWidthY / 2;
                }
            }

            SolidBrush b1 = new SolidBrush(System.Drawing.Color.FromArgb(i2));


            // Translate then rotate, so the text turns around (x, y).
            g.TranslateTransform(x, y);

            g.RotateTransform(fAngle);

            g.DrawString(addText, f, b1, 0, 0);

            g.ResetTransform();

            // Only saving is guarded and logged; disposal runs regardless.
            try
            {
                img.Save(Path_sy);

            }
            catch (Exception ex) { SystemError.CreateErrorLog("添加文字水印错误：" + ex.ToString()); }
            finally
            {
                f.Dispose();
                if (pfc != null)
                {
                    pfc.Dispose();
                }
                b1.Dispose();
                img.Dispose();
                g.Dispose();
            }
        }
    }
}
