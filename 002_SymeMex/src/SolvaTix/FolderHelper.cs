/*
 * Sets up and locates the per-user data folders and keeps small text marker files inside a survey
 * folder. The folder paths are rebuilt on each read from AppData.DataFolder and
 * UsersData.Instance.UserFolderName, so they follow whichever user is current at that moment.
 * SetupUserFolders has to run before anything writes into those folders, because WriteFile does
 * not create missing directories. The pause state is held as a marker file, and the name, version
 * and server path are each held as a separate .ini file read back whole.
 */
using SymeMex;
using CyveNex;
using System;
using System.IO;
using WebServices = CyveNex.WebServices;

namespace SolvaTix
{
    public static partial class FolderHelper
    {
        /// <summary>
        /// Each call is a no-op for a folder that already exists, so this can run again on every
        /// start without touching existing content.
        /// </summary>
        public static void SetupUserFolders()
        {
            Logger.Info("Creating folders");
            CreateFolder(Path.Combine(AppData.DataFolder, "Users"));
            CreateFolder(CustomerFolder);
            CreateFolder(SurveyFolder);
            CreateFolder(PartialsFolder);
            CreateFolder(DownloadFolder);
            CreateFolder(DownloadProgramFolder);
            CreateFolder(ResponsesFolder);
        }

        public static void CreateFolder(string folderName)
        {
            if (!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
            }
        }

        /// <summary>
        /// Reading this property also creates DataFolder and its Users subfolder if they are
        /// missing, so the returned path always exists afterwards.
        /// </summary>
        public static string UsersFolder
        {
            get
            {
                string userDirectory = Path.Combine(AppData.DataFolder, "Users");
                if (!Directory.Exists(AppData.DataFolder))
                    Directory.CreateDirectory(AppData.DataFolder);

                if (!Directory.Exists(userDirectory))
                    Directory.CreateDirectory(userDirectory);

                return userDirectory;
            }
        }

        /// <summary>
        /// DataFolder/Users/&lt;user folder&gt; of the logged-in user, the folder the upload and
        /// Respondents reach as Users + UserFolder(user). Every per-user path below is built from
        /// this one.
        /// </summary>
        public static string CustomerFolder
        {
            get
            {
                return Path.Combine(AppData.DataFolder, UsersData.Instance.UserFolderName);
            }
        }

        public static string SurveyFolder
        {
            get
            {
                // Like the other per-user getters below, this is recomputed on every read from
                // CustomerFolder, so it changes when the current user's folder name changes.
                return Path.Combine(CustomerFolder, "Surveys");
            }
        }

        public static string PartialsFolder
        {
            get
            {
                return Path.Combine(CustomerFolder, "Partials");
            }
        }

        public static string ResponsesFolder
        {
            get
            {
                return Path.Combine(CustomerFolder, "Results");
            }
        }

        public static string DownloadFolder
        {
            get
            {
                return Path.Combine(CustomerFolder, "Download");
            }
        }

        public static string DownloadProgramFolder
        {
            get
            {
                return Path.Combine(CustomerFolder, "DownloadProgram");
            }
        }

        public static string GetSurveyFolder()
        {
            return SurveyFolder;
        }

        public static string GetDemoSurveyFolder()
        {
            string returnValue = AssetManager.GetFolder();
            returnValue = Path.Combine(returnValue, "DemoSurveys");
            Logger.Info("Demo Survey folder = " + returnValue);
            return returnValue;
        }

        public static bool SurveyPaused(string folder)
        {
            return File.Exists(Path.Combine(folder, "Paused.ini"));
        }


        /// <summary>
        /// The pause flag is the marker file itself: Paused writes an empty Paused.ini, and any
        /// other state deletes it. SurveyPaused only checks whether the file exists.
        /// </summary>
        public static void SetPaused(string folder, WebServices.InterviewingState status)
        {
            if (status == WebServices.InterviewingState.Paused)
            {
                WriteFile(folder, "Paused.ini", string.Empty);
            }
            else
            {
                string path = Path.Combine(folder, "Paused.ini");
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }

        public static string Name(string folder)
        {
            return FolderHelper.ReadFile(folder, "Name.ini");
        }

        public static void SetName(string folder, string name)
        {
            FolderHelper.WriteFile(folder, "Name.ini", name);
        }

        public static string Version(string folder)
        {
            return ReadFile(folder, "Version.ini");
        }

        public static void SetVersion(string folder, string version)
        {
            WriteFile(folder, "Version.ini", version);
        }

        public static string ServerPath(string folder)
        {
            return ReadFile(folder, "ServerPath.ini");
        }

        public static void SetServerPath(string folder, string serverPath)
        {
            WriteFile(folder, "ServerPath.ini", serverPath);
        }

        public static bool VersionExists(string folder)
        {
            return File.Exists(Path.Combine(folder, "Version.ini"));
        }

        /// <summary>
        /// Returns an empty string unless the folder exists and holds a Name.ini, even when
        /// fileName itself exists. For example, Version returns "" for a folder with Version.ini
        /// but no Name.ini, while VersionExists returns true for it. The whole file is returned as
        /// written, with no trimming.
        /// </summary>
        private static string ReadFile(string folder, string fileName)
        {
            string returnValue = string.Empty;
            if (Directory.Exists(folder))
            {
                if (File.Exists(Path.Combine(folder, "Name.ini")))
                {
                    string path = Path.Combine(folder, fileName);
                    if (File.Exists(path))
                    {
                        using (StreamReader sReader = new StreamReader(path))
                        {
                            returnValue = sReader.ReadToEnd();
                        }
                    }
                }
            }


            return returnValue;
        }

        /// <summary>
        /// Replaces any existing content, since append is false. The folder must already exist;
        /// otherwise StreamWriter throws DirectoryNotFoundException.
        /// </summary>
        private static void WriteFile(string folder, string fileName, string value)
        {
            using (StreamWriter sWriter = new StreamWriter(Path.Combine(folder, fileName), false))
            {
                sWriter.Write(value);
            }
        }
    }
}
