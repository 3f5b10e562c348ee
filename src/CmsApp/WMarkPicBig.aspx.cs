/*
 * Builds a watermark preview for the large-picture settings. Page_Load reads the watermark image
 * path, transparency and position from one settings row into astrRet. If the path is empty or the
 * file is missing, it shows an alert and falls back to a default image. AddWaterPic then reads
 * transparency and position from astrRet, so the settings must be read before it runs. It draws
 * the watermark onto a sample picture and saves the result, and the page's Image control shows
 * that saved file.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace CmsApp
{
    public partial class WMarkPicBig : System.Web.UI.Page
    {
        private BLL1.BLL Bll1 = new BLL1.BLL(2);
        /// <summary>
        /// Filled in the order of the name array: image path, transparency as a percentage, and
        /// position index.
        /// </summary>
        private string[] astrRet = new string[3];
        protected void Page_Load(object sender, EventArgs e)
        {
            string[] name = { "BigWtImg", "PicTransp", "waterPos" };
            string root = "select BigWtImg,PicTransp,waterPos from QH_ImgSet where id=1";
            Bll1.ReadDataReader(root, ref astrRet, name);

            string Path_sypf = Server.MapPath(astrRet[0].Replace(@"../", @"../")); ;//水印图片路径
            //获取水印图片路径
            if (astrRet[0].Trim() == "")
            {
                Response.Write("<script>alert('大图水印图片为空，使用缺省图片，否则请先上传大图水印图片。');</script>");
                Path_sypf = Server.MapPath("../images/pzBackGround.gif");
            }
            else
            {
                Path_sypf = Server.MapPath(astrRet[0].Replace(@"../", @"../"));
                if (!System.IO.File.Exists(Path_sypf))
                {
                    Response.Write("<script>alert('大图水印图片不存在，使用缺省图片，否则请重新上传大图水印图片。');</script>");
                    Path_sypf = Server.MapPath("../images/pzBackGround.gif");
                }
            }

            AddWaterPic(Server.MapPath("../images/TempBig.jpg"), Server.MapPath("../images/TempBigPic.jpg"), Path_sypf);
            // The random query string changes the URL on every load, so the browser fetches the
            // newly overwritten file instead of a cached copy.
            ImgBigP.ImageUrl = "../images/TempBigPic.jpg?" + new Random().Next();
        }

        protected void AddWaterPic(string Path, string Path_syp, string Path_sypf)
        {
            //Path :原图片
            //Path_sypf:水印图片   
            //Path_syp:生成的带有图片水印的图片


            //为图片添加图片水印
            int intLeft = 0;
            int intTop = 0;
            //获取水印图片透明度
            float picTransp = float.Parse(astrRet[1].Trim()) / 100;

            System.Drawing.Image img = null;
            System.Drawing.Graphics g = null;
            if (System.IO.File.Exists(Path))
            {
                img = System.Drawing.Image.FromFile(Path);
                g = System.Drawing.Graphics.FromImage(img);
            }
            else
            {
                // With no sample picture on disk, a 400x400 grey canvas stands in so the preview
                // still renders.
                img = new System.Drawing.Bitmap(400, 400);
                g = System.Drawing.Graphics.FromImage(img);
                g.Clear(System.Drawing.ColorTranslator.FromHtml("#d2d2d2"));
            }
            System.Drawing.Image waterImg = null;
            if (System.IO.File.Exists(Path_sypf))
            {
                waterImg = System.Drawing.Image.FromFile(Path_sypf);
            }
            else
            {
                // With no watermark file, a solid blue 200x200 square is drawn instead.
                waterImg = new System.Drawing.Bitmap(200, 200);
                System.Drawing.Graphics gWaterImg = System.Drawing.Graphics.FromImage(waterImg);
                gWaterImg.Clear(System.Drawing.ColorTranslator.FromHtml("#0000ff"));
                gWaterImg.Dispose();

            }

            //原图片与水印剩余的空间（行和列）
            float xSpace = img.Width * 1f / 3f, ySpace = img.Height * 1f / 3f, wSpace = waterImg.Width * 1f, hSpace = waterImg.Height * 1f;
            //水印位置
            int wPos = int.Parse(astrRet[2].Trim());
            // The position indexes a 3x3 grid read row by row: 5 gives column 2, row 1, which is
            // right-middle.
            int infoX = wPos % 3, infoY = (int)(wPos / 3);
            //如果水印图片小于原图则设置x，y坐标，否则从原点开始绘制
            if (wSpace > img.Width)
            {
                intLeft = 0;
            }
            else
            {
                // For a 900-pixel-wide picture, each third is 300. A 200-wide watermark in column
                // 2 gets 600 + 50 = 650, centred in the right third. A 400-wide watermark is wider
                // than a third, so it gets (900 - 400) / 2 * 2 = 500 and sits flush against the
                // right edge.
                intLeft = (int)(xSpace < wSpace ? (img.Width - wSpace) / 2f * infoX : infoX * xSpace + (xSpace - wSpace) / 2f);
            }
            if (hSpace > img.Height)
            {
                intTop = 0;
            }
            else
            {
                intTop = (int)(ySpace < hSpace ? (img.Height - hSpace) / 2f * infoY : infoY * ySpace + (ySpace - hSpace) / 2f);
            }
            //颜色矩阵　　
            float[][] matrixItems ={ 
                new float[] {1, 0, 0, 0, 0}, 
                new float[] {0, 1, 0, 0, 0}, 
                new float[] {0, 0, 1, 0, 0}, 
                new float[] {0, 0, 0, picTransp, 0}, //【3，3】为0即表示把水印的透明色设置为0即完全透明
                new float[] {0, 0, 0, 0, 1}}; 
            // Only the alpha row is scaled, so colours are kept and only opacity changes.
            System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(matrixItems);
            System.Drawing.Imaging.ImageAttributes imgAttributes = new System.Drawing.Imaging.ImageAttributes();

            imgAttributes.SetColorMatrix(colorMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Default);
            g.DrawImage(waterImg,                                                 // 水印图片　　
                        new System.Drawing.Rectangle(intLeft, intTop, waterImg.Width, waterImg.Height), //画在图片的位置  
                        0, 0, waterImg.Width, waterImg.Height,                   //要被画的水印区域  
                        System.Drawing.GraphicsUnit.Pixel,
                        imgAttributes);


            // If saving fails, the error is logged and not rethrown, so the page goes on to show
            // whatever file was saved before. The finally block disposes the images and releases
            // their file locks.
            try
            {
                img.Save(Path_syp);
            }
            catch (Exception ee)
            {
                SystemError.CreateErrorLog("添加图片水印错误：" + ee.ToString());
            }
            finally
            {
                img.Dispose();
                waterImg.Dispose();
                g.Dispose();
                imgAttributes.Dispose();
            }
        }
    }
}
