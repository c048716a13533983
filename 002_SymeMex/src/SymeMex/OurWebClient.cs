/*
 * Intercepts navigations in the survey web view and drives the survey flow from them. URLs
 * starting with "http" are opened outside the view through Device.OpenUri. Any other URL with
 * exactly one query part is treated as a form submission and handled according to the current
 * survey stage. At the login stage the credentials are checked; at group selection a subject is
 * recorded; during the survey the data is passed on to continue. The resulting HTML is loaded into
 * the last intercepted WebView, kept in a static field, so a navigation must be intercepted before
 * any screen can be shown.
 */
using System;
using System.Web;
using Android.Webkit;
using SymeMex.Models;
using SymeMex.UI;
using SolvaTix;
using Xamarin.Forms;

namespace SymeMex
{
    public class OurWebClient : WebViewClient
    {
        #region Login Status

        private enum SurveyLoginStatus
        {
            OK = 0,
            AlreadyLoggedIn = 1,
            Error = 2,
            HasPartial = 3
        }

        #endregion
        #region Fields

        /// <summary>
        /// Held weakly so that this client does not keep the renderer alive.
        /// </summary>
        protected readonly System.WeakReference<HybridWebViewRenderer> WebHybrid;
        /// <summary>
        /// Static, so it is shared by every instance and holds whichever view navigated most
        /// recently.
        /// </summary>
        protected static Android.Webkit.WebView View;

        #endregion

        #region Constructors

        public OurWebClient(HybridWebViewRenderer webHybrid)
        {
            WebHybrid = new System.WeakReference<HybridWebViewRenderer>(webHybrid);
        }

        #endregion
        
        #region Overrides

        /// <summary>
        /// Converts the request URL to a string so that both overloads share a single handling
        /// path.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, IWebResourceRequest request)
        {
            var url = request.Url.ToString();
            return this.ShouldOverrideUrlLoading(view, url);
        }

        public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
        {
            bool result = false;
            View = view;
            
            // Returning true stops the WebView from loading the link itself.
            if (url.StartsWith("http") || url.StartsWith("https"))
            {
                Device.OpenUri(new Uri(url));
                result = true;
            }
            else
            {
                // For "form?user=a&password=b" the split gives two parts, so data is
                // "user=a&password=b". A URL with no '?' or with more than one gives empty data,
                // and false is returned so that the WebView loads it normally.
                string data = url.Split('?').Length == 2 ? url.Split('?')[1] : string.Empty;

                if (data != string.Empty)
                {
                    this.HandleSurveyLoad(data);
                    result = true;
                }
            }
            return result;
        }
        #endregion

        #region Survey Load

        private static void LoadSurveyHtml(string html)
        {
            if (html != string.Empty)
            {
                // The base URL is the survey folder, so that relative resources in the generated
                // HTML resolve against the survey's files.
                View.LoadDataWithBaseURL(Uri.EscapeUriString("file://" + SolvaTix.Utils.Locator.Survey.Surveyfoldername + "/"), html, "text/html", "UTF-8", string.Empty);
            }
        }

        private void HandleSurveyLoad(string requestUrlQuery)
        {
            // At the login stage the query holds the password, so only a placeholder is logged.
            Logger.Info("Started with data: " + (SolvaTix.Utils.Locator.Survey.Stage == SurveyStage.ParticipantLogin ? "[login data]" : requestUrlQuery));
            switch (SolvaTix.Utils.Locator.Survey.Stage)
            {
                case SurveyStage.ParticipantLogin:

                    string username = HttpUtility.ParseQueryString(requestUrlQuery).Get("user");
                    string password = HttpUtility.ParseQueryString(requestUrlQuery).Get("password");
                    this.HandleAttemptLogin(username, password);
                    break;

                case SurveyStage.GroupSelection:
                    string selectedSubject = HttpUtility.ParseQueryString(requestUrlQuery).Get("subject");
                    // A missing or blank subject redisplays the selection screen. Otherwise the
                    // subject is stored, the stage is advanced and the login view is closed.
                    if (string.IsNullOrWhiteSpace(selectedSubject))
                    {
                        this.ShowGroupSelectionScreen();
                    }
                    else
                    {
                        Logger.Info("Subject selected OK. Closing group questionnaire screen.");
                        SolvaTix.Utils.Locator.Survey.SurveySubject = selectedSubject;
                        SolvaTix.Utils.Locator.Survey.SetStage();
                        DispatchAdapter.Invoke(() => SolvaTix.Utils.Locator.Participants.CloseSurveyLogin.Invoke(null, null));
                    }
                    break;
                // Stages not listed here are ignored, and the navigation is still cancelled.
                case SurveyStage.Survey:                    
                    Logger.Info("SurveyStage is Survey. Survey data is not null. Will call ContinueSurvey with data.");
                    DispatchAdapter.Invoke(() => this.ContinueSurveyWithString(requestUrlQuery));                    
                    break;
            }
        }

