/*
 * Runs an interview whose logic lives in a native engine (Engine.dll) and turns each engine page
 * into HTML for the host web view. OpenSurvey finds the survey's .msf file and calls Start to set
 * the per-interview state. StartSurvey then asks the engine for the first page. Each submitted
 * page comes back as query-string text through ContinueSurvey, which hands it to the engine with
 * the current InterviewData and routes the returned state through ProcessSurveyState. There it
 * becomes HTML, events for the host, or saved response files. The shared state is dataSurvey,
 * InterviewData, Attachments and CaseId. InterviewData is the engine's opaque state, sent on every
 * call and replaced by what comes back. Attachments maps field ids to files on disk. CreateHtml
 * fills template placeholders and injects the platform bridge scripts kept as strings at the end
 * of the class. Finish clears the state again.
 */
using Newtonsoft.Json.Linq;
using JalsaNo;
using SymeMex.Localisation;
using SymeMex.Operations.Services;
using SymeMex.UI;
using CyveNex;
using CyveNex.WebServices;
using SolvaTix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using WebServer;

namespace SymeMex.Models
{
    /// <summary>
    /// Per-interview state is set by Start and cleared by Finish. A field added here that neither
    /// of them resets stays as it is if the same instance runs another survey.
    /// </summary>
    public class SurveyViewModel : BaseViewModel
    {
        /// <summary>
        /// ContinueSurvey returns this when the engine call or the handling of its result throws.
        /// The web view then gets an empty page rather than null.
        /// </summary>
        public const string _HTML_HOLDING_PAGE = "<html><head><title>HoldingPage</title></head><body></body></html>";

        /// <summary>
        /// Set by CreateHtml when a non-JSI page contains an UploadButton_signature field. It is
        /// read when that page's submission reaches ContinueSurvey, so its value carries over from
        /// the page that was rendered to the request that answers it.
        /// </summary>
        private bool _containsSignatures;

        /// <summary>
        /// The input struct passed by ref to every engine call. Callers rebuild it before each
        /// call. CreateSaveData reuses whatever the last call left in it, and LoadMSF tests its
        /// m_Response to tell a started interview from a new one.
        /// </summary>
        protected SURVEY_DATA dataSurvey;

