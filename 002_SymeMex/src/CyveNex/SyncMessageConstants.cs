namespace CyveNex
{
    /// <summary>
    /// Window message codes exchanged with CyveNex.exe.
    /// </summary>
    public static class SyncMessageConstants
    {
        // Windows Messages
        public const int WM_USER = 1024;

        // Commands (messages sent to CyveNex.exe)
        public const int WM_USER_EXIT = 4024;
        /// <summary>
        /// A command's success reply is its own code plus 100, for example 4025 becomes 4125.
        /// </summary>
        public const int WM_USER_LOGIN = 4025;
        public const int WM_USER_LOGOUT = 4026;
        public const int WM_USER_RESULTS = 4027;
        public const int WM_USER_PRESENT_SURVEY = 4028;
        public const int WM_USER_SURVEY_UPDATE = 4030;
        public const int WM_USER_STARTUP = 4031;
        /// <summary>
        /// 4146 takes success 4147 directly instead of adding 100.
        /// </summary>
        public const int WM_USER_CLEAR_SETTINGS = 4146;     // Clear local settings & users file
        public const int WM_USER_REMOTE_LOGIN = 4150;       // Like login, but just refreshes the partial results
        public const int WM_USER_REMOTE_LOGOUT = 4151;      // Like logout, but just refreshes the partial results
        
        // Results (response from CyveNex.exe for the command was a success)
        public const int WM_USER_EXIT_SUCCESS = 4124;
        public const int WM_USER_LOGIN_SUCCESS = 4125;
        /// <summary>
        /// Login failure is the command code plus 200.
        /// </summary>
        public const int WM_USER_LOGIN_FAILED = 4225;
        public const int WM_USER_LOGOUT_SUCCESS = 4126;
        public const int WM_USER_RESULTS_SUCCESS = 4127;
        public const int WM_USER_PRESENT_SURVEY_SUCCESS = 4128;
        public const int WM_USER_SURVEY_UPDATE_SUCCESS = 4130;
        public const int WM_USER_STARTUP_SUCCESS = 4131;
        public const int WM_USER_CLEAR_SETTINGS_SUCCESS = 4147;
        /// <summary>
        /// 4152 and 4153 acknowledge that remote login or logout started; the outcome arrives later
        /// as 4154 to 4159.
        /// </summary>
        public const int WM_USER_REMOTE_LOGIN_START_SUCCESS = 4152;
        public const int WM_USER_REMOTE_LOGOUT_START_SUCCESS = 4153;
        /// <summary>
        /// Download key start acknowledgement; its outcome codes are 4163 to 4165.
        /// </summary>
        public const int WM_USER_DOWNLOAD_KEY_START_SUCCESS = 4162;
        
        // Background asynchronous process status
        public const int WM_USER_SURVEY_UPDATE_FOUND = 4132;
        public const int WM_USER_SURVEY_UPDATE_COMPLETE = 4133;
        public const int WM_USER_SURVEY_UPDATE_NO_CONNECTION = 4134;
        public const int WM_USER_SURVEY_UPDATE_FAILED = 4142;
        public const int WM_USER_SURVEY_UPDATE_LOGIN_FAILED = 4143;
        public const int WM_USER_SURVEY_UPDATE_TIMEOUT = 4161;

        public const int WM_USER_RESULTS_FOUND = 4135;
        public const int WM_USER_RESULTS_COMPLETE = 4136;
        public const int WM_USER_RESULTS_NO_CONNECTION = 4137;
        public const int WM_USER_RESULTS_UPLOAD_FAILED = 4144;
        public const int WM_USER_RESULTS_UPLOAD_LOGIN_FAILED = 4145;
        public const int WM_USER_RESULTS_UPLOAD_MISSING_SURVEY = 4160;

        public const int WM_USER_CLEAR_SETTINGS_COMPLETE = 4148;
        public const int WM_USER_CLEAR_SETTINGS_FAILED = 4149;

        public const int WM_USER_REMOTE_LOGIN_SUCCESS = 4154;
        public const int WM_USER_REMOTE_LOGIN_FAILED = 4155;
        public const int WM_USER_REMOTE_LOGIN_NO_CONNECTION = 4156;
        /// <summary>
        /// 4538 and 4539 are far from the other remote login codes, so new codes must be checked
        /// against every listed value.
        /// </summary>
        public const int WM_USER_REMOTE_LOGIN_INVALID_USER = 4538;
        public const int WM_USER_REMOTE_LOGIN_URL_NOT_SET = 4539;

        public const int WM_USER_REMOTE_LOGOUT_SUCCESS = 4157;
        public const int WM_USER_REMOTE_LOGOUT_FAILED = 4158;
        public const int WM_USER_REMOTE_LOGOUT_NO_CONNECTION = 4159;

        public const int WM_USER_DOWNLOAD_KEY_SUCCESS = 4163;
        public const int WM_USER_DOWNLOAD_KEY_FAILED = 4164;
        public const int WM_USER_DOWNLOAD_KEY_NO_CONNECTION = 4165;

        // Start process (login/update/report) statuses
        public const int WM_USER_LOGIN_NO_USERS_FILE = 4138;
        public const int WM_USER_LOGIN_NO_SETTINGS_FILE = 4139;
        public const int WM_USER_NOT_LOGGED_IN = 4140;

        // Exit program indications
        public const int WM_USER_EXIT_COMPLETE = 4325;
        /// <summary>
        /// The 4300 range marks program exit, separately from replies to the exit command.
        /// </summary>
        public const int WM_USER_CANCELLED = 4326;

        /// <summary>
        /// Settings codes start at 4424 and their replies at 4524, the same plus 100 pattern.
        /// </summary>
        public const int WM_USER_SETTINGS_START = 4424;                 // Start the settingsprect
        public const int WM_USER_SETTINGS_CANCEL = 4425;                // Cancel the settingsproc

        public const int WM_USER_SETTINGS_START_SUCCESS = 4524;         // Success of settings builds
        public const int WM_USER_SETTINGS_START_FAILED = 4525;          // Failure of settings build; stop the process
        public const int WM_USER_SETTINGS_UPDATING_USERS = 4534;        // User list is being updated (downloaded)
        public const int WM_USER_SETTINGS_UPDATING_SETTINGS = 4535;     // Settings file is being updated (downloaded)
        public const int WM_USER_SETTINGS_UPDATE_COMPLETE_SUCCESS = 4536;       // Settings are updated
        /// <summary>
        /// Failure of the settings update after the download steps.
        /// </summary>
        public const int WM_USER_SETTINGS_UPDATE_COMPLETE_FAILED = 4537;
    }
}
