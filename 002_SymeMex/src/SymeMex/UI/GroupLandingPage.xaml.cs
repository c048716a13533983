/*
 * Shows the group selection page in its web view and leaves it in one of two ways. Back clears the
 * page, finishes the survey and pops the screen. The CloseGroupSelectionScreen event, raised once
 * a subject is chosen, pops the screen and opens the survey screen.
 */
using SymeMex.Localisation;
using SymeMex.Models;
using SolvaTix;
using System;

namespace SymeMex.UI
{
    /// <summary>
    /// Interaction logic for GroupLandingPage.xaml
    /// </summary>
    public partial class GroupLandingPageUI : Base, IDisposable
    {
        public GroupLandingPageUI(MainWindow mainwindow) : base (mainwindow)
        {
            InitializeComponent();

            // Removing before adding keeps this page's Close attached at most once.
            Locator.Participants.CloseGroupSelectionScreen -= new EventHandler(Close);
            Locator.Participants.CloseGroupSelectionScreen += new EventHandler(Close);
        }

        public override void DoNavigation()
        {
            Logger.Info("Show the login screen.");

            webview.LoadHtml(Locator.Survey.GroupSelectionScreen());
        }

        public override bool Back_Click()
        {
            this.Back();
            return false;
        }

        protected override void Back()
        {
            webview.LoadHtml("<html></html>");
            Locator.Participants.CloseGroupSelectionScreen -= new EventHandler(Close);
            Locator.Survey.Finish();
            this.PopScreen();
        }

        private void Close(object sender, object args)
        {
            webview.LoadHtml("<html></html>");
            Locator.Participants.CloseGroupSelectionScreen -= new EventHandler(Close);
            this.PopScreen();
            // Set before GoToScreen so the survey screen can read where it was entered from.
            Locator.Survey.EnteringFrom = Screen.GroupLandingPage;
            this.GoToScreen(Screen.Survey);
        }

        public void Dispose()
        {
            webview.Dispose();
        }
    }
}
