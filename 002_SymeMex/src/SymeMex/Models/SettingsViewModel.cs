/*
 * Binds the settings screen to the single shared Settings.Instance. Every property reads the
 * stored value, and every setter writes it straight back and raises a change notification, so the
 * view model keeps no copy of its own. Changes take effect in memory at once and reach storage
 * only through SaveAllSettings, which hands off to SettingsWriter and turns any exception into a
 * logged false. SetDefaults and LoadDetails push whole-screen refreshes. SetSubmitMessageText
 * refreshes the one derived flag, SubmitMessageEnabled, which no setter notifies on its own.
 */
using System;

namespace SymeMex.Models
{
    /// <summary>
    /// The settings screen edits Settings.Instance through these properties; SaveAllSettings
    /// writes it out when the screen is left.
    /// </summary>
    public class SettingsViewModel : BaseViewModel
    {
        public bool IsExitingScreen { get; set; }

        /// <summary>
        /// Each setter below follows the same pattern: it writes to Settings.Instance first and
        /// then raises the notification under the property's own name, so a binding that re-reads
        /// on the event sees the new value.
        /// </summary>
        public bool AutoSendResponses
        {
            get { return Settings.Instance.AutoSendResponses; }
            set
            {
                Settings.Instance.AutoSendResponses = value;
                RaisePropertyChanged("AutoSendResponses");
            }
        }

        public int AutoSyncTime
        {
            get { return Settings.Instance.AutoSyncTime; }
            set
            {
                Settings.Instance.AutoSyncTime = value;
                RaisePropertyChanged("AutoSyncTime");
            }
        }

        public int SyncNoResponses
        {
            get { return Settings.Instance.SyncNoResponses; }
            set
            {
                Settings.Instance.SyncNoResponses = value;
                RaisePropertyChanged("SyncNoResponses");
            }
        }

        public bool KioskMode
        {
            get { return Settings.Instance.KioskMode; }
            set
            {
                Settings.Instance.KioskMode = value;
                RaisePropertyChanged("KioskMode");
            }
        }

        public bool UseSurveySettings
        {
            get { return Settings.Instance.UseSurveySettings; }
            set
            {
                Settings.Instance.UseSurveySettings = value;
                RaisePropertyChanged("UseSurveySettings");
            }
        }

        public bool UseIdleTimeout
        {
            get { return Settings.Instance.UseIdleTimeout; }
            set
            {
                Settings.Instance.UseIdleTimeout = value;
                RaisePropertyChanged("UseIdleTimeout");
            }
        }

        public int IdleTimeout
        {
            get { return Settings.Instance.IdleTimeout; }
            set
            {
                Settings.Instance.IdleTimeout = value;
                RaisePropertyChanged("IdleTimeout");
            }
        }

        public bool SubmitPartial
        {
            get { return Settings.Instance.SubmitPartial; }
            set
            {
                Settings.Instance.SubmitPartial = value;
                RaisePropertyChanged("SubmitPartial");
            }
        }

        public bool AutoSubmitLast
        {
            get { return Settings.Instance.AutoSubmitLast; }
            set
            {
                Settings.Instance.AutoSubmitLast = value;
                RaisePropertyChanged("AutoSubmitLast");
            }
        }

        public int AutoSubmitTime
        {
            get { return Settings.Instance.AutoSubmitTime; }
            set
            {
                Settings.Instance.AutoSubmitTime = value;
                RaisePropertyChanged("AutoSubmitTime");
            }
        }

        /// <summary>
        /// SubmitMessageEnabled is computed from this value, but this setter raises only
        /// SubmitMessageType, so the screen has to call SetSubmitMessageText (or LoadDetails) for
        /// the enabled state to follow.
        /// </summary>
        public SubmitMessage SubmitMessageType
        {
            get { return Settings.Instance.SubmitMessageType; }
            set
            {
                Settings.Instance.SubmitMessageType = value;
                RaisePropertyChanged("SubmitMessageType");
            }
        }

        public string SubmitMessage
        {
            get { return Settings.Instance.SubmitMessage; }
            set
            {
                Settings.Instance.SubmitMessage = value;
                RaisePropertyChanged("SubmitMessage");
            }
        }

        public int TimeoutMessageTime
        {
            get { return Settings.Instance.TimeoutMessageTime; }
            set
            {
                Settings.Instance.TimeoutMessageTime = value;
                RaisePropertyChanged("TimeoutMessageTime");
            }
        }

        public string TimeoutMessage
        {
            get { return Settings.Instance.TimeoutMessage; }
            set
            {
                Settings.Instance.TimeoutMessage = value;
                RaisePropertyChanged("TimeoutMessage");
            }
        }

        public bool EnableAppTimeout
        {
            get { return Settings.Instance.EnableAppTimeout; }
            set
            {
                Settings.Instance.EnableAppTimeout = value;
                RaisePropertyChanged("EnableAppTimeout");
            }
        }

        /// <summary>
        /// Only a custom submit message is typed in.
        /// </summary>
        public bool SubmitMessageEnabled { get { return SubmitMessageType == SymeMex.SubmitMessage.eCustom; } }

        /// <summary>
        /// Shows the current settings; an empty name refreshes every binding.
        /// </summary>
        public void LoadDetails()
        {
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Raises the change for the derived SubmitMessageEnabled flag alone, so bindings re-read
        /// it after SubmitMessageType changes; for example, switching to eCustom makes it true.
        /// </summary>
        public void SetSubmitMessageText()
        {
            RaisePropertyChanged("SubmitMessageEnabled");
        }

        /// <summary>
        /// The defaults of SettingsModel.cs for the values on this screen.
        /// </summary>
        public void SetDefaults()
        {
            // Each assignment goes through its property setter, so the value lands in
            // Settings.Instance and notifies at once; nothing is saved until SaveAllSettings runs.
            AutoSendResponses = true;
            AutoSyncTime = 10;
            SyncNoResponses = 10;
            KioskMode = false;
            UseSurveySettings = true;
            UseIdleTimeout = false;
            IdleTimeout = 10;
            SubmitPartial = false;
            AutoSubmitLast = false;
            AutoSubmitTime = 10;
            // With eDefault, SubmitMessageEnabled becomes false, but nothing has notified bindings
            // of that yet.
            SubmitMessageType = SymeMex.SubmitMessage.eDefault;
            SubmitMessage = string.Empty;
            TimeoutMessageTime = 10;
            TimeoutMessage = string.Empty;
            EnableAppTimeout = true;
            // The empty-name refresh also covers SubmitMessageEnabled, which none of the setters
            // above raises.
            LoadDetails();
        }

        /// <summary>
        /// Returns whatever SettingsWriter.Save reports; an exception from the writer never
        /// escapes, so callers can treat false as the single failure signal.
        /// </summary>
        public bool SaveAllSettings()
        {
            try
            {
                return SettingsWriter.Save();
            }
            catch (Exception ex)
            {
                // The exception goes to the log with the message, and the caller sees only false.
                Logger.Error("Exception saving settings", ex);
                return false;
            }
        }
    }
}
