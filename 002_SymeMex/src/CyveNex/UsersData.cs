using SolvaTix;
using SymeMex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace CyveNex
{
    /// <summary>
    /// The interviewers known on this device, kept in Users.xml in the Users folder of the data
    /// folder, and the one logged in. Each user's data sits in Users/&lt;Username&gt;.&lt;Id&gt;, so
    /// the user name is the folder name up to its last '.'.
    /// </summary>
    public class UsersData
    {
        public static UsersData Instance { get; } = new UsersData();

        private List<User> _users = new List<User>();

        private User _loggedInUser;

        private static string UsersFile
        {
            get { return Path.Combine(FolderHelper.UsersFolder, "Users.xml"); }
        }

        /// <summary>
        /// Setting a named user creates that user's folders, since every per-user path follows it.
        /// </summary>
        public User LoggedInUser
        {
            get { return _loggedInUser; }
            set
            {
                _loggedInUser = value;
                if (!string.IsNullOrEmpty(value?.Username))
                {
                    FolderHelper.SetupUserFolders();
                }
            }
        }

        public int Count
        {
            get { return _users.Count; }
        }

        /// <summary>
        /// Reads the users file; a missing or unreadable file leaves no users.
        /// </summary>
        public void Start()
        {
            _users = new List<User>();
            try
            {
                if (FileExists())
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<User>));
                    using (StreamReader reader = new StreamReader(UsersFile))
                    {
                        _users = (List<User>)serializer.Deserialize(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception reading users file", ex);
            }
        }

        public bool FileExists()
        {
            return File.Exists(UsersFile);
        }

        /// <summary>
        /// Writes all users to fileName, or to the users file when fileName is null.
        /// </summary>
        public void SaveData(string fileName)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<User>));
                using (StreamWriter writer = new StreamWriter(fileName ?? UsersFile))
                {
                    serializer.Serialize(writer, _users);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception writing users file", ex);
            }
        }

        /// <summary>
        /// The stored user of that name (case ignored), or null.
        /// </summary>
        public User GetUserDetails(string username)
        {
            return _users.FirstOrDefault(u => string.Equals(u.Username, username, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Stores a user who logged in through the server. A known user keeps its Id, and so its
        /// folder, and its encryption key; the rest is replaced. Returns the stored user.
        /// </summary>
        public User AddOrUpdateUser(User user)
        {
            User stored = GetUserDetails(user.Username);
            if (stored == null)
            {
                _users.Add(user);
                stored = user;
            }
            else
            {
                stored.EncryptedPassword = user.EncryptedPassword;
                stored.HashedPassword = user.HashedPassword;
                stored.Url = user.Url;
                stored.FromSubsServer = user.FromSubsServer;
            }
            SaveData(null);
            return stored;
        }

        public void SetUrl(string username, string url, bool fromSubsServer)
        {
            User user = GetUserDetails(username);
            if (user != null)
            {
                user.Url = url;
                user.FromSubsServer = fromSubsServer;
                SaveData(null);
            }
        }

        /// <summary>
        /// An unknown user gives an empty url and false.
        /// </summary>
        public void GetUrl(string username, out string url, out bool hasSubs)
        {
            User user = GetUserDetails(username);
            url = user?.Url ?? string.Empty;
            hasSubs = user?.FromSubsServer ?? false;
        }

        /// <summary>
        /// Sets the key on the stored user; SaveData writes it out.
        /// </summary>
        public void SetEncryption(string username, string url, string serial, string publicKey)
        {
            User user = GetUserDetails(username);
            if (user != null)
            {
                user.CertificateSerial = serial;
                user.CertificatePublicKey = publicKey;
            }
        }

        /// <summary>
        /// Logs in the stored user with that Id without a password; nobody when none has it.
        /// </summary>
        public void SetLoggedInUser(Guid id)
        {
            LoggedInUser = _users.FirstOrDefault(u => u.Id == id);
        }

        public void ClearLoggedInUser()
        {
            LoggedInUser = null;
        }

        public bool IsLoggedIn()
        {
            return !string.IsNullOrWhiteSpace(LoggedInUser?.Username);
        }

        public string LoggedInUserName()
        {
            return LoggedInUser?.Username ?? string.Empty;
        }

        /// <summary>
        /// Checks the password against a stored user without the server. The user must have been
        /// stored for this url, unless its url came from the subs server. When no stored user
        /// matches, demo mode still lets the login through, with user null.
        /// </summary>
        public bool VerifyLocalUser(string username, string password, string url, ref User user)
        {
            User stored = GetUserDetails(username);
            if (stored != null && Hash.CheckHash(password, stored.HashedPassword) &&
                (stored.FromSubsServer == true || string.Equals(stored.Url, url, StringComparison.OrdinalIgnoreCase)))
            {
                user = stored;
                return true;
            }

            user = null;
            return Settings.Instance.DemoMode;
        }

        /// <summary>
        /// The folder name of a user under DataFolder/Users, e.g. "jsmith.&lt;Id&gt;".
        /// </summary>
        public string UserFolder(User user)
        {
            return user.Username + "." + user.Id.ToString();
        }

        /// <summary>
        /// Empty when nobody is logged in.
        /// </summary>
        public string LoggedInUserFolder
        {
            get { return LoggedInUser == null ? string.Empty : UserFolder(LoggedInUser); }
        }

        /// <summary>
        /// The logged-in user's folder relative to DataFolder (FolderHelper.CustomerFolder); it is
        /// the folder DataFolder/Users/LoggedInUserFolder the upload reads.
        /// </summary>
        public string UserFolderName
        {
            get { return Path.Combine("Users", LoggedInUserFolder); }
        }

        public List<string> GetUserFolderNames()
        {
            return _users.Select(UserFolder).ToList();
        }
    }
}
