/*
 * Lets the user point the app at a sync service, either by typing an own-server address or by
 * picking an entry from the list returned by ServerSelectService.ReadServersFromXML. Load reads
 * the current choice from BaseService and Settings. Flipping UseOwnServer refreshes URL,
 * ServerName, ServerList and the page height through UpdatePageFields, then raises
 * SwitchUserServerUI. ValidateAndSave checks and normalises URL, and Save turns an own-server
 * address into the full service URL, writes Settings, and deletes the saved survey when the target
 * changes. IsDirty tracks unsaved edits and is cleared by Load and by a successful Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SymeMex.Localisation;
using SymeMex.Operations.Services;
using SymeMex.UI;

namespace SymeMex.Models
{
    public class SetURLViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by the UseOwnServer and URL setters and by SetSelectedItem; cleared at the end of
        /// Load and after a successful Save.
        /// </summary>
        public bool IsDirty { get; set; }

        #region Constants

        public const string SERVICE_FOLDER = "/OfflineInterviewerService";
        public const string SERVICE_ASMX = "/SyncService.asmx";
        /// <summary>
        /// Full suffix "/OfflineInterviewerService/SyncService.asmx": URLtoServerAddress strips it
        /// and ServerAddressToURL appends it.
        /// </summary>
        public const string SERVICE_FOLDER_ASMX = SERVICE_FOLDER + SERVICE_ASMX;

        #endregion

        #region Properties

        public List<ServerEntry> ServerList { get; set; }

        protected bool _useOwnServer = false;
        public bool UseOwnServer
        {
            get { return _useOwnServer; }
            set
            {
                // Only a real change runs the side effects, so setting the current value again
                // neither reloads fields nor marks the model dirty.
                if (_useOwnServer != value)
                {
                    _useOwnServer = value;
                    RaisePropertyChanged("UseOwnServer");
                    RaisePropertyChanged("UseSubsServer");
                    // Runs before the UI event so the view is switched after URL and the list
                    // already match the new mode.
                    UpdatePageFields();
                    RaiseEvent(SwitchUserServerUI);
                    IsDirty = true;
                }
            }
        }
        /// <summary>
        /// Has no setter of its own; its change notice is raised by the UseOwnServer setter.
        /// </summary>
        public bool UseSubsServer
        {
            get { return !_useOwnServer; }
        }

        private int _pageHeight = 350;
        public int PageHeight
        {
            get
            {
                // Every read rebuilds the page fields, so reading PageHeight can reload the server
                // list and overwrite URL and ServerName; the initial 350 is replaced on the first
                // read.
                UpdatePageFields();
                return _pageHeight;
            }
        }

        /// <summary>
        /// Writing the field directly skips the change notice and IsDirty.
        /// </summary>
        internal string _url;
        public string URL
        {
            get { return _url; }
            set
            {
                if (_url != value)
                {
                    _url = value;
                    RaisePropertyChanged("URL");
                    IsDirty = true;
                }
            }
        }

        private string _serverName;
        public string ServerName
        {
            get { return _serverName; }
            set
            {
                if (_serverName != value)
                {
                    _serverName = value;
                    RaisePropertyChanged("ServerName");
                }
            }
        }

        public string VersionText
        {
             get {   return "Version: " + AppData.Version; }
        }

        public EventHandler SwitchUserServerUI { get; set; }

        public EventHandler LockUseOwnServerUI { get; set; }
        #endregion

        #region Methods

        public void Load()
        {
            // The setter only reacts to a change from the current value (false at start), so in
            // list mode it does nothing and the else branch below must load the list itself.
            UseOwnServer = !BaseService.GetUseSubsServer();

            if (UseOwnServer)
            {
                // In own-server mode Settings holds the full service URL; the suffix and trailing
                // slashes are stripped so only the bare address is edited.
                URL = URLtoServerAddress(Settings.Instance.Url);
            }
            else
            {
                URL = Settings.Instance.Url;
                LoadServerList();
            }

            // Undoes the dirty flag set by the setters above, since nothing has been edited yet.
            IsDirty = false;
        }

        internal void SetSelectedItem(ServerEntry selectedItem)
        {
            IsDirty = true;
            // The entry's Id is stored as the URL, and ReloadServerList then removes that entry
            // from the list and restores ServerName from it.
            URL = selectedItem.Id;
            ServerName = selectedItem.Name;
            ReloadServerList();
        }

        private void UpdatePageFields()
        {
            if (!UseOwnServer)
            {
                LoadServerList();

                // The stored setting is a list server, so the entry matching it is looked up.
                if (Settings.Instance.UseSubsServer)
                {
                    var server = ServerList.Where(s => s.Id == Settings.Instance.Url).FirstOrDefault();

                    if (server != null)
                    {
                        ServerName = server.Name;
                        URL = server.Id;
                    }
                }
                else
                {
                    // The stored setting is an own server, so no list entry is selected.
                    URL = "";
                    ServerName = "None";
                }

                // One row of 40 per listed server on top of 320, e.g. 3 servers give 440.
                _pageHeight = 320 + (ServerList.Count * 40);
            }
            else
            {
                // A stored list-server URL is not an own address, so the field starts blank.
                if (Settings.Instance.UseSubsServer)
                {
                    URL = "";
                }
                else
                {
                    URL = URLtoServerAddress(Settings.Instance.Url);
                }

                _pageHeight = 300;
            }
        }

        public void LoadServerList()
        {
            URL = Settings.Instance.Url; // This must appear before ReloadServerList otherwise the selected server will not be hidden from the list

            ReloadServerList();

            if (ServerList.Count == 0 && !ServerSelectService.DownloadOK)
            {
                // If there are no servers on the list AND the download server list call has not returned ok (so without it the user cannot choose a server), lock the UI into the Use Own Server setting
                RaiseEvent(LockUseOwnServerUI);
            }
        }

        /// <summary>
        /// Populate must run before hide: it resets ServerName to "None", so the name stays "None"
        /// unless an entry matching URL is found and removed.
        /// </summary>
        public void ReloadServerList()
        {
            PopulateServerList();
            HideSelectedServerInList();

            RaisePropertyChanged("ServerList");
        }

        private void PopulateServerList()
        {
            ServerName = "None";
            ServerList = ServerSelectService.ReadServersFromXML();
        }

        public void HideSelectedServerInList()
        {
            // Walks backwards so RemoveAt does not shift entries not yet visited; every entry
            // whose Id equals URL is removed, and with duplicates ServerName ends as the name of
            // the lowest-index match.
            for (int i = ServerList.Count - 1; i >= 0; i--)
            {
                if (URL == ServerList[i].Id)
                {
                    ServerName = ServerList[i].Name;

                    ServerList.RemoveAt(i);
                }
            }
        }

        public bool ValidateAndSave()
        {
            // Save runs only when Validate returns true.
            return this.Validate() && this.Save();
        }

        public bool Validate()
        {
            bool result = true;

            if (UseOwnServer)
            {
                // Writes through the setter so the trimmed or prefixed value appears in the view.
                URL = URL.Trim();

                if (string.IsNullOrWhiteSpace(URL))
                {
                    MessageBox.ShowErrorMessage(Resources.SetURLEnterURLError);
                    result = false;
                }
                else if (!URL.StartsWith("https://") && !URL.StartsWith("http://"))
                {
                    if (URL.Contains("://"))
                    {
                        result = false;
                        MessageBox.ShowErrorMessage(Resources.SetURLInvalidURL);
                    }
                    else
                    {
                        URL = "https://" + URL;
                    }
                }
            }
            else
            {
                // An empty URL here means no list entry has been chosen.
                if (string.IsNullOrWhiteSpace(URL))
                {
                    MessageBox.ShowErrorMessage("Please choose a server from the list.");
                    result = false;
                }
            }

            return result;
        }

        public bool Save()
        {
            bool result = false;
            try
            {
                string strURL = string.Empty;

                if (UseOwnServer)
                {
                    // Own mode stores the full service URL; a list entry's Id is stored as it is.
                    strURL = ServerAddressToURL(URL);
                }
                else
                {
                    strURL = URL;
                }

                //Delete the saved survey if the URL changes
                if (strURL != Settings.Instance.Url || UseOwnServer == Settings.Instance.UseSubsServer)
                {
                    // The second test is true when the mode differs from the stored one, because
                    // UseSubsServer is the inverse of UseOwnServer, so switching mode deletes the
                    // survey even with an unchanged URL.
                    SurveySaveFile.Delete();
                }

                Settings.Instance.Url = strURL.Trim();
                Settings.Instance.UseSubsServer = !UseOwnServer;               
                Settings.Instance.Save();
                Logger.Info(Resources.SetURLUpdateMessage);
                result = true;
                IsDirty = false;
            }
            catch (Exception ex)
            {
                // On any failure the result stays false and IsDirty is left as it was.
                Logger.Error("Exception saving URL", ex);
            }
            return result;
        }

        public static string URLtoServerAddress(string strURL)
        {
            // The suffix match ignores case, e.g. "srv/OfflineInterviewerService/SyncService.asmx"
            // becomes "srv"; a loop then removes all trailing slashes, so "srv//" becomes "srv".
            if (strURL.ToLower().EndsWith(SERVICE_FOLDER_ASMX.ToLower()))
            {
                strURL = strURL.Substring(0,
                    strURL.Length - SERVICE_FOLDER_ASMX.Length);
            }
            //Remove trailing slashes
            while (strURL.EndsWith("/"))
            {
                strURL = strURL.Substring(0, strURL.Length - 1);
            }

            return strURL;
        }

        public static string ServerAddressToURL(string strURL)
        {
            // Backslashes become slashes, then one trailing slash is dropped, e.g.
            // "srv\OfflineInterviewerService\" becomes "srv/OfflineInterviewerService".
            strURL = strURL.Replace("\\", "/");

            //Remove trailing slashes
            if (strURL.EndsWith("/"))
            {
                strURL = strURL.Remove(strURL.Length - 1, 1);
            }

            //Add the service folder to the end
            if (!string.IsNullOrWhiteSpace(strURL) &&
                strURL.ToLower().EndsWith(SERVICE_FOLDER.ToLower(),
                    StringComparison.CurrentCulture))
            {
                // A bare service folder is cut off so the append below does not double it; the
                // example becomes "srv".
                strURL = strURL.Substring(0, strURL.Length - SERVICE_FOLDER.Length);
            }

            if (!string.IsNullOrWhiteSpace(strURL) &&
                !strURL.ToLower().EndsWith(SERVICE_FOLDER_ASMX.ToLower(),
                    StringComparison.CurrentCulture))
            {
                // The example ends as "srv/OfflineInterviewerService/SyncService.asmx"; a blank
                // address stays blank.
                strURL = strURL + SERVICE_FOLDER_ASMX;
            }

            return strURL;
        }
        #endregion
    }
}
