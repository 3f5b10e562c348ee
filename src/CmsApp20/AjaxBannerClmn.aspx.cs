/*
 * Builds the data for a banner-by-column screen as one line of text. The line starts with a header
 * saying whether banner row id 2 applies to the requested mode, followed by each column that still
 * has a display effect, in tree order and with an indent value. DisplayColumns copies all columns
 * depth-first into dtDsp. SelDspRow then prunes from the deepest level up, with changeChildNum
 * keeping ancestor child counts in step so that emptied parents drop out in later passes.
 */
using System;
using System.Text;
using System.Data;

namespace CmsApp20
{
    public partial class AjaxBannerClmn : System.Web.UI.Page
    {
        private BLL1.BLL Bll1 = new BLL1.BLL();
        private string strMode;
        private DataTable dtDsp;
        private StringBuilder sbCloumnDsp = new StringBuilder("");
        /// <summary>
        /// BnrMode characters that count as active for the current mode: '1' or '3' for mode 0, and
        /// '2' for mode 1.
        /// </summary>
        private char[] chMode;
        protected void Page_Load(object sender, EventArgs e)
        {
            //首页列表、内容页 mode=0 | mode=1
            strMode = Request.QueryString["Mode"] == null ? "" : Request.QueryString["Mode"];
            if (strMode != "0" && strMode != "1") return;
            chMode = strMode == "0" ? new char[] { '1', '3' } : new char[] { '2' };
            GetBnrColumnData();
        }

        private void GetBnrColumnData()
        {
            string strBnrMode = Convert.ToString(Bll1.ExecuteScalar("select BnrMode from QH_ClmnBanner where id=2"));
            // With mode 0, a BnrMode of "3" gives the header "1,0,0,0", while "2" gives "0,0,0,0".
            if (strBnrMode.IndexOfAny(chMode) >= 0)
                sbCloumnDsp.Append("1," + strMode + ",0,0");
            else
                sbCloumnDsp.Append("0," + strMode + ",0,0");
            DataTable dt = Bll1.GetDataTable("select id,ColumnName,ParentID,depth,childNum,BnrMode from QH_Column order by CLNG(ParentID) asc,CLNG(depth) asc, CLNG(Order1) asc,id asc");
            if (dt == null)
                return;
            
            dt.Columns.Add("margin");
            dtDsp = dt.Clone();
            
            DisplayColumns(dt, "0", 0);
            
            bool chIsImg = strMode == "0";
            SelDspRow(chIsImg);
            
            for (int i = 0; i < dtDsp.Rows.Count; i++)
                sbCloumnDsp.Append("|" + dtDsp.Rows[i]["id"] + "," + dtDsp.Rows[i]["ColumnName"] + "," + dtDsp.Rows[i]["BnrMode"] + "," + dtDsp.Rows[i]["margin"]);
            Response.Write(sbCloumnDsp.ToString());
        }

        private void DisplayColumns(DataTable dt, string pid, int blank)
        {
            DataView dv = new DataView(dt);
            dv.RowFilter = "ParentID = '" + pid + "'";
            // Indent values by level: 0 for roots, 22 for level 1, and 42 for level 2 and deeper;
            // blank is the parent's depth plus one.
            string strBlank = "0";
            if (blank > 0)
            {
                if (blank==1)
                    strBlank = "22";
                for (int i = 2; i <= blank; i++)
                    strBlank = "42";
            }
            foreach (DataRowView drv in dv)
            {
                string id = drv["ID"].ToString();
                string depth = drv["Depth"].ToString();
                drv["margin"] = strBlank;
                // Each row is imported before its children are visited, so each column is followed
                // by its whole subtree; rows whose ParentID chain never reaches "0" are never
                // imported.
                dtDsp.ImportRow(drv.Row);
                int newBlank = int.Parse(depth) + 1;
                DisplayColumns(dt, id, newBlank);
            }
        }

        //删除掉无实际显示效果的行，如二级栏目无广告条插入，或一级栏目的二级栏目为无广告条插入
        private void SelDspRow(bool IsImg)
        {
            //根据外观情况删除掉无实际显示效果的所有行
            for (int i = 0; i < dtDsp.Rows.Count; i++)
            {
                // Removing at i-- makes the next loop pass look at the same index again, because
                // the following row has moved into it.
                if (dtDsp.Rows[i]["depth"].ToString() != "2" || dtDsp.Rows[i]["BnrMode"].ToString().IndexOfAny(chMode)>=0) continue;
                    string pid=dtDsp.Rows[i]["ParentID"].ToString();
                    changeChildNum(pid);
                    dtDsp.Rows.Remove(dtDsp.Rows[i--]);
            }
            //在过滤掉栏不为空但无实际显示效果的目录行
            for (int i = 0; i < dtDsp.Rows.Count; i++)
            {
                // A level-1 row is dropped only once none of its shown children remain. With mode
                // 0, removing a level-2 child with BnrMode "2" in the pass above takes its
                // parent's childNum from 1 to 0, so a parent with BnrMode "0" is removed here.
                if (dtDsp.Rows[i]["depth"].ToString() != "1" || dtDsp.Rows[i]["BnrMode"].ToString().IndexOfAny(chMode)>=0 || dtDsp.Rows[i]["childNum"].ToString()!="0") continue;
                    string pid=dtDsp.Rows[i]["ParentID"].ToString();
                    changeChildNum(pid);
                    dtDsp.Rows.Remove(dtDsp.Rows[i--]);
            }
            //在过滤掉栏为空但无实际显示效果的目录行
            for (int i = 0; i < dtDsp.Rows.Count; i++)
            {
                if (dtDsp.Rows[i]["depth"].ToString() != "0" || dtDsp.Rows[i]["BnrMode"].ToString().IndexOfAny(chMode)>=0 || dtDsp.Rows[i]["childNum"].ToString() != "0") continue;
                    dtDsp.Rows.Remove(dtDsp.Rows[i--]);
            }
        }

        //一、二级栏目的栏显情况更改
        private void changeChildNum(string strParentID)
        {
            for (int i = 0; i < dtDsp.Rows.Count; i++)
            {
                if (dtDsp.Rows[i]["id"].ToString() == strParentID)
                {
                    // The count is decremented on the parent and, when that parent is at level 1,
                    // on its level-0 parent as well, so roots count down for each descendant that
                    // is removed.
                    dtDsp.Rows[i]["childNum"] = (int.Parse(dtDsp.Rows[i]["childNum"].ToString()) - 1).ToString();
                    if(dtDsp.Rows[i]["depth"].ToString()=="1")
                        changeChildNum(dtDsp.Rows[i]["ParentID"].ToString());
                }
            }
        }
    }
}
