/*
 * Member functions of the front end. A member is known by the cookies CmsUserName and RandomCode that the
 * login page Landing.aspx sets; RandomCode must match MemberUser.RndPsw, which the login renews. A newly
 * registered member has no RndPsw yet and no RandomCode, so he may complete his details. Callers only
 * return on a failed check, so the checks send the visitor to the login page themselves.
 */
using System;
using System.Data.OleDb;
using System.Web;

namespace CmsApp20.MemberManage
{
    public static class MemberCommen
    {
        public static string GetAndTestUserName()
        {
            return GetAndTestUserName(null);
        }

        // productId: the product the visitor wanted to buy, kept for the way back after the login.
        public static string GetAndTestUserName(string productId)
        {
            HttpCookie hk = HttpContext.Current.Request.Cookies["CmsUserName"];
            if (hk != null && hk.Value != "")
                return hk.Value;
            ToLanding(string.IsNullOrEmpty(productId) ? "" : "?PID=" + HttpUtility.UrlEncode(productId));
            return "";
        }

        // The name that Member_Registration keeps for RegistrationAll, "" when there is none.
        public static string GetAndTestUserNameRegist()
        {
            HttpCookie hk = HttpContext.Current.Request.Cookies["CmsUserNameRegist"];
            return hk == null ? "" : HttpUtility.UrlDecode(hk.Value);
        }

        public static bool TestUserNameRandomCode(OleDbHelper.DAL dal, string userName)
        {
            HttpCookie hk = HttpContext.Current.Request.Cookies["RandomCode"];
            if (Convert.ToInt32(dal.ExecuteScalar("select count(*) from MemberUser where UserName=@UserName and iif(IsNull(RndPsw),'',RndPsw)=@RndPsw",
                new OleDbParameter("@UserName", userName), new OleDbParameter("@RndPsw", hk == null ? "" : hk.Value))) == 1)
                return true;
            ToLanding("");
            return false;
        }

        // The licence check of the site's AuthorCode (the one QH_SiteInfo holds) against the current domain.
        public static bool IsAuthorized(string authorCode)
        {
            return new CmsApp20.WebApp.WeiXin.GarsanorWeiXin().IsFAutour();
        }

        static void ToLanding(string query)
        {
            HttpContext.Current.Response.Write("<script>alert('请先登陆！');" + "location='Landing.aspx" + query + "';</script>");
        }
    }
}
