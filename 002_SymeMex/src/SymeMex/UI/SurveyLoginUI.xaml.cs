using System;

namespace SymeMex.UI
{
    /// <summary>
    /// Participant login page of the survey, shown in the web view. HybridWebView checks the
    /// submitted login and raises CloseSurveyLogin when it succeeds.
    /// </summary>
    public partial class SurveyLoginUI : Base
    {
        public SurveyLoginUI(MainWindow mainwindow) : base(mainwindow)
        {
            InitializeComponent();

            Locator.Participants.CloseSurveyLogin -= new EventHandler(Close);
            Locator.Participants.CloseSurveyLogin += new EventHandler(Close);
        }

        public override void DoNavigation()
        {
            Logger.Info("Show the participant login screen.");

            webview.LoadHtml(Locator.Survey.SurveyLoginScreen());
        }

        public override bool Back_Click()
        {
            this.Back();
            return false;
        }

        protected override void Back()
        {
            Locator.Participants.CloseSurveyLogin -= new EventHandler(Close);
            // Going back ends the survey.
            Locator.Survey.Finish();
            webview.Dispose();
            this.PopScreen();
        }

        private void Close(object sender, object args)
        {
            Locator.Participants.CloseSurveyLogin -= new EventHandler(Close);
            webview.Dispose();
            this.PopScreen();
            // The login has set the next stage: group selection or the survey.
            GoToNextSurveyScreen();
        }
    }
}
