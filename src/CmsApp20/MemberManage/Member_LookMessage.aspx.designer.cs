namespace CmsApp20.MemberManage
{
    public partial class Member_LookMessage
    {
        protected global::CmsApp20.MemberManage.Top Top1;
        protected global::CmsApp20.MemberManage.MemberLeft Left1;
    }
}
