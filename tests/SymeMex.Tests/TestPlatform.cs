/*
 * Answers the app's device and battery questions with fixed values, except for the data folder and
 * the charge percent, which tests read and set through public fields. NewSurveyFolder creates an
 * empty survey folder under a fresh id for tests that need one.
 */
using System;
using System.IO;
using SolvaTix;
using SymeMex.Platform;

namespace SymeMex.Tests
{
    /// <summary>
    /// The device the tests run on: a data folder of its own, a battery whose charge a test sets.
    /// </summary>
    class TestDevice : IDevice, IBattery
    {
        public DeviceType Type = DeviceType.WPF;
        /// <summary>
        /// Each instance gets its own folder under the temp path, named with a new Guid, so tests
        /// never share data files.
        /// </summary>
        public string Folder = Path.Combine(Path.GetTempPath(), "symemextests", Guid.NewGuid().ToString());
        /// <summary>
        /// Tests lower this to check the battery threshold; the battery getter reads it on every
        /// call.
        /// </summary>
        public int Percent = 100;
        public DeviceType GetDeviceType() { return Type; }
        public string GetDeviceName() { return "test"; }
        public string DataFolder() { return Folder; }
        public int GetOSVersionNumber() { return 10; }
        public string GetOSVersionName() { return "test"; }
        public int GetDeviceWidth() { return 1024; }
        public int RemainingChargePercent { get { return Percent; } }
        public BatteryStatus Status { get { return BatteryStatus.Discharging; } }
        public PowerSource PowerSource { get { return PowerSource.Battery; } }
        public bool IsPowerSaving { get { return false; } }

        public static string NewSurveyFolder(out Guid surveyId)
        {
            // The id is handed back through the out parameter so the test can name the survey it
            // just made.
            surveyId = Guid.NewGuid();
            string folder = Path.Combine(FolderHelper.SurveyFolder, surveyId.ToString());
            // CreateDirectory also succeeds when the folder already exists.
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
