using SymeMex.Operations.Commands;
using SymeMex.Operations.Enums;
using SymeMex.Operations.Services;
using CyveNex;
using CyveNex.WebServices;
using SolvaTix;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace SymeMex.Models
{
    /// <summary>
    /// One sync: encryption key, results upload, assets, then the surveys the server offers with
    /// their participants and quotas. Progress goes to SyncLabelText through BaseService.SendReply.
    /// </summary>
    public class SyncViewModel : BaseViewModel
    {
        private string _syncLabelText;
        private bool _isSyncRunning;
        private int _minutesSinceAutoSync;
        private string _syncError;
        private readonly System.Timers.Timer _autoSyncTimer = new System.Timers.Timer(60000);

        public SyncViewModel()
        {
            SyncCommand = new RelayCommand(o => Sync(), o => !IsSyncRunning);
            _autoSyncTimer.Elapsed += OnAutoSyncTimer;
            _autoSyncTimer.Start();
        }

        public RelayCommand SyncCommand { get; private set; }

        public EventHandler StartAutoSync { get; set; }

        public EventHandler WorkEnded { get; set; }

        public CancellationTokenSource TokenSource { get; private set; }

        public string SyncLabelText
        {
            get => _syncLabelText;
            set
            {
                _syncLabelText = value;
                RaisePropertyChanged("SyncLabelText");
            }
        }

        public bool IsSyncRunning
        {
            get => _isSyncRunning;
            set
            {
                _isSyncRunning = value;
                RaisePropertyChanged("IsSyncRunning");
                SyncCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Checked each minute: an automatic sync is asked for every AutoSyncTime minutes, or
        /// sooner once SyncNoResponses responses wait in the Results folder.
        /// </summary>
        private void OnAutoSyncTimer(object sender, ElapsedEventArgs e)
        {
            _minutesSinceAutoSync++;
            if (_minutesSinceAutoSync >= Settings.Instance.AutoSyncTime || (CanAutoSync() && Directory.GetFiles(FolderHelper.ResponsesFolder, "*.zip").Length >= Settings.Instance.SyncNoResponses))
            {
                _minutesSinceAutoSync = 0;
                DispatchAdapter.Invoke(() => RaiseEvent(StartAutoSync));
            }
        }

        /// <summary>
        /// An automatic sync runs only when responses are to be sent automatically, for a real
        /// logged-in user, with no sync running and the battery at BatteryPercent or above.
        /// </summary>
        public bool CanAutoSync()
        {
            return Settings.Instance.AutoSendResponses && !IsSyncRunning && !Settings.Instance.DemoMode
                && UsersData.Instance.IsLoggedIn() && AppData.Battery.RemainingChargePercent >= Settings.Instance.BatteryPercent;
        }

        /// <summary>
        /// The first error of a sync ends its later stages and is on the line when it ends.
        /// </summary>
        public void RaiseSyncErrorEvent(string message)
        {
            _syncError = _syncError ?? message;
            SyncLabelText = message;
        }

        /// <summary>
        /// Ends the sync once, whether it ran to the end or a service saw it cancelled.
        /// </summary>
        public void RaiseWorkEndedEvent()
        {
            if (IsSyncRunning)
            {
                IsSyncRunning = false;
                RaiseEvent(WorkEnded);
            }
        }

        private void Sync()
        {
            IsSyncRunning = true;
            _syncError = null;
            TokenSource = new CancellationTokenSource();
            CancellationToken token = TokenSource.Token;

            Task.Run(() =>
            {
                // The key comes first: responses are encrypted with it when they are copied out
                // for upload.
                EncryptionKeyService.CheckEncryptionKey(token);
                if (_syncError == null) ResultsUploadService.SendResults(token);
                if (_syncError == null) AssetUpdateService.CheckAssets(token);
                if (_syncError == null) DownloadSurveys(token);
                DispatchAdapter.Invoke(() =>
                {
                    if (!token.IsCancellationRequested)
                    {
                        SyncLabelText = _syncError ?? Localisation.Resources.SyncLabelComplete;
                    }
                    RaiseWorkEndedEvent();
                });
            });
        }

        /// <summary>
        /// Brings each survey the server offers up to date: its files when the version differs,
        /// then name, version, paused state, participants and quotas.
        /// </summary>
        private void DownloadSurveys(CancellationToken token)
        {
            if (token.IsCancellationRequested)
            {
                return;
            }

            try
            {
                SyncServiceSoapClient client = BaseService.GetCurrentUserConnection();
                UserInfo user = BaseService.Currentuser;
                SurveyInfo[] surveys = client.GetSurveysAvailable(user, out ReplyCode reply);
                if (reply != ReplyCode.SUCCESS || surveys == null)
                {
                    Logger.Info("GetSurveysAvailable failed: " + reply.ToString());
                    BaseService.SendReply((uint)ReplyString.DownloadSurveysFailed, null);
                    return;
                }

                foreach (SurveyInfo survey in surveys)
                {
                    token.ThrowIfCancellationRequested();
                    string folder = Path.Combine(FolderHelper.SurveyFolder, survey.Id.ToString());
                    if (FolderHelper.Version(folder) != survey.Version && !DownloadSurvey(client, user, survey, folder))
                    {
                        BaseService.SendReply((uint)ReplyString.DownloadSurveysFailed, null);
                        continue;
                    }
                    FolderHelper.SetName(folder, survey.Name);
                    FolderHelper.SetVersion(folder, survey.Version);
                    FolderHelper.SetPaused(folder, survey.State);

                    // The whole list is fetched, as WriteFile replaces the file.
                    client.CheckForUpdatedParticipants(user, survey.Id, Participants.GetLastUpdate(survey.Id), out reply);
                    if (reply == ReplyCode.CHANGED_PARTICIPANTS_IN_SOL)
                    {
                        Participants.WriteFile(survey.Id, client.GetParticipantsList(user, survey.Id, DateTime.MinValue, out reply)?.ToList());
                    }
                    else if (reply == ReplyCode.NO_PARTICIPANTS_IN_SOL)
                    {
                        Participants.DeleteFile(survey.Id);
                    }

                    if (client.HasQuotas(user, survey.Id, out reply))
                    {
                        Quotas.WriteFile(survey.Id, client.GetQuotas(user, survey.Id, out reply));
                    }
                    else if (reply == ReplyCode.SUCCESS)
                    {
                        Quotas.DeleteFile(survey.Id);
                    }
                    BaseService.SendReply((uint)ReplyString.ProgressAvailable, survey.Name);
                }
                BaseService.SendReply((uint)ReplyString.ProgressDownloadComplete, null);
            }
            catch (OperationCanceledException)
            {
                DispatchAdapter.Invoke(() => SyncLabelText = Localisation.Resources.SyncLabelCancelled);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception whilst downloading surveys", ex);
                BaseService.SendReply((uint)ReplyString.DownloadSurveysFailed, null);
            }
        }

        /// <summary>
        /// Fetches the survey zip in sections into the Download folder, unpacks it beside the
        /// survey (the "~" folder the survey list skips) and copies it over the survey folder, so
        /// the files the app keeps there (responses, respondents, settings files) stay.
        /// </summary>
        private static bool DownloadSurvey(SyncServiceSoapClient client, UserInfo user, SurveyInfo survey, string folder)
        {
            string zipFile = Path.Combine(FolderHelper.DownloadFolder, survey.Id.ToString() + ".zip");
            string unzipFolder = Path.Combine(FolderHelper.SurveyFolder, "~" + survey.Id.ToString());
            ReplyCode reply = ReplyCode.UNKNOWNFAILURE;

            using (FileStream file = File.Create(zipFile))
            {
                byte[] buffer;
                do
                {
                    buffer = client.GetSurveySection(user, survey.Id, survey.Version, (int)file.Length, 64000, out reply);
                    if (reply != ReplyCode.SUCCESS || buffer == null)
                    {
                        break;
                    }
                    file.Write(buffer, 0, buffer.Length);
                }
                while (buffer.Length == 64000);
            }

            if (Directory.Exists(unzipFolder))
            {
                Directory.Delete(unzipFolder, true);
            }
            bool bOK = reply == ReplyCode.SUCCESS && Zip.UnZipFiles(zipFile, unzipFolder);
            if (bOK)
            {
                foreach (string fileName in Directory.GetFiles(unzipFolder, "*", SearchOption.AllDirectories))
                {
                    string target = Path.Combine(folder, fileName.Substring(unzipFolder.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(fileName, target, true);
                }
                Directory.Delete(unzipFolder, true);
            }
            File.Delete(zipFile);
            Logger.Info("Survey " + survey.Name + " download: " + reply.ToString() + ", unpacked: " + bOK.ToString());
            return bOK;
        }
    }
}
