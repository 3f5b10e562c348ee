/*
 * The mobile templates (TemplateDetail returns here for a mobile template); see TemplateShow.
 */
namespace CmsApp20.CmsBack
{
    public class TemplateShowMobile : TemplateShow
    {
        protected override string IsMobile { get { return "true"; } }
    }
}
