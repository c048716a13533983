/*
 * Shows quota information as HTML from Locator.Quotas in a web view and lets the user open the
 * quota survey as a new response. DoNavigation loads the page. On returning from a popped screen,
 * the quotas are reloaded before the page is rebuilt. The model's HideSurveyButtonEvent hides the
 * open button. Dispose unsubscribes from that event and disposes the web view.
 */
using System;
using System.Windows;
using SolvaTix;

namespace SymeMex.UI
{
    public partial class QuotasUI
    {
        public QuotasUI(MainWindow mainwindow) : base(mainwindow)
        {
            InitializeComponent();

            Locator.Quotas.HideSurveyButtonEvent += HideSurveyButton;
        }

        public string QuotaInfoHtml { get; set; }

        public override void DoNavigation()
        {
            Logger.Info("Show the quota screen.");

            GetQuotaSurveyInfo();
        }

        public override void PoppedScreen(bool bClosing)
        {
            base.PoppedScreen(bClosing);
            // Back from the survey: its responses may have changed the counts and the full state.
            Locator.Quotas.LoadQuotas();
            GetQuotaSurveyInfo();
        }

        void GetQuotaSurveyInfo()
        {
            QuotaInfoHtml = Locator.Quotas.GetQuotasInfo();
            webview.LoadHtml(QuotaInfoHtml);
        }

        private void OpenSurvey_Click(object sender, RoutedEventArgs e)
        {
            StartQuotaSurvey();
        }

        public void StartQuotaSurvey()
        {
            var survey = Utils.Locator.Survey; //needed for multithreading
            var surveyName = Utils.Locator.Quotas.SurveyName;
            // The survey id, as a string, goes where a folder name is passed when partials are
            // opened.
            var id = Utils.Locator.Quotas.SurveyId.ToString();
            var data = "";
            bool loadingAutoSave = false;
            bool surveyIsPartial = false;
            var fileName = "";
            // Blank data, no partial file and an empty Guid open a fresh, non-partial response
            // with no case.
            Guid caseId = default(Guid);

            if (survey.OpenSurvey(surveyName, id, data, loadingAutoSave, bLoadingSavedPartial: surveyIsPartial, partialFileName: fileName, caseId: caseId))
            {
                GoToNextSurveyScreen();
            }

        }

        public void Dispose()
        {
            Locator.Quotas.HideSurveyButtonEvent -= HideSurveyButton;
            webview.Dispose();
        }

        private void HideSurveyButton(object sender, EventArgs e)
        {
            // Hidden keeps the button's layout space, so the rest of the screen does not shift.
            SurveyButton.Visibility = Visibility.Hidden;
        }

        protected override void ControlLoaded(object sender, RoutedEventArgs e)
        {
            base.ControlLoaded(sender, e);
            webview.Focus();
        }
    }
}
