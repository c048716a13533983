using SolvaTix;

namespace SymeMex.Models
{
    /// <summary>
    /// The brand's about page from WebPages/About, and the folder its links resolve against.
    /// </summary>
    public class AboutViewModel : BaseViewModel
    {
        private string _aboutFolder;

        public string AboutPage()
        {
            return FolderHelper.GetHtmlFile("About", AppData.Branding.AboutPage, out _aboutFolder);
        }

        /// <summary>
        /// Set by AboutPage.
        /// </summary>
        public string AboutFolder()
        {
            return _aboutFolder;
        }
    }
}
