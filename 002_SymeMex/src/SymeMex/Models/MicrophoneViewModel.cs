/*
 * Drives a record-and-playback dialog for one audio file. Button handlers call the shared audio
 * service, then one of the SetUI methods sets which buttons, slider and labels are enabled. A
 * repeating 100 ms timer refreshes either the recording clock or the playback position.
 * _currentDuration holds elapsed recording milliseconds, the recorded length, or the resume offset
 * for a partial recording. Recording warns during its final minute and stops itself once past the
 * maximum. Partial survey recordings are a root file plus numbered .EXTRA. files:
 * LoadPartialSurveyRecording must run before ResumePartialRecording, and CombineFiles zips the
 * pieces when there is more than one.
 */
using SymeMex.Localisation;
using SymeMex.Platform;
using SymeMex.UI;
using SolvaTix;
using System;
using System.Linq;
using System.Timers;

namespace SymeMex.Models
{
    public class MicrophoneViewModel : BaseViewModel
    {
        // declarations
        private double _currentDuration = 0;
        private string _timelabeltext;
        private string _fileNameLabel;
        private int _sliderValue;
        private int _sliderMax;
        private bool _sliderEnabled;
        private string _playbackTimeLabel;
        private bool _playEnabled;
        private bool _recordEnabled;
        private double _recordOpacity;
        private bool _pauseEnabled;
        private bool _stopEnabled;
        private bool _deleteEnabled;
        private bool _useEnabled;
        /// <summary>
        /// All file, recording and playback state lives in this service; the view model keeps only
        /// UI flags and _currentDuration.
        /// </summary>
        private readonly IAudioService audioService = AppData.AudioService;
        private bool _canPauseDuringRecord;
        private Timer update_timer;

        //const 
        private readonly double _maxDurationInSeconds = 3600;
        /// <summary>
        /// Serves both as the timer period and as the amount CheckRecordingTime adds to
        /// _currentDuration on each tick, so the clock counts ticks rather than reading time from
        /// the service.
        /// </summary>
        private readonly int _timerInterval = 100;
        public MicrophoneViewModel()
        {
            // The timer is created once here and later only started and stopped.
            SetUpTimer();
            SetUIWaitingToRecord();
        }

        // Track the current file path
        public string FilePath
        {
            // The path is kept by the audio service, so setting it also selects the file that
            // GetFileDuration and the player work on.
            get { return audioService.GetFilePath(); }
            set { audioService.SetFilePath(value); }
        }

        public void SetupAudioService()
        {
            audioService.SetFilePath(string.Empty);
        }

        // Various event handlers to trigger in view
        public EventHandler CloseMicrophoneDialog { get; set; }
        public EventHandler SetErrorColour { get; set; }
        public EventHandler SetNormalColour { get; set; }
        public EventHandler RecordingStopped { get; set; }

        public double MaxRecordingTime
        {
            get { return _maxDurationInSeconds; }
        }

        public bool IsRecordingAudio
        {
            // True while recording and also while a recording is paused.
            get { return audioService != null && (audioService.IsRecording || audioService.RecordingIsPaused); }
        }

        public bool IsPausedRecording
        {
            get { return audioService != null && audioService.RecordingIsPaused; }
        }

        // View properties 

        public string FileNameLabel
        {
            get 
            { 
                return _fileNameLabel; 
            }
            set
            { 
                _fileNameLabel = value; 
                RaisePropertyChanged("FileNameLabel");
            }
        }

  
        public bool SliderEnabled
        {
            get
            {
                return _sliderEnabled;
            }
            set
            {
                _sliderEnabled = value;
                RaisePropertyChanged("SliderEnabled");
            }
        }

        public int SliderValue
        {
            get
            {
                return _sliderValue;
            }
            set
            {
                _sliderValue = value;
                RaisePropertyChanged("SliderValue");
            }
        }

