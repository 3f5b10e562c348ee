/*
 * Captcha image (ValidateCode.aspx): four random digits, kept in Session["code"] for Member_Registration,
 * RegistrationAll and Member_OnlineMessage, drawn one beside the other as a BMP image.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace CmsApp20.MemberManage
{
    public class ValidateCode : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Next(10000) gives 0 to 9999, and the "0000" format pads it, e.g. 7 becomes "0007",
            // so the code always has four digits.
            string code = new Random().Next(10000).ToString("0000");
            // Each request for the image overwrites the code, so only the image shown last in a
            // session matches.
            Session["code"] = code;
            Response.ContentType = "image/bmp";
            Response.BinaryWrite(Image(code));
        }

        public static byte[] Image(string code)
        {
            using (Bitmap bmp = new Bitmap(64, 22))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(FontFamily.GenericMonospace, 12, FontStyle.Bold))
            using (MemoryStream ms = new MemoryStream())
            {
                g.Clear(Color.White);
                for (int i = 0; i < code.Length; i++)
                {
                    // Each digit starts 15 px right of the one before it, beginning at x=2. The
                    // fourth starts at x=47, inside the 64 px width.
                    g.DrawString(code.Substring(i, 1), font, Brushes.DarkBlue, 2 + i * 15, 2);
                }
                // The bytes are copied out with ToArray before the using blocks dispose the
                // stream.
                bmp.Save(ms, ImageFormat.Bmp);
                return ms.ToArray();
            }
        }
    }
}