        /// <summary>
        /// Each SURVEY_RESULT filled by StartSurvey or ContinueSurvey owns native memory. Callers
        /// copy its strings out first and then free it with ReleaseSurveyResult in a finally block.
        /// END_SURVEY_RESULT is paired with ReleaseEndSurveyResult in the same way.
        /// </summary>
        [DllImport("Engine.dll", EntryPoint = "StartSurvey", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int StartSurvey(ref SURVEY_DATA data, ref SURVEY_RESULT result);

        [DllImport("Engine.dll", EntryPoint = "ContinueSurvey", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ContinueSurvey(ref SURVEY_DATA data, ref SURVEY_RESULT result);

        [DllImport("Engine.dll", EntryPoint = "EndSurvey", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int EndSurvey(ref SURVEY_DATA data, ref END_SURVEY_RESULT result);

        [DllImport("Engine.dll", EntryPoint = "ReleaseSurveyResult", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ReleaseSurveyResult(ref SURVEY_RESULT result);

        [DllImport("Engine.dll", EntryPoint = "ReleaseEndSurveyResult", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ReleaseEndSurveyResult(ref END_SURVEY_RESULT result);

        public SurveyViewModel() : base() {}

        /// <summary>
        /// Start sets this to Screen.SelectSurvey and Finish sets it to Screen.Self.
        /// </summary>
        public Screen EnteringFrom { get; set; }
        public bool LoadingAutoSave { get; private set; }
        /// <summary>
        /// True while the interview was resumed from, or has been saved as, a partial. When the
        /// interview completes, this makes the code delete that partial and turn its respondent
        /// record into a response.
        /// </summary>
        public bool HasPartial { get; private set; }
        public string PartialSaveName { get; set; }
        /// <summary>
        /// Chosen by SetStage. CreateHtml reads it to apply the login and group-selection template
        /// tweaks.
        /// </summary>
        public SurveyStage Stage { get; set; }

        public ParticipantInfo Participant { get; set; }
        public Guid SurveyId { get; set; }

        public string SurveySubject { get; set; }

        /// <summary>
        /// Recomputed by CreateHtml for every page, from whether the page loads lorsaVex.main.js.
        /// It decides which scripts are injected and where AddToOnLoad inserts code.
        /// </summary>
        public bool RunningJSI { get; set; }

        public Guid CaseId { get; set; }

        /// <summary>
        /// These are filled by TrySetupRecorder from the engine's result. Once CanRecordAudio is
        /// true, audio and voice questions get a notice instead of upload buttons, both here and in
        /// JSI_ATTACHIT.
        /// </summary>
        public bool CanRecordAudio { get; set; }
        public bool AutoRecord { get; set; }
        public string RecordingVar { get; set; }
        public bool HasAudioFile { get; set; }
		public bool RecordingBarVisible { get; set; }

        /// <summary>
        /// Both helpers raise their event inside DispatchAdapter.Invoke, the same route this class
        /// uses for message boxes. When no handler is attached, the call does nothing.
        /// </summary>
        public void DoHandleClick(string selectionId)
		{
			DispatchAdapter.Invoke(() =>
			{
				HandleClick?.Invoke(this, new HandleClickEventArgs(selectionId));
			});

		}
		public void DoRunJavascript(string script, bool touched)
		{
			DispatchAdapter.Invoke(() =>
			{
				RunJavascript?.Invoke(this, new RunJavascriptEventArgs(script, touched));
			});
		}

        /// <summary>
        /// Recomputed only for non-JSI pages in CreateHtml, by looking for any UploadButton_ marker
        /// in the HTML.
        /// </summary>
        public bool ContainsMediaFields { get; private set; }

        /// <summary>
        /// Resolves the .msf path and returns false, after showing the no-survey message, when the
        /// folder is missing or paused or holds no .msf file. On success it prepares the interview.
        /// Only a fresh open (not an auto-save and not a saved partial) also runs StartSurvey and
        /// SetStage. The HTML that StartSurvey builds is not returned from here.
        /// </summary>
        public bool OpenSurvey(string surveyname, string surveyIdString, string surveyData = "", bool bLoadingAutoSave = false, AttachmentsDict<string, string> dicAttachments = null, bool bLoadingSavedPartial = false, string partialFileName = "", Guid caseId = new Guid())
        {
			// Cleared so that a site-ID request left over from an earlier survey cannot send
			// SetStage to the SiteId stage. StartSurvey sets it again if the engine asks for a
			// site ID.
			RequiresSiteId = false;
			string filePath = string.Empty;
			string surveyFolderPath = string.Empty;

            // If surveyIdString is not a GUID, SurveyId keeps its previous value.
            if (Guid.TryParse(surveyIdString, out Guid surveyId))
            {
                SurveyId = surveyId;
            }

			Logger.Info("Demo:" + Settings.Instance.DemoMode.ToString() + " Packed:" + SurveyManager.Instance.UsePackedSurveys().ToString());

			if (Settings.Instance.DemoMode)
			{
				if (surveyname == Resources.DemoSurveyOneFile)
				{
					filePath  = surveyname;
					surveyFolderPath = Path.Combine(FolderHelper.GetDemoSurveyFolder(), "DemoSurvey1");
				}
				else
				{
					filePath = surveyname;
					surveyFolderPath = Path.Combine(FolderHelper.GetDemoSurveyFolder(), "DemoSurvey2");
				}
				// Example: a surveyname "X" that is not the first demo file resolves to <demo
				// folder>/DemoSurvey2/X.msf.
				filePath = Path.Combine(surveyFolderPath, filePath);
				filePath += ".msf";
			}
			else
			{
				// With an empty surveyIdString the folder path stays empty, Directory.Exists
				// returns false, and the method reports that there is no survey.
				if (!string.IsNullOrWhiteSpace(surveyIdString))
				{
                    surveyFolderPath = Path.Combine(FolderHelper.GetSurveyFolder(), surveyIdString);
				}

				if (!Directory.Exists(surveyFolderPath))
				{
					Logger.Info("ERROR Directory does not exist:" + surveyFolderPath);

					DispatchAdapter.Invoke(() =>
					{
						MessageBox.ShowErrorMessage(Resources.MainNoSurveyMessage);
					});
					return false;
				}

				if (FolderHelper.SurveyPaused(surveyFolderPath))
				{
					Logger.Info("ERROR Survey is paused:" + surveyFolderPath);

					DispatchAdapter.Invoke(() =>
					{
						MessageBox.ShowErrorMessage(Resources.MainNoSurveyMessage);
					});
					return false;
				}

				// When several .msf files exist, those ending in "_t.msf" are dropped and the
				// first remaining file is used. For example, a.msf plus a_t.msf gives a.msf. A
				// folder holding only one file uses it even if it is a _t file. Directory.GetFiles
				// does not promise any order.
				var surveyFiles = new List<string>(Directory.GetFiles(surveyFolderPath, "*.msf"));
				if (surveyFiles.Count > 1)
				{
					surveyFiles = surveyFiles.Where(s => !s.EndsWith("_t.msf")).ToList();
				}

				if (surveyFiles.Count == 0)
				{
					Logger.Info("ERROR msf does not exist:" + surveyFolderPath + "/*.msf");

					DispatchAdapter.Invoke(() =>
					{
						MessageBox.ShowErrorMessage(Resources.MainNoSurveyMessage);
					});
					return false;
				}
					
				filePath = Path.Combine(surveyFolderPath,surveyFiles[0]);
			}
			Logger.Info("Survey Msf file = " + filePath);

			// Attachment files stored with the partial, in PartialsFolder/<surveyId>, are copied
			// back into ResponsesFolder/<surveyId> and overwrite any copy already there.
			// SavePartialsData points the dictionary entries at that responses location. Entries
			// whose saved copy is missing are left as they are.
			if (bLoadingSavedPartial)
			{
				string surveyResponsePath = Path.Combine(FolderHelper.ResponsesFolder, surveyIdString);
				string partialSaveFolder = Path.Combine(FolderHelper.PartialsFolder, surveyIdString);
				Directory.CreateDirectory(surveyResponsePath);
				// Replaced with an empty dictionary when null, so that Start always stores a
				// non-null Attachments.
				dicAttachments = dicAttachments ?? new AttachmentsDict<string, string>();
				foreach (var attachment in dicAttachments)
				{
					var partialCopy = Path.Combine(partialSaveFolder, Path.GetFileName(attachment.Value));
					if (File.Exists(partialCopy))
					{
						File.Copy(partialCopy, Path.Combine(surveyResponsePath, Path.GetFileName(attachment.Value)), true);
					}
				}
			}

            // Start clears Participant and SurveySubject, so TryLoadPartialParticipant must run
            // after it to restore them for a resumed partial.
            Start(filePath, surveyFolderPath, surveyname, null, Settings.Instance.DemoMode, surveyData, bLoadingAutoSave, dicAttachments, bLoadingSavedPartial,partialFileName,caseId);
            TryLoadPartialParticipant(partialFileName);

            Stage = SurveyStage.Survey;

            // Resumed interviews skip StartSurvey and SetStage here. Stage stays Survey, and
            // InterviewData holds the state passed in as surveyData.
            if (!(bLoadingAutoSave || bLoadingSavedPartial))
            {
                StartSurvey();
                SetStage();
            }

            return true;
        }

        /// <summary>
        /// Parses the last segment of the survey folder as a GUID, and Guid.Parse throws if it is
        /// not one. The &amp;&amp; means the parse is skipped in demo mode.
        /// </summary>
        public bool RequiresParticipants 
        {
            get
            {
				return !bDemoVersion && Participants.HasParticipants(Guid.Parse(Path.GetFileName(surveyfoldername)));
            }
        }

        /// <summary>
        /// Without a partial name, the participant and subject are cleared. With a name that has no
        /// respondent record, they keep the null and empty values that Start set.
        /// </summary>
        private void TryLoadPartialParticipant(string partialFileName)
        {
            if (string.IsNullOrWhiteSpace(partialFileName))
            {
                Participant = null;
                SurveySubject = string.Empty;
                return;
            }
                
            RespondentInfo info = Respondents.PartialRespondent(SurveyId, partialFileName);
            if (info != null)
            {
                Participant = Participants.GetParticipant(SurveyId, info.ParticipantId);
                SurveySubject = info.Subject;
            }
        }

        /// <summary>
        /// Gets the login template from Participants, puts errormessage into [[:Message:]] and runs
        /// it through CreateHtml. The empty session id there produces a new session field. A
        /// missing folder returns a fixed error page. Any other exception is logged and rethrown.
        /// </summary>
        public string SurveyLoginScreen(string errormessage = "")
        {
            string surveyscreen;
            try
            {
                using (PauseTimer timer = new PauseTimer())
                {
					Logger.Info("surveyfoldername = " + surveyfoldername);
					if (!Directory.Exists(surveyfoldername))
					{
						Logger.Info("FOLDER DOES NOT EXIST: " + surveyfoldername);
						return "<html><head><title>Error loading survey.</title></head><body></body></html>";
					}

                    surveyscreen = Participants.SurveyLoginScreen(surveyfoldername);
				    surveyscreen = surveyscreen.Replace("[[:Message:]]", errormessage);
                    surveyscreen = CreateHtml(surveyscreen, string.Empty);
                }
            }
            catch (Exception exception)
            {
				Logger.Error("Failed to load Participants Login Screen", exception);
				throw;
            }
			return surveyscreen;
        }

        /// <summary>
        /// Does the same as SurveyLoginScreen, but uses the group-selection template, which
        /// CreateHtml fills with the not-completed groups while Stage is GroupSelection.
        /// </summary>
        public string GroupSelectionScreen(string errormessage = "")
        {
            string surveyscreen;
            try
            {
                using (PauseTimer timer = new PauseTimer())
                {
					Logger.Info("surveyfoldername = " + surveyfoldername);
					if (!Directory.Exists(surveyfoldername))
					{
						Logger.Info("FOLDER DOES NOT EXIST: " + surveyfoldername);
						return "<html><head><title>Error loading survey.</title></head><body></body></html>";
					}

					surveyscreen = Participants.GroupSelectionScreen(surveyfoldername);
					surveyscreen = surveyscreen.Replace("[[:Message:]]", errormessage);
					surveyscreen = CreateHtml(surveyscreen, string.Empty);
                }
            }
            catch (Exception exception)
            {
				Logger.Error("Failed to load Participants Login Screen", exception);
				throw;
            }
			return surveyscreen;
        }

        /// <summary>
        /// Checks the needs in a fixed order: site ID, then participant login, then group
        /// selection. The first unmet need wins. Example: with a site ID required and no
        /// participant logged in, the stage becomes SiteId. Survey is chosen only when nothing is
        /// outstanding.
        /// </summary>
        public void SetStage()
        {
            if (RequiresSiteId && string.IsNullOrWhiteSpace(SiteId))
            {
                Stage = SurveyStage.SiteId;
                return;
            }

            if (RequiresParticipants)
            {
				if (Participant == null || string.IsNullOrWhiteSpace(Participant.LoginID))
				{
					Stage = SurveyStage.ParticipantLogin;
					return;
				}
            }

            if (RequiresGroupSelection && string.IsNullOrWhiteSpace(SurveySubject))
            {
                Stage = SurveyStage.GroupSelection;
                return;
            }

            Stage = SurveyStage.Survey;
        }

        /// <summary>
        /// True only when the participant has more than one seeding entry that is not Completed and
        /// no subject has been chosen. Example: three entries, one of them Completed, leaves 2, so
        /// the result is true. The test compares with string.Empty, so a null SurveySubject does
        /// not count as unset here.
        /// </summary>
        public bool RequiresGroupSelection
        {
            get
			{
                bool required = false;
			    if (Participant != null && Participant.SeedingList != null)
			    {
                    if (Participant.SeedingList.Where(s => s.Status != ParticipantStatus.Completed).Count() > 1
                        && SurveySubject == string.Empty)
				    {
					    required = true;
				    }
			    }
                return required;
            }
        }

        /// <summary>
        /// Runs only when no usable logged-in user exists, and rebuilds it from the survey folder
        /// path. The DataFolder\Users prefix is removed by length, without checking that the text
        /// matches, and a leading separator is dropped. The first path segment, minus its last 37
        /// characters, is taken as the user name. A segment shorter than 37 characters makes Remove
        /// throw.
        /// </summary>
        private void VerifyLoggedInUser()
        {
            if (UsersData.Instance.LoggedInUser == null || string.IsNullOrWhiteSpace(UsersData.Instance.LoggedInUser.Username))
            {
                Logger.Info("LoggedInUser broken. Rebuilding from survey folder name: " + this.Surveyfoldername);

                // Folder will be: App.Datafolder + \Users\username+hash(32chars)+guid - lets try to remove beginning half and the end 32 chars.
                string startBitRemoved = Path.Combine(AppData.DataFolder, "Users");
                string surveyFolderTruncated = this.surveyfoldername.Remove(0,startBitRemoved.Length);
                if (surveyFolderTruncated.StartsWith(Path.DirectorySeparatorChar.ToString())
                    || surveyFolderTruncated.StartsWith(Path.AltDirectorySeparatorChar.ToString()))
                {
                    surveyFolderTruncated = surveyFolderTruncated.Remove(0, 1);
                }

                string firstBit = surveyFolderTruncated.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)[0];

                string username = firstBit.Remove(firstBit.Length - 37);
				Logger.Info("Attempt to repopulate LoggedInUser from name: " + username);

                UsersData.Instance.LoggedInUser = UsersData.Instance.GetUserDetails(username);
                Logger.Info("LoggedInUser now has username: " + UsersData.Instance.LoggedInUser.Username);
            }
        }
        
		/// <summary>
		/// Convenience overload for a fresh, non-partial start. CaseId always gets a new GUID.
		/// </summary>
		public void Start(string Surveyfilename, string Surveyfoldername, string Surveyname, string SiteId, bool bDemoVersion)
		{
            Start(Surveyfilename, Surveyfoldername, Surveyname, SiteId, bDemoVersion, string.Empty, false, null, false, "");
        }

		/// <summary>
		/// Stores the paths and flags for one interview and resets recording, participant and
		/// subject. A resumed partial with a non-empty caseid keeps that id. Every other start gets
		/// a new GUID. StartSurvey assigns yet another CaseId, so for a fresh interview the id that
		/// counts is the one made there.
		/// </summary>
		public void Start(string Surveyfilename, string Surveyfoldername, string Surveyname, string SiteId, bool bDemoVersion,
                          string surveystate = "", bool bLoadingAutoSave = false, AttachmentsDict<string, string> dicAttachments = null,
                          bool bLoadingSavedPartial = false, string partialFileName = "", Guid caseid = new Guid() )
        {
            surveyfilename = Surveyfilename;
            // Trailing separators are trimmed because Path.GetFileName is used across the class to
            // get the survey folder's name. Example: "C:\S\abc\" becomes "C:\S\abc", whose file
            // name is "abc". Without the trim, the file name would be empty.
            surveyfoldername = Surveyfoldername.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            surveyname = Surveyname;
            siteid = SiteId;
            this.bDemoVersion = bDemoVersion;
            InterviewData = surveystate;
            EnteringFrom = Screen.SelectSurvey;
            LoadingAutoSave = bLoadingAutoSave;

            this.Attachments = dicAttachments;

            HasPartial = bLoadingSavedPartial;
            PartialSaveName = partialFileName;
			
			RecordingBarVisible = false;
			CanRecordAudio = false;

			// Demo runs skip rebuilding the logged-in user from the folder path.
			if (!bDemoVersion)
			{
                VerifyLoggedInUser();
            }

            RunningJSI = false;

            SurveySubject = string.Empty;
            Participant = null;

            // A resumed partial keeps its saved case id so its response and respondent records
            // stay linked. Anything else, or an empty id, gets a new one.
            if (!bLoadingSavedPartial || caseid == Guid.Empty)
            {
                CaseId = Guid.NewGuid();
            }
            else
            {
                CaseId = caseid;
            }
        }

		/// <summary>
		/// Clears the per-interview strings and flags. Attachments becomes an empty dictionary
		/// rather than null, so that later Count, ContainsKey and foreach calls keep working.
		/// dataSurvey, Stage and the recording flags are not touched here.
		/// </summary>
		public void Finish()
		{
			surveyfilename = string.Empty;
			surveyfoldername = string.Empty;
			surveyname = string.Empty;
			siteid = string.Empty;
            Participant = null;

            InterviewData = string.Empty;
            SurveySubject = string.Empty;
            RunningJSI = false;

            HasPartial = false;
            PartialSaveName = string.Empty;

            LoadingAutoSave = false;

            Attachments = new AttachmentsDict<string, string>(); 
			CaseId = Guid.Empty;

            EnteringFrom = Screen.Self;
		}

		public string Surveyfilename => surveyfilename;

		public string Surveyfoldername => surveyfoldername;

		/// <summary>
		/// Gives a sibling path whose folder name starts with "~". Example: "C:\S\abc" becomes
		/// "C:\S\~abc". With no survey open it returns an empty string.
		/// </summary>
		public string SurveyReplacementPath
		{
			get
			{
				if (string.IsNullOrWhiteSpace(surveyfoldername))
				{
					return string.Empty;
				}
				string parentFolderPath = Path.GetDirectoryName(surveyfoldername);

				return Path.Combine(parentFolderPath, "~" + Path.GetFileName(surveyfoldername));
			}
		}

		/// <summary>
		/// These are delegate properties, not C# events. Assigning one replaces the previous
		/// handler unless += is used, and RaiseEvent or ?.Invoke calls whatever is stored.
		/// </summary>
		public EventHandler DemoSurveySubmit { get; set; }
		public EventHandler MessageDemoSurvey { get; set; }
		public EventHandler StartTimer { get; set; }
		public EventHandler StopTimer { get; set; }
		public EventHandler ErrorSurvey { get; set; }
		public EventHandler SuccessSurvey { get; set; }
		public EventHandler ResetOrContinueSurvey { get; set; }

		public EventHandler ResetSurvey { get; set; }

        public EventHandler ResetQuotaSurvey { get; set; }

        public EventHandler CloseSurvey { get; set; }

		public EventHandler<RunJavascriptEventArgs> RunJavascript { get; set; }
		public EventHandler<HandleClickEventArgs> HandleClick { get; set; }
		public EventHandler<SetupRecorderEventArgs> SetupRecorder { get; set; }
		public EventHandler StopRecordingAndSave { get; set; }
		public EventHandler StartRecording { get; set; }
        public EventHandler ShowSavePartialSurveyDialog { get; set; }
        public EventHandler ShowSurveyLogin { get; set; }

        public EventHandler ShowGroupLanding { get; set; }

        /// <summary>
        /// StartTimer is raised with null as both sender and args, here and in StartSurvey and
        /// DoPageTurn, so handlers must not use either.
        /// </summary>
        public void TryStartTimer()
		{
			Logger.Info("calling StartTimer from TryStartTimer");
			StartTimer?.Invoke(null, null);
		}

        public void TryStopTimer()
		{
			StopTimer?.Invoke(null, EventArgs.Empty);
		}

		/// <summary>
		/// The setter raises PropertyChanged so bound UI updates. Start, Finish and BuildSurveyData
		/// use the siteid field directly and raise nothing.
		/// </summary>
		public string SiteId
		{
			get
			{
				return siteid;
			}
			set
			{
				siteid = value;
				RaisePropertyChanged("SiteId");
			}
		}

		/// <summary>
		/// Page and submit state taken from the engine's results. DoPageTurn keeps CurrentPage,
		/// TotalPages, OnPageOne and OnAutoSubmit consistent with each other.
		/// </summary>
		public bool CloseAfter { get; set; }
		public bool OnPageOne { get; set; }
		public int CurrentPage { get; set; }
		public int TotalPages { get; set; }
		public bool UseAutoSubmit { get; set; }
		public bool OnAutoSubmit { get; set; }
        public bool SubmitPartial { get; set; }
		public int TimeoutRunningSurvey { get; set; }
		public int TimeoutAutoSubmitSurvey { get; set; }
		/// <summary>
		/// The engine's serialised interview state. It is sent as m_InterviewerData on every call
		/// and replaced by the value returned. It is also what auto-saves and partial saves
		/// persist.
		/// </summary>
		public string InterviewData { get; set; }

		/// <summary>
		/// Takes the device settings first. When UseSurveySettings is on, the values the engine
		/// returns replace them. Example: AutoSubmitLast on with AutoSubmitTime 30 gives
		/// auto-submit after 30. If the engine then returns m_AutoSubmit 1 with a timeout of 0,
		/// UseAutoSubmit ends up false. The engine's m_ResetTimeout also replaces the idle timeout
		/// even when UseIdleTimeout is off.
		/// </summary>
		private void SetSurveySettings(ref SURVEY_RESULT result)
		{
            SubmitPartial = false;
            TimeoutRunningSurvey = 0;
			UseAutoSubmit = false;
			TimeoutAutoSubmitSurvey = 0;

            SubmitPartial = Settings.Instance.SubmitPartial;
            if (!Settings.Instance.UseIdleTimeout)
			{
				TimeoutRunningSurvey = 0;
			}
			else
			{
				TimeoutRunningSurvey = Settings.Instance.IdleTimeout;
			}

			UseAutoSubmit = Settings.Instance.AutoSubmitLast;
			int timeout = Settings.Instance.AutoSubmitTime;
			if (UseAutoSubmit && timeout > 0)
			{
				TimeoutAutoSubmitSurvey = timeout;
			}

			if (Settings.Instance.UseSurveySettings)
			{
				SubmitPartial = result.m_SubmitIncomplete != 0;
				UseAutoSubmit = result.m_AutoSubmit != 0;
				TimeoutAutoSubmitSurvey = result.m_AutoSubmitTimeout;
				UseAutoSubmit = UseAutoSubmit && TimeoutAutoSubmitSurvey > 0;
				TimeoutRunningSurvey = result.m_ResetTimeout;
			}
		}

		/// <summary>
		/// Set when SaveCurrentPage has asked the page to submit itself. The finally block of the
		/// next ContinueSurvey then saves the state, after the engine has taken in that page's
		/// answers, and clears the flag.
		/// </summary>
		private bool SavingCurrentPage { get; set; }

        /// <summary>
        /// With a RunJavascript handler attached, the form is submitted by script so the visible
        /// page's answers pass through ContinueSurvey before the state is saved. With no handler,
        /// or if raising it throws, the state is saved at once as of the last engine call.
        /// RunJavascript is called directly here, not through DispatchAdapter as in
        /// DoRunJavascript.
        /// </summary>
        internal void SaveCurrentPage()
        {
            SavingCurrentPage = false;

            if (RunJavascript == null)
            {
                SavingCurrentPage = false;
            }
            else
            {
                try
                {
                    RunJavascript(this, new RunJavascriptEventArgs("document.forms[0].submit();",false));
                    SavingCurrentPage = true;
                }
                catch (Exception exception)
                {
                    Logger.Error("Exception saving current page", exception);
                }
            }

            if (!SavingCurrentPage)
            {
                SaveSurveyState();
            }
        }

        /// <summary>
        /// Builds an auto-save snapshot and hands it to SurveySaveFile.Save. The folder and survey
        /// names come from Utils.Locator.Survey rather than from this instance. Any exception is
        /// logged and swallowed, so callers cannot tell whether the save worked.
        /// </summary>
        public void SaveSurveyState()
        {
			try
			{
				SurveySaveState surveySaveState = new SurveySaveState();
				surveySaveState.CurrentUser = UsersData.Instance.LoggedInUser;
				surveySaveState.SurveyFolderName = Path.GetFileName(Utils.Locator.Survey.Surveyfoldername);
				surveySaveState.CaseId = CaseId;
				surveySaveState.SurveyName = FolderHelper.Name(Utils.Locator.Survey.Surveyfoldername);
				surveySaveState.SurveyStateData = this.InterviewData;
                surveySaveState.PartialSaveName = PartialSaveName;
                surveySaveState.Attachments = Attachments;

                string saveFolder = AppData.DataFolder;
				if (!Directory.Exists(saveFolder))
				{
					Directory.CreateDirectory(saveFolder);
				}

                SurveySaveFile.Save(surveySaveState);
               }
			catch (Exception exception)
			{
				Logger.Error("Exception saving state", exception);
			}
		}

		private void TrySetupRecorder(ref SURVEY_RESULT resultSurvey,int nSurveyState)
        {
			// The engine names the variable that takes a recording of the whole interview; the
			// recorder is set up once per survey, when it first does and a microphone is there.
			if (!CanRecordAudio && resultSurvey.m_RecordId != IntPtr.Zero)
			{
				// While no microphone is available, CanRecordAudio stays false, so this check runs
				// again on every later result that names a recording variable.
				RecordingVar = MarshalString.StringFromNativeUtf8(resultSurvey.m_RecordId);
				CanRecordAudio = !string.IsNullOrWhiteSpace(RecordingVar) && AppData.AudioService.MicrophoneIsAvailable;
				AutoRecord = resultSurvey.m_AutoRecord != 0;
				if (CanRecordAudio)
				{
					SetupRecorder?.Invoke(this, new SetupRecorderEventArgs(AutoRecord));
				}
			}
		}

		public void DoShowGroupLanding()
		{
            RaiseEvent(ShowGroupLanding);
		}

		public void DoShowSurveyLogin()
		{
			RaiseEvent(ShowSurveyLogin);
		}

        public void DoCloseSurveyWindow()
		{
            RaiseEvent(CloseSurvey);
		}

        /// <summary>
        /// Starts a new engine interview and returns its first page. A missing .msf file or folder
        /// returns a fixed error page. A site-ID request sets RequiresSiteId and returns an empty
        /// string, so that SetStage moves to the SiteId stage. Otherwise it copies the engine's
        /// state and settings, may set up the recorder, raises StartTimer and builds the HTML with
        /// a new session id.
        /// </summary>
        public string StartSurvey()
        {
			string result;
			using (PauseTimer timer = new PauseTimer())
			{

                Logger.Info("filePath = " + surveyfilename);
                if (!File.Exists(surveyfilename))
                {
                    Logger.Info("FILE DOES NOT EXIST: " + surveyfilename);
                    return "<html><head><title>Error loading survey.</title></head><body></body></html>";
                }

                Logger.Info("surveyfoldername = " + surveyfoldername);
                if (!Directory.Exists(surveyfoldername))
                {
                    Logger.Info("FOLDER DOES NOT EXIST: " + surveyfoldername);
                    return "<html><head><title>Error loading survey.</title></head><body></body></html>";
                }

                // Copying signatureblank.png over signatureresult.png resets the survey's
                // signature image at the start of each interview.
                if (File.Exists(Path.Combine(surveyfoldername, "signatureblank.png")))
                {
                    File.Copy(Path.Combine(surveyfoldername, "signatureblank.png"), Path.Combine(surveyfoldername, "signatureresult.png"), true);
                }

                Attachments = new AttachmentsDict<string, string>();
                OnPageOne = true;
                OnAutoSubmit = false;

                dataSurvey = new SURVEY_DATA();
                SURVEY_RESULT resultSurvey = new SURVEY_RESULT();
                var marshal = new MarshalString();
                // Null response and state pointers make this a new interview. LoadMSF later tests
                // m_Response for zero to choose between starting and continuing.
                dataSurvey.m_Response = IntPtr.Zero;
                dataSurvey.m_InterviewerData = IntPtr.Zero;

                CaseId = Guid.NewGuid();

                BuildSurveyData(marshal);
                try
                {
                    // If the native call itself throws, for example because the DLL cannot be
                    // loaded, the error is logged, nSurveyState stays 0 and processing goes on
                    // with the result as it was initialised.
                    int nSurveyState = 0;
                    try
                    {
                        Logger.Info("About to call StartSurvey in the Interviewer DLL");
                        nSurveyState = StartSurvey(ref dataSurvey, ref resultSurvey);
                        Logger.Info("Returned from StartSurvey with SurveyState of " + nSurveyState.ToString());
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception during call to StartSurvey in the Interviewer DLL", ex);
                    }

                    Logger.Info("StartSurvey COMMAND: " + nSurveyState);
                    Logger.Info("Survey AutoSubmit: " + resultSurvey.m_AutoSubmit + "  " + resultSurvey.m_AutoSubmitTimeout);

                    CurrentPage = resultSurvey.m_currentPage;
                    TotalPages = resultSurvey.m_numPages;
                    Logger.Info("PAGE: " + CurrentPage + "/" + TotalPages);

                    SetSurveySettings(ref resultSurvey);
                    // This early return still passes through the finally block, so the result is
                    // released.
                    if (nSurveyState == (int)SurveyState.STATE_FILE_NOT_EXIST)
                    {
                        Logger.Info("SURVEY RETURNED FILE NOT EXIST: " + surveyfilename);
                        return "<html><head><title>Error loading survey.</title></head><body></body></html>";
                    }
                    else if (nSurveyState == (int)SurveyState.STATE_SITEID_NEEDED ||
                             nSurveyState == (int)SurveyState.STATE_SITEID_INCORRECT)
                    {
                        RequiresSiteId = true;
                        Logger.Info("SiteID needed - call SiteId in SurveyUI");
                        return "";
                    }

                    // StringFromNativeUtf8 copies each native string into managed memory. All
                    // reads must happen inside this try, before ReleaseSurveyResult frees the
                    // buffers.
                    InterviewData = MarshalString.StringFromNativeUtf8(resultSurvey.m_InterviewerData);
                    CloseAfter = resultSurvey.m_bCloseAfter != 0;
                    TrySetupRecorder(ref resultSurvey, nSurveyState);
                    string strHtml = MarshalString.StringFromNativeUtf8(resultSurvey.m_Html);
                    Logger.Info("Raising StartTimer from Survey View Model");
                    StartTimer?.Invoke(null, null);

					result = CreateHtml(strHtml, string.Empty);
                }
                catch (Exception exception)
                {
                    Logger.Error("Failed in StartSurvey", exception);
                    throw;
                }
                finally
                {
                    ReleaseSurveyResult(ref resultSurvey);
                }
            }

            return result;
        }

		/// <summary>
		/// previousPage is the submitted form as query-string text. The method takes the session
		/// id, turns signature data URLs into files, stops print fields being read as a print
		/// request, and sends the response with the current InterviewData to the engine. It then
		/// stores the returned state, tracks page and recorder changes, and lets ProcessSurveyState
		/// choose the HTML and events. Exceptions are logged and the holding page is returned.
		/// </summary>
		public string ContinueSurvey(string previousPage)
		{
			string result = _HTML_HOLDING_PAGE;
			using (PauseTimer timer = new PauseTimer())
			{
                // Read before any decoding; ParseQueryString decodes the text itself.
                string sessionId = SessionId(previousPage);
				if (_containsSignatures)
				{
					// Only pages with signature pads are URL-decoded here. ConvertDataUrlsToFiles
					// matches literal "+", "/" and "=" in base64 data, which stay percent-encoded
					// until decoded.
					previousPage = ConvertDataUrlsToFiles(HttpUtility.UrlDecode(previousPage));
				}

                //remove print fields from request, interpret as no submit request.
                if ((previousPage.Contains("print.x") ||
                    previousPage.Contains("print.y") ||
                    previousPage.Contains("print=")))
                {
                    // Example: "&print.x=12" becomes "&nopirnt.x=12". Only names preceded by "&"
                    // are renamed.
                    previousPage = previousPage.Replace("&print.x=", "&nopirnt.x=");
                    previousPage = previousPage.Replace("&print.y=", "&nopirnt.y=");
                    previousPage = previousPage.Replace("&print=", "&nopirnt=");
                }

				SURVEY_RESULT resultSurvey = new SURVEY_RESULT();
				var marshal = new MarshalString();
                // The response and the state are set here. BuildSurveyData then fills the
                // remaining fields and leaves these two alone.
                dataSurvey = new SURVEY_DATA
                {
                    m_Response = marshal.StringToPtr(previousPage),
                    m_InterviewerData = marshal.StringToPtr(InterviewData)
                };

				if (!string.IsNullOrWhiteSpace(surveyfilename))
				{
					Logger.Info("Surveyfilename = " + surveyfilename);
				}
				else
				{
					Logger.Info("Surveyfilename is null or empty.");
				}

				BuildSurveyData(marshal);

                try
				{
                    int nSurveyState = ContinueSurvey(ref dataSurvey, ref resultSurvey);
					// On the final page, the request and the state sent to the engine are logged
					// after RSA public-key encryption, so the log holds only ciphertext.
					// InterviewData has not been replaced yet at this point, so the logged state
					// is the one that was sent.
					if (nSurveyState ==  (int) SurveyState.STATE_END)
					{
						Logger.Info("Request: <EncryptData>" + SolvaTix.EncryptRSAPublic.EncryptString2048(previousPage) + "</EncryptData> sessionId: " + sessionId);
                        Logger.Info("About to call DLL with InterviewData: <EncryptData>" + SolvaTix.EncryptRSAPublic.EncryptString2048(InterviewData) + "</EncryptData>");
                    }

                    Logger.Info("ContinueSurvey COMMAND: " + nSurveyState);
                    Logger.Info("Survey AutoSubmit: " + resultSurvey.m_AutoSubmit + "  " + resultSurvey.m_AutoSubmitTimeout);

                    // The new state is written back into dataSurvey as well, because a STATE_END
                    // result goes on to CreateSaveData, which calls EndSurvey with this same
                    // struct.
                    InterviewData = MarshalString.StringFromNativeUtf8(resultSurvey.m_InterviewerData);
                    dataSurvey.m_InterviewerData = marshal.StringToPtr(InterviewData);

                    CloseAfter = resultSurvey.m_bCloseAfter != 0;

                    TrySetupRecorder(ref resultSurvey, nSurveyState);
                    Logger.Info("Calling PageTurn " + resultSurvey.m_currentPage + "/" + TotalPages + " from C#");

                    // TotalPages is the count taken when StartSurvey ran; the page count in this
                    // result is not read.
                    DoPageTurn(resultSurvey.m_currentPage, TotalPages);

                    result = ProcessSurveyState(sessionId, nSurveyState, ref resultSurvey);
				}
				catch (Exception exception)
				{
					Logger.Error("Error whilst reading results from the Interviewer", exception);
				}
				finally
                {
                    ReleaseSurveyResult(ref resultSurvey);

                    // A save that SaveCurrentPage asked for happens here, after InterviewData has
                    // been updated. Because this is in finally, it also runs when the engine call
                    // failed.
                    if (SavingCurrentPage)
                    {
                        SavingCurrentPage = false;
                        SaveSurveyState();
                    }
                }
			}
			return result;
		}

		/// <summary>
		/// Maps the engine's state code to the HTML to show and the events to raise. The empty-HTML
		/// test sits in the first branch, so any state that comes back with no HTML is handled as
		/// an error and nothing is saved, STATE_END included. STATE_SAVE asks the host to show the
		/// save-partial dialog. Unknown codes just render the HTML.
		/// </summary>
		private string ProcessSurveyState(string sessionId, int nSurveyState, ref SURVEY_RESULT resultSurvey)
        {
            string result;
            string resultHtml = MarshalString.StringFromNativeUtf8(resultSurvey.m_Html);

			if (nSurveyState == (int)SurveyState.STATE_FILE_NOT_EXIST ||
				nSurveyState == (int)SurveyState.STATE_QUESTION_NOT_FOUND ||
				nSurveyState == (int)SurveyState.STATE_ANSWER_NOT_FOUND ||
				nSurveyState == (int)SurveyState.STATE_ACTION_FAILED ||
                nSurveyState == (int)SurveyState.STATE_SERVER_REJECT ||
                nSurveyState == (int)SurveyState.STATE_SITEID_INCORRECT ||
                nSurveyState == (int)SurveyState.STATE_INTERNET_NEEDED ||
                nSurveyState == (int)SurveyState.STATE_TO_MANY_REQUESTS ||
                nSurveyState == (int)SurveyState.STATE_BROADCAST_EXPIRED ||
                nSurveyState == (int)SurveyState.STATE_SURVEY_SYNC ||
                nSurveyState == (int)SurveyState.STATE_INVALID_APP ||
				string.IsNullOrWhiteSpace(resultHtml))
			{
				Logger.Info("SURVEY ERROR: " + nSurveyState);
                RaiseEvent(ErrorSurvey);
				result = string.Empty;
			}
			else if (nSurveyState == (int)SurveyState.STATE_SAVE)
			{
				result = CreateHtml(resultHtml, sessionId);
                RaiseEvent(ShowSavePartialSurveyDialog);
            }
			else if (nSurveyState == (int)SurveyState.STATE_END)
			{
                // The lock and submittedSessionId make sure a session's response is saved only
                // once. Example: the first STATE_END for session "abc" saves. A second one for
                // "abc" only logs "already submitted", but still raises the success or demo event.
                bool bSavedRespons = false;
                lock (_threadLock)
				{
					if (submittedSessionId != sessionId)
					{
						bSavedRespons = true;
						submittedSessionId = sessionId;
					}
					else
					{
						Logger.Info("closing but already submitted");
					}
				}

				if (bSavedRespons)
				{
					SaveResponsesData();
					if (HasPartial)
					{
						DeleteCurrentPartial();
					}
				}

				// Demo runs raise DemoSurveySubmit instead of SuccessSurvey. SaveResponsesData
				// writes nothing for them.
				if (bDemoVersion)
				{
					RaiseEvent(DemoSurveySubmit);
				}
				else
				{
					RaiseEvent(SuccessSurvey);
				}
				result = "<html></html>";
            }
			else if (nSurveyState == (int)SurveyState.STATE_RESET)
			{
                // The event is raised before the reset page's HTML is built.
                RaiseEvent(ResetOrContinueSurvey);
                result = CreateHtml(resultHtml, sessionId);
			}
			else if (nSurveyState == (int)SurveyState.STATE_MESSAGE)
			{
				// The engine's message is shown through the dispatcher, and the page HTML is still
				// returned.
				string strMessage = MarshalString.StringFromNativeUtf8(resultSurvey.m_Message);
                DispatchAdapter.Invoke(() =>
                {
                    MessageBox.ShowErrorMessage(strMessage);
                });
                result = CreateHtml(resultHtml, sessionId);
			}  
			else if (nSurveyState == (int)SurveyState.STATE_START )
			{
				Logger.Info("Survey State = no action. Usually seen only when entering newly started survey for the first time");
                result = CreateHtml(resultHtml, sessionId);
            }
			else if (nSurveyState == (int)SurveyState.STATE_CONTINUE)
			{
				Logger.Info("Survey State = reset page.");
                // On STATE_CONTINUE, attachment entries for the upload fields on the returned page
                // are dropped before it is rendered; the HTML itself is unchanged.
                resultHtml = ClearMediaFields(resultHtml);
				result = CreateHtml(resultHtml, sessionId);
            }
            else
            {
				result = CreateHtml(resultHtml, sessionId);
			}
			return result;
		}

		/// <summary>
		/// OnAutoSubmit is true only when auto-submit is on, the page is not page one, and
		/// CurrentPage &gt;= TotalPages. Examples: 3/3 gives true. 1/1 gives false, because it is
		/// page one. 2/3 gives false. StartTimer is raised again on every page turn.
		/// </summary>
		public void DoPageTurn(int pageNum, int totalPages)
        {
			CurrentPage = pageNum;
			OnPageOne = pageNum == 1;
			TotalPages = totalPages;
			OnAutoSubmit = UseAutoSubmit && ((!OnPageOne) && (!(CurrentPage < TotalPages)));

			Logger.Info("PAGE: " + CurrentPage + "/" + TotalPages);

			StartTimer?.Invoke(null, null);
		}

        /// <summary>
        /// Completes the interview without a page submission. InterviewData is sent both as the
        /// response and as the state in one ContinueSurvey call. Responses are then saved whatever
        /// state the engine returns, and any partial is deleted. Exceptions are logged and
        /// rethrown.
        /// </summary>
        public void SubmitSurvey()
        {
            using (PauseTimer timer = new PauseTimer())
            {
                dataSurvey = new SURVEY_DATA();
                SURVEY_RESULT resultSurvey = new SURVEY_RESULT();

                try
                {
                    var marshal = new MarshalString();
                    dataSurvey.m_Response = marshal.StringToPtr(InterviewData);
                    dataSurvey.m_InterviewerData = marshal.StringToPtr(InterviewData);

                    BuildSurveyData(marshal);

                    int nSurveyState = ContinueSurvey(ref dataSurvey, ref resultSurvey);
                    Logger.Info("ContinueSurvey COMMAND: " + nSurveyState);

                    InterviewData = MarshalString.StringFromNativeUtf8(resultSurvey.m_InterviewerData);
                    dataSurvey.m_InterviewerData = marshal.StringToPtr(InterviewData);

                    SaveResponsesData();
					if (HasPartial)
					{
						DeleteCurrentPartial();
					}
                }
                catch (Exception exception)
                {
                    Logger.Error("Failed in Submit", exception);
                    throw;
                }
                finally
                {
                    ReleaseSurveyResult(ref resultSurvey);
                }
            }
        }

		/// <summary>
		/// Example: "a=1&amp;respSession=xyz" gives "xyz". An empty request or a missing field
		/// gives a new GUID. That new GUID never equals submittedSessionId, so once-only saving
		/// relies on the hidden field making the round trip.
		/// </summary>
		private string SessionId(string request)
        {
			string sessionId = string.Empty;

            if (!string.IsNullOrWhiteSpace(request))
			{
				sessionId = HttpUtility.ParseQueryString(request).Get(SESSION_FIELD);
			}
            
			if (string.IsNullOrWhiteSpace(sessionId))
			{
				sessionId = Guid.NewGuid().ToString();
				Logger.Info("New sessionId: " + sessionId);

            }

			return sessionId;
		}

		/// <summary>
		/// Example output: &lt;input type="hidden" id="respSession" name="respSession"
		/// value="&lt;guid&gt;" &gt;. An empty sessionId gets a new GUID. This is how login, group
		/// and first pages start a session.
		/// </summary>
		private string SessionField(string sessionId)
		{

			if (string.IsNullOrWhiteSpace(sessionId))
			{
				sessionId = Guid.NewGuid().ToString();
			}
			string sessionField = string.Format("<input type=\"hidden\" id=\"{0}\" name=\"{0}\" value=\"{1}\" >", SESSION_FIELD, sessionId);

            Logger.Info("SessionField: " + sessionField);

            return sessionField;
		}

		/// <summary>
		/// Fills every remaining SURVEY_DATA field except m_Response and m_InterviewerData from the
		/// current participant, user, site and case. Absent values are sent as IntPtr.Zero. The
		/// pointers come from the MarshalString instance the caller passes in, which every engine
		/// caller creates just before the call.
		/// </summary>
		private void BuildSurveyData(MarshalString marshal)
        {
            Logger.Info("Started");
			dataSurvey.m_FileName = marshal.StringToUtf16Ptr(this.surveyfilename);

			// A user id is sent only when the participant identifies respondents and has a login
			// ID.
			if (Participant == null || !Participant.IdentifyRespondents || string.IsNullOrWhiteSpace(Participant.LoginID))
            {
				Logger.Info("No participant or no LoginID in the participant: or identify respondents flag set to false. Set m_UserId to null");

                dataSurvey.m_UserId = IntPtr.Zero;
			}
			else
			{
				Logger.Info("Setting m_UserId to " + Participant.LoginID);

				dataSurvey.m_UserId = marshal.StringToNewPtr(Participant.LoginID);
			}

			// Seeding follows these rules. Without participant seeding, the command-line file is
			// used, read again on every call. Otherwise the entry whose Subject equals
			// SurveySubject is used, else the first entry. Example: entries A and B with
			// SurveySubject "B" send B's seeding; with "" they send A's. A null Seeding is sent as
			// an empty string.
			if (Participant == null || Participant.SeedingList == null || Participant.SeedingList.Count() == 0)
			{
				Logger.Info("No participant or no valid seeding data in the participant. Set m_RawData to null.");

				// A seeding file given on the command line (-s) seeds the survey instead.
				dataSurvey.m_RawData = string.IsNullOrWhiteSpace(MainWindow.strSeedingFile) ? System.IntPtr.Zero : marshal.StringToPtr(File.ReadAllText(MainWindow.strSeedingFile));
			}
			else
			{
				string seedData = string.Empty;

				if (SurveySubject != null && Participant.SeedingList.Any(s => s.Subject == SurveySubject))
				{
					var seeding = Participant.SeedingList.Where(s => s.Subject == SurveySubject).FirstOrDefault();

					if (seeding != null)
					{
						seedData = seeding.Seeding ?? string.Empty;
					}
				}
				else
                {
                    seedData = Participant.SeedingList.First().Seeding ?? string.Empty;
                }

				Logger.Info("Set m_RawData to " + seedData);
				dataSurvey.m_RawData = marshal.StringToPtr(seedData);
			}

			if (string.IsNullOrWhiteSpace(UsersData.Instance.LoggedInUserName()))
			{
				Logger.Info("No logged in user... setting m_InterviewerId to null.");

				dataSurvey.m_InterviewerId = System.IntPtr.Zero;
			}
			else
			{
				Logger.Info("Setting m_InterviewerId to " + UsersData.Instance.LoggedInUserName());
				dataSurvey.m_InterviewerId = marshal.StringToNewPtr(UsersData.Instance.LoggedInUserName());
			}

			if (string.IsNullOrWhiteSpace(siteid))
			{
				Logger.Info("Setting m_SiteId to null");
				dataSurvey.m_SiteId = System.IntPtr.Zero;
			}
			else
			{
				Logger.Info("Setting m_SiteId to " + siteid);
				dataSurvey.m_SiteId = marshal.StringToNewPtr(siteid);
			}

            // Password and panel data are always sent as null.
            dataSurvey.m_Password = IntPtr.Zero;

            dataSurvey.m_PanelData = IntPtr.Zero;
            // After Finish, CaseId is Guid.Empty. A new one is made here so the engine always gets
            // a case id, in the hyphenated 36-character "D" format.
            if (CaseId == Guid.Empty)
			{
				Logger.Info("No case id provided. Create new guid.");
				CaseId = Guid.NewGuid();
			}

			string caseString = CaseId.ToString("D");

			Logger.Info("Setting m_CaseId to " + caseString);
			dataSurvey.m_CaseId = marshal.StringToNewPtr(caseString);

			// These flags are reset on every call. CreateSaveData sets m_ForcedSubmit afterwards
			// for partial saves.
			dataSurvey.m_FmsFlags = 0;
			dataSurvey.m_ForcedSubmit = 0;
			dataSurvey.m_AutoSubmitTimeout = 0;
			dataSurvey.m_bUseSurveySettings = 0;

			if (Settings.Instance.AutoSubmitLast)
			{
				dataSurvey.m_AutoSubmitTimeout = Settings.Instance.AutoSubmitTime;
			}

			dataSurvey.m_bUseSurveySettings = Settings.Instance.UseSurveySettings ? 1 : 0;

            Logger.Info("Finished");
		}

		/// <summary>
		/// Returns a script that calls the platform bridge on every keydown. On a platform not
		/// listed, the call is empty and the listener does nothing. CreateHtml inserts it before
		/// &lt;/head&gt; on every page.
		/// </summary>
		public string KeyPressDetector()
		{
			string keyPressCall = string.Empty;

			switch(AppData.Platform)
			{
				case Platform.DeviceType.Android:
					keyPressCall = "Media.keydown();";
					break;
                case Platform.DeviceType.iOS:
                    keyPressCall = "window.webkit.messageHandlers.MediaClick.postMessage('csharp://keypress');";
                    break;
				case Platform.DeviceType.WPF:
					keyPressCall = "chrome.webview.hostObjects.sync.bridge.KeyPress();";
					break;
			}
			return "<script LANGUAGE=\"JavaScript\" charset='utf-8' type='text/javascript'>window.addEventListener('keydown', function(e) {" + keyPressCall + "});</script>";

		}

		/// <summary>
		/// Builds the navigation target that switches the interview to another .msf. Example on
		/// Android: "b.msf" becomes "javascript:Media.transferaction('b.msf')". An unlisted
		/// platform gets an empty string.
		/// </summary>
		public string TransferAction(string msfname)
		{
			string jscript = string.Empty;

			switch (AppData.Platform)
			{
				case Platform.DeviceType.Android:
					jscript = "javascript:Media.transferaction('" + msfname + "')";
					break;
                case Platform.DeviceType.iOS:
                    jscript = "csharp://transferaction?p=" + msfname;
                    break;
				case Platform.DeviceType.WPF:
					jscript = "javascript:chrome.webview.hostObjects.sync.bridge.TransferAction('" + msfname + "')";
					break;
			}

			return jscript;

		}

        /// <summary>
        /// msfname is taken as relative to the current survey folder.
        /// </summary>
        public void SetMSFName(string msfname)
        {
            surveyfilename = Path.Combine(surveyfoldername,msfname);
        }

		/// <summary>
		/// Points the interview at another .msf. Before any page has been submitted (m_Response
		/// still zero), it starts again with StartSurvey, which also issues a new CaseId. Otherwise
		/// it replays the last submitted response through ContinueSurvey against the new file.
		/// </summary>
		public string LoadMSF(string msfname)
		{
			Logger.Info("Switching to MSF " + msfname);

			SetMSFName(msfname);
			if (dataSurvey.m_Response == System.IntPtr.Zero)
			{
				return StartSurvey();
			}
			return ContinueSurvey(MarshalString.StringFromNativeUtf8(dataSurvey.m_Response));
		}

        private string SurveyFolderUrlPath
        {
            get
            {
                if (AppData.Platform == Platform.DeviceType.iOS)
                {
                    // iOS uses an absolute path
                    return new Uri(Utils.Locator.Survey.Surveyfoldername).AbsoluteUri + "/";
                }
                else if (AppData.Platform == Platform.DeviceType.WPF)
                {
                    return "http://SurveyFolder/" + Path.GetFileName(this.Surveyfoldername) + "/";
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Turns engine or template HTML into the page the web view shows. In order, it strips
        /// legacy script tags, detects JSI pages, fills platform URLs and placeholders, turns
        /// transfer actions into bridge calls and widens zoom limits. It then adds cache-busting
        /// query strings, applies the login and group tweaks, and injects the bridge, signature and
        /// JSI scripts. It also sets RunningJSI, ContainsMediaFields and _containsSignatures as
        /// side effects.
        /// </summary>
        public string CreateHtml(string stringHTML, string sessionId)
        {
            stringHTML = stringHTML.Replace("<script LANGUAGE=\"JavaScript\" src='UploadButton.js' charset='utf-8' type='text/javascript'></script>", string.Empty);
            stringHTML = stringHTML.Replace("<script LANGUAGE=\"JavaScript\" src='[[:Url:]]UploadButton.js' charset='utf-8' type='text/javascript'></script>", string.Empty);

            //Remove (r1 legacy) references to the JQuery files
            stringHTML = stringHTML.Replace("<script LANGUAGE=\"JavaScript\" src='[[:UploadServicePath:]]scripts/jquery-1.4.3.min.js' charset='utf-8' type='text/javascript'></script>", string.Empty);
            stringHTML = stringHTML.Replace("<script LANGUAGE=\"JavaScript\" src='[[:UploadServicePath:]]scripts/fancybox/jquery.fancybox-1.3.4.pack.js' charset='utf-8' type='text/javascript'></script>", string.Empty);
            stringHTML = stringHTML.Replace("<script LANGUAGE=\"JavaScript\" src='[[:UploadServicePath:]]scripts/jquery-1.12.4.min.js' charset='utf-8' type='text/javascript'></script>", string.Empty);
            stringHTML = stringHTML.Replace("<script LANGUAGE=\"JavaScript\" src='[[:UploadServicePath:]]scripts/jquery-migrate-1.4.1.min.js' charset='utf-8' type='text/javascript'></script>", string.Empty);
            stringHTML = stringHTML.Replace("<link rel='stylesheet' type='text/css' charset='utf-8' href='[[:UploadServicePath:]]scripts/fancybox/jquery.fancybox-1.3.4.css'>", string.Empty);

            // Find out if we should run the JSI version of the Survey
            if (stringHTML.Contains("lorsaVex.main.js"))
            {
                // Example: "lorsaVex.main.js?v=2" first becomes
                // "lorsaVex.main.js?type=offline?v=2". The second replace turns that into
                // "...?type=offline&v=2". A URL with no query ends up as "?type=offline".
                stringHTML = stringHTML.Replace("lorsaVex.main.js", "lorsaVex.main.js?type=offline");
                stringHTML = stringHTML.Replace("lorsaVex.main.js?type=offline?", "lorsaVex.main.js?type=offline&");
                RunningJSI = true;
            }
            else
            {
                RunningJSI = false;
            }

            if (AppData.Platform == Platform.DeviceType.WPF)
            {
                // On WPF, the number, date and time type attributes are removed, so those inputs
                // fall back to text inputs. A click listener also reports to the bridge's
                // KeyPress.
                stringHTML = stringHTML.Replace("[[:ExecUrl:]]", @"http://JSIFolder/");
                stringHTML = stringHTML.Replace("type=\"number\"", "");
                stringHTML = stringHTML.Replace("type=\"date\"", "");
                stringHTML = stringHTML.Replace("type=\"time\"", "");
                stringHTML = stringHTML.Replace("</head>", "<script LANGUAGE=\"JavaScript\" charset='utf-8' type='text/javascript'>window.addEventListener('click', function(e) { chrome.webview.hostObjects.sync.bridge.KeyPress(); });</script></head>");
			}
			else
			{
				// Other platforms point [[:ExecUrl:]] at the absolute file URI of the local JSI
				// script folder.
				stringHTML = stringHTML.Replace("[[:ExecUrl:]]", new Uri(FolderHelper.GetJavascriptFolderAbsolutePath((int)Operations.JSType.JSI)).AbsoluteUri);
            }
            stringHTML = stringHTML.Replace("[[:Url:]]", SurveyFolderUrlPath);
            string sFormAction = "";
            // Both the placeholder action and the engine's fixed action text become an empty
            // action attribute.
            stringHTML = stringHTML.Replace("[[:FormAction:]]", sFormAction);
            stringHTML = stringHTML.Replace("action=\"Snap PDA Interviewer\"", "action=\"" + sFormAction + "\"");
            stringHTML = stringHTML.Replace("[[:HeadTag:]]", "");
            // The hidden session input goes where the template's form tag placeholder is.
            // SessionId reads it back from the next submission.
            stringHTML = stringHTML.Replace("[[:FormTag:]]", SessionField(sessionId));
			stringHTML = stringHTML.Replace("[[:ErrorMsg:]]", "");
			stringHTML = stringHTML.Replace("[[:JavaVersion:]]", "");
			stringHTML = stringHTML.Replace("[[:OnLoad:]]", "");

			// The pattern is greedy within a line and stops at the last ".msf". Example:
			// "[[:TransferAction:]]b.msf" on WPF becomes
			// "javascript:chrome.webview.hostObjects.sync.bridge.TransferAction('b.msf')".
			stringHTML = Regex.Replace(stringHTML, @"\[\[\:TransferAction\:\]\](.*\.msf)", m => TransferAction(m.Groups[1].Value));
			stringHTML = stringHTML.Replace("[[:JSIVersion:]]", AssetUpdateService.JSIFileNumber());

            stringHTML = stringHTML.Replace("maximum-scale=1.0", "maximum-scale=4.0");
            stringHTML = stringHTML.Replace("minimum-scale=1.0", "minimum-scale=0.25");

            //SF2022-9-19-0039 Remove link to snal website in respondent responses.
            stringHTML = Regex.Replace(stringHTML, @"href=""http(s)*://www.talvefen.com/""", string.Empty);

            // Make javascript etc cache choke, add a GUID filename to everything.
            stringHTML = stringHTML.Replace(".css?", ".css?t=" + System.Guid.NewGuid().ToString() + "&");
            // Each Replace call makes one GUID, which every match of that call shares. Example:
            // "a.png" becomes "a.png?t=<guid>". FixCacheBusters and UpdateSingleMediaField strip
            // these "?t=<guid>" suffixes again before file names are saved or read.
            stringHTML = stringHTML.Replace(".css'", ".css?t=" + System.Guid.NewGuid().ToString() + "'");
            stringHTML = stringHTML.Replace(".css\"", ".css?t=" + System.Guid.NewGuid().ToString() + "\"");
            stringHTML = stringHTML.Replace(".jpg", ".jpg?t=" + System.Guid.NewGuid().ToString());
            stringHTML = stringHTML.Replace(".jpeg", ".jpeg?t=" + System.Guid.NewGuid().ToString());
            stringHTML = stringHTML.Replace(".gif", ".gif?t=" + System.Guid.NewGuid().ToString());
            stringHTML = stringHTML.Replace(".png", ".png?t=" + System.Guid.NewGuid().ToString());

            // Tweaks for login / group selection screen.
            if (Stage == SurveyStage.ParticipantLogin || Stage == SurveyStage.GroupSelection)
            {
                // iOS: Add in the meta tag for viewport scaling - WPF will auto-scale it seems.
                if (AppData.Platform == Platform.DeviceType.iOS && !stringHTML.Contains("viewport"))
                {
                    // Enable autofit to screen
                    stringHTML = stringHTML.Replace("head>", "head><meta name='HandheldFriendly' content='true'><meta name='viewport' content='width=device-width, minimum-scale=0.25, initial-scale=1.0, maximum-scale=4.0'>");
                }

                stringHTML = stringHTML.Replace("[[:PageTitle:]]", "");
                stringHTML = stringHTML.Replace("[[:FavIcon:]]", "");
                stringHTML = stringHTML.Replace("[[:StyleSheet:]]", "styles.css");
                stringHTML = stringHTML.Replace("[[:SubmitCatch:]]", "");
                stringHTML = stringHTML.Replace("method=\"post\"", "method=\"get\"");
                stringHTML = stringHTML.Replace("method='post'", "method='get'");

                if (Stage == SurveyStage.ParticipantLogin)
                {
					stringHTML = stringHTML.Replace("[[:ShowForm:]]", "initial");
					stringHTML = stringHTML.Replace("[[:Disabled:]]", "");
					stringHTML = stringHTML.Replace("[[:UserName:]]", "");
					stringHTML = stringHTML.Replace("[[:SubmitCatch:]]", "");
                }
                else if (Stage == SurveyStage.GroupSelection)
                {
                    stringHTML = stringHTML.Replace("[[:GroupedSurveyBlock:]]", CreateGroupQuestionsHTML());
                }
            }

            // Every page's forms are switched to GET, so submitted fields travel as a query
            // string, the form that SessionId and ContinueSurvey parse.
            stringHTML = stringHTML.Replace("method=\"post\"", "method=\"get\"");
            stringHTML = stringHTML.Replace("method='post'", "method='get'");
            
			stringHTML = stringHTML.Replace("</head>", KeyPressDetector() + "</head>");

            // The common bridge functions are always included. JSI pages add the C# variables, the
            // signature, attachment and page-turn scripts, plus the last-page footer script and
            // the quota script when they apply. Non-JSI pages add the signature script only when a
            // pad is present.
            string jscript = INLINE_COMMON_JAVASCRIPT;

            if (AppData.Platform == Platform.DeviceType.iOS)
            {
                stringHTML = stringHTML.Replace("</head>", "<style> img { user-select:none !important;-webkit-user-select:none !important;-webkit-touch-callout:none !important;}</style></head>");
            }

            if (RunningJSI)
            {
                // CSharpToJSVariables has to come before JSI_ATTACHIT, because that script reads
                // CanRecordAudio and responseFolderPath as globals.
                jscript = jscript + CSharpToJSVariables() + SIGNATURE_JAVASCRIPT + JSI_ATTACHIT + JSI_PAGE_TURN;
                if (UseAutoSubmit)
                {
                    jscript = jscript + JSI_AUTOSUBMIT_LAST_PAGE_FOOTER;
                }
                // With quotas, the JSI config is switched to offline quotas and the quota URL is
                // removed. Quota checks then go through the GetQuotas bridge call in JSI_QUOTAS.
                if (Quotas.HasQuotas(SurveyId))
                {
                    jscript = jscript + JSI_QUOTAS;
                    stringHTML = stringHTML.Replace("'[[:JSIConfig:]]'","{ quotas: { offline: true } }");
                    stringHTML = stringHTML.Replace("quotas: { url: '[[:QuotaUrl:]]' }", string.Empty);
                    stringHTML = stringHTML.Replace("[[:QuotaUrl:]]", string.Empty);
                }
            }
            else
            {
				// Non-JSI pages have their upload fields rewritten on the C# side. The signature
				// flag is kept for when this page's submission comes back.
				ContainsMediaFields = stringHTML.IndexOf("UploadButton_") != -1;
				_containsSignatures = stringHTML.IndexOf("UploadButton_signature") != -1;

                if (ContainsMediaFields)
                {
                    stringHTML = CreateHtmlMediaFields(stringHTML);
                }
                
				if (_containsSignatures)
				{
					jscript = jscript + SIGNATURE_JAVASCRIPT;
				}
			}

            // The marker comment at the top of INLINE_COMMON_JAVASCRIPT stops the scripts being
            // injected twice into HTML that already went through this method. It has to stay in
            // that script.
            if (!stringHTML.Contains("//===JAVASCRIPT FOR WELBENEX==="))
            {
                stringHTML = stringHTML.Replace("</head>", "<script LANGUAGE=\"JavaScript\" charset='utf-8' type='text/javascript'>" + jscript + "</script></head>");
            }

            // Pages with signatures, and all JSI pages, get an IE=11 compatibility meta tag when
            // they have none, and SetSignatureOnResize added to oL(). On Android, a resize also
            // runs after 2 seconds. The previous values are reset to -1 so that SignatureOnResize
            // does not skip it as an unchanged width.
            if (_containsSignatures || RunningJSI)
            {
                // Signature pads fail if using IE10 or below due to missing JS functionality. Always tryu to use the highest IE rendering engine in 'edge' mode.
                if (stringHTML.IndexOf("X-UA-Compatible", StringComparison.InvariantCultureIgnoreCase) == -1)
                {
                    stringHTML = stringHTML.Replace("<head>", "<head><meta http-equiv=\"X-UA-Compatible\" content=\"IE=11\">");
                }

				AddToOnLoad(ref stringHTML, " SetSignatureOnResize(); ");
                
				if (AppData.Platform == Platform.DeviceType.Android)
				{
					AddToOnLoad(ref stringHTML, " previousOrientation = -1; previousWidth = -1; setTimeout(SignatureOnResize, 2000); ");
				}
			}
			return stringHTML;
        }

		private string CreateGroupQuestionsHTML()
		{
			var html = string.Empty;

			var groupList = Utils.Locator.Participants.NotCompletedList(Participant);

			foreach (GroupData info in groupList)
            {
				String link = "webview://localhost";
				link += "?subject=" + HttpUtility.UrlEncode(info.Subject);

				html = html + "Complete survey about <a href='" + link + "' >" +
									info.Subject + "</a> " +
								 info.Status + "<br>";
			}

			return html;
		}

        private string CSharpToJSVariables()
        {
            string canRecordAudioScript = "var CanRecordAudio = " + CanRecordAudio.ToString().ToLower() + ";";
            string responsefolderurl = this.GetHtmlAttachFolderPath();
            string responseFolderScript = " var responseFolderPath = '" + responsefolderurl + "'; ";

            return canRecordAudioScript + responseFolderScript;
        }

        /// <summary>
        /// Finds "function oL(){" and inserts code into it. On JSI pages the code goes just after
        /// the first ");" that follows. Otherwise it goes before the first "}", so a body with
        /// nested braces gets it early. Example: "function oL(){a();}" becomes "function oL(){a();
        /// X }". Without oL() nothing is inserted.
        /// </summary>
        private void AddToOnLoad(ref string stringHTML, string newCode)
        {
			int oljsFind = stringHTML.IndexOf("function oL(){");

            int index = oljsFind;
            if (oljsFind > -1)
            {
                if (RunningJSI)
                {
                    index = stringHTML.IndexOf(");",oljsFind) + 2;
                }
                else
                {
                    index = stringHTML.IndexOf("}",oljsFind);
                }

				stringHTML = stringHTML.Insert(index, newCode);
            }
		}

        public bool RequiresSiteId { get; set; }

        public int TimerPauseCount { get; internal set; }

		/// <summary>
		/// The name of the hidden session field. SessionField writes it and SessionId reads it, so
		/// the two must match.
		/// </summary>
		private static readonly string SESSION_FIELD = "respSession";

        /// <summary>
        /// Maps a field's element id, such as "V3_1", to the path of its attached file. Page
        /// rendering, signature conversion, partial saves and response saves all read and change
        /// it.
        /// </summary>
        public AttachmentsDict<string, string> Attachments { get; set; }

		/// <summary>
		/// Appends (does not overwrite) one attachment path per line, in UTF-8. The partial save
		/// deletes its list first. The attachments.txt in the survey folder accumulates across
		/// completed cases. Exceptions are logged and the writer is still flushed.
		/// </summary>
		private void SaveAttachmentFileList(string attachmentsListFile)
		{
			using (StreamWriter writer = new StreamWriter(attachmentsListFile, true, Encoding.UTF8))
			{
				try
                {
					if (Attachments.Count > 0)
					{
						foreach (var attachment in Attachments)
						{
							writer.WriteLine(attachment.Value);
							Logger.Info("Survey " + surveyname + ": saved attachment " + attachment.Value + " to list for id " + attachment.Key);
						}
					}
				}
				catch (Exception exception)
				{
					Logger.Error("Exception whilst saving attachment list", exception);
				}
				finally
				{
					writer.Flush();
				}
			}
		}

        /// <summary>
        /// Asks the engine for the final response text with the current dataSurvey. forcedSubmit is
        /// 1 for partial saves. Signature data URLs are turned into files, file lines for known
        /// attachments are added, and cache-busting suffixes are removed. Exceptions are logged and
        /// rethrown, and the native result is always released.
        /// </summary>
        private string CreateSaveData(out List<CEmailAlert> emailAlerts, int forcedSubmit = 0)
        {
			END_SURVEY_RESULT resultSurvey = new END_SURVEY_RESULT();
            string resultData = string.Empty;
            emailAlerts = new List<CEmailAlert>();
            try
            {
                dataSurvey.m_ForcedSubmit = forcedSubmit;
                EndSurvey(ref dataSurvey, ref resultSurvey);
                resultData = MarshalString.StringFromNativeUtf8(resultSurvey.m_EmailMsg);
                resultData = ConvertDataUrlsToFiles(resultData);
                resultData = AddMissingAttachments(resultData);

                resultData = FixCacheBusters(resultData);
            }
            catch (Exception exception)
            {
                Logger.Error("Failed at CreateSaveData", exception);
                throw;
            }
            finally
            {
				ReleaseEndSurveyResult(ref resultSurvey);
			}

            return resultData;
        }

        /// <summary>
        /// Removes one or more consecutive "?t=&lt;guid&gt;" suffixes. Example:
        /// "a.png?t=&lt;guid&gt;" becomes "a.png".
        /// </summary>
        public string FixCacheBusters(string resultData)
        {
            resultData = System.Text.RegularExpressions.Regex.Replace(resultData, @"(\?t=[0-9A-Fa-f]{8}[-][0-9A-Fa-f]{4}[-][0-9A-Fa-f]{4}[-][0-9A-Fa-f]{4}[-][0-9A-Fa-f]{12})+","");

            return resultData;
        }
        /// <summary>
        /// Saves the interview as a named partial, except in demo mode or without a name. Existing
        /// attachment files move into PartialsFolder/&lt;survey&gt;, and their entries are pointed
        /// at ResponsesFolder/&lt;survey&gt;, where OpenSurvey copies them back on resume. Entries
        /// whose files are gone are removed. HasPartial and the Partials locator are updated only
        /// when both the .savexml and the response data are written.
        /// </summary>
        public bool SavePartialsData()
        {
            bool bOK = false;

            if (!bDemoVersion && !string.IsNullOrWhiteSpace(PartialSaveName))
            {
                try
                {
                    Directory.CreateDirectory(FolderHelper.PartialsFolder);

                    string partialSaveFolder = Path.Combine(FolderHelper.PartialsFolder, Path.GetFileName(surveyfoldername));
                    Directory.CreateDirectory(partialSaveFolder);

                    if (Attachments?.Count > 0)
                    {
                        // The keys are copied first because the loop changes and removes entries,
                        // which would break an enumerator over the dictionary itself.
                        List<string> keys = new List<string>(Attachments.Keys);
                        foreach (var key in keys)
                        {
                            var attachment = Attachments[key];
                            if (File.Exists(attachment))
                            {
                                var partialCopy = Path.Combine(partialSaveFolder, Path.GetFileName(attachment));
                                // A file already in the partial folder is left where it is.
                                if (attachment != partialCopy)
                                {
                                    if (File.Exists(partialCopy))
                                    {
                                        File.Delete(partialCopy);
                                    }
                                    File.Move(attachment, partialCopy);
                                    Attachments[key] = GetFullOSFilePath(Path.GetFileName(attachment));
                                }
                            }
                            else
                            {
                                Attachments.Remove(key);
                            }
                        }
                    }
                    SurveySaveState surveySaveState = new SurveySaveState();
                    surveySaveState.CurrentUser = UsersData.Instance.LoggedInUser;
                    surveySaveState.SurveyFolderName = Path.GetFileName(Surveyfoldername);
                    surveySaveState.SurveyName = FolderHelper.Name(Surveyfoldername);
                    surveySaveState.SurveyStateData = InterviewData;
                    surveySaveState.Attachments = Attachments;
					surveySaveState.CaseId = CaseId;
					surveySaveState.PartialSaveName = PartialSaveName;

					string surveySaveFilePath = Path.Combine(partialSaveFolder, PartialSaveName + ".savexml");
                    if (SurveySaveFile.Save(surveySaveState,surveySaveFilePath) && SavePartialResultData())
                    {
						HasPartial = true;
                        Utils.Locator.Partials.SurveyFolder = Path.GetFileName(Surveyfoldername);
                        Utils.Locator.Partials.SurveyName = surveyname;
						bOK = true;
					}
                }
                catch (Exception exception)
                {
                    Logger.Error("Error saving survey state to surveySaveFilePath", exception);
                }
            }

            return bOK;
        }

		/// <summary>
		/// Rebuilds dataSurvey with only the state and a forced submit, then writes
		/// &lt;name&gt;.response and &lt;name&gt;.attachments. Both are deleted first, because
		/// WriteRawData and SaveAttachmentFileList append. Afterwards dataSurvey.m_Response is
		/// zero. It returns false when the engine gives no data.
		/// </summary>
		private bool SavePartialResultData()
        {
            bool bResult = false;

			MarshalString marshal = new MarshalString();
			dataSurvey = new SURVEY_DATA();
			BuildSurveyData(marshal);
			dataSurvey.m_InterviewerData = marshal.StringToPtr(InterviewData);

            var resultsData = CreateSaveData(out List<CEmailAlert> emailAlerts, 1);
            if( !string.IsNullOrWhiteSpace(resultsData))
            {
                string savefilename = Path.Combine(FolderHelper.PartialsFolder,Path.GetFileName(surveyfoldername), PartialSaveName + ".response");
                if (File.Exists(savefilename))
                {
                    File.Delete(savefilename);
				} 
				WriteRawData(savefilename, resultsData);

				string savefilepath = Path.Combine(FolderHelper.PartialsFolder, Path.GetFileName(surveyfoldername), PartialSaveName + ".attachments");
				if (File.Exists(savefilepath))
				{
					File.Delete(savefilepath);
				}

                SaveAttachmentFileList(savefilepath);

                if (Participant != null && !string.IsNullOrWhiteSpace(Participant.LoginID))
                {
                    // A respondent record tied to this partial is added or updated only for a
                    // participant with a login ID.
                    Respondents.AddOrUpdate(surveyfoldername, CaseId, Participant.ParicipantId, Participant.LoginID, SurveySubject, PartialSaveName);
                }

                bResult = true;
            }

            return bResult;

        }

		/// <summary>
		/// Writes the completed response, except in demo mode. The encrypted response goes to
		/// responses.&lt;CaseId&gt;.txt in the survey folder, then the respondent record,
		/// attachment list and stats are updated, and CopyOutResponse runs before and after. All
		/// exceptions are logged and swallowed, so ProcessSurveyState still raises SuccessSurvey
		/// after a failed save.
		/// </summary>
		private void SaveResponsesData()
        {
            try
            {
                if (!bDemoVersion)
				{
                    var resultsData = CreateSaveData(out List<CEmailAlert> emailAlerts);
                    if (!string.IsNullOrWhiteSpace(resultsData) )
                    {
                        VerifyLoggedInUser();

                        ResultsUploadService.CopyOutResponse(UsersData.Instance.LoggedInUser, surveyfoldername, FolderHelper.ResponsesFolder);

                        // Example name: "responses.<case guid>.txt". WriteRawData appends, so a
                        // second save with the same CaseId adds to the file.
                        string savefilename = Path.Combine(surveyfoldername, "responses." + CaseId.ToString() + ".txt");
						WriteRawData(savefilename, resultsData);

                        if (Participant != null)
                        {
                            // A resumed partial has its respondent record turned into a response.
                            // Otherwise a record is added or updated for this case.
                            if (HasPartial)
                            {
                                Respondents.UpdatePartialToResponse(SurveyId, PartialSaveName, CaseId);
                            }
                            else
                            {
                                Respondents.AddOrUpdate(surveyfoldername, CaseId, Participant.ParicipantId, Participant.LoginID, SurveySubject);
                            }
                        }

                        string savefilepath = Path.Combine(surveyfoldername, "attachments.txt");
                        SaveAttachmentFileList(savefilepath);
						// Cleared after the list is written, so the next interview starts with no
						// attachments.
						Attachments = new AttachmentsDict<string, string>();

						StatsFile.SetCompleted(CaseId, surveyname, UsersData.Instance.LoggedInUser.Username);
						ResultsUploadService.CopyOutResponse(UsersData.Instance.LoggedInUser, surveyfoldername, FolderHelper.ResponsesFolder);
					}
				}
			}
            catch(Exception exception)
            {
                Logger.Error("Error saving survey complete data", exception);
            }
		}

		/// <summary>
		/// Clears the name and HasPartial only when there was a name to delete.
		/// </summary>
		private void DeleteCurrentPartial()
        {
			if (!string.IsNullOrWhiteSpace(PartialSaveName))
            {
				Utils.Locator.Partials.DeletePartial(PartialSaveName);
				PartialSaveName = string.Empty;
				HasPartial = false;			
			}
        }

		/// <summary>
		/// Makes sure each attachment has a "[file]" line in the response. Example for key "V3_1":
		/// if the data has "V3=" followed by CRLF, that becomes "V3=[file]x.png[/file]". If "V3="
		/// is absent, the line is inserted before "***END SURVEY DATA***". A "V3=" with some other
		/// value is left alone.
		/// </summary>
		private string AddMissingAttachments(string resultData)
        {
            if (Attachments != null)
            {
                foreach (string mediaId in Attachments.Keys)
                {
                    // Every "_1" in the key is removed, e.g. "V3_1" gives "V3".
                    string lookfor = mediaId.Replace("_1", string.Empty) + "=";
                    string addme = lookfor + "[file]" + Path.GetFileName(Attachments[mediaId]) + "[/file]";

                    if (!resultData.Contains(addme))
                    {
                        if (resultData.Contains(lookfor + "\r\n"))
                        {
                            resultData = resultData.Replace(lookfor, addme);
                        }
                        else if (!resultData.Contains(lookfor))
                        {
                            resultData = resultData.Insert(resultData.IndexOf("***END SURVEY DATA***"), addme + "\r\n");
                        }
                    }
                }
            }

            return resultData;
        }

        /// <summary>
        /// Replaces each "V&lt;n&gt;=data:image/&lt;type&gt;,&lt;base64&gt;" in the text with a
        /// saved file reference and records it in Attachments. Example:
        /// "V5=data:image/png;base64,AAAA&amp;V6=x" becomes
        /// "V5=[file]Signature&lt;n&gt;.PNG[/file]&amp;V6=x". On any exception the original text is
        /// returned, though changes already made to Attachments and the files stay.
        /// </summary>
        private string ConvertDataUrlsToFiles(string resultData)
        {
            string resultDataConverted = resultData;
            try
            {
                resultDataConverted = Regex.Replace(resultData, @"(?<id>V[\d]+)=data:image/(?<type>.+?),(?<base64data>[a-zA-Z0-9\+/]*={0,3})", match =>
                {
                    //Get the id, approx: "V1" and the base64 image from the regex match.
                    string id = match.Groups["id"].ToString();
                    string base64data = match.Groups["base64data"].ToString();
                    var fileName = string.Empty;

                    // "DELETED" is the marker SignatureOnSubmit sends for an empty pad. It drops
                    // the attachment and leaves the field empty.
                    if (base64data == "DELETED")
                    {
                        Attachments.Remove(id + "_1");
                        return id + "=";
                    }
                    
					fileName = FileNameFromBase64Data(base64data);

                    //Replace the image with the filename of the saved image.
                    if (Attachments.ContainsKey(id + "_1"))
                    {
                        var filestodelete = Attachments[id + "_1"];
                        Attachments[id + "_1"] = fileName;

                        if (System.IO.File.Exists(filestodelete))
                        {
                            System.IO.File.Delete(filestodelete);
                        }
                    }
                    else
                    {
                        
                        Attachments.Add(id + "_1", fileName);
                    }

                    return id + "=[file]" + Path.GetFileName(fileName) + "[/file]";
                });

            }
            catch (Exception exception)
            {
                Logger.Error("Survey ConvertDataUrlsToFiles: CException saving image data from results" + resultData + ". Exception was", exception);
                
            }

            return resultDataConverted;
        }

        /// <summary>
        /// Decodes the image and writes it under a name built from milliseconds (Ticks / 10000).
        /// Example: Ticks 638000000000000000 gives "Signature63800000000000.PNG", or 63800000000001
        /// if that name is taken. Invalid base64 makes Convert throw, and ConvertDataUrlsToFiles
        /// catches it.
        /// </summary>
        private string FileNameFromBase64Data(string base64Data)
        {
            string fileName = string.Empty;
            byte[] imageBytes;

            imageBytes = Convert.FromBase64String(base64Data);

            var time = DateTime.Now.Ticks / 10000;
            // Pads converted in the same millisecond each take the next free name.
            while (File.Exists(Path.Combine(AttachmentsSavePath(), "Signature" + time.ToString() + ".PNG")))
            {
                time++;
            }
            fileName = "Signature" + time.ToString() + ".PNG";

            fileName = Path.Combine(AttachmentsSavePath(), fileName);

            if (!File.Exists(fileName))
            {
                File.WriteAllBytes(fileName, imageBytes);
            }
            return fileName;
        }

        /// <summary>
        /// CustomerFolder/Results/&lt;URL-encoded survey folder name&gt;, created when needed.
        /// Example: a folder named "a b" becomes "a+b". If creation fails, the error is logged and
        /// the path is still returned.
        /// </summary>
        public string AttachmentsSavePath()
        {
            string attachmentFilePath = string.Empty;
            try
            {
                attachmentFilePath = Path.Combine(FolderHelper.CustomerFolder, "Results", HttpUtility.UrlEncode(Path.GetFileName(Surveyfoldername)));

                if (!Directory.Exists(attachmentFilePath))
                {
                    Directory.CreateDirectory(attachmentFilePath);
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Error creating attachments folder", exception);
            }

            return attachmentFilePath;
        }

        /// <summary>
        /// Example: "hi" is encoded to "aGk=".
        /// </summary>
        public static string EncodeTo64(string toEncode)
        {
            byte[] toEncodeAsBytes = Encoding.UTF8.GetBytes(toEncode);
            return Convert.ToBase64String(toEncodeAsBytes);
        }

        /// <summary>
        /// Opens the file in append mode with UTF-8. Callers that want a fresh file delete it
        /// first.
        /// </summary>
        private void WriteRawData(string savefilename, string resultData)
        {
            using (StreamWriter writer = new StreamWriter(savefilename, true, Encoding.UTF8))
            {
                EncryptAndSaveData(writer, resultData);
            }
        }

        /// <summary>
        /// Writes "&lt;ENCRYPT&gt;" + serial + "&lt;DATA&gt;" + ciphertext when the logged-in user
        /// has a certificate serial and public key and encryption returns data. Otherwise it writes
        /// "&lt;ENCRYPT&gt;&lt;DATA&gt;" and the data itself. Any "&lt;ENCRYPT&gt;" or
        /// "&lt;DATA&gt;" inside the data becomes "(ENCRYPT)" or "(DATA)", so the header markers
        /// appear only once. A null LoggedInUser makes this throw.
        /// </summary>
        private void EncryptAndSaveData(StreamWriter writer, string resultData)
        {
            string certificateSerialNumber = UsersData.Instance.LoggedInUser.CertificateSerial;
            string certificatePublicKey = UsersData.Instance.LoggedInUser.CertificatePublicKey;
            bool bOK = false;
            if ( !string.IsNullOrWhiteSpace(certificateSerialNumber) && !string.IsNullOrWhiteSpace(certificatePublicKey))
            {
                try
                {
                    // we only want to encrypt the data part, not the header. EncryptData gives null
                    // when it fails, and then the data is written as below.
                    var encrypedData = SolvaTix.EncryptRSAPublic.EncryptData(resultData, certificatePublicKey, 1024, Encoding.UTF8);
                    if (encrypedData != null)
                    {
                        writer.Write("<ENCRYPT>" + certificateSerialNumber + "<DATA>");
                        writer.Write(encrypedData);
                        bOK = true;
                    }
                }
                catch(Exception exception)
                {
                    Logger.Error("SaveResponsesData FAILED TO ENCRYPT DATA: " + certificateSerialNumber + "\n" + certificatePublicKey + " Exception: " + exception.Message, null);
                }
            }

            if (!bOK)
            {
                writer.Write("<ENCRYPT><DATA>");
                resultData = resultData.Replace("<ENCRYPT>", "(ENCRYPT)");
                resultData = resultData.Replace("<DATA>", "(DATA)");
                writer.Write(resultData);
            }
        }

        /// <summary>
        /// Looks at each UploadButton_ marker, reads the id attribute of its tag and removes that
        /// key from Attachments. The HTML is returned unchanged. Example: 'id="V3_1"' removes
        /// "V3_1".
        /// </summary>
        public string ClearMediaFields(string stringHTML)
        {
            int posClass = stringHTML.IndexOf("UploadButton_");
            int nextSearchPos = 0;
            while (posClass != -1)
            {
                posClass = stringHTML.IndexOf("UploadButton_", nextSearchPos);
                if (posClass >- 1)
                {
                    int startTag = stringHTML.LastIndexOf("<", posClass);
                    nextSearchPos = stringHTML.IndexOf(">", posClass);

                    //Record id to remove from attachments
                    int posId = stringHTML.IndexOf("id=", startTag);
                    if (posId > -1)
                    {
                        int stopId = stringHTML.IndexOf("\"", posId + 6);
                        string removeMedia = stringHTML.Substring(posId + "id=\"".Length, stopId - posId - "id=\"".Length);
                        if (Attachments.ContainsKey(removeMedia))
                        {
                            Attachments.Remove(removeMedia);
                        }
                    }
                }               
            }

            return stringHTML;
		}

        /// <summary>
        /// Rewrites every upload field in turn. UpdateSingleMediaField moves nextSearchPos past
        /// everything it inserted, so the same marker is not found twice. A final -1 position ends
        /// the loop and is ignored by the callee.
        /// </summary>
        public string CreateHtmlMediaFields(string stringHTML)
        {
            int posClass = stringHTML.IndexOf("UploadButton_");
            int nextSearchPos = 0;
            while (posClass != -1)
            {
                posClass = stringHTML.IndexOf("UploadButton_", nextSearchPos);
                UpdateSingleMediaField(ref stringHTML, posClass, ref nextSearchPos);
            }

            return stringHTML;
        }

		private void UpdateSingleMediaField(ref string stringHTML, int posClass, ref int nextSearchPos, bool isSingleVar = false)
        {
			var id = string.Empty;
			var filename = string.Empty;
			var elementId = string.Empty;
			var type = string.Empty;
            string width = string.Empty;
            int finalEnd = -1;
            var responseData = string.Empty;

            if (posClass > -1)
            {
				int startTag = posClass + "UploadButton_".Length;
				int end = stringHTML.IndexOf("$", startTag);
				string identifier = stringHTML.Substring(startTag, end - startTag).ToLower();

				if (identifier.Contains("_"))
				{
					type = identifier.Split('_')[0];
				}
				else
				{
					type = identifier;
				}

				int startValue = end + 1;
				end = stringHTML.IndexOf("_", startValue);
				width = stringHTML.Substring(startValue, end - startValue);

				int startFile = end + 1;
				int endFile = stringHTML.IndexOf("\"", startFile);
				filename = stringHTML.Substring(startFile, endFile - startFile).ToLower() + ".gif";

				int inputStart = stringHTML.LastIndexOf("<input", posClass);
				int inputTextAreaStart = stringHTML.LastIndexOf("<textarea", posClass);
				bool isInput = (inputStart > inputTextAreaStart);
				startTag = Math.Max(inputStart, inputTextAreaStart);

				int inputEnd = stringHTML.IndexOf(">", startTag + 10);
				int posvalue = -1;
				int posEnd = -1;
				if (isInput)
				{
					posvalue = stringHTML.IndexOf("value=", startTag, inputEnd - startTag);
					if (posvalue > -1)
					{
						int offset = 7 + 6;     //7 is length of 'value="' - 6 is length of '[file]'
						posvalue = posvalue + offset;
						posEnd = -1;
						if (posvalue < inputEnd)
						{
							posEnd = stringHTML.IndexOf("[/file]", posvalue);
						}

						if (posEnd > -1 && posEnd < inputEnd)
						{
							responseData = stringHTML.Substring(posvalue, posEnd - posvalue);
						}
					}
				}
				else
				{
					// In a textarea, the value sits in the element body, between [file] and
					// [/file] before </textarea>.
					posvalue = stringHTML.IndexOf("[file]", inputEnd);
					int endingreponsedata = stringHTML.IndexOf("</textarea>", inputEnd);

					posEnd = stringHTML.IndexOf("[/file]", inputEnd, endingreponsedata - inputEnd);
					if (posEnd > -1 && posvalue > -1)
					{
						posvalue = posvalue + "[file]".Length;
						responseData = stringHTML.Substring(posvalue, posEnd - posvalue);
					}
				}

				// The value may still carry cache-busting suffixes from an earlier render. They
				// are stripped so that the file name matches what is on disk.
				responseData = Regex.Replace(responseData, @"(\?t=[0-9A-Fa-f]{8}[-][0-9A-Fa-f]{4}[-][0-9A-Fa-f]{4}[-][0-9A-Fa-f]{4}[-][0-9A-Fa-f]{12})+", "");

				int posid = stringHTML.IndexOf("id=", startTag);
				if (posid > -1)
				{
					int endid = stringHTML.IndexOf("\"", posid + 6);
					elementId = stringHTML.Substring(posid + "id=\"".Length, endid - posid - "id=\"".Length);
					// Example: element id "V3_1" gives id "V3". The thumbnail, label and button
					// ids are built from this.
					id = elementId.Replace("_1", "");
				}

				nextSearchPos = inputEnd;

				if (responseData != string.Empty)
                {
					var fileInfo = string.Empty;
					var removebutton =  "<input type ='button'  value='Remove' id ='" + MediaClickOptions.Remove.GetStringValue() + "_" + type + "_" + id + "' onclick=" + MediaCall(MediaClickOptions.Remove, type, id) + " />";
					switch (type)
					{
						case "image":
						case "photo":
							string fullfilenme = GetHtmlFullFilePath(responseData);
							fileInfo = "<img src='" + fullfilenme + "' id = '" + id + "_thumbnail' width='50px' />" + removebutton;
							break;

						case "signature":
							fileInfo = string.Empty;
							break;

						case "audio":
						case "voice":
						default:
							fileInfo = "<span id = '" + id + "_info_label'>File Attached</span>" + removebutton;
							break;
					}
					if (!((type == "audio" || type == "voice") && CanRecordAudio))
					{
						stringHTML = stringHTML.Insert(startTag, fileInfo);
					}
					nextSearchPos = nextSearchPos + fileInfo.Length;
				}

				string fileButtons = string.Empty;

                // Signature fields are not hidden or given buttons here. The saved file is loaded
                // as a data URL, which is empty if there is none. A CreateSignaturePad call is
                // added to oL(), and the page script builds the pad and hides the field.
                if (type == "signature" && !isSingleVar)
                {
                    responseData = LoadAndConvertToDataUrl(elementId);
                    fileButtons = " CreateSignaturePad('" + elementId + "','" + responseData + "'); ";
                    int lengthBefore = stringHTML.Length;
                    AddToOnLoad(ref stringHTML, fileButtons);
                    // Code added to oL() ahead of this field moves the field along.
                    if (stringHTML.IndexOf("function oL(){") < nextSearchPos)
                    {
                        nextSearchPos += stringHTML.Length - lengthBefore;
                    }
                    return;
                }
                else if ((type == "audio" || type == "voice") && CanRecordAudio)
				{
					fileButtons = "<p>Audio question disabled while entire interview is being recorded.</p>";
				}
				else
                {
                    // From this caller, the icon path always ends in ".gif", so FileInsertButtons
                    // always takes its image branch.
                    fileButtons = FileInsertButtons(id, filename, width, identifier);
                }

				if (isInput)
                {
                    var typepos = stringHTML.IndexOf("type=", startTag);
                    if (typepos > -1)
                    {
                        // Example: 'type="text"' becomes 'type="hidden"'. Exactly four characters
                        // after 'type="' are replaced.
                        stringHTML = stringHTML.Remove(typepos + "type=\"".Length, "text".Length).Insert(typepos + "type=\"".Length, "hidden");
                    }
                }
                else
                {
                    var sytlepos = stringHTML.IndexOf("style=", startTag, inputEnd - startTag) + "style=\"".Length;

                    if (sytlepos > startTag)
                    {
                        var endstyle = stringHTML.IndexOf("\"", sytlepos, inputEnd - sytlepos);
                        // A textarea keeps its tag, but its style value becomes
                        // display:none;visibility:hidden;.
                        stringHTML = stringHTML.Remove(sytlepos, endstyle - sytlepos).Insert(sytlepos, "display:none;visibility:hidden;");
                    }
                }
                
                // The buttons go in front of the field's tag, which shifts the field, so the
                // search position moves on by the same length.
                stringHTML = stringHTML.Insert(startTag, fileButtons);
                nextSearchPos = nextSearchPos + fileButtons.Length;
			}
        }

		private string GetHtmlAttachFolderPath()
		{
            // Note - JavaScript functions are using this URI to relatively link to the Results folder
            var surveyFolderName = Path.GetFileName(this.Surveyfoldername);
            return "http://ResultsFolder" + "/" + surveyFolderName + "/";
        }

        public string GetHtmlFullFilePath(string strValue)
        {
            string filepath = string.Empty;
            if (AppData.Platform == Platform.DeviceType.WPF)
            {
                filepath = GetHtmlAttachFolderPath() + strValue;
            }
            else
            {
                foreach (var atttachedfilename in Attachments.Values)
                {
                    if (Path.GetFileName(atttachedfilename).ToLower().Trim() == strValue.ToLower().Trim() && File.Exists(atttachedfilename))
                    {
                        filepath = (new Uri(new Uri("file://"), atttachedfilename)).ToString();
                    }
                }

                if (filepath == string.Empty)
                {
                    filepath = GetHtmlAttachFolderPath() + strValue;
                }
            }

            return filepath;
        }

        /// <summary>
        /// Example: "x.png" gives ResponsesFolder/abc/x.png for survey folder "abc".
        /// SavePartialsData and LoadAndConvertToDataUrl rely on this location.
        /// </summary>
        public string GetFullOSFilePath(string strValue)
        {
            return Path.Combine(FolderHelper.ResponsesFolder, Path.GetFileName(this.Surveyfoldername), strValue);
		}

		public string MediaCall(MediaClickOptions option, string type, string id)
        {
            var jsfunct = "alert(";     // Default Javascript function to alert that this function isn't available.
            var data = option.GetStringValue() + "_" + type + "_" + id;

            if (AppData.Platform == Platform.DeviceType.iOS)
            {
                return "\"window.webkit.messageHandlers.MediaClick.postMessage('csharp://mediaclick?p=" + data + "'); return newVar; \"";
            }
            else if (AppData.Platform == Platform.DeviceType.WPF)
            {
                jsfunct = "chrome.webview.hostObjects.sync.bridge.MediaClick";
            }
            else if (AppData.Platform == Platform.DeviceType.Android)
            {
                jsfunct = "Media.click";
            }

            return "\"" + jsfunct + "('" + data + "'); \"";
        }

        /// <summary>
        /// Reads the file from the responses folder by name, not from the stored path, and always
        /// labels it image/png. It returns an empty string when there is no entry or no file.
        /// </summary>
        private string LoadAndConvertToDataUrl(string field)
        {
            var dataUrl = string.Empty;
			if (Attachments.ContainsKey(field))
			{
                string osFilePath = GetFullOSFilePath(Path.GetFileName(Attachments[field]));
				if (File.Exists(osFilePath))
				{
					string fileData = Convert.ToBase64String(File.ReadAllBytes(osFilePath));
					dataUrl = "data:image/png;base64," + fileData;
				}
			}

            return dataUrl;
        }

        /// <summary>
        /// With an icon path it renders a square image (24 when no width is given) that starts an
        /// upload. Otherwise it renders a "Select &lt;type&gt;" label, where only the part before
        /// "_" is used. Example: type "photo_x" gives "Select photo".
        /// </summary>
        private string FileInsertButtons(string id, string path, string width, string type)
        {
			StringBuilder footer = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(path))
            {
                if (string.IsNullOrWhiteSpace(width))
                {
                    width = "24";
                }

                footer.Append("<img id=\"fileupload_" + type + "_" + id + "\" "
								+ "src='" + SurveyFolderUrlPath + path + "' height = '" + width + "' width = '" + width + "' "
                                + "onclick=" + MediaCall(MediaClickOptions.Upload, type, id) + " />");
            }
            else
            {
                footer.Append("<label id=\"fileupload_" + type + "_" + id + "\"  " 
                                + "onClick=" + MediaCall(MediaClickOptions.Upload, type, id) + ">" 
                                + "Select " + type.Split('_')[0] + "</label>");
            }

            return footer.ToString();
        }

		/// <summary>
		/// Built as a property so the JSI-only lines are included according to RunningJSI at the
		/// moment CreateHtml reads it. It holds the pad drawing library plus helpers.
		/// SignatureOnSubmit writes each pad as a PNG data URL, or as the DELETED marker that
		/// ConvertDataUrlsToFiles recognises. Resize handling recreates each canvas while keeping
		/// its content.
		/// </summary>
		private string SIGNATURE_JAVASCRIPT
		{
			get
			{
				return @"
//SymeMex.signature.js
//This file contains all the functions needed to run the signature pads in Snap (Mobile) Interviewer
//To run, it also requires SymeMex.common.js:

!function(t,e){'function'==typeof define&&define.amd?define([],function(){return t.SignaturePad=e()}):'object'==typeof exports?module.exports=e():t.SignaturePad=e()}(this,function(){var t=function(t){'use strict';var e=function(t,e){var n=this,o=e||{};this.velocityFilterWeight=o.velocityFilterWeight||.7,this.minWidth=o.minWidth||.5,this.maxWidth=o.maxWidth||2.5,this.dotSize=o.dotSize||function(){return(this.minWidth+this.maxWidth)/2},this.penColor=o.penColor||'black',this.backgroundColor=o.backgroundColor||'rgba(0,0,0,0)',this.onEnd=o.onEnd,this.onBegin=o.onBegin,this._canvas=t,this._ctx=t.getContext('2d'),this.clear(),this._handleMouseDown=function(t){1===t.which&&(n._mouseButtonDown=!0,n._strokeBegin(t))},this._handleMouseMove=function(t){n._mouseButtonDown&&n._strokeUpdate(t)},this._handleMouseUp=function(t){1===t.which&&n._mouseButtonDown&&(n._mouseButtonDown=!1,n._strokeEnd(t))},this._handleTouchStart=function(t){if(1==t.targetTouches.length){var e=t.changedTouches[0];n._strokeBegin(e)}},this._handleTouchMove=function(t){t.preventDefault();var e=t.targetTouches[0];n._strokeUpdate(e)},this._handleTouchEnd=function(t){var e=t.target===n._canvas;e&&(t.preventDefault(),n._strokeEnd(t))},this._handleMouseEvents(),this._handleTouchEvents()};e.prototype.clear=function(){var t=this._ctx,e=this._canvas;t.fillStyle=this.backgroundColor,t.clearRect(0,0,e.width,e.height),t.fillRect(0,0,e.width,e.height),this._reset()},e.prototype.toDataURL=function(t,e){var n=this._canvas;return n.toDataURL.apply(n,arguments)},e.prototype.fromDataURL=function(t){var e=this,n=new Image,o=window.devicePixelRatio||1,i=this._canvas.width/o,s=this._canvas.height/o;this._reset(),n.src=t,n.onload=function(){e._ctx.drawImage(n,0,0,i,s)},this._isEmpty=!1},e.prototype._strokeUpdate=function(t){var e=this._createPoint(t);this._addPoint(e)},e.prototype._strokeBegin=function(t){this._reset(),this._strokeUpdate(t),'function'==typeof this.onBegin&&this.onBegin(t)},e.prototype._strokeDraw=function(t){var e=this._ctx,n='function'==typeof this.dotSize?this.dotSize():this.dotSize;e.beginPath(),this._drawPoint(t.x,t.y,n),e.closePath(),e.fill()},e.prototype._strokeEnd=function(t){var e=this.points.length>2,n=this.points[0];!e&&n&&this._strokeDraw(n),'function'==typeof this.onEnd&&this.onEnd(t)},e.prototype._handleMouseEvents=function(){this._mouseButtonDown=!1,this._canvas.addEventListener('mousedown',this._handleMouseDown),this._canvas.addEventListener('mousemove',this._handleMouseMove),t.addEventListener('mouseup',this._handleMouseUp)},e.prototype._handleTouchEvents=function(){this._canvas.style.msTouchAction='none',this._canvas.style.touchAction='none',this._canvas.addEventListener('touchstart',this._handleTouchStart),this._canvas.addEventListener('touchmove',this._handleTouchMove),this._canvas.addEventListener('touchend',this._handleTouchEnd)},e.prototype.on=function(){this._handleMouseEvents(),this._handleTouchEvents()},e.prototype.off=function(){this._canvas.removeEventListener('mousedown',this._handleMouseDown),this._canvas.removeEventListener('mousemove',this._handleMouseMove),t.removeEventListener('mouseup',this._handleMouseUp),this._canvas.removeEventListener('touchstart',this._handleTouchStart),this._canvas.removeEventListener('touchmove',this._handleTouchMove),this._canvas.removeEventListener('touchend',this._handleTouchEnd)},e.prototype.isEmpty=function(){return this._isEmpty},e.prototype._reset=function(){this.points=[],this._lastVelocity=0,this._lastWidth=(this.minWidth+this.maxWidth)/2,this._isEmpty=!0,this._ctx.fillStyle=this.penColor},e.prototype._createPoint=function(t){var e=this._canvas.getBoundingClientRect();return new n(t.clientX-e.left,t.clientY-e.top)},e.prototype._addPoint=function(t){var e,n,i,s,h=this.points;h.push(t),h.length>2&&(3===h.length&&h.unshift(h[0]),s=this._calculateCurveControlPoints(h[0],h[1],h[2]),e=s.c2,s=this._calculateCurveControlPoints(h[1],h[2],h[3]),n=s.c1,i=new o(h[1],e,n,h[2]),this._addCurve(i),h.shift())},e.prototype._calculateCurveControlPoints=function(t,e,o){var i=t.x-e.x,s=t.y-e.y,h=e.x-o.x,r=e.y-o.y,a={x:(t.x+e.x)/2,y:(t.y+e.y)/2},c={x:(e.x+o.x)/2,y:(e.y+o.y)/2},u=Math.sqrt(i*i+s*s),d=Math.sqrt(h*h+r*r),l=a.x-c.x,_=a.y-c.y,v=d/(u+d),p={x:c.x+l*v,y:c.y+_*v},y=e.x-p.x,f=e.y-p.y;return{c1:new n(a.x+y,a.y+f),c2:new n(c.x+y,c.y+f)}},e.prototype._addCurve=function(t){var e,n,o=t.startPoint,i=t.endPoint;e=i.velocityFrom(o),e=this.velocityFilterWeight*e+(1-this.velocityFilterWeight)*this._lastVelocity,n=this._strokeWidth(e),this._drawCurve(t,this._lastWidth,n),this._lastVelocity=e,this._lastWidth=n},e.prototype._drawPoint=function(t,e,n){var o=this._ctx;o.moveTo(t,e),o.arc(t,e,n,0,2*Math.PI,!1),this._isEmpty=!1},e.prototype._drawCurve=function(t,e,n){var o,i,s,h,r,a,c,u,d,l,_,v=this._ctx,p=n-e;for(o=Math.floor(t.length()),v.beginPath(),s=0;o>s;s++)h=s/o,r=h*h,a=r*h,c=1-h,u=c*c,d=u*c,l=d*t.startPoint.x,l+=3*u*h*t.control1.x,l+=3*c*r*t.control2.x,l+=a*t.endPoint.x,_=d*t.startPoint.y,_+=3*u*h*t.control1.y,_+=3*c*r*t.control2.y,_+=a*t.endPoint.y,i=e+a*p,this._drawPoint(l,_,i);v.closePath(),v.fill()},e.prototype._strokeWidth=function(t){return Math.max(this.maxWidth/(t+1),this.minWidth)};var n=function(t,e,n){this.x=t,this.y=e,this.time=n||(new Date).getTime()};n.prototype.velocityFrom=function(t){return this.time!==t.time?this.distanceTo(t)/(this.time-t.time):1},n.prototype.distanceTo=function(t){return Math.sqrt(Math.pow(this.x-t.x,2)+Math.pow(this.y-t.y,2))};var o=function(t,e,n,o){this.startPoint=t,this.control1=e,this.control2=n,this.endPoint=o};return o.prototype.length=function(){var t,e,n,o,i,s,h,r,a=10,c=0;for(t=0;a>=t;t++)e=t/a,n=this._point(e,this.startPoint.x,this.control1.x,this.control2.x,this.endPoint.x),o=this._point(e,this.startPoint.y,this.control1.y,this.control2.y,this.endPoint.y),t>0&&(h=n-i,r=o-s,c+=Math.sqrt(h*h+r*r)),i=n,s=o;return c},o.prototype._point=function(t,e,n,o,i){return e*(1-t)*(1-t)*(1-t)+3*n*(1-t)*(1-t)*t+3*o*(1-t)*t*t+i*t*t*t},e}(document);return t});


var SignaturePads = new Array();
var SignaturePadHasValue = new Array();
var previousOrientation = -1;
var previousWidth = -1;


function SetSignatureOnResize()
{
    let ele = document.forms[0];


    if(ele.addEventListener){
        ele.addEventListener('submit', SignatureOnSubmit, false);  //Modern browsers
    } else if(ele.attachEvent) {
        ele.attachEvent('onsubmit', SignatureOnSubmit );           //Old IE
    }

    if(window.addEventListener) {
        if (isMobile.iOS()) {
            window.addEventListener('orientationchange', SignatureOnResize, false);
        } else {
            window.addEventListener('resize', SignatureOnResize, false);
        }
    } else if (window.attachEvent) {
        if (isMobile.iOS()) {
            window.attachEvent('orientationchange', SignatureOnResize);
        } else {
          window.attachEvent('resize', SignatureOnResize);
        }
    }  
} 

function SignatureOnSubmit()
{
    let deletedimage='data:image/hasbeen,DELETED'

    for (var id in SignaturePads) 
    {
        if (SignaturePadHasValue.indexOf(id) > -1) 
        {
            document.getElementById(id).value = (SignaturePads[id].isEmpty() ? deletedimage : SignaturePads[id].toDataURL('image/png')); 
        } 
        else
        {
            document.getElementById(id).value =  deletedimage; 
        }
    }
}  

function SignatureOnResize()
{
    let bOk = true;
    //Ignore 0 and 180 orientation events
     if (isMobile.iOS() &&  (0 === (previousOrientation + window.orientation) % 180)) bOk = false;


    if (previousWidth == window.innerWidth) bOk = false;

    if (!bOk)
    {
        setTimeout(SignatureOnResize, 500); 
        return;
    }

    //let orientmsg = 'Old Orientation = ' + previousOrientation + ', new Orientation = ' + window.orientation + ', old With = ' + previousWidth + ', new width = ' + screen.width;
    //window.alert(orientmsg);

    previousOrientation = window.orientation;
    previousWidth = window.innerWidth;
    for (var id in SignaturePads) {
        resizeCanvas(id);
    }
}

function addClearListener(id) {
    let element = document.getElementById(id + '_clear');
    
    handler = function() {
        document.getElementById(id).value = '';" + (RunningJSI ? @"
dataPickers[id].snapControl.block.variable.setValue(''); 
" : @"") + 
@"SignaturePads[id].clear();
        if (SignaturePadHasValue.indexOf(id) > -1) {
            SignaturePadHasValue.splice(SignaturePadHasValue.indexOf(id),1);
        }
    };
    
    if(element.addEventListener){
        element.addEventListener('click', handler, false);    //For all major browsers, except IE 8 and earlier
    }else if(element.attachEvent){
        element.attachEvent('onclick', handler );             //For IE 8 and earlier versions
    }
}

function resizeCanvas(id) {

    //save the contents of SignaturePads[id] to value
    let originalControl = document.getElementById(id);
    if (originalControl)
    {
        let controlParent = originalControl.parentNode;

        if (SignaturePadHasValue.indexOf(id) > -1)
        {
            originalControl.value =  SignaturePads[id].toDataURL('image/png');
        }
        else if(!SignaturePads[id].isEmpty())
        {
            originalControl.value =  SignaturePads[id].toDataURL('image/png');
            SignaturePadHasValue.push(id);
        }
    
        delete SignaturePads[id];

        let canvas =  document.getElementById(id + '_signature_pad');
        if (canvas != null)
        {
            controlParent.removeChild(canvas);
            delete canvas;
        }
    
        CreateSignaturePad(id, originalControl.value);
    }
}

function CreateSignaturePad(id, value)
{
    console.log('CreateSignaturePad start value = ' + value);
    let originalControl = document.getElementById(id);

    if (originalControl == null)
    {
        //alert('ERROR! NO control for id = ' + id);
    }
    else
    {
        let canvasid = id + '_signature_pad';
        let canvas = document.getElementById(canvasid);
        if (canvas == null)
        {
            //determine if the original element is an input field.
            let isInput = (originalControl.tagName == 'INPUT');

            let style = originalControl.getAttribute('style');

            if (!isInput && style)
            {
                style = style.replace(/display:\s?none;\s?visibility:\s?hidden;/gi,'');
            }

        
            let parent = originalControl.parentNode;
            let ratio =  Math.max(window.devicePixelRatio || 1, 1);

            canvas = document.createElement('canvas');
            canvas.setAttribute('id', canvasid);
        
            if (!style) style = '';

            if (style.indexOf('height') == -1) {
                style = 'height:150px;' + style;
            }

            if (style.indexOf('width') == -1) {
                style = 'width:100%; ' + style;
            }

            canvas.setAttribute('style','border:thin solid black;' + style);


            let clearid = id + '_clear';
            let clearButton = document.getElementById(clearid);
            if (clearButton == null)
            {
                clearButton = document.createElement('input'); 
                clearButton.setAttribute('type', 'button');
                clearButton.setAttribute('value', 'Clear');
                clearButton.setAttribute('id', clearid);
                parent.insertBefore(clearButton, originalControl);
                addClearListener(id);
            }

        
            parent.insertBefore(canvas, clearButton);

            // alert(canvas.outerHTML.replace('<','').replace('>','') + ' Width: ' + canvas.offsetWidth + ', Height: ' + canvas.offsetHeight + ', ratio: ' + window.devicePixelRatio);

            
            canvas.width = canvas.offsetWidth * ratio;
            canvas.height = canvas.offsetHeight * ratio;
            canvas.getContext('2d').scale(ratio, ratio);

        
            if (isInput)
            {
                originalControl.setAttribute('type','hidden');
            }
            else
            {
                originalControl.setAttribute('style','display:none;visibility:hidden;');
            }
        }

        //Create the signaturepad from the canvas.
        let signaturePad = new SignaturePad(document.getElementById(canvasid), {

            backgroundColor: 'rgba(255, 255, 255, 0)',
            penColor: 'rgb(0, 0, 0)',
            onBegin: function () { 
                SignaturePadHasValue.push(id); 
            } " + 
            (RunningJSI ? @",
            onEnd: function () { // qz 03052022
                dataPickers[id].snapControl.block.variable.setValue(SignaturePads[id].toDataURL('image/png')); // qz 03052022 set JSI variable value
                dataPickers[id].snapControl.syncFromVar(); // qz 03052022 sync value to originalControl
            }"
            : @"") +
        "});\r\n" +
@"
        console.log('CreateSignaturePad final value = ' + value);
        if (value == 'data:originalValue,')
        {
            if (SignaturePads[id])
            {
                value = SignaturePads[id].toDataURL('image/png');
            }
            else
            {
                value = '';
            }
        }

        if (value == '')
        {
            originalControl.value = '';
            signaturePad.clear;
            if (SignaturePadHasValue.indexOf(id) > -1) {
                SignaturePadHasValue.splice(SignaturePadHasValue.indexOf(id),1);
            }
        }
 
        if (value != '')
        {
            originalControl.value = value;
            signaturePad.fromDataURL(value);
            console.log('Value for Signature with ' + id + ' is ' + value);
            if (SignaturePadHasValue.indexOf(id) == -1) 
            {
                SignaturePadHasValue.push(id);
                
            }
        }

        SignaturePads[id] = signaturePad;
        

    }
}";
			}
		}

		/// <summary>
		/// A property so that the current SurveyId is embedded in the GetQuotas call. Quota checks,
		/// fulfilled quotas and all-fulfilled events go to the host through bridge calls. When
		/// quotas exist before submit, the submit is held back and the quotas are exported to the
		/// host.
		/// </summary>
		private string JSI_QUOTAS
		{
			get
			{
				return @"



var onWELBENEXCheckQuotas = function (quotas, args) {

    quotaCallback = function (res) { 
        console.log('starting quota callback'); 
        quotas.processResponse(res, args); 
        console.log('ending quota callback');
    }

    console.log('checking WELBENEX quotas');

	GetQuotas('" + SurveyId.ToString() + @"');
};

LORSAVEX.on('checkQuotas', onWELBENEXCheckQuotas);


var onQuotaFulfilled = function (quota) {
    console.log(quota.getMessage());
    QuotaFull(quota.uuid);
};
LORSAVEX.on('quotaFulfilled', onQuotaFulfilled);

var onAllQuotasFulfilled = function() {
    console.log('all quotas are fulfilled');
    AllQuotasFull();
};
    LORSAVEX.on('allQuotasFulfilled', onAllQuotasFulfilled);



var onBeforeSubmit = function (questionnaire) {

    console.log('Checking quotas');
    var quotas = questionnaire.quotas.export(); //get the quotas.
    
    if (quotas)
    {
        let quotasToExport = JSON.stringify(quotas);

        if (quotasToExport != '{}')
        {
                console.log('Quotas present. Exporting to c#');
                doJSISubmit = questionnaire.pages.doSubmit.bind(questionnaire.pages); // global callback
                questionnaire.pages.doSubmit = function () {}; // delete JSI function
                ExportQuotas(JSON.stringify(quotas)); // call doJSISubmit() from C#
        }
    }
}

LORSAVEX.on('beforeSubmit', onBeforeSubmit);





";
			}
		}

        public MediaData MediaData { get; set; } = new MediaData();

        private string surveyfilename = string.Empty;
        private string surveyfoldername = string.Empty;
        private string surveyname = string.Empty;
        private string siteid = string.Empty;
        /// <summary>
        /// Starts true, so RequiresParticipants is false until Start stores the real flag.
        /// </summary>
        private bool bDemoVersion = true;
        /// <summary>
        /// The session id of the last response saved. It is read and written only under _threadLock
        /// in ProcessSurveyState.
        /// </summary>
        private string submittedSessionId = string.Empty;
        private readonly object _threadLock = new object();

		/// <summary>
		/// Bridge functions that every page gets. Each one picks iOS message handlers, the Android
		/// Media object or the WPF host object from the user agent. The marker comment near its
		/// start is what CreateHtml tests to avoid injecting it twice.
		/// </summary>
		private readonly string INLINE_COMMON_JAVASCRIPT = @"

        //===JAVASCRIPT FOR WELBENEX=== DO NOT REMOVE THIS COMMENT.

var newVar;

function MediaClick(args)
{
	if (isMobile.iOS()) {
        window.webkit.messageHandlers.MediaClick.postMessage('csharp://mediaclick?p=' + args);     
     }
	else if (isMobile.Android()) {
		return Media.click(args);
	}
	else { //assumes Windows WPF. Will need to be changed if we add another platform!
		return chrome.webview.hostObjects.sync.bridge.MediaClick(args);
	}
}

function ConfirmCancel()
{
	if (isMobile.iOS()) {
        window.webkit.messageHandlers.MediaClick.postMessage('csharp://confirmcancel');
    }
	else if (isMobile.Android()) {
		return Media.confirmcancel();
	}
	else { //assumes Windows WPF. Will need to be changed if we add another platform!
		chrome.webview.hostObjects.sync.bridge.ConfirmCancel();
	}
}



function PageTurn(pagenum, totalpages)
{
	if (isMobile.iOS()) {
         window.webkit.messageHandlers.MediaClick.postMessage('csharp://pageturn?p=' + pagenum + '&t=' + totalpages);
    }
	else if (isMobile.Android()) {
		return Media.pageturn(pagenum, totalpages);
	}
	else { //assumes Windows WPF. Will need to be changed if we add another platform!
		chrome.webview.hostObjects.sync.bridge.PageTurn(pagenum, totalpages);
	}
}



function GetQuotas(surveyid)
{
	if (isMobile.iOS()) {
         window.webkit.messageHandlers.MediaClick.postMessage('csharp://getquota?s=' + surveyid);
 
    }
	else if (isMobile.Android()) {
		return Media.getquotas(surveyid);
	}
	else { //assumes Windows WPF. Will need to be changed if we add another platform!
		chrome.webview.hostObjects.sync.bridge.GetQuotas(surveyid);
	}
}

function QuotaFull(quotaId)
{
	if (isMobile.iOS()) {
         window.webkit.messageHandlers.MediaClick.postMessage('csharp://quotafull?q=' + quotaId);
 
    }
	else if (isMobile.Android()) {
		return Media.quotafull(quotaId);
	}
	else { //assumes Windows WPF. Will need to be changed if we add another platform!
		chrome.webview.hostObjects.sync.bridge.QuotaFull(quotaId);
	}
}

function AllQuotasFull()
{
	if (isMobile.iOS()) {
        window.webkit.messageHandlers.MediaClick.postMessage('csharp://allquotasfull');
 
    }
	else if (isMobile.Android()) {
		return Media.allquotasfull();
	}
	else { //assumes Windows WPF. Will need to be changed if we add another platform!
		chrome.webview.hostObjects.sync.bridge.AllQuotasFull();
	}
}

function ExportQuotas(quotas)
{
	if (isMobile.iOS()) {
         window.webkit.messageHandlers.MediaClick.postMessage('csharp://exportquotas?q=' + encodeURIComponent(quotas));
    }
	else if (isMobile.Android()) {
		Media.exportquotas(quotas);
	}
	else { //assumes Windows WPF. Will need to be changed if we add another platform!
        console.log('calling c sharp Export Quotas');
		chrome.webview.hostObjects.sync.bridge.ExportQuotas(quotas);
	}
}

var isMobile = {
    Android: function() {
        return /Android/i.test(navigator.userAgent);
    },
    iOS: function() {
        return /iPhone|iPad|iPod/i.test(navigator.userAgent) || (navigator.platform === 'MacIntel' && typeof navigator.standalone !== 'undefined');
    },
    WPF: function() {
        return /MSIE (\d+\.\d+);/.test(navigator.userAgent);
    }
};

";

		/// <summary>
		/// Added only when auto-submit is on. It hides the JSI footer on the last page.
		/// </summary>
		private readonly string JSI_AUTOSUBMIT_LAST_PAGE_FOOTER = @"

var removeFooter = function (pages) {  
    if (pages.atLastPage())
    {
         pages.footer.hide();
    }
}

LORSAVEX.on('pageThrow', removeFooter);

";

		/// <summary>
		/// Reports each JSI page change through the PageTurn bridge. Restart buttons are
		/// intercepted: the restart action is kept in jsi_restart and the host is asked to confirm
		/// through ConfirmCancel.
		/// </summary>
		private readonly string JSI_PAGE_TURN = @"

var onPageThrow = function (pages) {  
    
    PageTurn(pages.currentPageNum.value(), pages.numPages.value());
}

LORSAVEX.on('pageThrow', onPageThrow);

var jsi_restart;

var count = 0;

var onCloseButtonCreate = function (button) 
{
    if (button.type==='snap Restart Button')
    {
        button.buttonAction = function(args)
        {
                jsi_restart = function() { button.onChangeHandler(args); };
                ConfirmCancel();
        };
    }
}
LORSAVEX.on('questButtonCreate',onCloseButtonCreate);

";

        /// <summary>
        /// The JSI counterpart of UpdateSingleMediaField, run in the page for each UploadButton_
        /// data picker. It adds a thumbnail or label and a Remove button when a file exists. It
        /// sets up a signature pad, a recording notice or an upload action, and hides the original
        /// field. It keeps each picker in dataPickers so the signature script can update JSI
        /// variables.
        /// </summary>
        private readonly string JSI_ATTACHIT = @"

var valueToData;

//Store dataPickers
var dataPickers = {};

var onDataPickerCreate = function (control) 
{
    var dataPicker = control.dataPicker;
    if (dataPicker)
    {
        //Log what we are doing
        console.log('Data picker', dataPicker);

        if (dataPicker && dataPicker.type && (dataPicker.type.indexOf('UploadButton_') > -1)) // sanity check for datapicker
        {
            parseAttachItField(dataPicker);
        }
    }
}

LORSAVEX.on('dataPickerCreate', onDataPickerCreate);


function parseAttachItField(dataPicker) 
{
    let a_id = dataPicker.control.id;
    let a_name = dataPicker.control.name;
    let a_value = dataPicker.control.value.replace('[file]','').replace('[/file]','');
    console.log('parseAttachItField a_value = ' + a_value);
    let a_type= dataPicker.type.replace('UploadButton_','');

    //DOM elements
    let a_CurrentNode = document.getElementById(a_id);  
    let a_ParentNode = a_CurrentNode.parentNode;
    a_ParentNode.style.display = 'inherit';

    dataPickers[a_id] = dataPicker;

    let fullFilePath = responseFolderPath + a_value;
    console.log('parseAttachItField fullFilePath = ' + fullFilePath);
    var valueToData = '';

    if (a_value != '')
    {
 //FILE INDICATOR
       let fileIndicator =  document.createElement('IMG');
       let fileIndicatorId = '';
        switch(a_type) 
        {
            case 'image':
            case 'photo':
                
                fileIndicator.src = fullFilePath;
                fileIndicatorId =  a_name + '_thumbnail';
                fileIndicator.width = '50px';
                fileIndicator.style.width='50px';
                break; 
                      

            case ('audio'):
            case ('voice'):
            default:
                fileIndicator = document.createElement('SPAN');
                fileIndicatorId = a_name + '_info_label';
                fileIndicator.innerHTML ='File Attached';
                break;
        }
    
        if (a_type =='signature' || ((a_type == 'audio' || a_type == 'voice') && CanRecordAudio))
        {
            //Don't insert file indicator.
        }
        else
        {
            if (document.getElementById(fileIndicatorId) == null)
            {
                fileIndicator.id = fileIndicatorId;
            
                a_ParentNode.insertBefore(fileIndicator, a_CurrentNode);
            }


            //REMOVE BUTTON

            let removeButtonId =  'filedelete_' + a_type + '_' + a_name;
            let removeButton = document.getElementById(removeButtonId);
            if (removeButton == null) 
            {

                removeButton = document.createElement('INPUT');
                removeButton.type='button';
                removeButton.value = 'Remove';
                removeButton.style = 'margin-left:20px;';
                removeButton.id = removeButtonId;
        
                if(removeButton.addEventListener)
                {
                    removeButton.addEventListener('click', function(){ MediaClick(removeButtonId); }, false);    //For all major browsers, except IE 8 and earlier
                }
                else if(removeButton.attachEvent)
                {
                    removeButton.attachEvent('onclick',  function(){ MediaClick(removeButtonId); } );           //For IE 8 and earlier versions
                }
        
                a_ParentNode.insertBefore(removeButton, a_CurrentNode);
            }
        }

        
    }

    //BUTTON CODE

    let buttonCode;

    if (a_type == 'signature')
    {

        dataPicker.buttonAction = function(){};
        CreateSignaturePad(a_id, dataPicker.control.value); // qz 03052022 restore value if it exists
        SetSignatureOnResize();
        
    }
    else
    {
        if ((a_type == 'audio' || a_type == 'voice') && CanRecordAudio)
        {
            buttonCode =  document.createElement('P'); 
            buttonCode.value ='Audio question disabled while entire interview is being recorded.';

            a_ParentNode.insertBefore(buttonCode, a_CurrentNode);
            dataPicker.buttonAction = function(){};
        }
        else
        {
            dataPicker.buttonAction = function(){ MediaClick('fileupload_' + a_type + '_' + a_id); }; 
        }
        
        //Hide the original field.
        if (a_CurrentNode.nodeName=='INPUT')
        {
            a_CurrentNode.type='hidden';
        }
        else if (a_CurrentNode.nodeName=='TEXTAREA')       
        {
            a_CurrentNode.style= 'display:none;visibility:hidden;';
        }
    }
}
";

    }
}
