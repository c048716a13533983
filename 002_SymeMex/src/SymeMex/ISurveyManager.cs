namespace SymeMex
{
    public interface ISurveyManager
    {
        /// <summary>
        /// Device details are only logged here; nothing is returned.
        /// </summary>
        void LogDeviceInfo();
        /// <summary>
        /// Copies any new application data to the database application folder
        /// </summary>
        bool CopyInstallFiles();
        bool CopyUpgradeFiles();
    }
}
