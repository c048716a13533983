/*
 * Shows the about screen in a web view. On navigation it loads HTML from the About view model, and
 * going back pops the screen through Base before disposing the web view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Security.Permissions;

namespace SymeMex.UI
{
    /// <summary>
    /// Interaction logic for AboutControl.xaml
    /// </summary>
    public partial class AboutControl : Base
    {
        public AboutControl(MainWindow mainwindow)
            : base(mainwindow)
        {
            InitializeComponent();
        }

        public override void InitialiseControl()
        {
            base.InitialiseControl();
        }

        public override void DoNavigation()
        {
            webview.LoadHtml(Locator.About.AboutPage());
        }

        public override bool Back_Click()
        {
            Back();
            // Back is already handled by the call above, so this returns false instead of Base's
            // default true.
            return false;
        }

		protected override void Back()
		{
			base.Back();
            // Disposal comes after base.Back has asked the main window to pop this screen.
            webview.Dispose();
		}
	}
}
