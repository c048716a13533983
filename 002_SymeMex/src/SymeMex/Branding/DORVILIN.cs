/*
 * Supplies one fixed IBrand profile. Every member returns a constant: the title, the data folder
 * name, two hex colours, the sync service address, three web links, an about-page key and two
 * feature switches.
 */
namespace SymeMex.Branding
{
    public class DORVILIN : IBrand
    {
		public string ApplicationTitle { get { return "DORVILIN Assessment"; } }
		public string ApplicationDataFolderName { get { return "DORVILIN Assessment"; } }
		public string AppMainColour { get { return "#2846A5"; } }
		public string AppGreenColour { get { return "#009580"; } }
		public string ServerURL { get { return "https://sync.customer.example/OfflineInterviewerService/SyncService.asmx"; } }
		public string PrivacyURL { get { return "https://www.customer.example/privacy.htm"; } }
		public string LicenseURL { get { return "https://books.customer.example/Help-Pages/Terms-and-Conditions-of-Sale/"; } }
		public string HelpURL { get { return "https://support.vendor.example/help/?top-category=offline-interviewer"; } }
		public string AboutPage { get { return "dorvilin-about"; } }
		/// <summary>
		/// Both switches return false here, while the Snap profile returns true for both, so this
		/// profile is the one that turns those features off.
		/// </summary>
		public bool ShowSetURL { get { return false; } }
		public bool ShowDemoSurveys { get { return false; } }
    }
}
