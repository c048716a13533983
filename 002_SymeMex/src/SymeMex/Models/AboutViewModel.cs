using SolvaTix;

namespace SymeMex.Models
{
    /// <summary>
    /// The brand's about page from WebPages/About.
    /// </summary>
    public class AboutViewModel : BaseViewModel
    {
        public string AboutPage()
        {
            return FolderHelper.GetHtmlFile("About", AppData.Branding.AboutPage, out _);
        }
    }
}
