/*
 * Loads the site title, logo URL and company name from the first QH_SiteInfo row on every load
 * into public fields for the header markup. Page Load runs before child controls load, so values a
 * page assigns during its own Page_Load are replaced here.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;


namespace CmsApp20.MemberManage
{
    public class Top : System.Web.UI.UserControl
    {
        private BLL1.BLL Bll1 = new BLL1.BLL();

       

        public string strTitle;
        public string strLogoUrl;
        public string strCompany;
        protected void Page_Load(object sender, EventArgs e)
        {
            DataToBind();
        }
        private void DataToBind()
        {
            string[] str = Bll1.DAL1.ReadDataReaderStringArray("select top 1 SiteTitle,SiteLogo,CompanyName from QH_SiteInfo", 3);
            strTitle = str[0];
            strLogoUrl = str[1];
            strCompany = str[2];
        }
    }
}
