/*
 * Shows the about page. Each time the page appears, it gets the about HTML and its base folder
 * from the locator and loads them into aboutView on the UI thread through DispatchAdapter.
 */
using Xamarin.Forms.Xaml;

using SymeMex.Implementation;
using SolvaTix;
using SymeMex.Operations.Surveys.Implementation;

namespace SymeMex.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUI : Base
    {
        public AboutUI()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            var html = Locator.About.AboutPage();
            var folder = Locator.About.AboutFolder();
            Logger.Info("Show the about screen.");
            DispatchAdapter.Invoke(() => { aboutView.LoadHtml(html, folder); });
        }
    }
}
