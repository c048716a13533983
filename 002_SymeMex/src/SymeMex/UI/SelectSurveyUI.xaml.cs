using CyveNex;
using SymeMex.Models;
using SolvaTix;
using System;
using System.IO;
using System.Linq;
using System.Windows;

namespace SymeMex.UI
{
    /// <summary>
    /// Home screen after login: the survey list. A chosen survey shows its partial responses or its
    /// quotas when it has them, and is opened otherwise. OpenSurvey(string) also serves the command
    /// line.
    /// </summary>
    public partial class SelectSurveyUI : Base
    {
        public SelectSurveyUI(MainWindow mainwindow) : base(mainwindow)
        {
            InitializeComponent();
            // Back would reach the login screen below without logging out; Log out does that.
            SetUseBack(false);
            Unloaded += (s, e) =>
            {
                Locator.SelectSurveys.SurveyStart -= OnSurveyStart;
                Locator.Sync.WorkEnded -= OnSyncEnded;
            };
        }

        protected override void ControlLoaded(object sender, RoutedEventArgs e)
        {
            base.ControlLoaded(sender, e);
            // Attached only while the list is on screen, so a hidden instance starts nothing.
            Locator.SelectSurveys.SurveyStart += OnSurveyStart;
            Locator.Sync.WorkEnded += OnSyncEnded;
            Locator.SelectSurveys.PopulateSurveyList();
        }

        public override void PoppedScreen(bool bClosing)
        {
            base.PoppedScreen(bClosing);
            // Partials and quotas may have changed meanwhile; new items also clear the selection.
            Locator.SelectSurveys.PopulateSurveyList();
        }

        private void OnSyncEnded(object sender, EventArgs e)
        {
            // A sync may have downloaded surveys.
            DispatchAdapter.Invoke(() => Locator.SelectSurveys.PopulateSurveyList());
        }

        private void OnSurveyStart(object sender, EventArgs e)
        {
            SurveyData survey = Locator.SelectSurveys.SelectedItem;

            if (survey.HasPartials)
            {
                Locator.Partials.SurveyName = survey.name;
                Locator.Partials.SurveyFolder = Path.GetFileName(survey.folder);
                GoToScreen(Screen.ManagePartials);
            }
            else if (survey.HasQuotas)
            {
                Locator.Quotas.SurveyName = survey.name;
                Locator.Quotas.SurveyFolder = survey.folder;
                Locator.Quotas.SurveyId = survey.Id;
                Locator.Quotas.LoadQuotas();
                GoToScreen(Screen.Quotas);
            }
            else
            {
                OpenSurvey(survey);
            }
        }

        /// <summary>
        /// Opens the survey listed under this name or folder name (the survey id).
        /// </summary>
        public void OpenSurvey(string surveyName)
        {
            Locator.SelectSurveys.PopulateSurveyList();
            SurveyData survey = Locator.SelectSurveys.Surveys.FirstOrDefault(s => s.name == surveyName || Path.GetFileName(s.folder) == surveyName);

            if (survey == null)
            {
                MessageBox.ShowErrorMessage(Localisation.Resources.MainNoSurveyMessage);
                return;
            }
            OpenSurvey(survey);
        }

        private void OpenSurvey(SurveyData survey)
        {
            if (Locator.Survey.OpenSurvey(survey.name, Path.GetFileName(survey.folder)))
            {
                GoToNextSurveyScreen();
            }
        }

        void buttonStats_Click(object sender, RoutedEventArgs e) => GoToScreen(Screen.Statistics);

        void buttonSettings_Click(object sender, RoutedEventArgs e) => GoToScreen(Screen.Settings);

        void buttonSupport_Click(object sender, RoutedEventArgs e) => GoToScreen(Screen.Support);

        void buttonAbout_Click(object sender, RoutedEventArgs e) => GoToScreen(Screen.About);

        void buttonLogout_Click(object sender, RoutedEventArgs e)
        {
            UsersData.Instance.ClearLoggedInUser();
            // The next start must not log the logged-out user back in.
            Settings.Instance.RememberMeUser = new Guid();
            Settings.Instance.RememberMe = false;
            Settings.Instance.Save();
            // Reveals the login screen below, or pushes one when the app started here.
            PopFindScreen("LoginUI");
        }
    }
}
