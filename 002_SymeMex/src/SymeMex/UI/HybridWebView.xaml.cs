/*
 * Hosts a WebView2 that shows survey pages from HTML strings and turns the page's form submissions
 * back into app actions. Construction starts WebView2 setup asynchronously. When setup succeeds,
 * the view exposes a script bridge object, maps local folders to virtual host names and starts
 * filtering navigations, and the hosting screen is then asked to load its first page. A navigation
 * whose URL carries a query string is cancelled, and its query is handled by the current survey
 * stage as login details, a group subject or survey data. Calls from page script, such as clicks,
 * page turns and quota checks, go to the shared survey and quota objects.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using SymeMex.Localisation;
using SymeMex.Models;
using SolvaTix;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SymeMex.UI
{
    /// <summary>
    /// Interaction logic for HybridWebView.xaml
    /// </summary>
    public partial class HybridWebView : UserControl, IHybridWebView, IDisposable, IJSInterface
    {
        #region LOGIN
        /// <summary>
        /// Outcome of a login attempt; HandleAttemptLogin maps it to the screen the user sees next.
        /// </summary>
        private enum SurveyLoginStatus { OK, AlreadyLoggedIn, Error, HasPartial};

        #endregion

        private bool allowNavigation { get; set; }
        public HybridWebView()
        {
            this.InitializeComponent();

            // Navigation starts out allowed; a Backspace press clears this flag, and a history
            // step back or forward that starts after it is cancelled once.
            allowNavigation = true;

            // PreviewKeyDown sees the key before the focused element handles it, so Backspace is
            // caught even while the user types in a page field.
            this.PreviewKeyDown += (sender, args) =>
            {
                if (args.Key == Key.Back)
                {
                    allowNavigation = false;
                }
            };

            // Subscribed before initialization begins so the completion event cannot be missed.
            webview.CoreWebView2InitializationCompleted += WebView_InitializationCompleted;

            WebView_InitializeAsync();

        }

        private async void WebView_InitializeAsync()
        {
            // The environment's user data folder is AppData.DataFolder, so browser state is kept
            // there.
            CoreWebView2Environment env = await CoreWebView2Environment.CreateAsync(null, AppData.DataFolder, null);
            
            await webview.EnsureCoreWebView2Async(env);

            // Runs only after the core is ready, so the host screen's DoNavigation can load HTML
            // at once; GroupLandingPageUI, for example, loads the group selection screen here.
            var hostScreen = HybridWebView.TryFindParent<Base>(this);
            hostScreen.DoNavigation();
        }

        private void WebView_InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            // On failure nothing below runs, so there is no bridge, no folder mapping and no
            // navigation filter.
            if (e.IsSuccess)
            {
                var view = sender as WebView2;


                if (view != null)
                {
                    view.CoreWebView2.Settings.AreDevToolsEnabled = false;
                    view.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;

                    ScriptHelper helper = new ScriptHelper(this);

                    // Page script reaches the ScriptHelper under the name bridge through the
                    // WebView2 host objects.
                    view.CoreWebView2.AddHostObjectToScript("bridge", helper);

                    // A mapped folder must exist, or the mapping throws; the runtime folder exists only after a sync.
                    FolderHelper.SetupUserFolders();
                    FolderHelper.CreateFolder(FolderHelper.GetJavascriptFolderAbsolutePath((int)Operations.JSType.JSI));

                    // Each mapping lets a page load local files by a URL whose host is the given
                    // name, so a URL with host SurveyFolder resolves into
                    // FolderHelper.SurveyFolder.
                    view.CoreWebView2.SetVirtualHostNameToFolderMapping("SurveyFolder", FolderHelper.SurveyFolder, CoreWebView2HostResourceAccessKind.Allow);
                    view.CoreWebView2.SetVirtualHostNameToFolderMapping("ResultsFolder", FolderHelper.ResponsesFolder, CoreWebView2HostResourceAccessKind.Allow);
                    view.CoreWebView2.SetVirtualHostNameToFolderMapping("PartialsFolder", FolderHelper.PartialsFolder, CoreWebView2HostResourceAccessKind.Allow);
                    view.CoreWebView2.SetVirtualHostNameToFolderMapping("JSIFolder", FolderHelper.GetJavascriptFolderAbsolutePath((int)Operations.JSType.JSI), CoreWebView2HostResourceAccessKind.Allow);
                    view.CoreWebView2.SetVirtualHostNameToFolderMapping("About", Path.Combine(AssetManager.GetFolder(), "WebPages", "About"), CoreWebView2HostResourceAccessKind.Allow);
                    // Hooked last, after the mappings, and only when initialization succeeded.
                    view.NavigationStarting += WebView_NavigationStarting;
                }
            }
        }

        private void WebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // Backspace in a text box navigates nowhere, so a form submit after it still loads.
            if (!allowNavigation && e.NavigationKind == CoreWebView2NavigationKind.BackOrForward)
            {
                e.Cancel = true;
                allowNavigation = true;
                return;
            }

            // The privacy and license links open outside the app through the system's handler and
            // never load in the view.
            if (e.Uri == AppData.Branding.PrivacyURL || e.Uri == AppData.Branding.LicenseURL)
            {
                Process.Start(e.Uri.ToString());
                e.Cancel = true;
                return;
            }

            // The query is used only when the URL splits into exactly two parts. For example, a
            // submit ending in ?user=a&password=b gives user=a&password=b, while a URL with two
            // question marks gives no query and loads normally.
            var requestUrlQuery = e.Uri.Split('?').Length == 2 ? e.Uri.Split('?')[1] : string.Empty;

            if (requestUrlQuery != string.Empty)
            {
                // Post runs HandleSurveyLoad after this handler returns. The cancel below
                // therefore applies first, and the query handling, which loads new HTML, does not
                // run inside the navigation event.
                SynchronizationContext.Current.Post((_) => HandleSurveyLoad(requestUrlQuery), null);

                e.Cancel = true;
            }
        }

        #region IHybridWebView interface

        /// <summary>
        /// baseUri is not passed on; both overloads load the string the same way.
        /// </summary>
        public void LoadHtml(string html, string baseUri)
        {
            LoadHtml(html);
        }
        public void LoadHtml(string html)
        {
            webview.NavigateToString(html);
        }

        /// <summary>
        /// The script is started but not awaited, so StartTime and Touched are reset at once; a
        /// null bTouched leaves Touched as it was.
        /// </summary>
        public void RunJavascript(string javascript, bool? bTouched = null)
        {
            webview.ExecuteScriptAsync(javascript);

            ResetStartTimeAndTouched(bTouched);
        }

        public void Reload()
        {
            webview.Reload();
        }

        public void Dispose()
        {
            try
            {
                webview.Dispose();
            }
            catch (Exception ex)
            {
                if (ex is InvalidCastException)
                    Logger.Error("Error disposing of WebView2", ex);
            }
        }
        #endregion

        #region ICycleableWebView

        public DateTime StartTime { get; set; }

        public bool Touched { get; set; }

        public void ResetStartTime()
        {
            ResetStartTimeAndTouched();
        }

        /// <summary>
        /// StartTime takes local time; Touched changes only when a value is given.
        /// </summary>
        public void ResetStartTimeAndTouched(bool? touched = null)
        {
            Logger.Info("Started");
            if (touched != null)
            {
                this.Touched = (bool)touched;
            }
            this.StartTime = DateTime.Now;
        }

        #endregion

        /// <summary>
        /// Walks upward from the parent of current and tests each ancestor against T. Where the
        /// visual tree has no parent, the logical parent is tried, and null is returned at the top
        /// of both trees. current itself is never tested.
        /// </summary>
        public static T TryFindParent<T>(DependencyObject current) where T : class
        {
            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(current);

            //we've reached the end of the visual tree
            if (parentObject == null)
                parentObject = LogicalTreeHelper.GetParent(current);

            if (parentObject == null)
            {
                return null;
            }

            //check if the parent matches the type we're looking for
            if (parentObject is T)
                return parentObject as T;
            else
                return HybridWebView.TryFindParent<T>(parentObject);

        }

        #region HANDLE SURVEY LOAD

        public void HandleSurveyLoad(string requestUrlQuery)
        {
            // At the login stage the query holds the password, so only a placeholder is logged.
            string loggedData = Utils.Locator.Survey.Stage == SurveyStage.ParticipantLogin ? "(login details)" : requestUrlQuery;
            Logger.Info("Started with data: " + loggedData);

            // Stages other than these three leave the query unhandled.
            switch (Utils.Locator.Survey.Stage)
            {
                case SurveyStage.ParticipantLogin:
                    
                    // A key absent from the query gives null, which is passed on to the login
                    // check.
                    string user = HttpUtility.ParseQueryString(requestUrlQuery).Get("user");
                    string password = HttpUtility.ParseQueryString(requestUrlQuery).Get("password");

                    HandleAttemptLogin(user, password);
                    
                break;

                case SurveyStage.GroupSelection:

                    string subject = HttpUtility.ParseQueryString(requestUrlQuery).Get("subject");
                    // An empty or blank subject reloads the selection screen instead of moving on.
                    if (string.IsNullOrWhiteSpace(subject))
                    {
                        ShowGroupSelectionScreen();
                        break;
                    }

                    Logger.Info("Subject selected OK. Closing group questionnaire screen.");
                    Utils.Locator.Survey.SurveySubject = subject;
                    // Subject and stage are set before the close event, which GroupLandingPageUI
                    // handles by opening the survey screen.
                    Utils.Locator.Survey.SetStage();
                    DispatchAdapter.Invoke(() =>
                    {
                        Utils.Locator.Participants.CloseGroupSelectionScreen(null, null);
                    });
                break;

                case SurveyStage.Survey:
                    Logger.Info("SurveyStage is Survey. Survey data is not null. Will call ContinueSurvey with data.");
                    DispatchAdapter.Invoke(() =>
                    {
                        ContinueSurveyWithString(requestUrlQuery);
                    });

                    break;
            }
        }

        /// <summary>
        /// Each outcome is shown on the UI thread. Refusals and errors reload the login screen with
        /// a message, and success raises CloseSurveyLogin. The returned string is always empty.
        /// </summary>
        public string HandleAttemptLogin(string username, string password)
        {
            var status = ParticipantAttemptLogin(username, password, out string errormessage);

            switch (status)
            {
                case SurveyLoginStatus.AlreadyLoggedIn:
                    Logger.Info("Username already completed");

                    DispatchAdapter.Invoke(() =>
                    {
                        ShowLoginScreen("You have already completed the survey for this participant.");
                    });

                    break;

                case SurveyLoginStatus.OK:
                    Logger.Info("Login OK. Closing login screen.");

                    DispatchAdapter.Invoke(() =>
                    {
                        Utils.Locator.Participants.CloseSurveyLogin(null, null);
                    });
                    break;

                case SurveyLoginStatus.HasPartial:
                    Logger.Info("Username is in a partial. Inform the user and do not continue.");

                    DispatchAdapter.Invoke(() =>
                    {
                        ShowLoginScreen("You have a saved partial for this Username. Please open the partial to continue.");
                    });

                    break;

                default:
                    DispatchAdapter.Invoke(() =>
                    {
                        ShowLoginScreen(errormessage);
                    });

                    break;
            }

            return string.Empty;
        }

        private static SurveyLoginStatus ParticipantAttemptLogin(string username, string password, out string errormessage)
        {
            errormessage = string.Empty;
                            
            var surveyLoginStatus = SurveyLoginStatus.OK;
            
            Logger.Info("SurveyStage is ParticipantLogin. Looking for username and password.");
            Logger.Info("username is: " + username);

            errormessage = string.Empty;

            // The survey id is the GUID parsed from the last segment of the survey folder path.
            Guid.TryParse(Path.GetFileName(Utils.Locator.Survey.Surveyfoldername), out var surveyGuid);

            bool bDone = Participants.HasCompleted(surveyGuid, username, out Guid caseid);
            bool bHasResponded = Respondents.HasResponded(surveyGuid, caseid);
            DateTime LastUpdate_participant = Participants.LastUpdate(surveyGuid, caseid);
            DateTime LastUpdate_respondent = Respondents.LastUpdate(surveyGuid, caseid);
            bool bHasPartial = Respondents.HasPartial(surveyGuid, caseid);

            // Checks run in order, and the credentials are checked only when neither earlier case
            // applies. First, a partial for a participant not marked complete wins. Otherwise the
            // newer of the two records decides: completed with the participant record newer, or
            // responded with the respondent record newer, counts as already done. For example,
            // completed at 10:05 with a response at 10:00 is refused. Equal timestamps match
            // neither side.
            if (!(bDone) && bHasPartial)
            {
                surveyLoginStatus = SurveyLoginStatus.HasPartial;
            }
            else if ((bDone && (LastUpdate_participant > LastUpdate_respondent)) || (bHasResponded && (LastUpdate_respondent > LastUpdate_participant)))
            {
                surveyLoginStatus = SurveyLoginStatus.AlreadyLoggedIn;
            }
            else if (Utils.Locator.Participants.AttemptInterviewLogin(username, password, out errormessage))
            {
                surveyLoginStatus = SurveyLoginStatus.OK;
            }
            else
            {
                Logger.Info("Login not OK. Showing error message");

                surveyLoginStatus = SurveyLoginStatus.Error;
            }

            return surveyLoginStatus;
        }

        private void ContinueSurveyWithString(string surveyData)
        {
            LoadHtml(Utils.Locator.Survey.ContinueSurvey(surveyData));
        }

        private void ShowLoginScreen(string errormessage)
        {
            LoadHtml(Utils.Locator.Survey.SurveyLoginScreen(errormessage));
        }

        private void ShowGroupSelectionScreen()
        {
            LoadHtml(Utils.Locator.Survey.GroupSelectionScreen());
        }

        #endregion

        #region  IJSInterface

        /// <summary>
        /// Page clicks and page turns are dropped when there is no locator or survey.
        /// </summary>
        public void Click(string id)
        {
            if (Utils.Locator != null && Utils.Locator.Survey != null)
                Utils.Locator.Survey.DoHandleClick(id);
        }

        public void PageTurn(int pageNum, int totalPages)
        {
            if (Utils.Locator != null && Utils.Locator.Survey != null)
                Utils.Locator.Survey.DoPageTurn(pageNum, totalPages);
        }

        /// <summary>
        /// Returns the survey's LoadMSF result for msfName, or an empty string when there is no
        /// survey; baseUrl is not used.
        /// </summary>
        public string TransferAction(string msfName, string baseUrl = "")
        {
            if (Utils.Locator != null && Utils.Locator.Survey != null)
            {
                return Utils.Locator.Survey.LoadMSF(msfName);
            }

            return string.Empty;    //not valid case

        }

        public void ConfirmCancel()
        {
            // The timer stays paused while the dialog is open. OK restarts the survey in the page
            // with Touched set, and Cancel resumes the timer.
            PauseTimer.Pause();
            MessageBox.ShowMessageWithCancel(SymeMex.Localisation.Resources.SurveyAbandonMessage, () =>
            {
                Utils.Locator.Survey.DoRunJavascript("jsi_restart();", true);
            }, () =>
            {
                PauseTimer.Continue();
            });
        }

        /// <summary>
        /// surveyId is not used; the id comes from the current survey.
        /// </summary>
        public void GetQuotas(string surveyId)
        {
            Logger.Info("Starting");
            // The counts of the running survey, read again for each respondent.
            Utils.Locator.Quotas.SurveyId = Utils.Locator.Survey.SurveyId;
            Utils.Locator.Quotas.RefreshQuotaData();
            // The page receives the allowed quotas as a JSON string argument, escaped for the
            // quoted literal. false marks the view as not touched.
            RunJavascript("quotaCallback('" + HttpUtility.JavaScriptStringEncode(Utils.Locator.Quotas.jSONAllowedQuotas()) + "');", false);
        }

        public void QuotaFull(string quotaId)
        {
            Logger.Info("Starting");
            // ShowErrorMessage blocks until the dialog closes, then resets the quota survey.
            MessageBox.ShowErrorMessage(Utils.Locator.Quotas.QuotaFullMessage(quotaId), () =>
            {
                Utils.Locator.Survey.ResetQuotaSurvey(null, null);
            });
        }

        public void AllQuotasFull()
        {
            Logger.Info("Starting");
            MessageBox.ShowErrorMessage(Utils.Locator.Quotas.AllQuotasFullMessage(), () =>
            {
                // The survey is closed only after the message is dismissed.
                Utils.Locator.Survey.CloseSurvey(null, null);
            });
        }

        public void ExportQuotas(string quotas)
        {
            Logger.Info("Starting");
            // The quotas are cached under the current survey and case before the page is told to
            // submit.
            QuotaCache.WriteQuotasToCache(Utils.Locator.Survey.SurveyId,
                                          Utils.Locator.Survey.CaseId, quotas);
            Utils.Locator.Survey.DoRunJavascript("doJSISubmit();", false);
        }

        #endregion
    }
}
