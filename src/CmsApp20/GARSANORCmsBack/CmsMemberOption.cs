/*
 * Edits the member registration, purchase and ordering options kept in MemberOption, which the
 * page treats as a single-row table. DataToBind reads the first row's six columns as strings into
 * the form. It also records in ViewState whether a row was found. BtnSave_Click uses that flag to
 * choose between inserting a first row and updating the table. Reset rebinds from the database.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.OleDb;
using BLL1;

namespace CmsApp20.GARSANORCmsBack
{
    public class CmsMemberOption : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected System.Web.UI.HtmlControls.HtmlInputRadioButton On;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton Off;
        protected System.Web.UI.HtmlControls.HtmlTextArea BanRegist;
        protected System.Web.UI.HtmlControls.HtmlInputText rfTime;
        protected System.Web.UI.HtmlControls.HtmlInputText PreventCode;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton ROn;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton ROff;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton OOn;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton OOff;
        protected System.Web.UI.WebControls.Button BtnSave;
        protected System.Web.UI.WebControls.Button BtnReset;
        BLL1.BLL Bll1 = new BLL1.BLL();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Commen1.JudgeLogin(this.Page, Bll1.DAL1)) return;

            if (!IsPostBack)
            {
                DataToBind();
            }
        }


        private void DataToBind()
        {
            // The table is assumed empty until the read succeeds, so every early return leaves the
            // save set to insert.
            ViewState["DataEmpty"] = true;

            String[] strArray ;

            // Columns come back as strings in select order: 0 RegistOpen, 1 BanRegist, 2 rfTime, 3
            // PreventCode, 4 BuyOpen, 5 NoLandOrder.
            strArray = Bll1.DAL1.ReadDataReaderStringArray("select top 1 RegistOpen,BanRegist,rfTime,PreventCode,BuyOpen,NoLandOrder from MemberOption",6);


            // A null at index 4 is treated as no row read; the form then stays as rendered and
            // DataEmpty stays true.
            if (strArray[4] == null) return;

            // Boolean columns arrive in string form, so only the exact text "True" checks On.
            // Anything else, such as "False" or an empty string, checks Off.
            On.Checked = (strArray[0] == "True") ? true : false;
            Off.Checked = !On.Checked;
            BanRegist.Value = strArray[1];
            rfTime.Value = strArray[2];
            PreventCode.Value = strArray[3];

            ROn.Checked = (strArray[4] == "True") ? true : false;
            ROff.Checked = !ROn.Checked;


            // The OOn/OOff pair shows NoLandOrder, which the save fills from the posted OrderOpen
            // field.
            OOn.Checked = (strArray[5] == "True") ? true : false;
            OOff.Checked = !OOn.Checked;

            ViewState["DataEmpty"] = false;
        }



        protected void BtnSave_Click(object sender, System.EventArgs e)
        {
            //变量处理
            string sOpen = Request.Form["RegistOpen"];
            // A missing radio field means none of its buttons was checked, and it is stored as
            // "0".
            sOpen = (sOpen == null) ? "0" : sOpen;

            string sBOpen = Request.Form["BuyOpen"];
            sBOpen = (sBOpen == null) ? "0" : sBOpen;

            string sNOpen = Request.Form["OrderOpen"];
            sNOpen=(sNOpen==null)?"0":sNOpen;

            //数据库
            string strSql;
            string strArray;
            strArray = "RegistOpen,BanRegist,rfTime,PreventCode,BuyOpen,NoLandOrder";

            string[] strArray2;
            // Order must match the name list; the three switch values sit at positions 0, 4 and 5.
            strArray2 = new string[] { sOpen, BanRegist.Value.Trim(), rfTime.Value.Trim(),
              PreventCode.Value.Trim(), sBOpen, sNOpen};


            //判断表里有无数据
            if ((bool)ViewState["DataEmpty"])
                strSql = "insert into MemberOption(RegistOpen,BanRegist,rfTime,PreventCode,BuyOpen,NoLandOrder) values(@RegistOpen,@BanRegist,@rfTime,@PreventCode,@BuyOpen,@NoLandOrder)";
            else
                strSql = "UPDATE MemberOption SET RegistOpen=@RegistOpen,BanRegist=@BanRegist,rfTime=@rfTime,PreventCode=@PreventCode,BuyOpen=@BuyOpen,NoLandOrder=@NoLandOrder ";


            //AND UPDATE ALL
            if (Bll1.UpdateTable(strSql, strArray, strArray2) == 1)
            {
                // Only a return of 1 counts as success; unlike the messaging page, this page does
                // not navigate away afterwards.
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateOk", "<script>alert('修改成功！');</script>");
            }

            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "UpdateFail", "<script>alert('修改失败！');</script>");
            }


        }


        protected void BtnReset_Click(object sender, System.EventArgs e)
        {
            DataToBind();
        }


    }
}
