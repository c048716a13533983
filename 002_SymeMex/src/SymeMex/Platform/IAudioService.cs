namespace SymeMex.Platform
{
    /// <summary>
    /// Recording and playback of one audio file whose path is set through SetFilePath.
    /// </summary>
    public interface IAudioService
    {
        void SetFilePath(string path);
        string GetFilePath();
        double GetFileDuration();
        bool MicrophoneIsAvailable { get; }
        bool RecordingIsPaused { get; }
        bool PlaybackIsPaused { get; }
        int PlayerDuration { get; }
        int PlayerPosition { get; set; }
        bool IsRecording { get; }
        bool IsPlaying { get; }
        bool RecordStart();    
        bool RecordPause();
        bool RecordResume();
        /// <summary>
        /// insertPoint gives the point in the recording where recording resumes.
        /// </summary>
        bool RecordResumeAt(double insertPoint);
        void RecordFinish();    
        void PlayerReset();           // Stop any audio playback in progress.
        void PlayerInitialise();      // Initialise Player and load next audio track.   
        void PlayerUnitialise();      // Unload any existing playback file.
        void PlaybackStart();         // start playback from current position.
        void PlaybackPause();         // Pause playback (after audio stop);
        void PlaybackResume();        // Resume playback (after pausing)
        void PlaybackFinish();        // Audio finished at posisiotn zero or end of track
        /// <summary>
        /// Joins audioFiles in array order into outputFile and reports success as a bool.
        /// </summary>
        bool ConcatFiles(string[] audioFiles, string outputFile);
        void EndSession();
    }
}
