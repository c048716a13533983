/*
 * Navigation result codes as int constants from 20000 to 20030, grouped as page moves, file and
 * survey load errors, and identifier combinations; every value is distinct.
 */
namespace WebServer
{
    public static class InterviewerCodes
    {
        /// <summary>
        /// Page moves and page actions run consecutively from 20000 to 20008.
        /// </summary>
        public const int ID_NAVIGATE_BACK = 20000;
        public const int ID_NAVIGATE_RESET = 20001;
        public const int ID_NAVIGATE_NEXT = 20002;
        public const int ID_NAVIGATE_CLOSE = 20003;
        public const int ID_NAVIGATE_SAVE = 20004;
        public const int ID_NAVIGATE_RESET_PAGE = 20005;
        public const int ID_NAVIGATE_PRINT = 20006;
        public const int ID_NAVIGATE_ERROR = 20007;
        public const int ID_NAVIGATE_NO_ACTION = 20008;
        public const int ID_NAVIGATE_QUOTA_FAILED = 20009;
        /// <summary>
        /// Together with 20027 to 20030 below, these cover every non-empty mix of user, system and
        /// interviewer ids.
        /// </summary>
        public const int ID_NAVIGATE_USER_ID = 20010;
        public const int ID_NAVIGATE_SYSTEM_ID = 20011;
        public const int ID_NAVIATE_USER_AND_SYSTEM_IDS = 20012;
        public const int ID_NAVIGATE_LOAD_DATA_FAILED = 20013;
        public const int ID_NAVIGATE_LOAD_RAW_FAILED = 20014;
        public const int ID_NAVIGATE_FILE_NOT_FOUND = 20015;
        public const int ID_NAVIGATE_FILE_TOO_LARGE = 20016;
        public const int ID_NAVIGATE_NOT_A_SURVEY_FILE = 20017;
        public const int ID_NAVIGATE_INVALID_PUBLISH_TYPE = 20018;
        public const int ID_NAVIGATE_OLD_SURVEY = 20019;
        /// <summary>
        /// 20020 is not assigned, so the sequence jumps from 20019 to 20021.
        /// </summary>
        public const int ID_NAVIGATE_INVALID_QUESTION = 20021;
        public const int ID_NAVIGATE_FATAL_ERROR = 20022;
        public const int ID_NAVIGATE_TRANSFER = 20023;
        public const int ID_NAVIGATE_REDRAW_PAGE = 20024;
        public const int ID_NAVIGATE_DISPLAY_ERROR = 20025;
        /// <summary>
        /// 20026 is likewise unassigned, between 20025 and 20027.
        /// </summary>
        public const int ID_NAVIGATE_INTERVIEWER_ID = 20027;
        public const int ID_NAVIGATE_INTERVIEWER_AND_USER_IDS = 20028;
        public const int ID_NAVIGATE_INTERVIEWER_AND_SYSTEM_IDS = 20029;
        public const int ID_NAVIGATE_ALL_THREE_IDS = 20030;
    }
}
