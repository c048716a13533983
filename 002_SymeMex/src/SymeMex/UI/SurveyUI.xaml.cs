using SymeMex.Models;
using SolvaTix;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Input;

namespace SymeMex.UI
{
    /// <summary>
    /// Runs the survey in the web view. While shown it handles the shared survey model's events;
    /// it detaches them when it leaves.
    /// </summary>
    public partial class SurveyUI : Base, ISurveyUI
    {
        public SurveyUI(MainWindow mainwindow) : base(mainwindow)
        {
            InitializeComponent();
            // -b and -k on the command line hide the back bar on the survey.
            SetUseBack(!MainWindow.bHideBackBar);

            SurveyViewModel survey = Locator.Survey;
            survey.RunJavascript += OnRunJavascript;
            survey.HandleClick += OnHandleClick;
            survey.StartTimer += OnStartTimer;
            survey.StopTimer += OnStopTimer;
            survey.SuccessSurvey += OnSurveyEnded;
            survey.DemoSurveySubmit += OnSurveyEnded;
            survey.ErrorSurvey += OnCloseSurvey;
            survey.CloseSurvey += OnCloseSurvey;
            survey.ResetQuotaSurvey += OnResetQuotaSurvey;
            survey.ShowSavePartialSurveyDialog += OnSavePartial;

            // Escape leaves kiosk mode, unless the command line (-e) disables it.
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape && bKioskModeClicked && !MainWindow.bDisableEscape)
                {
                    NormalMode();
                }
            };
        }

        protected override void ControlLoaded(object sender, RoutedEventArgs e)
        {
            base.ControlLoaded(sender, e);
            ShowKioskModeButton(Settings.Instance.KioskMode);
            // -k and -f on the command line run the survey full screen.
            if (MainWindow.FullScreen)
            {
                KioskMode();
            }
        }

        /// <summary>
        /// Called once the web view is ready. A resumed response (auto-save or saved partial)
        /// carries on from its saved data; a new one starts here, now that the site id, the
        /// participant and the subject are known.
        /// </summary>
        public override void DoNavigation()
        {
            SurveyViewModel survey = Locator.Survey;
            webview.LoadHtml(survey.LoadingAutoSave || survey.HasPartial ? survey.ContinueSurvey(string.Empty) : survey.StartSurvey());
        }

        private void OnRunJavascript(object sender, RunJavascriptEventArgs e)
        {
            webview.RunJavascript(e.Script, e.Touched);
        }

        private void OnHandleClick(object sender, HandleClickEventArgs e)
        {
            FileSelection.HandleFileUploadClick(this, e.SelectionId);
        }

        private void OnStartTimer(object sender, EventArgs e)
        {
            // Idle time counts from each new page or restart of the timer.
            webview.ResetStartTime();
            StartTimer();
        }

        private void OnStopTimer(object sender, EventArgs e)
        {
            StopTimer();
        }

        /// <summary>
        /// Each second (all times in seconds): on the last page auto-submit sends the page after its
        /// time; otherwise the survey times out after the idle time of the settings, or of -o on
        /// the command line. An untouched first page has nothing to time out.
        /// </summary>
        protected override void tick(object source, ElapsedEventArgs e)
        {
            DispatchAdapter.Invoke(() =>
            {
                SurveyViewModel survey = Locator.Survey;
                double idle = (DateTime.Now - webview.StartTime).TotalSeconds;
                int timeout = MainWindow.nTimeout >= 0 ? MainWindow.nTimeout : survey.TimeoutRunningSurvey;

                // A tick queued before the timer was stopped does nothing.
                if (timer == null)
                {
                    return;
                }
                if (survey.OnAutoSubmit && survey.TimeoutAutoSubmitSurvey > 0 && idle >= survey.TimeoutAutoSubmitSurvey)
                {
                    StopTimer();
                    webview.RunJavascript("document.forms[0].submit();", false);
                }
                else if (timeout > 0 && idle >= timeout && !(survey.OnPageOne && !webview.Touched))
                {
                    StopTimer();
                    MessageBox.ShowTimeoutMessage(TimeOut, () => OnStartTimer(null, null));
                }
            });
        }

        private void TimeOut()
        {
            // The settings (or the survey) decide whether the unfinished response is submitted.
            if (Locator.Survey.SubmitPartial)
            {
                Locator.Survey.SubmitSurvey();
            }
            RestartSurvey();
        }

        private void OnSurveyEnded(object sender, EventArgs e)
        {
            // Run after the end page the web view is about to load.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // -c on the command line closes the program after the survey; the survey's own
                // close-after returns to the previous screen; otherwise the next respondent starts.
                if (MainWindow.bCloseAfter)
                {
                    mainwindow.Close();
                }
                else if (Locator.Survey.CloseAfter)
                {
                    CloseSurvey();
                }
                else
                {
                    RestartSurvey();
                }
            }));
        }

        private void OnCloseSurvey(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(CloseSurvey));
        }

        private void OnResetQuotaSurvey(object sender, EventArgs e)
        {
            // A full quota ends this respondent: the next one starts.
            Dispatcher.BeginInvoke(new Action(RestartSurvey));
        }

        private void OnSavePartial(object sender, EventArgs e)
        {
            SurveyViewModel survey = Locator.Survey;
            // A resumed partial keeps its name; a new one is saved under its case id.
            if (string.IsNullOrWhiteSpace(survey.PartialSaveName))
            {
                survey.PartialSaveName = survey.CaseId.ToString();
            }
            if (survey.SavePartialsData())
            {
                Dispatcher.BeginInvoke(new Action(CloseSurvey));
            }
            else
            {
                MessageBox.ShowErrorMessage("The partial response could not be saved.");
            }
        }

        /// <summary>
        /// The next respondent starts the same survey afresh, at the participant login when the
        /// survey has participants.
        /// </summary>
        private void RestartSurvey()
        {
            SurveyViewModel survey = Locator.Survey;
            survey.Participant = null;
            survey.SurveySubject = string.Empty;
            survey.SetStage();
            if (survey.Stage == SurveyStage.Survey)
            {
                webview.LoadHtml(survey.StartSurvey());
            }
            else
            {
                LeaveSurvey();
                GoToNextSurveyScreen();
            }
        }

        public override bool Back_Click()
        {
            // Going back abandons the response.
            MessageBox.ShowMessageWithYesNo(Localisation.Resources.SurveyAbandonMessage, CloseSurvey);
            return false;
        }

        private void CloseSurvey()
        {
            Locator.Survey.Finish();
            LeaveSurvey();
        }

        private void LeaveSurvey()
        {
            StopTimer();
            if (bKioskModeClicked)
            {
                NormalMode();
            }
            ShowKioskModeButton(false);

            SurveyViewModel survey = Locator.Survey;
            survey.RunJavascript -= OnRunJavascript;
            survey.HandleClick -= OnHandleClick;
            survey.StartTimer -= OnStartTimer;
            survey.StopTimer -= OnStopTimer;
            survey.SuccessSurvey -= OnSurveyEnded;
            survey.DemoSurveySubmit -= OnSurveyEnded;
            survey.ErrorSurvey -= OnCloseSurvey;
            survey.CloseSurvey -= OnCloseSurvey;
            survey.ResetQuotaSurvey -= OnResetQuotaSurvey;
            survey.ShowSavePartialSurveyDialog -= OnSavePartial;

            webview.Dispose();
            PopScreen();
        }

        /// <summary>
        /// Kiosk mode: the survey fills the whole screen, over the taskbar and the title bar.
        /// </summary>
        public override void KioskMode()
        {
            base.KioskMode();
            MinMaxHandler.KioskMode = true;
            // Maximised anew, so that the window takes the kiosk size.
            mainwindow.ScreenToNormal();
            mainwindow.ScreenToMaximised();
            Margin = new Thickness(0, Margin.Top - mainwindow.KioskMode(), 0, 0);
        }

        public override void NormalMode()
        {
            base.NormalMode();
            MinMaxHandler.KioskMode = false;
            mainwindow.ScreenToNormal();
            Margin = new Thickness(0, mainwindow.CancelKioskMode(), 0, 0);
            mainwindow.UseBack(UseBack);
            ShowKioskModeButton(Settings.Instance.KioskMode);
        }
    }
}
