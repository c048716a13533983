/*
 * Read-only branding values: the app title, data folder name, colours, server and information
 * URLs, an about page, and two flags for optional screens.
 */
namespace SymeMex.Branding
{
    public interface IBrand
    {
        string ApplicationTitle { get; }
        string ApplicationDataFolderName { get; }
        string AppMainColour { get; }
        string AppGreenColour { get; }
        string ServerURL { get; }
        string PrivacyURL { get; }
        string LicenseURL { get; }
        string HelpURL { get; }
        string AboutPage { get; }
        bool ShowSetURL { get; }
        bool ShowDemoSurveys { get; }
    }
}
