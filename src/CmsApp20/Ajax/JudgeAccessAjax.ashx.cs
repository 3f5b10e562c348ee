/*
 * Answers an Ajax check of whether the browser's cookies identify a member: it reads the
 * CmsUserName and RandomCode cookies, counts MemberUser rows whose UserName and RndPsw match them,
 * and writes the plain-text word OK for exactly one match, or No otherwise, including when either
 * cookie is absent.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Data.OleDb;
using BLL1;

namespace CmsApp20.Ajax
{
    /// <summary>
    /// JudgeAccessAjax 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class JudgeAccessAjax : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            HttpCookie hk = context.Request.Cookies["CmsUserName"];
            if (hk == null) //用户名cookies是空的
            {
                context.Response.Write("No"); return;
            }
            string UserName = hk.Value;
            hk = context.Request.Cookies["RandomCode"];
            if (hk == null)
            {
                context.Response.Write("No"); return;
            }
            // Despite its name, this holds the RandomCode cookie value, which the query compares
            // against the RndPsw column.
            string UserPassword = hk.Value;
            BLL1.BLL bll1 = new BLL1.BLL();
            //////////MemberUser会员表
            OleDbParameter[] MUParams = {
                                new OleDbParameter("@UserName", UserName),
                                new OleDbParameter("@RndPsw",HttpContext.Current.Request.Cookies["RandomCode"].Value)          
                            };
            int nNames = Convert.ToInt32(bll1.DAL1.ExecuteScalar("select count(0) from MemberUser where UserName=@UserName and RndPsw=@RndPsw", MUParams));
            // Zero matches and duplicate matching rows both fall through to No.
            if (nNames == 1)
            {
                context.Response.Write("OK");
                return;
            }
            else
            {
                context.Response.Write("No");
                return;
            }
        }

        public bool IsReusable
        {
            get
            {
                // Returning false makes ASP.NET create a new handler instance for each request.
                return false;
            }
        }
    }
}
