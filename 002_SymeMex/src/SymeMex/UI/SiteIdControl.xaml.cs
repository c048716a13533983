/*
 * Asks for a site id, raising the on-screen keyboard and focusing the text box when the screen
 * loads or is returned to. OK rejects blank input, stores the id on Locator.Survey and pops this
 * screen. It then sends the user to participant login or straight to the survey, depending on
 * RequiresParticipants. Cancel and Back both return to the survey selection screen.
 */
using System;
using System.Windows;

namespace SymeMex.UI
{
    public partial class SiteIdControl : Base
    {
        public SiteIdControl(MainWindow mainwindow) : base(mainwindow)
        {
            InitializeComponent();
            // Filled from the command line (-i), if given.
            editTextSiteId.Text = MainWindow.SiteId;
        }

        public override void InitialiseControl()
        {
            base.InitialiseControl();
            ShowKeyboard();
        }

        public override void PoppedScreen(bool bClosing)
        {
            base.PoppedScreen(bClosing);

            ShowKeyboard();
            // Focus goes back to the text box so typing can resume after another screen is popped.
            editTextSiteId.Focus();
        }

        public override void HiddenScreen()
        {
            base.HiddenScreen();
        }

        protected override void ControlLoaded(object sender, RoutedEventArgs e)
        {
            base.ControlLoaded(sender, e);
            editTextSiteId.Focus();
        }

        void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only text such as "  " counts as blank, so the error is shown and nothing
            // is stored or navigated.
            if (string.IsNullOrWhiteSpace(editTextSiteId.Text))
            {
                MessageBox.ShowErrorMessage(Localisation.Resources.SiteIdMessage);
                return;
            }

            // set the SiteId on the Survey Model
            Locator.Survey.SiteId = editTextSiteId.Text;

            // Pop off this screen in the stack
            PopScreen();

            // if anyone can access it go direct to the survey
            if (Locator.Survey.RequiresParticipants)
            {
                Locator.Survey.Stage = Models.SurveyStage.ParticipantLogin;
                GoToScreen(Models.Screen.SurveyLogin);
            } else
            {
                // Only the direct path records which screen the survey was entered from.
                Locator.Survey.EnteringFrom = Models.Screen.SiteId;
                Locator.Survey.Stage = Models.SurveyStage.Survey;
                GoToScreen(Models.Screen.Survey);
            }
        }

        void Cancel_Clicked(object sender, EventArgs e) => Back_Click();

        public override bool Back_Click()
        {
            PopFindScreen("SelectSurveyUI");
            // Always false, whatever PopFindScreen did.
            return false;
        }
    }
}
