/*
 * Renders a mobile page from a template when Btn1 is clicked, after a login check. The click
 * handler gets the template for model code "6", resolves its absolute path under ../template/, and
 * either alerts the error or passes the path to CreateStatic.CreateMessageMobile, showing its
 * result in Msg.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


namespace CmsApp20.GARSANORCmsBack
{
public partial class TMCreateMsg_Mobile : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // A failed login check ends loading before any binding.
        if (!Commen1.JudgeLogin(Page, Bll.DAL1)) return;
        // Binding runs only on the first request, so postbacks keep their control state.
        if (IsPostBack) return;
        DataToBind();
    }

    private BLL1.BLL Bll = new BLL1.BLL();

    private void DataToBind()
    {

    }

 

    protected void Btn1_Click(object sender, EventArgs e)
    {
        string TmpltPath,ClsCode="";
        const string MsgModelCode = "6";
        TmpltPath=Bll.GetTmpltFileName_mobile(MsgModelCode,out ClsCode);
        // The class code returned through out is replaced by a fixed label before path resolution.
        ClsCode = "留言模块";
        string TmpltFullPath,Err1="",ErrMsg="";
         TmpltFullPath=Bll.getTemplateAbsPath_Mobile(TmpltPath,Server.MapPath("..\\template\\"),ClsCode,ref Err1,ref ErrMsg);
        // An empty path means resolution failed, and ErrMsg, filled by reference, becomes the
        // alert text.
        if (TmpltFullPath == "")
        {
            Page.ClientScript.RegisterStartupScript(Page.GetType(),"File","<script>alert('" + ErrMsg + "');</script>");//返回错误
            DataToBind();
            return;
        }


        TProcess.CreateStatic cs = new TProcess.CreateStatic(Request.Url.AbsoluteUri, "Mobile");
        Msg.InnerHtml = cs.CreateMessageMobile(TmpltFullPath, "m");

    }
}
}