        public string HandleAttemptLogin(string username, string password)
        {
            string errormessage;
            var loginStatus = ParticipantAttemptLogin(username, password, out errormessage);
            string webViewResult = string.Empty;

            // Every outcome except OK reloads the login screen with a message; Error shows the
            // text returned by AttemptInterviewLogin.
            switch (loginStatus)
            {
                case SurveyLoginStatus.AlreadyLoggedIn:
                    Logger.Info("Username already completed");
                    DispatchAdapter.Invoke(() => this.ShowLoginScreen("You have already completed the survey for this participant."));
                    break;
                case SurveyLoginStatus.OK:
                    Logger.Info("Login OK. Closing login screen.");
                    DispatchAdapter.Invoke(() => SolvaTix.Utils.Locator.Participants.CloseSurveyLogin.Invoke(null, null));
                    break;
                case SurveyLoginStatus.HasPartial:
                    Logger.Info("Username is in a partial. Inform the user and do not continue.");
                    DispatchAdapter.Invoke(() => this.ShowLoginScreen("You have a saved partial for this Username. Please open the partial to continue."));
                    break;
                default:
                    DispatchAdapter.Invoke(() => this.ShowLoginScreen( errormessage));
                    break;
            }
            return webViewResult;
        }

        private static SurveyLoginStatus ParticipantAttemptLogin(string username, string password, out string errormessage)
        {
            errormessage = string.Empty;
            SurveyLoginStatus loginStatus = SurveyLoginStatus.OK;
            Logger.Info("SurveyStage is ParticipantLogin. Looking for username and password.");
            Logger.Info("username is: " + username);

            errormessage = string.Empty;

            Guid surveyId;
            // The survey id is the last segment of the survey folder path; if that segment is not
            // a GUID, TryParse leaves Guid.Empty.
            Guid.TryParse(System.IO.Path.GetFileName(SolvaTix.Utils.Locator.Survey.Surveyfoldername), out surveyId);

            Guid participantId;
            // HasCompleted supplies the participantId that the following lookups use.
            var hasCompleted = Participants.HasCompleted(surveyId, username, out participantId, "");
            var hasResponded = Respondents.HasResponded(surveyId, participantId, "");
            DateTime completeLastUpdated = Participants.LastUpdate(surveyId, participantId, "") ;
            DateTime respondsLastUpdated = Respondents.LastUpdate(surveyId, participantId, "");

            bool hasPartial = Respondents.HasPartial(surveyId, participantId, "");

            // Checks run in this order: a partial without a completion blocks the login first.
            // Next, the participant counts as done when the newer of the two records is one that
            // marks completion. For example, completion updated at hour 10 and response at hour 9
            // gives AlreadyLoggedIn; equal timestamps match neither branch. Only then are the
            // credentials checked.
            if (!hasCompleted & hasPartial)
                loginStatus = SurveyLoginStatus.HasPartial;
            else if (hasCompleted && completeLastUpdated > respondsLastUpdated || hasResponded && respondsLastUpdated > completeLastUpdated)
                loginStatus = SurveyLoginStatus.AlreadyLoggedIn;
            else if (SolvaTix.Utils.Locator.Participants.AttemptInterviewLogin(username, password, out errormessage))
                loginStatus = SurveyLoginStatus.OK;
            else
            {
                Logger.Info("Login not OK. Showing error message");
                loginStatus = SurveyLoginStatus.Error;
            }

            return loginStatus;
        }

        private void ContinueSurveyWithString(string surveyData)
        {
            // ContinueSurvey returns the next page's HTML; an empty result leaves the current page
            // in place.
            string data = SolvaTix.Utils.Locator.Survey.ContinueSurvey(surveyData);
            LoadSurveyHtml(data);
        }

        private void ShowLoginScreen(string errormessage)
        {
            // The error message is built into the regenerated login page; an empty message is
            // passed on success paths elsewhere.
            string data = SolvaTix.Utils.Locator.Survey.SurveyLoginScreen(errormessage);
            LoadSurveyHtml(data);
        }

        private void ShowGroupSelectionScreen()
        {
            string data = SolvaTix.Utils.Locator.Survey.GroupSelectionScreen(string.Empty);
            LoadSurveyHtml(data);
        }
        #endregion
    }
}
