/*
 * Loads the help HTML through a folder helper and shows it in the page's web view once the XAML
 * components are initialized.
 */
#pragma warning disable 1591

namespace SymeMex.UI {
	
	
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class HelpUI : global::SymeMex.UI.Base {
		
		public HelpUI() {
			this.InitializeComponent();
			string baseUrl;
			string html = SolvaTix.FolderHelper.GetHtmlFile("Help", "help", out baseUrl);
			// The base URL returned with the HTML lets relative links and images in it resolve.
			helpView.Source = new Xamarin.Forms.HtmlWebViewSource() { Html = html, BaseUrl = baseUrl };
		}
	}
}
