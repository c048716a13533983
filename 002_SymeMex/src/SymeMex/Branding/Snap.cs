/*
 * Supplies a second constant IBrand profile with the same members as DORVILIN, but with its own
 * title, folder name, colours, links and about key.
 */
namespace SymeMex.Branding
{
    public class Snap : IBrand
    {
		public string ApplicationTitle { get { return "Interviewer"; } }
		public string ApplicationDataFolderName { get { return "AlvaTro"; } }
		public string AppMainColour { get { return "#0BB1DA"; } }
		public string AppGreenColour { get { return "#2FD0B4"; } }
		/// <summary>
		/// ServerURL is empty in this profile, and ShowSetURL below returns true. Of the two
		/// profiles shown, only this one enables that switch.
		/// </summary>
		public string ServerURL { get { return ""; } }
		public string PrivacyURL { get { return "https://www.vendor.example/survey-software/interviewer-privacy-policy-uk/"; } }
		public string LicenseURL { get { return "https://www.vendor.example/survey-software/interviewer-agreement-uk/"; } }
		public string HelpURL { get { return "https://support.vendor.example/help/?top-category=offline-interviewer"; } }
		public string AboutPage { get { return "About"; } }
		/// <summary>
		/// Both switches return true here, where DORVILIN returns false for each.
		/// </summary>
		public bool ShowSetURL { get { return true; } }
		public bool ShowDemoSurveys { get { return true; } }
	}
}
