/*
 * Answers a client-side check of whether a new column's ID mark and folder name are free, writing
 * a two-part code split by "|" whose meanings are listed below.
 */
using System;
using System.Collections;

namespace CmsApp20.Ajax
{
    public partial class AjaxCheckIDMarkDir : System.Web.UI.Page
    {
        private BLL1.BLL Bll1 = new BLL1.BLL();
        protected void Page_Load(object sender, System.EventArgs e)
        {
            //0|: id标识不可用；1|: 可用; |0: 同级文件夹已存在; |1: 可用
            string IDMark = Request.QueryString["IDM"] == null ? "" : Request.QueryString["IDM"];
            string strDir = Request.QueryString["TDir"] == null ? "" : Request.QueryString["TDir"];
            string parentID = Request.QueryString["pID"] == null ? "" : Request.QueryString["pID"];
            if (IDMark == "")
            {
                Response.Write("0|");
                return;
            }
            if (strDir == "" || parentID == "")
            {
                Response.Write("|0");
                return;
            }
            // A mark of "0" skips the uniqueness test, in line with the query, which leaves out
            // rows whose mark is '0'; a mark that is already taken ends the request with only the
            // left half written.
            if (IDMark != "0")
            {
                ArrayList listMark = Bll1.DAL1.ReadDataReaderAL("select IDMark from QH_Column where IDMark<>'0'");
                foreach (string existMark in listMark)
                {
                    if (existMark == IDMark)
                    {
                        Response.Write("0|");
                        return;
                    }
                }
            }
            // A non-numeric parent id ends the request with no output at all.
            if (!System.Text.RegularExpressions.Regex.IsMatch(parentID, @"^\d+$")) return;
            // Folder names only have to differ among siblings under the same ParentID; folder "a"
            // is refused under parent 3 if a sibling there already has it, yet it is still
            // accepted under parent 4.
            ArrayList listDir = Bll1.DAL1.ReadDataReaderAL("select folder from QH_Column where ParentID='" + parentID + "'");
            foreach (string existDir in listDir)
            {
                if (existDir == strDir)
                {
                    Response.Write("|0");
                    return;
                }
            }
            Response.Write("1|1");
        }
    }
}