        public int SliderMax
        {
            get
            {
                return _sliderMax;
            }
            set
            {
                _sliderMax = value;
                RaisePropertyChanged("SliderMax");
            }
        }
              

        internal void CleanUp()
        {
            // Ends the service session and clears the elapsed count, so a later recording starts
            // its clock from zero.
            audioService.EndSession();
            _currentDuration = 0;
        }

        public string PlaybackTimeLabel
        {
            get
            { 
                return _playbackTimeLabel; 
            }
            set
            { 
                _playbackTimeLabel = value; 
                RaisePropertyChanged("PlaybackTimeLabel");
            }
        }

        public bool MicrophoneIsAvailable
        {
            get { return audioService.MicrophoneIsAvailable; }
        }

        public bool PlayEnabled
        {
            get
            {
                return _playEnabled;
            }
            set
            {
                _playEnabled = value;
                RaisePropertyChanged("PlayEnabled");
            }
        }

        public bool RecordEnabled
        {
            get
            {
                return _recordEnabled;
            }
            set
            {
                _recordEnabled = value;
                RaisePropertyChanged("RecordEnabled");
            }
        }

        public double RecordOpacity
        {
            get
            {
                return _recordOpacity;
            }
            set
            {
                _recordOpacity = value;
                RaisePropertyChanged("RecordOpacity");
            }
        }

        public bool PauseEnabled
        {
            get
            {
                return _pauseEnabled;
            }
            set
            {
                _pauseEnabled = value;
                RaisePropertyChanged("PauseEnabled");
            }
        }

        public bool CanPauseDuringRecord
        {
            get
            {
                return _canPauseDuringRecord;
            }
            set
            {
                _canPauseDuringRecord = value;
                RaisePropertyChanged("CanPauseDuringRecord");
            }
        }
                           
        public bool StopEnabled
        {
            get
            {
                return _stopEnabled;
            }
            set
            {
                _stopEnabled = value;
                RaisePropertyChanged("StopEnabled");
            }
        }

        public bool DeleteEnabled
        {
            get
            {
                return _deleteEnabled;
            }
            set
            {
                _deleteEnabled = value;
                RaisePropertyChanged("DeleteEnabled");
            }
        }

        public bool UseEnabled
        {
            get
            { 
                return _useEnabled; 
            }
            set
            {
                _useEnabled = value; 
                RaisePropertyChanged("UseEnabled");
            }
        }

        public string TimeLabelText
        {
            get
            {
                return _timelabeltext;
            }
            set
            {
                _timelabeltext = value; 
                RaisePropertyChanged("TimeLabelText");
            }
        }

        public void DoPlayClick()
        {
            // A paused playback continues from its position; otherwise playback starts over.
            if (audioService.PlaybackIsPaused)
            {
                audioService.PlaybackResume();
            }
            else
            {
                audioService.PlaybackStart();
            }
        }

