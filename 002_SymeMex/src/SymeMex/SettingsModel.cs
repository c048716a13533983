/*
 * Holds application settings in one shared Settings.Instance with built-in defaults, and
 * SettingsWriter persists it as XML in DataFolder/Settings.xml. Load swaps Instance for the
 * deserialized copy, or for fresh defaults when nothing could be read; Save writes whatever
 * Instance currently is. DemoMode is true only when the branding allows demo surveys and the
 * stored flag is set.
 */
using System;
using System.IO;
using System.Xml.Serialization;
namespace SymeMex
{
    public sealed class Settings
    {
        public static Settings Instance { get; private set; } = new Settings();

        /// <summary>
        /// An explicit static constructor makes the type initialize on first use rather than at a
        /// time the runtime picks, so Instance is built then.
        /// </summary>
        static Settings()
        {
        }

        public int AutoSyncTime { get; set; } = 10;

        public bool AutoSendResponses { get; set; } = true;

        public int SyncNoResponses { get; set; } = 10;

        public int BatteryPercent { get; set; } = 10;

        public bool UseSurveySettings { get; set; } = true;

        public int IdleTimeout { get; set; } = 10;

        public int AutoSubmitTime { get; set; } = 10;

        public string SubmitMessage { get; set; } = string.Empty;

        public int TimeoutMessageTime { get; set; } = 10;

        public string TimeoutMessage { get; set; } = string.Empty;

        public string Url { get; set; } = string.Empty;

        public int StatisticsDays { get; set; } = 14;

        public bool EnableAppTimeout { get; set; } = true;
		
		public Guid BiometricsUser { get; set; } = Guid.Empty;

        public Guid RememberMeUser { get; set; } = Guid.Empty;

        /// <summary>
        /// Private, so XmlSerializer skips it; the public DemoMode property is what goes to XML,
        /// saving the getter's result with the branding check included, which the setter stores on
        /// load.
        /// </summary>
        [NonSerialized]
        private bool bDemoMode = true;

        private Settings()
        {
        }

        /// <summary>
        /// Properties from here on have no initializer and start false, or at the enum's default
        /// for SubmitMessageType.
        /// </summary>
        public bool KioskMode { get; set; }

        public bool UseIdleTimeout { get; set; }

        public bool SubmitPartial { get; set; }

        public bool AutoSubmitLast { get; set; }

        public SubmitMessage SubmitMessageType { get; set; }

        public bool DemoMode
        {
            get
            {
                //demo mode
                return AppData.Branding.ShowDemoSurveys && bDemoMode;
            }

            set
            {
                bDemoMode = value;
            }
        }
        public bool UseSubsServer { get; set; }

        public bool StatsDoDelete { get; set; }

        public bool EnableBiometrics { get; set; }

        public bool RememberMe { get; set; }

        public bool LogVerbose { get; set; }

        /// <summary>
        /// Replaces the static Instance, not this object, so code holding an earlier reference
        /// keeps the old values.
        /// </summary>
        public void Load()
        {
            Instance = SettingsWriter.Load();
            if (Instance == null)
            {
                Instance = new Settings();
            }
        }

        /// <summary>
        /// Writes Settings.Instance, which may be a different object from this one after Load.
        /// </summary>
        public void Save()
        {
            SettingsWriter.Save();
        }

        public bool FileExists()
        {
            return SettingsWriter.FileExists();
        }
    }

    public static class SettingsWriter
    {
        public static bool FileExists()
        {
            return File.Exists(Path.Combine(AppData.DataFolder, "Settings.xml"));
        }

        /// <summary>
        /// Null when the file is absent or reading fails; the error is logged.
        /// </summary>
        public static Settings Load()
        {
            Settings sOut = null;
            try
            {
                string strPath = Path.Combine(AppData.DataFolder, "Settings.xml");

                if (File.Exists(strPath))
                {
                    XmlSerializer reader = new XmlSerializer(typeof(Settings));
                    using (StreamReader file = new StreamReader(strPath))
                        sOut = (Settings)reader.Deserialize(file);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception reading settings file", ex);
            }
            return sOut;
        }

        /// <summary>
        /// Creates the data folder if needed and deletes any old file first; true is the only
        /// return value, and failures surface as exceptions.
        /// </summary>
        public static bool Save()
        {
            string strSurveyFolder = AppData.DataFolder;
            if (!Directory.Exists(strSurveyFolder))
            {
                Directory.CreateDirectory(strSurveyFolder);
            }

            string strPath = Path.Combine(strSurveyFolder, "Settings.xml");

            if (File.Exists(strPath))
            {
                File.Delete(strPath);
            }

            XmlSerializer writer = new XmlSerializer(typeof(Settings));
            // If Serialize throws, the stream is closed and the exception reaches the caller.
            using (FileStream file = File.Create(strPath))
            {
                writer.Serialize(file, Settings.Instance);
            }

            return true;
        }
    }
}
