/*
 * Exposes version strings and a verbose-logging switch that is stored in Settings.Instance.
 */
using System;
using SymeMex.Localisation;
using SymeMex.Operations.Services;
using SymeMex.UI;

namespace SymeMex.Models
{
    public class SupportViewModel : BaseViewModel
    {
        public string VersionText
        {
            get { return "Application Version: " + AppData.Version; }
        }

        public string JSIVersionText
        {
            get { return "JavaScript Version: " + AppData.JSIVersion; }
        }

        public bool UseVerboseLogging
        {
            get { return Settings.Instance.LogVerbose; }
            set
            {
                // Reloads the stored settings before comparing, so the save happens only when the
                // stored value actually changes.
                Settings.Instance.Load();
                if (Settings.Instance.LogVerbose != value)
                {
                    Settings.Instance.LogVerbose = value;
                    Settings.Instance.Save();
                }
            }
        }
    }
}
