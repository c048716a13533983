/*
 * Uploads locally stored survey responses to the sync web service, first for the logged-in user
 * and then for every other user stored on the device. For each user it turns each survey folder's
 * responses*.txt files into a staged .soiresponse file. Survey blocks are encrypted with the
 * logged-in user's certificate key when one is set, and the staged file is zipped with its
 * attachments and email-alert files into the user's Results folder. It then indexes those zips,
 * asks the server which parts it still lacks and sends them; on success it deletes the zip,
 * records stats and notifies the server. Outcomes reach the app through BaseService.SendReply
 * dialog ids and SyncModel events invoked through SolvaTix.DispatchAdapter, cancellation arrives
 * as OperationCanceledException, and survey ids reported missing for the logged-in user collect in
 * a shared locked list that GetMissingSurvey drains.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using CyveNex;
using System.IO;
using SymeMex.Operations.Services.SyncService;

#endregion

namespace SymeMex.Operations.Services
{
    /// <summary>
    /// Holds only static members and static state, so every call shares the same missing-survey
    /// list and the same logged-in user read from CyveNex.UsersData.Instance.
    /// </summary>
    public class ResultsUploadService : BaseService
    {
        #region Declarations 

        /// <summary>
        /// Marks the start of each survey response block in a responses file; CopyOutResponse
        /// splits the text at these tags and CountResponsesInFile falls back to counting them when
        /// a file holds no encrypted blocks.
        /// </summary>
        private const string SURVEY_TAG = "***START SURVEY DATA***";
        /// <summary>
        /// Precedes the ciphertext of an encrypted block, so one DATA_TAG is written per encrypted
        /// response and CountResponsesInFile counts these first.
        /// </summary>
        private const string DATA_TAG = "<DATA>";
        /// <summary>
        /// Precedes the certificate serial of an encrypted block; the layout written is
        /// ENCRYPT_TAG, serial, DATA_TAG, ciphertext.
        /// </summary>
        private const string ENCRYPT_TAG = "<ENCRYPT>";
        /// <summary>
        /// The two tags back to back; when this text sits right before a survey tag,
        /// CopyOutResponse replaces it together with the block so the old header is not left
        /// behind.
        /// </summary>
        private const string BOTH_TAGS = "<ENCRYPT><DATA>";
        /// <summary>
        /// Survey ids the server reported missing for the logged-in user, without duplicates. Every
        /// access locks the list itself; UploadResults clears it at the start of a run,
        /// UploadResponseFiles adds to it, and GetMissingSurvey removes from the front.
        /// </summary>
        static List<string> strSurveysMissing = new List<string>();

        #endregion

        #region Public Methods
        
        /// <summary>
        /// Runs the upload step: sets the progress label, calls UploadResults, and turns what it
        /// throws into SyncModel events. A cancellation raises the work-ended event; any other
        /// exception raises a sync error with the send-results message. Failures that UploadResults
        /// reports without throwing are signalled by it directly.
        /// </summary>
        internal static void SendResults(System.Threading.CancellationToken token)
        {
            // The argument is checked only here; later cancellation checks on the upload path read
            // BaseService.SyncModel.TokenSource instead.
            if (token.IsCancellationRequested)
            {
                return;
            }

            try
            {
                // SyncModel is touched in this method only through DispatchAdapter.Invoke, both on
                // the normal path and in each catch.
                SolvaTix.DispatchAdapter.Invoke(() =>
                {
                    BaseService.SyncModel.SyncLabelText = SymeMex.Localisation.Resources.SyncLabelSendResults;
                });
                UploadResults(true);
            }
            catch (OperationCanceledException ex)
            {
                SolvaTix.DispatchAdapter.Invoke(() =>
                {
                    BaseService.SyncModel.RaiseWorkEndedEvent();
                });
                Logger.Error("Results Upload Cancelled Exception", ex);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception whilst uploading results", ex);

                SolvaTix.DispatchAdapter.Invoke(() =>
                {
                    BaseService.SyncModel.RaiseSyncErrorEvent(SymeMex.Localisation.Resources.SyncLabelSendResultsError);
                });                
            }
        }

        /// <summary>
        /// True once SyncModel reports that no sync is running.
        /// </summary>
        private static bool TestCancelled
        {
            get
            {
                return !BaseService.SyncModel.IsSyncRunning;
            }
        }

        /// <summary>
        /// Runs one full pass: the logged-in user first, then every other stored user if that first
        /// reply allows it. Unless cancelled, it finishes with one summary dialog chosen from the
        /// logged-in user's reply code. On cancellation it sets the cancelled label and rethrows
        /// for SendResults. bActuallySend is only passed on to SyncOtherUsers, which logs it.
        /// </summary>
        private static void UploadResults(bool bActuallySend)
        {
            try
            {
                // Starts as UNKNOWNFAILURE so that, if EnumerateAUser throws before setting it,
                // the pass falls into the last branch and is judged by the files left in Results.
                CyveNex.WebServices.ReplyCode reply = CyveNex.WebServices.ReplyCode.UNKNOWNFAILURE;

                Logger.Info("Start");


                // The missing list is rebuilt on each run; ids left from an earlier run would
                // otherwise make UploadResponseFiles report SURVEYMISSING again.
                lock (strSurveysMissing)
                {
                    strSurveysMissing.Clear();
                }
                try
                {
                    // The logged-in user goes through with bPresentUser true, which enables the
                    // login-failure dialog in DoUpload and the missing-survey bookkeeping in
                    // UploadResponseFiles. Only the reply code set through ref is used afterwards.
                    EnumerateAUser(true, CyveNex.UsersData.Instance.LoggedInUser, ref reply);
                }
                catch (System.Exception ex)
                {
                    Logger.Error("Upload Results error", ex);
                }


                // Checked after the logged-in user's upload, so a cancellation stops the pass
                // before any other user is touched and before a completion dialog is sent.
                BaseService.SyncModel.TokenSource.Token.ThrowIfCancellationRequested();
                // SURVEYMISSING still counts as a finished upload: the other users are synced and
                // the completion dialog is sent, while the missing ids stay in the list for
                // GetMissingSurvey.
                if (reply == CyveNex.WebServices.ReplyCode.SUCCESS ||
                    reply == CyveNex.WebServices.ReplyCode.SURVEYMISSING)
                {
                    try
                    {
                        SyncOtherUsers(bActuallySend);
                    }

                    catch (OperationCanceledException ex)
                    {
                        // Cancellation from SyncOtherUsers is passed up to the outer catch, which
                        // sets the cancelled label; any other error is logged and the completion
                        // dialog is still sent.
                        throw ex;
                    }

                    catch (System.Exception ex)
                    {
                        Logger.Error("Upload Results error - SyncOtherUsers", ex);
                    }
                    BaseService.SendReply((uint)DialogIdentifier.SYNC_UPLOAD_COMPLETE, 0);
                }
                else if (reply == CyveNex.WebServices.ReplyCode.CONNECTION_FAILURE)
                {
                    // A connection failure for the logged-in user skips the other users entirely
                    // and raises the no-server dialog plus an error event.
                    BaseService.SendReply((uint)DialogIdentifier.SYNC_ABSENT_SERVER_SYNC, 0);
                    SolvaTix.DispatchAdapter.Invoke(() =>
                    {
                        BaseService.SyncModel.RaiseSyncErrorEvent(SymeMex.Localisation.Resources.SyncLabelNoConnection);
                    });
                }
                else
                {
                    // Any other code, such as LOGINFAILED from an empty stored password or
                    // UNKNOWNFAILURE, is judged by what remains in the logged-in user's Results
                    // folder. Each .soiresponse and .zip file still there counts as unsent.
                    // Example: two zips left gives SYNC_INCOMPLETE_UPLOAD with 2; none left gives
                    // SYNC_UPLOAD_COMPLETE.
                    var count = CountResponses(
                        Path.Combine(
                            AppData.DataFolder,
                            "Users",
                            CyveNex.UsersData.Instance.LoggedInUserFolder,
                            "Results"));
                    if (count == 0)
                    {
                        Logger.Info("No responses found.");
                        BaseService.SendReply((uint)DialogIdentifier.SYNC_UPLOAD_COMPLETE, 0);
                    }

                    else
                    {
                        Logger.Info("Failed error code:" + reply.ToString());
                        BaseService.SendReply((uint)DialogIdentifier.SYNC_INCOMPLETE_UPLOAD, (uint)count);
                        SolvaTix.DispatchAdapter.Invoke(() =>
                        {
                            BaseService.SyncModel.RaiseSyncErrorEvent(SymeMex.Localisation.Resources.SyncLabelUploadFailed);
                        });
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                // Sets the cancelled label and rethrows, so SendResults still raises the
                // work-ended event.
                SolvaTix.DispatchAdapter.Invoke(() =>
                {
                    BaseService.SyncModel.SyncLabelText = SymeMex.Localisation.Resources.SyncLabelCancelled;
                });
                throw ex;
            }
        }

        /// <summary>
        /// Uploads results for every stored user except the logged-in one. All users share one
        /// reply variable, and a failed upload for one user does not stop the loop; only an
        /// exception or a cancellation ends it early.
        /// </summary>
        private static void SyncOtherUsers(bool bActuallySend)
        {
            Logger.Info("Start");

            CyveNex.WebServices.ReplyCode reply = CyveNex.WebServices.ReplyCode.SUCCESS;
            string strUsersFolder = Path.Combine(AppData.DataFolder, "Users");

            List<string> strUserFolderNames = CyveNex.UsersData.Instance.GetUserFolderNames();
            Logger.Info(strUserFolderNames.Count().ToString() + " users found");

            foreach (string strFolderLongname in strUserFolderNames)
            {
                Logger.Info("Attempting to sync from user in folder " + strFolderLongname);

                // Checked once per user folder, so cancellation takes effect between users rather
                // than partway through one.
                BaseService.SyncModel.TokenSource.Token.ThrowIfCancellationRequested();
                // Upload results for each user
                string username = strFolderLongname.Remove(strFolderLongname.LastIndexOf('.'));

                // The user name is the folder name up to its last '.'; a folder name with no '.'
                // makes Remove throw, which ends the loop and reaches the caller's catch. The
                // folder's full path is compared case-insensitively with
                // SolvaTix.FolderHelper.CustomerFolder, and a match means the logged-in user,
                // already handled by UploadResults.
                bool bPresentUser = Path.Combine(strUsersFolder, strFolderLongname).ToLower() == SolvaTix.FolderHelper.CustomerFolder.ToLower();
                // A folder whose name does not resolve to stored user details is skipped, apart
                // from the log line above.
                var user = CyveNex.UsersData.Instance.GetUserDetails(username);
                if (user != null)
                {
                    Logger.Info("Syncing results for " + strFolderLongname + ".");
                    Logger.Info(strFolderLongname + " is the current user? " + bPresentUser.ToString() + ".");
                    Logger.Info("Actually Send = " + bActuallySend.ToString() + ".");

                    // Only other users are sent here, each with bPresentUser false, so a login
                    // failure for them raises no dialog and a missing survey adds no entry to the
                    // shared list.
                    if (!bPresentUser)
                    {
                        EnumerateAUser(bPresentUser, user, ref reply);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the oldest missing survey id off the shared list and returns it, or an empty
        /// string when the list is empty, so repeated calls return each id once. Example: after ids
        /// A and B were recorded, calls return A, then B, then "".
        /// </summary>
        public static string GetMissingSurvey()
        {
            string strMissingSurveyID = "";
            lock (strSurveysMissing)
            {
                if (strSurveysMissing.Count > 0)
                {
                    strMissingSurveyID = strSurveysMissing[0];
                    strSurveysMissing.RemoveAt(0);
                }
            }
            return strMissingSurveyID;
        }

        #endregion

        #region Private Static Methods       

        /// <summary>
        /// Treats a user as having no password when loading their details throws, when no details
        /// are found, or when the encrypted password is null, empty or whitespace. The new User
        /// made first is replaced by the lookup result before it is read.
        /// </summary>
        private static bool IsEmptyPassword(string strUsername)
        {
            CyveNex.User user = new CyveNex.User();
            try
            {
                user = CyveNex.UsersData.Instance.GetUserDetails(strUsername);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception checking IsEmptyPassword", ex);
                return true;
            }
            return string.IsNullOrWhiteSpace(user?.EncryptedPassword);
        }

        /// <summary>
        /// Processes one user. It stops with LOGINFAILED when no password is stored, or with
        /// CONNECTION_FAILURE when no service client is obtained, returning true in both cases.
        /// Otherwise it stages and zips every survey's responses into the user's Results folder and
        /// returns DoUpload's result. The outcome code is written back through reply.
        /// </summary>
        private static bool EnumerateAUser(bool bPresentUser, CyveNex.User user, ref CyveNex.WebServices.ReplyCode reply)
        {
            // The user's data lives under DataFolder/Users/<user folder>, where Surveys holds one
            // folder per survey and Results holds the zips waiting to be sent.
            string strUserFolder = Path.Combine(AppData.DataFolder, "Users", CyveNex.UsersData.Instance.UserFolder(user));

            try
            {
                if(IsEmptyPassword(user.Username))
                {
                    reply = CyveNex.WebServices.ReplyCode.LOGINFAILED;
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                // An exception from the password check is only logged, and the user is still
                // processed.
                Logger.Error("Exception checking password for  " + user.Username, ex);
            }

            CyveNex.WebServices.SyncServiceSoapClient client = null;
			try
            {
                // A GetConnection failure is logged and leaves client null, which is reported as
                // CONNECTION_FAILURE below.
                client = BaseService.GetConnection(user.Username);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception whilst getting connection for user " + user.Username, ex);
            }

            if (client == null)
            {
                Logger.Info("Client is null.");
                reply = CyveNex.WebServices.ReplyCode.CONNECTION_FAILURE;
                return true;
            }
            Logger.Info("Client is not null.");


            string strResponsesFolder = Path.Combine(strUserFolder, "Results");
            string strSurveysFolder = Path.Combine(strUserFolder, "Surveys");

            Logger.Info("Copy out responses from all surveys.");
            // Staging runs before DoUpload, so responses recorded since the last sync are zipped
            // into Results and sent in the same pass.
            CopyResponsesFromAllSurveys(user, strSurveysFolder, strResponsesFolder);

            Logger.Info("About to actually send results.");
            return DoUpload(bPresentUser, user,
                            strResponsesFolder, client,
                            ref reply);
        }
        /// <summary>
        /// Uploads the zips in one user's Results folder and maps the outcome to dialogs. An empty
        /// folder gives SUCCESS without contacting the server. It returns false after a login
        /// failure for the logged-in user, or after a connection failure, each time sending a
        /// dialog that carries the number of files waiting; otherwise it returns true.
        /// </summary>
        private static bool DoUpload(bool bPresentUser, CyveNex.User user, string strResponsesFolder, CyveNex.WebServices.SyncServiceSoapClient client, ref CyveNex.WebServices.ReplyCode reply)
        {
            bool bContinue = true;
            // The incoming reply value is discarded; every path below assigns a fresh code.
            reply = CyveNex.WebServices.ReplyCode.UNKNOWNFAILURE;

            // Counts .soiresponse and .zip files, so a staged file that was not zipped still makes
            // the folder non-empty and triggers an upload attempt.
            int responseCount = CountResponses(strResponsesFolder);
            if (responseCount == 0)
            {
                Logger.Info("No responses found for " + user.Username);
                reply = CyveNex.WebServices.ReplyCode.SUCCESS;
            }
            else
            {
                bool bConnectionSuccess = true;
                reply = UploadResponseFiles(bPresentUser, user, client, strResponsesFolder, ref bConnectionSuccess);
                Logger.Info("Reply for " + user.Username + " was " + reply.ToString());
                // A login failure for any other user is only logged; this dialog is sent for the
                // logged-in user alone.
                if (bPresentUser && reply == CyveNex.WebServices.ReplyCode.LOGINFAILED)
                {
                    Logger.Info("Login Failed.");
                    BaseService.SendReply((uint)DialogIdentifier.SYNC_BAD_USER_LOGIN, (uint)responseCount);
                    bContinue = false;
                }

                // Once the login dialog has been sent, bContinue is false and the connection
                // dialog is not sent as well, so at most one of the two is raised.
                if (bContinue && (!bConnectionSuccess))
                {
                    Logger.Info("Connection Failed");
                    BaseService.SendReply((uint)DialogIdentifier.SYNC_ABSENT_SERVER_SYNC, (uint)responseCount);
                    bContinue = false;
                }
            }

            return bContinue;
        }

        /// <summary>
        /// Stages responses from each subfolder of Surveys with one CopyOutResponse call per
        /// folder; results are not checked, so a failure in one folder does not stop the others.
        /// </summary>
        private static void CopyResponsesFromAllSurveys(CyveNex.User user, string strSurveysFolder, string strResponsesFolder)
        {
            if (Directory.Exists(strSurveysFolder))
            {
                var strSurveyIdFolders = new List<string>(Directory.GetDirectories(strSurveysFolder));
                foreach (string strSurveyFolder in strSurveyIdFolders)
                {
                    CopyOutResponse(user, strSurveyFolder, strResponsesFolder);
                }
            }
            else
            {
                Logger.Info("Survey Folder not found: " + strSurveysFolder);
            }
        }

        /// <summary>
        /// Counts the responses in a staged file for use in the zip name. Encrypted blocks are
        /// counted by their DATA_TAG, and only a file with none falls back to counting SURVEY_TAG.
        /// A file that cannot be read counts as 0 and the error is logged. Example: three encrypted
        /// blocks give 3; a plain file with two survey blocks gives 2.
        /// </summary>
        private static int CountResponsesInFile(string strSurveyResultsFile)
        {
            int nNumResponses = 0;
            try
            {
                using (StreamReader sr = new StreamReader(strSurveyResultsFile))
                {
                    string data = sr.ReadToEnd();
                    nNumResponses = Count(data, DATA_TAG);
                    if (nNumResponses == 0)
                    {
                        nNumResponses = Count(data, SURVEY_TAG);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Excepion: Can't get count of tags in " + strSurveyResultsFile, e);
            }

            return nNumResponses;
        }

        /// <summary>
        /// Counts occurrences of s2 in s by comparing at every position, so overlapping matches all
        /// count: Count("aaaa", "aa") is 3. A search string longer than s gives 0, and an empty s2
        /// matches at every position, giving s.Length + 1.
        /// </summary>
        public static int Count(string s, string s2)
        {
            int num = 0;
            for (int i = 0; i <= s.Length - s2.Length; ++i)
                if (s.Substring(i, s2.Length) == s2) ++num;
            return num;
        }

        /// <summary>
        /// Zips a staged response file with the survey folder's email-alert files and the
        /// attachments listed in attachments.txt. The zip is named &lt;survey folder
        /// name&gt;.&lt;response guid&gt;.&lt;response count&gt;.zip inside strResponsesFolder, and
        /// the inputs are deleted once it is written. It returns false if zipping fails or anything
        /// inside the try throws; the out flags tell which optional kinds of file were included.
        /// Example: folder "S1" holding 2 responses gives "S1.&lt;guid&gt;.2.zip".
        /// </summary>
        public static bool ZipResultsFiles(string strSurveyResultsFile, Guid responseGuid,
                                           string strOriginalSurveyFolder, string strResponsesFolder,
                                           out string strZipFilePath,
                                           out bool bContainsAttachments,
                                           out bool bContainsEmailAlerts)
        {
            bContainsAttachments = false;
            bContainsEmailAlerts = false;
            bool bSuccess = true;

            strZipFilePath = string.Empty;
            List<string> files = new List<string>();
            files.Add(strSurveyResultsFile);

            // Email-alert files are found by their .EmailAlerts ending; this listing runs outside
            // the try, so an error here reaches the caller instead of producing false.
            var strEmailAlerts = (from f in Directory.GetFiles(strOriginalSurveyFolder) where f.EndsWith(".EmailAlerts") select f);
            foreach (string strEmail in strEmailAlerts)
            {
                files.Add(strEmail);
                bContainsEmailAlerts = true;
            }

            try
            {
                // The count becomes part of the zip name; MetaData later rebuilds the same name
                // from the index entry to read the zip's write time.
                int nNumResponses = CountResponsesInFile(strSurveyResultsFile);

                string attachments = Path.Combine(strOriginalSurveyFolder, "attachments.txt");
                // attachments.txt lists one attachment path per line. Lines naming files that no
                // longer exist are skipped, and an error on one line is logged without dropping
                // the remaining lines.
                if (File.Exists(attachments))
                {
                    using (var sr = new StreamReader(attachments))
                    {
                        while (!sr.EndOfStream)
                        {
                            try
                            {
                                var attachment = sr.ReadLine();
                                if (File.Exists(attachment))
                                {
                                    // Recorded audio saved in parts may be replaced here by the
                                    // merged recording, so the merged file is the one zipped and
                                    // then deleted.
                                    CheckPartialAttachment(strOriginalSurveyFolder, strSurveyResultsFile, ref attachment);

                                    files.Add(attachment);
                                    bContainsAttachments = true;
                                }
                            }
                            catch (System.Exception ex)
                            {
                                Logger.Error("Exception creating zip for " + Path.GetFileName(strOriginalSurveyFolder), ex);
                            }
                        }
                    }
                }

                // Only encode the filename, the rest of the information is delimited by periods.
                string surveyName = string.Empty;

                // surveyName starts empty, so this branch always runs and the survey folder's name
                // is used.
                if (string.IsNullOrWhiteSpace(surveyName))
                {
                    surveyName = Path.GetFileName(strOriginalSurveyFolder);
                }

                // Only the folder name is URL-encoded, so a space becomes '+'; the guid and count
                // are appended unencoded, each after a '.'.
                surveyName = System.Web.HttpUtility.UrlEncode(surveyName);
                var strZipFilename = surveyName + "." + responseGuid.ToString() + "." + nNumResponses.ToString() + ".zip";
                strZipFilePath = Path.Combine(strResponsesFolder, strZipFilename);
                // Every zipped input, including attachments and alert files, is deleted once the
                // zip succeeds. Source files are removed only here. A failed zip returns false.
                bSuccess = SolvaTix.Zip.ZipFiles(files, strZipFilePath);
                if (bSuccess)
                {
                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception creating zip for survey " + Path.GetFileName(strOriginalSurveyFolder), ex);
                // Any exception inside the try is logged and turns the result into false,
                // including one raised while deleting inputs after a successful zip.
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// Handles audio attachments whose path contains ".EXTRA." and ends in ".m4a". The
        /// microphone locator merges the parts, the results file is updated to name the merged
        /// file, and attachment is replaced by the merged file's path. If merging reports failure
        /// or throws, attachment keeps its original path.
        /// </summary>
        private static void CheckPartialAttachment(string strOriginalSurveyFolder, string strSurveyResultsFile, ref string attachment)
        {
            if (attachment.Contains(".EXTRA.") && attachment.EndsWith(".m4a"))
            {
                try
                {
                    // We are uploading the final merged file. Go and get that. Update the results file too.
                    string finalRecordingVar = string.Empty;
                    if (SolvaTix.Utils.Locator.Microphone.CombineFiles(strOriginalSurveyFolder, attachment,
                        out finalRecordingVar))
                    {
                        UpdateResultsFile(strSurveyResultsFile, attachment, finalRecordingVar);

                        attachment = finalRecordingVar;
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.Error("Exception combining partial attachments", ex);
                }
            }
        }

        /// <summary>
        /// Replaces every occurrence of the old attachment's file name in the results text with the
        /// merged file's name, matching on file names only and not on directories. A missing
        /// results file is left alone.
        /// </summary>
        private static void UpdateResultsFile(string strSurveyResultsFile, string attachment, string finalRecordingVar)
        {
            if (File.Exists(strSurveyResultsFile))
            {
                var result = File.ReadAllText(strSurveyResultsFile);
                result = result.Replace(Path.GetFileName(attachment), Path.GetFileName(finalRecordingVar));
                File.WriteAllText(strSurveyResultsFile, result);
            }
        }

        /// <summary>
        /// Turns each responses*.txt in one survey folder into a staged &lt;response
        /// guid&gt;.soiresponse in strResponsesFolder, encrypting its survey blocks when the
        /// logged-in user has a certificate serial and public key, then zips it. The original
        /// responses file, attachments.txt and the alert files are deleted only after a successful
        /// zip. The method returns true unless an exception escapes, and files that fail to encrypt
        /// or to zip stay in place for the next sync.
        /// </summary>
        public static bool CopyOutResponse(CyveNex.User user, string strFolder, string strResponsesFolder)
        {
            bool bSuccess = false;
            try
            {
                var strFiles = Directory.GetFiles(strFolder, "responses*.txt");
                if (strFiles != null && strFiles.Length > 0)
                {
                    // The certificate comes from the logged-in user, whichever user's folder is
                    // being staged.
                    string strEncryptionSerial = CyveNex.UsersData.Instance.LoggedInUser.CertificateSerial;
                    string strPublicKey = CyveNex.UsersData.Instance.LoggedInUser.CertificatePublicKey;

                    Logger.Info("Encryption serial = " + strEncryptionSerial);

                    foreach (string strFile in strFiles)
                    {
                        if (File.Exists(strFile))
                        {
                            string strFileResult = string.Empty;
                            using (StreamReader sr = new StreamReader(strFile))
                            {
                                strFileResult += sr.ReadToEnd();
                            }

                            Guid responseId = Guid.Empty;
                            bool isAutoEncryptedSurvey = false;
                            // The response id comes from the file name when it has exactly three
                            // '.'-separated parts, as in responses.<guid>.txt, taking the middle
                            // part. Otherwise the first 36 characters of the content, the length
                            // of a hyphenated guid, are tried and removed from the text if they
                            // parse. Content shorter than 36 characters makes Substring throw,
                            // which the bare catch only logs.
                            try
                            {
                                var path = Path.GetFileName(strFile);
                                var parts = path.Split('.');
                                if (parts.Length == 3)
                                {
                                    isAutoEncryptedSurvey = Guid.TryParse(parts[1], out responseId);
                                }
                                else
                                {
                                    isAutoEncryptedSurvey = Guid.TryParse(strFileResult.Substring(0, 36), out responseId);
                                    if (isAutoEncryptedSurvey)
                                    {
                                        strFileResult = strFileResult.Remove(0, 36);
                                    }
                                }
                            }
                            catch
                            {
                                Logger.Info("Error reading Guid.");
                            }
                            // Without a parsed, non-empty id a new guid is made, so each such file
                            // still gets its own staged name.
                            if (!isAutoEncryptedSurvey || responseId == Guid.Empty)
                                responseId = Guid.NewGuid();

                            // The staged name depends only on the response id, so a retry with the
                            // same id writes to the same file.
                            var strFilename = Path.Combine(strResponsesFolder, responseId.ToString() + ".soiresponse");
                            bool bEncryptFailed = false;
                            int startIndex = strFileResult.IndexOf(SURVEY_TAG);
                            int encryptIndex = strFileResult.IndexOf(ENCRYPT_TAG);

                            // Text with neither a survey tag nor an encrypt tag is not written to
                            // any staged file; the zip step below still runs for strFilename.
                            if ((startIndex >= 0) || encryptIndex >= 0)
                            {
                                // Encryption happens only when the user has both a serial and a
                                // public key and the text contains both kinds of tag. Text that
                                // fails any of these conditions is written unchanged, in plain
                                // form.
                                if (
                                    !string.IsNullOrWhiteSpace(strEncryptionSerial) &&
                                    !string.IsNullOrWhiteSpace(strPublicKey) &&
                                    encryptIndex >= 0 &&
                                    startIndex >= 0)
                                {
                                    // Each pass replaces one block that starts at a survey tag.
                                    // The block ends at the next encrypt tag or the next survey
                                    // tag, whichever comes first, or else at the end of the text,
                                    // and everything after it is kept in finalString and appended
                                    // back. Example: "<ENCRYPT><DATA>***START SURVEY
                                    // DATA***a***START SURVEY DATA***b" yields two blocks, "...a"
                                    // and "...b", each encrypted separately.
                                    while (startIndex >= 0)
                                    {
                                        int startIndexUse = startIndex;
                                        // A BOTH_TAGS header directly before the survey tag is cut
                                        // out together with the block, because the encrypted
                                        // replacement writes its own ENCRYPT_TAG and DATA_TAG.
                                        if (startIndex >= BOTH_TAGS.Length && strFileResult.Substring(startIndex - BOTH_TAGS.Length, BOTH_TAGS.Length) == BOTH_TAGS)
                                        {
                                            startIndexUse -= BOTH_TAGS.Length;
                                        }

                                        string finalString = string.Empty;
                                        encryptIndex = strFileResult.IndexOf(ENCRYPT_TAG, startIndex);
                                        string toEncrypt;
                                        // Searching from startIndex + 1 skips the tag that opens
                                        // the current block.
                                        var nextsurvey = strFileResult.IndexOf(SURVEY_TAG, startIndex + 1);
                                        if (encryptIndex > 0 || nextsurvey > 0)
                                        {
                                            int endLineToEncrypt = encryptIndex > 0 ? encryptIndex : nextsurvey; ;
                                            // If we have found the next encrypt tag before the next survey tag.
                                            if (nextsurvey > 0 && nextsurvey < endLineToEncrypt)
                                            {
                                                endLineToEncrypt = nextsurvey;
                                            }
                                            finalString = strFileResult.Substring(endLineToEncrypt);
                                            toEncrypt = strFileResult.Substring(startIndex, endLineToEncrypt - startIndex);
                                        }
                                        else
                                        {
                                            toEncrypt = strFileResult.Substring(startIndex);
                                        }

                                        string strRealBefore = toEncrypt;

                                        if (string.IsNullOrWhiteSpace(strEncryptionSerial) || string.IsNullOrWhiteSpace(strPublicKey))
                                        {
                                            strRealBefore = BOTH_TAGS + strRealBefore.Replace(ENCRYPT_TAG, "(ENCRYPT)").Replace(DATA_TAG, "(DATA)");
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // The RSA key size of 1024 and the UTF-8 encoding
                                                // must match what the server uses to decrypt.
                                                // EncryptData returns null on failure; that goes to the catch below.
                                                string cipherToDecrypt = SolvaTix.EncryptRSAPublic.EncryptData(toEncrypt, strPublicKey, 1024, System.Text.Encoding.UTF8) ?? throw new System.Security.Cryptography.CryptographicException("Encryption failed");
                                                strRealBefore = ENCRYPT_TAG + strEncryptionSerial + DATA_TAG + cipherToDecrypt;
                                            }
                                            catch (System.Exception exx)
                                            {
                                                Logger.Error("CopyOutResponse FAILED TO ENCRYPT DATA.\nKEY: " + strPublicKey + "\nException ", exx);
                                                // we cant fuck up the loop, we need to work out a way of getting out.
                                                startIndex += 1;
                                                // On failure startIndex moves one character past the
                                                // failed block's tag, so the search at the end of
                                                // the pass finds the next tag instead of the same
                                                // one and the loop still ends; the flag then keeps
                                                // this file from being written.
                                                bEncryptFailed = true;
                                            }
                                        }
                                        // The text is rebuilt as everything before the block (or
                                        // before its header), then the replacement, then the rest,
                                        // and the search for the next block resumes from the old
                                        // start position.
                                        strFileResult = strFileResult.Substring(0, startIndexUse) + strRealBefore + finalString;
                                        startIndex = strFileResult.IndexOf(SURVEY_TAG, startIndex);
                                    }
                                }

                                // A block that could not be encrypted is not sent in plain text:
                                // the responses file stays in the survey folder for the next sync.
                                if (bEncryptFailed)
                                {
                                    continue;
                                }

                                // Opened in append mode, which creates the file if it is missing
                                // and otherwise adds this text to its end.
                                using (StreamWriter sw = new StreamWriter(strFilename, true))
                                {
                                    sw.Write(strFileResult);
                                    sw.Flush();
                                }
                            }

                            string final;
                            bool bContainsAttachments, bContainsEmailAlerts;
                            // Zipping has already deleted the staged file and the zipped alert and
                            // attachment files; the deletions below remove the source responses
                            // file and the attachments.txt list, plus any alert files still
                            // present.
                            if (ZipResultsFiles(strFilename, responseId, strFolder, strResponsesFolder, out final, out bContainsAttachments, out bContainsEmailAlerts))
                            {
                                File.Delete(strFile);
                                File.Delete(Path.Combine(strFolder, "attachments.txt"));
                                var strEmailAlerts = (from f in Directory.GetFiles(strFolder) where f.EndsWith(".EmailAlerts") select f);
                                foreach (string strEmail in strEmailAlerts)
                                {
                                    File.Delete(strEmail);
                                }
                            }
                            else
                            {
                                // The staged copy is dropped too, so the retry does not append
                                // the response to it a second time.
                                File.Delete(strFilename);
                            }
                        }
                    }
                }
                // Set once the folder listing and the loop finish without an exception, even when
                // individual files were skipped.
                bSuccess = true;
            }

            catch (System.Exception ex)
            {
                Logger.Error("Exception while copying out responses", ex);
            }
            return bSuccess;
        }

        #endregion

        #region File Send Handling

        /// <summary>
        /// Reads one part of the zip and sends it with the survey and response ids from the index
        /// entry. An exception from the upload call maps to UNKNOWNFAILURE; an error while reading
        /// the part is not caught here and reaches the per-file catch in UploadResponseFiles.
        /// </summary>
        private static CyveNex.WebServices.ReplyCode DoSendFilePart(CyveNex.WebServices.SyncServiceSoapClient client, 
                                                                     ResponsesIndexEntry indexLine,
                                                                     CyveNex.User user, 
                                                                     string strZipFileFullPath, 
                                                                     int chunk, int numchunks)
        {
            byte [] filePart = SolvaTix.FileChunking.GetFileChunk(strZipFileFullPath, chunk, numchunks);
            CyveNex.WebServices.ReplyCode reply = CyveNex.WebServices.ReplyCode.UNKNOWNFAILURE;
            try
            {
                Logger.Info("Attempt upload for survey " + indexLine.SurveyStatsName + " of user " + user.Username);
                reply = ServerUploadResults(client, BaseService.GetUserInfo(user), 
                                            indexLine, chunk, numchunks, filePart);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception while calling ServerUploadResults", ex);
                reply = CyveNex.WebServices.ReplyCode.UNKNOWNFAILURE;
            }
            return reply;
        }

        #endregion

        #region Results Index Helpers

        /// <summary>
        /// Builds the upload list from every file in the Results folder, keeping only entries that
        /// ResponsesIndexEntry marks valid; a file whose entry cannot be built is logged and
        /// skipped. The order is that of Directory.GetFiles, which is not guaranteed.
        /// </summary>
        private static List<ResponsesIndexEntry> GetIndex(string strResultsFolder)
        {
            List<ResponsesIndexEntry> responses = new List<ResponsesIndexEntry>();

            string [] fileNames = Directory.GetFiles(strResultsFolder);
            
            // Read in pre-generated results file here.
            foreach (string strFile in fileNames)
            {
                try
                {
                    ResponsesIndexEntry line = new ResponsesIndexEntry(strFile);
                    if (line.IsValid)
                    {
                        responses.Add(line);
                    }
                }

                catch (System.Exception ex)
                {
                    Logger.Error("Error adding " + strFile + " to index", ex);
                    continue;
                }
            }

            return responses;
        }

        #endregion

        #region Upload Response Files

        /// <summary>
        /// Uploads each indexed zip for one user and returns the last reply code.
        /// bConnectionSuccess comes out false only for CONNECTION_FAILURE, and for the logged-in
        /// user any recorded missing survey turns the result into SURVEYMISSING. SUCCESS,
        /// SURVEYMISSING, VERSIONWRONG, FILETOOLARGE and FILE_ZERO_LENGTH let the loop go on; any
        /// other reply stops the remaining files, and every file not sent stays in Results.
        /// </summary>
        private static CyveNex.WebServices.ReplyCode UploadResponseFiles(bool bPresentUser, 
                                                                    CyveNex.User user, 
                                                                    CyveNex.WebServices.SyncServiceSoapClient client, 
                                                                    string strResultsFolder,
                                                                    ref bool bConnectionSuccess)
        {
            // With no valid index entries the loop never runs and the method returns
            // UNKNOWNFAILURE with bConnectionSuccess true.
            CyveNex.WebServices.ReplyCode reply = CyveNex.WebServices.ReplyCode.UNKNOWNFAILURE;
            Logger.Info("Start. Results Folder = " + strResultsFolder);

            List <ResponsesIndexEntry> responses = GetIndex(strResultsFolder);
            foreach (ResponsesIndexEntry indexLine in responses)
            {
                string strFile = string.Empty;
                // An entry without a file name, or an empty folder path, leaves strFile empty;
                // such entries are skipped without changing reply or breaking the loop.
                if(!string.IsNullOrWhiteSpace(strResultsFolder) && !string.IsNullOrWhiteSpace(indexLine.Filename))
                {
                    strFile = Path.Combine(strResultsFolder, indexLine.Filename);
                }
                Guid responseGuid = indexLine.ResponseGuid;

                try
                {
                    if (strFile != string.Empty && File.Exists(strFile))
                    {
                        int filesize = SolvaTix.FileChunking.GetFileLength(strFile);
                        // The checks run in order: zero length, then over 20 MB (20,971,520
                        // bytes), then email-alert support. The first that applies sets the reply,
                        // and the file is not sent.
                        if (0 == filesize) // EMPTY FILE - move on.
                        {
                            Logger.Info("Zip file " + Path.GetFileName(strFile) + " is zero length. NOT SENDING.");
                        	reply = CyveNex.WebServices.ReplyCode.FILE_ZERO_LENGTH;
                        }
                        else if (filesize > 1024*1024*20) // 20 MB
                        {
                            Logger.Info("Zip file " + Path.GetFileName(strFile) + " is larger than 20 MB. NOT SENDING.");
                            reply = CyveNex.WebServices.ReplyCode.FILETOOLARGE;
                        }
                        else if (indexLine.ContainsEmailAlerts && !ServerSupportsEmailAlerts(client))
                        {
                            Logger.Info("Zip file " + Path.GetFileName(strFile) + " contains Email Alerts and Server cannot handle them. NOT SENDING.");
                            reply = CyveNex.WebServices.ReplyCode.VERSIONWRONG;
                        }
                        else
                        {
                            Logger.Info("Attempting Upload of " + strFile);

                            int filebits = SolvaTix.FileChunking.GetFilePartsCount(strFile);

                            int[] missingChunks = new int[0];
                            bool missing = false;
                            // Get list of what needs sending.
                            missing = GetMissingChunks(client, user, indexLine, SolvaTix.FileChunking.GetFileLength(strFile), filebits, out missingChunks, out reply);

                            // GetMissingChunks asks the server which parts it still lacks, passing
                            // the file size and part count. When the subs server is in use, a
                            // connection failure here sends nothing for this file; that reply then
                            // fails the check below and ends the loop.
                            if (BaseService.GetUseSubsServer() && (reply == CyveNex.WebServices.ReplyCode.CONNECTION_FAILURE))
                            {
                                Logger.Info("Connection error whilst checking for missing chunks on " + indexLine.SurveyStatsName);
                            }
                            else if (reply == CyveNex.WebServices.ReplyCode.SURVEYMISSING)
                            {
                                // For SURVEYMISSING nothing is sent; the file stays, and for the
                                // logged-in user its survey id is recorded below.
                                Logger.Info("Survey missing error whilst checking for missing chunks on " + indexLine.SurveyStatsName);
                            }
                            else
                            {
                                // Without a list from the server the file is sent in one call as
                                // part 0 of filebits. Files split into more than one part, or
                                // carrying attachments, are refused with VERSIONWRONG when they
                                // exceed 10,000 bytes. Example: a 4,000-byte zip with attachments
                                // is still sent, a 15,000-byte one is not.
                                if (!missing)
                                {
                                    // Cannot support bigger files.
                                    if (filebits > 1 || indexLine.ContainsAttachments)
                                    {
                                        if (SolvaTix.FileChunking.GetFileLength(strFile) > 10000)
                                        {
                                            Logger.Info("Server either failed to respond or does not support multipart files: this file is too large.");
                                            reply = CyveNex.WebServices.ReplyCode.VERSIONWRONG;
                                        }
                                    }
                                    // Any other file is sent whole, in one part.
                                    if (reply != CyveNex.WebServices.ReplyCode.VERSIONWRONG)
                                    {
                                        reply = DoSendFilePart(client, indexLine, user, strFile, 0, filebits);
                                    }
                                }

                                if (missing)
                                {
                                    // An empty list means the server already holds every part.
                                    // Part 0 is sent once more to finish the upload, and the reply
                                    // becomes SUCCESS whatever that call returns, unless it
                                    // throws.
                                    if (missingChunks != null && missingChunks.Length == 0)
                                    {
                                        try
                                        {
                                            DoSendFilePart(client, indexLine, user, strFile, 0, filebits);
                                            reply = CyveNex.WebServices.ReplyCode.SUCCESS;
                                        }
                                        catch (System.Exception ex)
                                        {
                                            reply = CyveNex.WebServices.ReplyCode.UNKNOWNFAILURE;
                                            Logger.Error("Exception while calling DoSendFilePart to finalise upload", ex);
                                        }
                                    }
                                    else
                                    {
                                        // complete list
                                        List<int> chunksSentSoFar = new List<int>();

                                        // Parts go out in the order the server listed them, and
                                        // each must return PARTIALSUCCESS for the next to follow;
                                        // any other reply ends this file with that reply, so a
                                        // SUCCESS on the last part also completes it. Once every
                                        // listed part has returned PARTIALSUCCESS, the reply
                                        // becomes SUCCESS. Example: list [2, 5] sends part 2, then
                                        // part 5, then stops with SUCCESS.
                                        foreach (var chunk in missingChunks)
                                        {
                                            reply = DoSendFilePart(client, indexLine, user, strFile, chunk, filebits);
                                            if (reply != CyveNex.WebServices.ReplyCode.PARTIALSUCCESS)
                                            {
                                                break;
                                            }
                                            chunksSentSoFar.Add(chunk);
                                            if (chunksSentSoFar.SequenceEqual(missingChunks))
                                            {
                                                reply = CyveNex.WebServices.ReplyCode.SUCCESS;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Only SUCCESS removes the zip. The upload dialog is sent, stats are
                        // recorded when the entry holds responses, the file is deleted and its
                        // response removed from QuotaCache, and the server is told of the deletion
                        // when the entry has a response guid. A stats error is logged and does not
                        // stop the deletion.
                        if (reply == CyveNex.WebServices.ReplyCode.SUCCESS)
                        {
                            Logger.Info("Upload success.");
                            BaseService.SendReply((uint)DialogIdentifier.SYNC_UPLOAD, 0);

                            try
                            {
                                Logger.Info("Store Stats");
                                if (indexLine.Count > 0)
                                {
                                    StatsFile.SetUploaded(indexLine.ResponseGuid, indexLine.SurveyStatsName, user.Username, indexLine.Count);
                                    Logger.Info("Store Stats: " + indexLine.Count + " for " + indexLine.Filename.Split('.')[0] + ", User: " + user.Username);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                Logger.Error("Store Stats - error", ex);
                            }

                            if (File.Exists(strFile))
                            {
                                Logger.Info("File found after upload. About to delete: " + strFile);
                                File.Delete(strFile);
                                QuotaCache.RemoveResponseFromCache(indexLine.SurveyId, indexLine.ResponseGuid);

                                // Only notify server if auto-encrypted
                                if (responseGuid != Guid.Empty)
                                {
                                    DeletedFileNotify(client, BaseService.GetUserInfo(user), indexLine);
                                }
                            }
                        }

                        // NB: Before we continue onto next column, handle certain reply cases
                        if (reply == CyveNex.WebServices.ReplyCode.SUCCESS ||
                            reply == CyveNex.WebServices.ReplyCode.SURVEYMISSING ||
                            reply == CyveNex.WebServices.ReplyCode.VERSIONWRONG ||
                            reply == CyveNex.WebServices.ReplyCode.FILETOOLARGE ||
                            reply == CyveNex.WebServices.ReplyCode.FILE_ZERO_LENGTH
                            )
                        {
                            // do nothing
                        }
                        else
                        {
                            Logger.Info(" Result = not success or surveymissing - breaking loop.");
                            break;
                        }
                    }

                    // Done only for the logged-in user, including when the file was skipped with
                    // SURVEYMISSING; each survey id is recorded once.
                    if (bPresentUser && reply == CyveNex.WebServices.ReplyCode.SURVEYMISSING)
                    {
                        Logger.Info("Survey Missing: " + indexLine.SurveyStatsName);
                        lock (strSurveysMissing)
                        {
                            if (!strSurveysMissing.Contains(indexLine.SurveyId.ToString()))
                            {
                                strSurveysMissing.Add(indexLine.SurveyId.ToString());
                            }
                        }
                    }

                }

                catch (System.Exception ex)
                {
                    // A per-entry exception is logged and the loop moves on; reply keeps whatever
                    // value it had before the failure.
                    Logger.Error(" General Exception", ex);
                }
            }
            // CONNECTION_FAILURE ends the loop, so the last reply shows whether the connection was
            // lost.
            bConnectionSuccess = reply != CyveNex.WebServices.ReplyCode.CONNECTION_FAILURE;

            if (bPresentUser)
            {
                // Any id recorded during this run overrides the last reply, so one missing survey
                // makes the logged-in user's result SURVEYMISSING even when later files succeeded.
                lock (strSurveysMissing)
                {
                    if (strSurveysMissing.Count > 0)
                    {
                        reply = CyveNex.WebServices.ReplyCode.SURVEYMISSING;
                    }
                }
            }

            return reply;
        }



        /// <summary>
        /// Builds upload metadata. The survey end time is the last write time of the zip found by
        /// rebuilding its name, &lt;surveyId&gt;.&lt;responseId&gt;.&lt;count&gt;.zip, in the
        /// user's Results folder, and it falls back to the current UTC time. Login name and subject
        /// come from the stored respondent when both ids parse as guids. Without both ids, only the
        /// current time and empty strings are returned.
        /// </summary>
        private static CyveNex.WebServices.MetaData MetaData(int noOfCases, CyveNex.WebServices.UserInfo user, string surveyId = "", string responseId = "")
        {
            DateTime surveyEndTime = DateTime.UtcNow;
            string loginName = string.Empty, subject = string.Empty;
            string userFolder = CyveNex.UsersData.Instance.UserFolder(CyveNex.UsersData.Instance.GetUserDetails(user.UserName));
            if (!string.IsNullOrWhiteSpace(surveyId) && !string.IsNullOrWhiteSpace(responseId))
            {
                FileInfo file = new FileInfo(Path.Combine(AppData.DataFolder, "Users", userFolder, "Results",
                                                   surveyId + "." + responseId + "." + noOfCases + ".zip"));
                // A file that does not exist reports file-time zero as its last write time, which
                // equals DateTime.FromFileTimeUtc(0), so a missing zip falls back to the current
                // time.
                if (file.LastWriteTimeUtc > DateTime.FromFileTimeUtc(0))
                {
                    surveyEndTime = file.LastWriteTimeUtc;
                }

                Guid surveyGuid, responseGuid;
                if (Guid.TryParse(surveyId, out surveyGuid) && Guid.TryParse(responseId, out responseGuid))
                {
                    var respondent = Respondents.Respondent(surveyGuid, responseGuid, userFolder);
                    loginName = respondent.Login ?? string.Empty;
                    subject = respondent.Subject ?? string.Empty;
                }
            }

            return new CyveNex.WebServices.MetaData()
            {
                SurveyEndTime = surveyEndTime,
                LoginName = loginName,
                Subject = subject
            };
        }

        /// <summary>
        /// Returns the second-to-last '.'-separated part of a name parsed as a guid, or Guid.Empty
        /// when there are fewer than three parts or that part does not parse. Example:
        /// "name.&lt;guid&gt;.zip" gives the guid.
        /// </summary>
        private static Guid GetGuidFromUploadFile(string strFileUpload)
        {
            Guid resultGuid = Guid.Empty;

            string[] strBits = strFileUpload.Split('.');
            if (strBits.Length > 2)
            {
                Guid.TryParse(strBits[strBits.Length - 2], out resultGuid);
            }
            return resultGuid;
        }


        /// <summary>
        /// Counts unsent files as the number of .soiresponse and .zip files in the folder, so one
        /// zip counts once however many responses it holds; a missing folder counts as 0.
        /// </summary>
        private static int CountResponses(string strResultsFolder)
        {
            int nCount = 0;

            if (Directory.Exists(strResultsFolder) == true)
            {
                // Make a list of all the files
                List<string> responses =
                    new List<string>(Directory.GetFiles(strResultsFolder, "*.soiresponse")
                                              .Concat(Directory.GetFiles(strResultsFolder, "*.zip")));

                nCount = responses.Count;
            }
            return nCount;
        }


        #endregion

        #region Web Services Calls

        /// <summary>
        /// Reports support for every client without calling the server, so the email-alert check in
        /// UploadResponseFiles lets every file through.
        /// </summary>
        private static bool ServerSupportsEmailAlerts(CyveNex.WebServices.SyncServiceSoapClient client)
        {
            return true;
        }

        /// <summary>
        /// Returns true when the server returned a list, even an empty one. It returns false when
        /// the call or Guid.Parse of the survey id throws, leaving reply UNKNOWNFAILURE and
        /// missingChunks null. Otherwise the reply code is whatever the service set through its out
        /// parameter.
        /// </summary>
        private static bool GetMissingChunks(CyveNex.WebServices.SyncServiceSoapClient client, CyveNex.User user, ResponsesIndexEntry indexLine, int filesize, int numChunks, out int[] missingChunks, out CyveNex.WebServices.ReplyCode reply)
        {
            reply = CyveNex.WebServices.ReplyCode.UNKNOWNFAILURE;
            missingChunks = null;

            try
            {
                missingChunks = client.GetMissingResultSections(BaseService.GetUserInfo(user), Guid.Parse(indexLine.SurveyId), indexLine.ResponseGuid, filesize, numChunks, out reply).ToArray();
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception", ex);
            }

            return (missingChunks != null);
        }

        /// <summary>
        /// Sends one part, rebuilding the metadata on each call. RESPONSE_ALREADY_SUBMITTED is
        /// mapped to SUCCESS, so the caller deletes the local zip instead of sending it again; an
        /// exception yields UNKNOWNFAILURE.
        /// </summary>
        private static CyveNex.WebServices.ReplyCode ServerUploadResults(CyveNex.WebServices.SyncServiceSoapClient client, 
                                                                    CyveNex.WebServices.UserInfo user, 
                                                                    ResponsesIndexEntry indexLine,
                                                                    int chunk, int numchunks, 
                                                                    byte[] data)
        {
            CyveNex.WebServices.ReplyCode uploadReply = CyveNex.WebServices.ReplyCode.UNKNOWNFAILURE;

            try
            {
                uploadReply = client.UploadResults(user, indexLine.ResponseGuid , Guid.Parse(indexLine.SurveyId), data, MetaData(indexLine.Count, user, indexLine.SurveyId, indexLine.ResponseGuid.ToString()), chunk, numchunks);
                if (uploadReply == CyveNex.WebServices.ReplyCode.RESPONSE_ALREADY_SUBMITTED)
                {
                    uploadReply = CyveNex.WebServices.ReplyCode.SUCCESS;
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("Unknown Exception whilst sending file part", ex);
            }
            return uploadReply;
        }

        /// <summary>
        /// Tells the server that a results file was deleted; any exception is only logged, and the
        /// local deletion stands either way.
        /// </summary>
        private static void DeletedFileNotify(CyveNex.WebServices.SyncServiceSoapClient client, CyveNex.WebServices.UserInfo user, ResponsesIndexEntry indexLine)
        {
            try
            {
                Logger.Info("Notifying server of deletion: " + indexLine.ResponseGuid.ToString() + "," + SolvaTix.DeviceId.Instance.GetDeviceId());
                client.ResultsFileDelete(user, indexLine.ResponseGuid);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception whilst notifying server of deleted results file", ex);
            }
        }


        /// <summary>
        /// Validates a user with the service and sends one dialog: bad password when the reply is
        /// LOGINFAILED or Validate returned false, which includes a call that threw; otherwise the
        /// unexpected-failure dialog. The returned code is the service's reply, or UNKNOWNFAILURE
        /// if the call threw.
        /// </summary>
        private static CyveNex.WebServices.ReplyCode ServerUserLogin(CyveNex.WebServices.SyncServiceSoapClient client, CyveNex.User userToLogin, out string strMessage)
        {
            bool bSuccess = false;
            CyveNex.WebServices.ReplyCode reply = CyveNex.WebServices.ReplyCode.UNKNOWNFAILURE;
            strMessage = string.Empty;
            try
            {
                Guid guidSubSurvey = new Guid();
                Logger.Info("About to call Validate. Username = " + userToLogin.Username);
                bSuccess = client.Validate(BaseService.GetUserInfo(userToLogin), out reply, out guidSubSurvey);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception whilst calling Validate for username " + userToLogin.Username, ex);
            }

            if (reply == CyveNex.WebServices.ReplyCode.LOGINFAILED || !bSuccess)
            {
                BaseService.SendReply((uint)DialogIdentifier.SYNC_BAD_PASSWORD, 0);
            }
            else
            {
                BaseService.SendReply((uint)DialogIdentifier.SYNC_BAD_UNEXPECTED_FAILURE, 0);
            }
            return reply;
        }

        #endregion
    }
}
