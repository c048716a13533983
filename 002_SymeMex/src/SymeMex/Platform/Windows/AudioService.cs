namespace SymeMex.Platform.Windows
{
    /// <summary>
    /// Stand-in for the audio device. The desktop records no audio: it reports no microphone and refuses every recording or
    /// playback request. It is registered so that the microphone view model can be created (the
    /// sync combines partial recordings through it).
    /// </summary>
    public class AudioService : IAudioService
    {
        private string filePath = string.Empty;

        public void SetFilePath(string path) { filePath = path; }
        public string GetFilePath() { return filePath; }
        public double GetFileDuration() { return 0; }
        public bool MicrophoneIsAvailable { get { return false; } }
        public bool RecordingIsPaused { get { return false; } }
        public bool PlaybackIsPaused { get { return false; } }
        public int PlayerDuration { get { return 0; } }
        public int PlayerPosition { get; set; }
        public bool IsRecording { get { return false; } }
        public bool IsPlaying { get { return false; } }
        public bool RecordStart() { return false; }
        public bool RecordPause() { return false; }
        public bool RecordResume() { return false; }
        public bool RecordResumeAt(double insertPoint) { return false; }
        public void RecordFinish() { }
        public void PlayerReset() { }
        public void PlayerInitialise() { }
        public void PlayerUnitialise() { }
        public void PlaybackStart() { }
        public void PlaybackPause() { }
        public void PlaybackResume() { }
        public void PlaybackFinish() { }
        public bool ConcatFiles(string[] audioFiles, string outputFile) { return false; }
        public void EndSession() { }
    }
}