        public void DoRecordClick()
        {
            try
            {
                // Resume has priority; a click during active, unpaused recording does nothing.
                if (audioService.RecordingIsPaused)
                {
                    Logger.Info("Paused recording - starting resume attempt");
                    ResumeRecording();
                }
                else
                {
                    if (!audioService.IsRecording)
                    {
                        Logger.Info(" Not recording - starting record attempt");
                        // An empty path means nothing has been recorded yet, so no confirmation is
                        // needed.
                        if (String.IsNullOrWhiteSpace(FilePath))
                        {
                            Logger.Info("FilePath string  empty - not about to overwrite: just start ");
                            StartRecording();
                        }
                        else
                        { 
                            Logger.Info("About to overwrite an existing file. Warn user. ");
                            // StartRecording runs only when the user answers yes.
                            MessageBox.ShowMessageWithYesNo("This will overwrite the existing recording. Are you sure?",
                                                            StartRecording);                           
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Microphone Activity: EXCEPTION whilst (re)starting recording", ex);
            }
        }


        internal void StartRecording()
        {
            // The clock is reset and the UI switched only if the service reports the start
            // succeeded.
            if (audioService.RecordStart())
            {
                _currentDuration = 0;
                SetUIRecording();
                UpdateViewForRecordingState();
            }
        }

        internal void ResumeRecording()
        {
            // Unlike StartRecording, this keeps _currentDuration, so the clock continues from
            // where the pause left it.
            if (audioService.RecordResume())
            {
                SetUIRecording();
                UpdateViewForRecordingState();
            }

        }

        public void DoPauseClick()
        {
            if (audioService != null)
            {
                // Playback is checked first, so pause applies to playback when both flags could
                // hold.
                if (audioService.IsPlaying && !audioService.PlaybackIsPaused)
                {
                    audioService.PlaybackPause();
                    SetUIWaitingToPlay();
                }
                else
                {
                    if (audioService.IsRecording && !audioService.RecordingIsPaused)
                    {
                        // The UI changes only if the service confirms the pause.
                        bool recordingWasPaused = audioService.RecordPause();
                        if (recordingWasPaused)
                        {
                            SetUIPausedRecording();
                        }
                    }
                }
            }
        }

        public void DoStopClick()
        {
            try
            {
                if (audioService != null)
                {
                    // Stopping a recording saves it and switches to the playback UI; otherwise
                    // only active or paused playback is stopped.
                    if (audioService.IsRecording)
                    {
                        StopRecordingAndSave();
                    }
                    else
                    {
                        if (audioService.IsPlaying || audioService.PlaybackIsPaused)
                        {
                            //stop playback either during or pauses playback
                            Logger.Info("Stopping playback.");
                            audioService.PlaybackFinish();
                            ResetPlayerUI();
                            Logger.Info("Stopping timer.");
                            // The timer is stopped explicitly here because ResetPlayerUI does not
                            // stop it on every path.
                            update_timer.Stop();
                            Logger.Info("All done.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Microphone Activity: EXCEPTION whilst stopping recording", ex);
            }
        }

        public void DoUseClick()
        {
            RaiseEvent(CloseMicrophoneDialog);
        }

        public void DoDeleteClick()
        {
            CheckDeleteDialog();
        }

        /// <summary>
        /// The slider is zeroed and the player reset before SetUIWaitingToPlay reads the playback
        /// state.
        /// </summary>
        public void ResetPlayerUI()
        {
            SliderValue = 0;
            audioService.PlayerReset();
            SetUIWaitingToPlay();
        }

        private void SetUpTimer()
        {
            // AutoReset keeps the timer firing every interval until Stop is called.
            update_timer = new Timer
            {
                Interval = _timerInterval,
                AutoReset = true,
            };
            update_timer.Elapsed += (sender, ElapsedEventArgs) =>
            {
                if (audioService != null)
                {
                    // Recording is checked before playback, so each tick updates only one of the
                    // two.
                    if (audioService.IsRecording)
                    {
                        CheckRecordingTime();
                    }
                    else
                    {
                        if (audioService.IsPlaying)
                        {
                            UpdatePlaybackTime();
                        }
                    }

                }
            };
        }

        private void UpdatePlaybackTime()
        {
            SliderValue = audioService.PlayerPosition;
            
            // For example, position 12000 and duration 75000 give "Playing: 00:00:12 of 00:01:15".
            FileNameLabel = "Playing: " + String.Format("{0:hh\\:mm\\:ss}", TimeSpan.FromMilliseconds(audioService.PlayerPosition)) +
                            " of " + String.Format("{0:hh\\:mm\\:ss}", TimeSpan.FromMilliseconds((double)audioService.PlayerDuration));
        }

        public void UpdateViewForRecordingState()
        {
            // The timer starts only for active recording; a paused recording leaves it as it is.
            if (audioService != null && audioService.IsRecording && !audioService.RecordingIsPaused)
            {
                update_timer.Enabled = true;
                update_timer.Start();
            }
        }

        private void SetUIRecording()
        {
            RecordEnabled = false;
            // Pause is offered during recording only when CanPauseDuringRecord has been set.
            PauseEnabled = CanPauseDuringRecord;
            StopEnabled = true;
            PlayEnabled = false;
            UseEnabled = false;
            DeleteEnabled = false;
            SliderEnabled = false;
            SliderValue = 0;
            SliderMax = 1;
        }

        private void EnableRecordingButton()
        {
            RecordOpacity = 1.0;
            RecordEnabled = true;
        }

        /// <summary>
        /// Initial state set by the constructor: only Record and Use are enabled and the clock is
        /// cleared.
        /// </summary>
        public void SetUIWaitingToRecord()
        {
            FileNameLabel = "No file";
            SliderEnabled = false;
            SliderValue = 0;
            SliderMax = 1;
            _currentDuration = 0;
            EnableRecordingButton();
            PauseEnabled = false;
            StopEnabled = false;
            PlayEnabled = false;
            UseEnabled = true;
            DeleteEnabled = false;
        }

        private void SetUIPausedRecording()
        {
            EnableRecordingButton();
            PauseEnabled = false;
            StopEnabled = true;
            PlayEnabled = false;
            UseEnabled = false;
            DeleteEnabled = false;
            SliderEnabled = true;
        }

        public void SetUIWaitingToPlay()
        {
            EnableRecordingButton();

            PlayEnabled = true;
            PauseEnabled = false;
            UseEnabled = true;
            DeleteEnabled = true;
            SliderEnabled = true;

            // When playback is paused only Stop is added, so the player keeps its position and the
            // label stays unchanged.
            if (audioService.PlaybackIsPaused)
            {
                StopEnabled = true;
            }
            else
            {
                // The player is initialised so that its duration can size the slider and the
                // label; for example, 75000 gives "Recorded: 00:01:15".
                audioService.PlayerInitialise();
                SliderMax = audioService.PlayerDuration;
                _currentDuration = SliderMax;
                FileNameLabel = "Recorded: " + String.Format("{0:hh\\:mm\\:ss}", TimeSpan.FromMilliseconds(_currentDuration));
                // With the player not playing, this stops the timer and rewinds a finished player.
                UpdateViewForPlayerState();
                StopEnabled = false;

            }
        }

        public void UpdateViewForPlayerState()
        {
            if (audioService != null)
            {
                if (audioService.IsPlaying)
                {
                    if (update_timer != null)
                    {
                        update_timer.Enabled = true;
                        update_timer.Start();
                    }
                }
                else
                {
                    if (update_timer != null)
                    {
                        update_timer.Stop();
                        update_timer.Enabled = false;
                        // A player that has reached its end is rewound, so the next Play starts
                        // from the beginning.
                        if (audioService.PlayerPosition >= audioService.PlayerDuration)
                        {
                            audioService.PlayerPosition = 0;
                        }
                    }
                }
            }
        }

        public void SetUIPlaying()
        {
            PlayEnabled = false;
            RecordEnabled = false;
            PauseEnabled = true;
            StopEnabled = true;
            UseEnabled = true;
            DeleteEnabled = true;
            SliderEnabled = true;
        }

        // Handle slider behaviour for duration of playback
        public void StartTrackingTouch()
        {
            // Dragging the slider pauses active playback, so the position does not move under the
            // user's finger.
            if (audioService != null && audioService.IsPlaying)
            {
                audioService.PlaybackPause();
                SetUIWaitingToPlay();
            }
        }
        public void StopTrackingTouch(int newValue)
        {
            if (audioService != null && !audioService.IsPlaying && !audioService.IsRecording)
            {
                // Seeks to the slider's bound value and refreshes the time label.
                audioService.PlayerPosition = SliderValue;
                UpdatePlaybackTime();
            }
        }

        // Recording methods
        public void CheckRecordingTime()
        {
            string playStatusLabel;
            if (audioService.RecordingIsPaused)
            {
                playStatusLabel = "Paused";
                RecordOpacity = 1.0;
            }
            else
            {
                playStatusLabel = "Recording";

                // Each tick adds one interval, so ten ticks add one second.
                _currentDuration += _timerInterval;
                //blinking recording opacity indicator
                float opacity = (float)_currentDuration / (float)1000;
                opacity = (float)(opacity - Math.Truncate(opacity));
                opacity -= 0.5f;
                opacity = Math.Abs(opacity);
                opacity += 0.5f;
                RecordOpacity = opacity;
                Logger.Info("Alpha = " + RecordOpacity.ToString());
            }

            // With the one-hour limit, below 3540 s the label shows the clock on a normal
            // background.
            if (_maxDurationInSeconds <= 0 || ((_currentDuration / 1000) < (_maxDurationInSeconds - 60)))
            {
                FileNameLabel = playStatusLabel + ": " + String.Format("{0:hh\\:mm\\:ss}", TimeSpan.FromMilliseconds((_currentDuration)));
                RaiseSetBackgroundColour("Transparent");
            }
            else
            {
                // Past 3600 s the recording is stopped, saved and reported, using the last label
                // text.
                if (((_currentDuration / 1000) > _maxDurationInSeconds))
                {
                    StopRecordingAndSave();
                    MessageBox.ShowMessage(Resources.MicrophoneEndOfRecording + FileNameLabel);
                }
                else
                {
                    if ((_currentDuration / 1000) > (_maxDurationInSeconds - 60))
                    {
                        // For example, 3570 s elapsed gives "30 seconds remaining." on the error
                        // colour.
                        FileNameLabel = playStatusLabel + ": " + (int)(_maxDurationInSeconds - (_currentDuration / 1000)) + " seconds remaining.";
                        RaiseSetBackgroundColour("Red");
                    }
                }
            }
        }
        
        /// <summary>
        /// Rewinds the player before SetUIWaitingToPlay initialises it and reads its duration,
        /// which also stops the timer.
        /// </summary>
        public void StopRecordingAndSave()
        {
            StopRecording();
            audioService.PlayerPosition = 0;
            SetUIWaitingToPlay();
        }

        public void StopRecording()
        {
            audioService.RecordFinish();
            RaiseSetBackgroundColour("Transparent");
            RaiseEvent(RecordingStopped);
        }

        // for partial survey

        public bool LoadPartialSurveyRecording(string filePath)
        {
            // _currentDuration is reset even when the file does not exist and false is returned.
            bool retVal = false;
            _currentDuration = 0;
            int extraIndex = 0;
            string folderName = System.IO.Path.GetDirectoryName(filePath);
            string fileNameRoot = System.IO.Path.GetFileNameWithoutExtension(filePath);
            // A root such as "abc.EXTRA.2" becomes "abc", so every piece of the set matches below.
            if (fileNameRoot.Contains(".EXTRA."))
            {
                // strip off the extra suffix so that they are all loaded together as a playlist.
                fileNameRoot = fileNameRoot.Substring(0, fileNameRoot.IndexOf(".EXTRA."));
            }

            if (System.IO.File.Exists(filePath))
            {
                // Each path in the folder that contains the root counts towards extraIndex,
                // including empty files; only files with content add their duration.
                foreach (string s in System.IO.Directory.GetFiles(folderName).Where(f => f.Contains(fileNameRoot)))
                {
                    if (new System.IO.FileInfo(s).Length > 0)
                    {
                        // The path is set first because GetFileDuration takes no argument and
                        // reads the current file.
                        FilePath = s;
                        _currentDuration += audioService.GetFileDuration();
                    }
                    extraIndex++;
                }
                // For example, abc.m4a and abc.EXTRA.1.m4a give extraIndex 2, so the next piece is
                // recorded to abc.EXTRA.2.m4a.
                FilePath = System.IO.Path.Combine(folderName, fileNameRoot + ".EXTRA." + extraIndex.ToString() + ".m4a");
                retVal = true;
            }
            return retVal;
        }

        public void ResumePartialRecording()
        {
            // Resumes at the total duration summed by LoadPartialSurveyRecording, so that method
            // must have run first.
            if (audioService.RecordResumeAt(_currentDuration))
            {
                SetUIRecording();
                UpdateViewForRecordingState();
            }
        }

        private void CheckDeleteDialog()
        {
            // Nothing is asked, and nothing is deleted, when no file path is set.
            if (!String.IsNullOrWhiteSpace(FilePath))
            {
                MessageBox.ShowMessageWithYesNo(Resources.MediaDeleteFile, DeleteCurrentFile);
            }
        }


        /// <summary>
        /// Pauses the player, resets it to position zero and stops the timer.
        /// </summary>
        public void PlayerCompletion(object sender, object e)
        {
            audioService.PlaybackPause();
            ResetPlayerUI();
            update_timer.Stop();
        }

        public void DeleteCurrentFile()
        {
            try
            {
                // Errors from stopping the player are logged and ignored, so the file deletion
                // still goes ahead.
                audioService.PlaybackFinish();
            }
            catch (Exception e)
            {
                Logger.Error("Exception whilst stopping player", e);
            }

            if (System.IO.File.Exists(FilePath))
            {
                try
                {
                    System.IO.File.Delete(FilePath);
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception deleting Android audio file", ex);
                }
            }

            // Clearing the path means a later record click starts without the overwrite prompt.
            FilePath = string.Empty;
            RaiseEvent(CloseMicrophoneDialog);
        }

        private void RaiseSetBackgroundColour(string colourText)
        {
            // Only "Red" selects the error colour; any other text selects the normal one.
            if (colourText == "Red")
            {
                RaiseEvent(SetErrorColour);
            }
            else
            {
                RaiseEvent(SetNormalColour);
            }
        }

        internal bool CombineFiles(string originalSurveyFolder, string partialFileName, out string finalRecordingFileName)
        {
            bool retVal = false;
            finalRecordingFileName = string.Empty;
            // Partials are kept in a folder under PartialsFolder named after the last segment of
            // the original survey folder.
            string partialsFolderName = System.IO.Path.Combine(SolvaTix.FolderHelper.PartialsFolder, System.IO.Path.GetFileName(originalSurveyFolder));

            string baseFileName = System.IO.Path.GetFileName(partialFileName);
            if (baseFileName.Contains(".EXTRA."))
            {
                baseFileName = baseFileName.Substring(0, baseFileName.IndexOf(".EXTRA."));
            }

            // Pieces are ordered by last write time, so the zip lists them in the order they were
            // recorded.
            string[] files = new System.IO.DirectoryInfo(partialsFolderName)
                                .GetFiles()
                                .Where(n => n.Name.Contains(baseFileName))
                                .OrderBy(f => f.LastWriteTime)
                                .Select(f => f.FullName)
                                .ToArray();

            if (files.Length == 0)
            {
                return false;
            }
            // A single piece is returned as it is, without zipping.
            if (files.Length == 1)
            {
                finalRecordingFileName = files[0];
                return true;
            }

            string resultFileNameFullPath = System.IO.Path.Combine(partialsFolderName, baseFileName) + ".zip";
            // Source pieces are deleted only after the zip succeeds; on failure false is returned
            // and the output name stays empty.
            if (SolvaTix.Zip.ZipFiles(files.ToList(), resultFileNameFullPath))
            {
                foreach (string file in files)
                {
                    System.IO.File.Delete(file);
                }
                finalRecordingFileName = resultFileNameFullPath;
                retVal = true;
            }
            return retVal;
        }
    }
}
