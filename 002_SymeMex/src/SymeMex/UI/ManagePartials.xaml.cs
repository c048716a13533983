/*
 * Lists saved partial survey responses held by Locator.Partials and lets the user resume, submit
 * or delete them, or start a new response. The model raises PartialStart, PartialClose and
 * PartialDelete, and this screen turns them into actions on the model's CurrentItem. The list is
 * fetched on the first layout pass that gives the control a size. The loaded flag is cleared when
 * a screen above is popped, so the list is fetched again on return. Close and delete actions ask
 * for a Yes/No confirmation first, and only on Yes do they act and refresh the list.
 */
using System;
using System.Windows;
// ReSharper disable once RedundantUsingDirective
using System.Windows.Controls;
using SolvaTix;

namespace SymeMex.UI
{
    public partial class ManagePartials
    {
        /// <summary>
        /// Set after the first fetch so that the frequent LayoutUpdated events fetch the list just
        /// once per showing.
        /// </summary>
        private bool loaded;

        public ManagePartials(MainWindow mainwindow) : base(mainwindow)
        {
            this.InitializeComponent();

            // These handlers are removed in OnDisappearing, from Back_Click or whenever the screen
            // leaves, since the model outlives it.
            Locator.Partials.PartialStart += StartPartialEvent;
            Locator.Partials.PartialClose += ClosePartialEvent;
            Locator.Partials.PartialDelete += DeletePartialEvent;
            Unloaded += (s, e) => OnDisappearing();
            this.LayoutUpdated += (o, e) =>
            {
                if (!loaded)
                {
                    // A zero-sized layout pass is skipped, so the fetch waits until the control is
                    // actually laid out.
                    if (this.ActualHeight > 0 || this.ActualWidth > 0)
                    {
                        Locator.Partials.GetPartials();
                        loaded = true;
                    }
                }
            };
        }

        private void StartPartialEvent(object sender, EventArgs e)
        {
            StartPartial();
        }

        private void ClosePartialEvent(object sender, EventArgs e)
        {
            ClosePartial();
        }

        private void DeletePartialEvent(object sender, EventArgs e)
        {
            DeletePartial();
        }

        public override void PoppedScreen(bool bClosing)
        {
            // Clearing the flag makes the next sized layout pass fetch the list again, picking up
            // partials changed by the screen that just closed.
            loaded = false;
            base.PoppedScreen(bClosing);
        }

        protected void OnDisappearing()
        {
            Locator.Partials.PartialStart -= StartPartialEvent;
            Locator.Partials.PartialClose -= ClosePartialEvent;
            Locator.Partials.PartialDelete -= DeletePartialEvent;
        }

        public override bool Back_Click()
        {
            OnDisappearing();
            PopScreen();
            return false;
        }

        protected void UpdatePartialsList()
        {
            Locator.Partials.GetPartials();
        }

        protected void Activated(object sender, EventArgs e)
        {
            Locator.Partials.GetPartials();
        }

        public void StartPartial()
        {
            var survey = Locator.Survey; //needed for multithreading
            var surveyName = Locator.Partials.CurrentItem.Value.SurveyName;
            var folder = Locator.Partials.CurrentItem.Value.SurveyFolderName;
            var data = Locator.Partials.CurrentItem.Value.SurveyStateData;
            bool loadingAutoSave = false;
            var attachments = Locator.Partials.CurrentItem.Value.Attachments;
            bool loadingSavedPartial = true;

            // The survey opens with the partial's saved state and attachments, marked as a saved
            // partial under its file key and case id. The screen moves on only if OpenSurvey
            // returns true.
            if (survey.OpenSurvey(surveyName, folder, data, loadingAutoSave, dicAttachments: attachments, bLoadingSavedPartial: loadingSavedPartial, partialFileName: Locator.Partials.CurrentItem.Key, caseId: Locator.Partials.CurrentItem.Value.CaseId))
            {
                GoToNextSurveyScreen();
            }
        }

        public void NewResponse(object sender, EventArgs e)
        {
            // An empty state string with autosave off opens a fresh response for the survey chosen
            // in the model.
            if (Locator.Survey.OpenSurvey(Locator.Partials.SurveyName, Locator.Partials.SurveyFolder, string.Empty, false))
            {
                GoToNextSurveyScreen();
            }
        }

        public void CloseAllPartials(object sender, EventArgs e)
        {
            MessageBox.ShowMessageWithYesNo("Are you sure you wish to close and submit all the responses?", () =>
            {
                // Both the action and the refresh run only in the Yes callback; answering No
                // leaves the list untouched.
                Locator.Partials.CloseAllPartials();
                UpdatePartialsList();
            });
        }

        public void DeleteAllPartials(object sender, EventArgs e)
        {
            MessageBox.ShowMessageWithYesNo("Are you sure you wish to delete all the responses?", () =>
            {
                Locator.Partials.DeleteAllPartials();
                UpdatePartialsList();
            });
        }

        public void ClosePartial()
        {
            MessageBox.ShowMessageWithYesNo("Are you sure you wish to close and submit this partial response?", () =>
            {
                Locator.Partials.ClosePartial(Locator.Partials.CurrentItem.Key);
                UpdatePartialsList();
            });
        }

        public void DeletePartial()
        {
            MessageBox.ShowMessageWithYesNo("Are you sure you wish to delete this partial response?", () =>
            {
                // Unlike the other actions, the delete and refresh run through
                // DispatchAdapter.Invoke inside the confirmation callback.
                DispatchAdapter.Invoke(() =>
                {
                    Locator.Partials.DeletePartial(Utils.Locator.Partials.CurrentItem.Key);
                    UpdatePartialsList();
                });
            });
        }

    }
}
