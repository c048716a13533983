namespace SolvaTix
{
    /// <summary>
    /// Reach to the application's view models from code that is not a screen.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The "Locator" resource of App.xaml, the one instance every screen uses; null when no
        /// WPF application is running.
        /// </summary>
        public static SymeMex.Models.ViewModelLocator Locator
        {
            get { return (SymeMex.Models.ViewModelLocator)System.Windows.Application.Current?.Resources["Locator"]; }
        }
    }
}
