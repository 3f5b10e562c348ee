/*
 * Admin login check that every back-office page calls first. Admin_Login.aspx keeps the admin's name and
 * password hash in the session; they must still match a row of table admin. Anyone else is sent to the
 * login page of the admin folder (QH_SiteInfo.AdminDir), so callers that ignore the result stop there too.
 */
using System;
using System.Data.OleDb;
using System.Web.SessionState;
using System.Web.UI;

public static class Commen1
{
    public static bool JudgeLogin(Page page, OleDbHelper.DAL dal)
    {
        if (IsLoggedIn(page.Session, dal))
            return true;
        string adminDir = Convert.ToString(dal.ExecuteScalar("select top 1 AdminDir from QH_SiteInfo"));
        page.Response.Redirect("~/" + adminDir + "/Admin_Login.aspx");
        return false;
    }

    // The check alone, for handlers that answer an unknown caller themselves (ModifyOrderAjax).
    public static bool IsLoggedIn(HttpSessionState session, OleDbHelper.DAL dal)
    {
        object admin = session["AdminName"];
        object pwd = session["AdminPwd"];
        return admin != null && pwd != null && Convert.ToInt32(dal.ExecuteScalar("select count(*) from admin where admin=@admin and pwd=@pwd",
            new OleDbParameter("@admin", admin), new OleDbParameter("@pwd", pwd))) > 0;
    }
}
