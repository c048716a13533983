/*
 * Drives app start-up in the data folder and lists the surveys available on the device. Initialise
 * creates the data folder, copies install assets when the folder has no subfolders, refreshes
 * upgrade assets, records the app version, loads settings, and sets up user folders unless demo
 * mode is on. GetListSurveys and GetSurveys turn the survey and partials folders into SurveyData
 * entries sorted with CompareNatural, which orders digit runs by their numeric value.
 * CopyAssetFile, CopyInstallFiles and LogDeviceInfo are virtual, so a platform subclass can
 * override them. ShouldGoToLogin reads the same Settings to decide whether the login page is
 * needed.
 */
using Microsoft.Web.WebView2.Wpf;

using Newtonsoft.Json;

using SolvaTix;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Shapes;
using System.Xml.Serialization;

using static System.Environment;

using Path = System.IO.Path;


namespace SymeMex
{
    //Manager handles the platform specific survey access
    public class SurveyManager : ISurveyManager
    {
        private static SurveyManager instance;
        public static SurveyManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SurveyManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Any exception stops the remaining steps, is logged, and Initialise returns normally, so
        /// later steps such as loading settings can be skipped.
        /// </summary>
        public void Initialise()
        {
            try
            {
                Logger.Info("Start");
                LogDeviceInfo();
                var appVersion = AppData.Version;
                var dataFolder = AppData.DataFolder;
                Logger.Info("VERSION:" + appVersion);

                Logger.Info("Data Folder:" + dataFolder);

                var firstRun = false;

                if (!System.IO.Directory.Exists(dataFolder))
                {
                    Logger.Info($"Directory does not exist =" + dataFolder);
                    System.IO.Directory.CreateDirectory(dataFolder);
                }

                // An empty data folder counts as a first run, including a folder that was just
                // created; files at the top level do not count, only subfolders.
                if (System.IO.Directory.GetDirectories(dataFolder).Length == 0)
                {
                    firstRun = true;
                }

                if (firstRun)
                {
                    CopyInstallFiles();
                }

                // Runs on every start, not only on the first, so bundled system pages are
                // refreshed each time.
                CopyUpgradeFiles();

                // Create a version file containing the current version number.
                var currentVersion = string.Empty;
                var fileName = System.IO.Path.Combine(dataFolder, "Version.txt");

                // On a first run Version.txt is not written here. On the next start the missing
                // file leaves currentVersion empty, which differs from the app version, so the
                // file is written then.
                if (!firstRun)
                {
                    try
                    {
                        currentVersion = System.IO.File.ReadAllText(fileName);

                        // A leading non-digit character, such as a "v" prefix, is dropped before
                        // the comparison.
                        if (currentVersion.Length > 0 && false == Char.IsDigit(currentVersion.ToCharArray()[0]))
                            currentVersion = currentVersion.Remove(0, 1);
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                        Logger.Info("Version file not found");
                    }

                    if (currentVersion != appVersion)
                    {
                        Logger.Info($"UPGRADE VERSION {currentVersion} TO {appVersion}.");
                        // File.Delete does not throw when the file is missing.
                        System.IO.File.Delete(fileName);
                        System.IO.File.WriteAllText(fileName, appVersion);
                    }
                }

                //Read settings.
                Settings.Instance.Load();

                CyveNex.UsersData.Instance.Start();

                //make sure demo surveys are not enabled when their parent interviewer has been enabled
                if (!AppData.Branding.ShowDemoSurveys)
                {
                    // Turning demo mode off here overrides the value just loaded from settings.
                    Settings.Instance.DemoMode = false;
                }

                if (Settings.Instance.DemoMode)
                {
                    Logger.Info("GetDemoVersion:TRUE");
                }
                else
                {
                    Logger.Info("GetDemoVersion:FALSE");
                    // User folders are set up only outside demo mode.
                    FolderHelper.SetupUserFolders();
                }

                Logger.Info("Survey Manager Initialise complete");
            }
            catch (System.Exception _e)
            {
                Logger.Error("SURVEY MANAGER INITIALISE", _e);
            }
        }

        /// <summary>
        /// Finds response zips named &lt;surveyId&gt;.&lt;responseId&gt;.zip in the responses
        /// folder and returns each response id. Files whose second dot-separated part is not a GUID
        /// are skipped. A missing responses folder makes GetFiles throw, and this method does not
        /// catch that.
        /// </summary>
        internal static List<Guid> GetUnsentResponseIds(Guid surveyId)
        {
            var result = new List<Guid>();

            var unsentResponseZipFiles = System.IO.Directory.GetFiles(FolderHelper.ResponsesFolder, $"{surveyId.ToString()}.*.zip").ToList();

            if (unsentResponseZipFiles != null && unsentResponseZipFiles.Count > 0)
            {
                foreach (var s in unsentResponseZipFiles)
                {
                    var respId = Guid.Empty;
                    // GUID text contains no dots, so Split('.')[1] is the response id whenever the
                    // file name follows the pattern.
                    Guid.TryParse(Path.GetFileName(s).Split('.')[1], out respId);

                    if (respId != Guid.Empty)
                    {
                        result.Add(respId);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true when the login page is needed: demo mode is off and either RememberMe is
        /// off or the saved login cannot be retrieved. It also turns demo mode off when branding
        /// hides demo surveys, which changes Settings as a side effect.
        /// </summary>
        public static bool ShouldGoToLogin()
        {
            // This forces the Login page to not be shown if
            // Demo surveys are not enabled
            if (!AppData.Branding.ShowDemoSurveys)
            {
                Settings.Instance.DemoMode = false;
            }

            var ShowLogin = false;

            if (Settings.Instance.DemoMode)
            {
                Logger.Info($"Demo mode is enables. Showing Survey List.");
                ShowLogin = false;
            }
            else
            {
                if (!Settings.Instance.RememberMe)
                {
                    Logger.Info($"Demo mode is false. RememberMe  not enabled. Going to Login page.");
                    ShowLogin = true;
                }
                else
                {

                    if (!Utils.Locator.Login.RetrieveLogin())
                    {
                        Logger.Info($" RememberMe enabled but cannot retrieve login details. Going to Login page.");
                        ShowLogin = true;
                    }
                    else
                    {
                        Logger.Info($"RememberMe enabled and login retrieved from Settings. Going straight to Survey List.");
                        ShowLogin = false;
                    }
                }
            }

            return ShowLogin;
        }


        /// <summary>
        /// Lists the surveys from SurveyFolder sorted by display name with CompareNatural, so
        /// "Survey 2" comes before "Survey 10". If sorting fails, the failure is logged and the
        /// list is returned as it stands.
        /// </summary>
        public List<CyveNex.SurveyData> GetListSurveys()
        {
            var dataSurveys = GetSurveys(FolderHelper.SurveyFolder);

            if (0 < dataSurveys.Count)
            {
                try
                {
                    dataSurveys.Sort((a, b) => { return SurveyManager.CompareNatural(a.displayname, b.displayname); });
                }
                catch (Exception sortEx)
                {
                    Logger.Error($"Exception while sorting surveys: {sortEx?.ToString()}");
                }
            }

            return dataSurveys;
        }

        /// <summary>
        /// The candidates are the subfolder names of folder plus the names of non-empty subfolders
        /// of PartialsFolder, with duplicates removed by Union. Each candidate is then checked and
        /// built against FolderHelper.SurveyFolder, not folder, so a name that exists only under
        /// partials is left out.
        /// </summary>
        public static List<CyveNex.SurveyData> GetSurveys(string folder)
        {
            var dataSurveys = new List<CyveNex.SurveyData>();

            if (System.IO.Directory.Exists(folder))
            {
                // Created here so that the GetDirectories call on it below does not fail on a
                // missing folder.
                if (!System.IO.Directory.Exists(FolderHelper.PartialsFolder))
                {
                    System.IO.Directory.CreateDirectory(FolderHelper.PartialsFolder);
                }

                var surveyFolderNames = new List<string>(System.IO.Directory.GetDirectories(folder)
                        .Select(System.IO.Path.GetFileName)
                        .Union(System.IO.Directory.GetDirectories(FolderHelper.PartialsFolder).Where(d => System.IO.Directory.GetFiles(d).Any()).Select(System.IO.Path.GetFileName))
                    );

                foreach (var folderName in surveyFolderNames)
                {
                    try
                    {
                        // Folder names starting with ~ are skipped.
                        if (!folderName.StartsWith("~"))
                        {
                            var hasPartials = Utils.Locator.Partials.HasPartials(folderName);
                            var paused = false;
                            var hasMsf = false;
                            var hasQuotas = false;
                            var quotaCounts = "";

                            if (System.IO.Directory.Exists(System.IO.Path.Combine(FolderHelper.SurveyFolder, folderName)))
                            {
                                paused = FolderHelper.SurveyPaused(System.IO.Path.Combine(FolderHelper.SurveyFolder, folderName));
                                hasMsf = System.IO.Directory.GetFiles(System.IO.Path.Combine(FolderHelper.SurveyFolder, folderName), "*.msf").Count() > 0;

                                // A survey is listed when it has partials, or when it is not
                                // paused and has at least one .msf file.
                                if (hasPartials || (paused == false && hasMsf == true))
                                {
                                    string strSurveyName = folderName;

                                    var msf = string.Empty;
                                    var id = System.Guid.Empty;
                                    // Id stays Guid.Empty when the folder name is not a GUID.
                                    Guid.TryParse(Path.GetFileName(folderName), out id);

                                    if (System.IO.Directory.Exists(System.IO.Path.Combine(FolderHelper.SurveyFolder, folderName)))
                                    {
                                        var msfs = new List<string>(System.IO.Directory.GetFiles(System.IO.Path.Combine(FolderHelper.SurveyFolder, folderName), "*.msf"));
                                        // When there are several .msf files, those ending in
                                        // _t.msf are dropped: a.msf and a_t.msf leave a.msf. If
                                        // every one of them ends in _t.msf, msf becomes null.
                                        if (msfs.Count > 1)
                                        {
                                            msfs = msfs.Where(f => !f.EndsWith("_t.msf")).ToList();
                                        }

                                        msf = msfs.FirstOrDefault();

                                        strSurveyName = SolvaTix.FolderHelper.Name(System.IO.Path.Combine(FolderHelper.SurveyFolder, folderName));
                                        if (string.IsNullOrWhiteSpace(strSurveyName))
                                        {
                                            strSurveyName = folderName;
                                        }

                                        // Quota counts are looked up only for surveys that have
                                        // quotas; otherwise QuotaCounts stays empty.
                                        hasQuotas = Quotas.HasQuotas(folderName);
                                        if (hasQuotas)
                                        {
                                            quotaCounts = Quotas.QuotaCounts(folderName);
                                        }
                                    }

                                    dataSurveys.Add(new CyveNex.SurveyData { folder = System.IO.Path.Combine(FolderHelper.SurveyFolder, folderName), name = strSurveyName, displayname = strSurveyName, msf = msf, HasPartials = hasPartials, HasQuotas = hasQuotas, QuotaCounts = quotaCounts, Id = id });
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure for one folder drops only that survey.
                        Logger.Error("Exception in GetSurveys", ex);
                    }
                }
            }

            return dataSurveys;
        }

        /// <summary>
        /// True only in demo mode when no surveys are listed; it lists and sorts the folders on
        /// each call.
        /// </summary>
        public bool UsePackedSurveys()
        {
            var demo = false;

            if (Settings.Instance.DemoMode && GetListSurveys().Count == 0)
            {
                demo = true;
            }

            return demo;
        }

        // Numeric-aware sorting.
        public static int CompareNatural(string strA, string strB)
        {
            // Walks both strings in runs. Text runs compare case-insensitively in the current
            // culture, and digit runs compare by numeric value ignoring leading zeros. When values
            // are equal, the run with more leading zeros sorts first, so "a01" comes before "a1".
            // A string that runs out first sorts first, so "" sorts before any non-empty string. A
            // null argument throws inside the try, is logged, and the result is 0.
            int iA = 0;
            int iB = 0;

            int nDiff = 0; // Resolution if strings match and are the same length.

            try
            {
                // walk the two strings getting chunks of text and numbers and compare them...
                while (iA < strA.Length && iB < strB.Length)
                {
                    bool isDigitA = char.IsDigit(strA, iA);
                    bool isDigitB = char.IsDigit(strB, iB);

                    if (isDigitA != isDigitB)
                    {
                        // When the strings differ in kind at their very first character, a plain
                        // culture compare decides, as for "2abc" against "abc"; after the first
                        // character, a digit sorts before text.
                        if (iA == 0 && iB == 0)
                        {
                            return String.Compare(strA, strB, StringComparison.CurrentCultureIgnoreCase);
                        }
                        else
                        {
                            return isDigitA ? -1 : 1;
                        }
                    }
                    if (!isDigitA && !isDigitB)
                    {	// Consume whole text segment and do a Compare ...
                        int imA = iA + 1;
                        while (imA < strA.Length && !char.IsDigit(strA, imA)) imA++;

                        int imB = iB + 1;
                        while (imB < strB.Length && !char.IsDigit(strB, imB)) imB++;

                        // Runs are compared whole, so "ab1" against "abc1" is decided by "ab"
                        // against "abc".
                        int res = string.Compare(strA.Substring(iA, imA - iA), strB.Substring(iB, imB - iB), StringComparison.CurrentCultureIgnoreCase);
                        if (0 != res) return res;

                        iA = imA;
                        iB = imB;
                    }
                    else
                    {	// Compare whole number sequences ...

                        // Skip all leading zeros ...
                        bool foundA = false;
                        // Afterwards foundA is true if a non-zero digit was reached, with iA
                        // pointing at it, and false if the run held only zeros.
                        do
                        {
                            if (strA[iA] == '0')
                            {
                                iA++;
                            }
                            else
                            {
                                foundA = true;
                            }
                        } while ((foundA == false) && iA < strA.Length && char.IsDigit(strA, iA));

                        bool foundB = false;
                        do
                        {
                            if (strB[iB] == '0')
                            {
                                iB++;
                            }
                            else
                            {
                                foundB = true;
                            }
                        } while (foundB == false && iB < strB.Length && char.IsDigit(strB[iB]));

                        // A run of only zeros is smaller than any run that contains a non-zero
                        // digit.
                        if (foundA != foundB)
                        {
                            return foundA == true?1:-1;
                        }

                        if (foundA == true && foundB == true)
                        {	// Numbers are matched without leading zeros.
                            int nResult = 0;
                            isDigitA = iA < strA.Length && char.IsDigit(strA[iA]);
                            isDigitB = iB < strB.Length && char.IsDigit(strB[iB]);
                            // Steps through both runs together and keeps the first differing
                            // digit, but a longer run wins first. For 2 against 10, 2 vs 1 records
                            // 1, then A runs out while B still has a digit, so the result is -1.
                            while (isDigitA && isDigitB)
                            {
                                if (strA[iA] != strB[iB] && nResult == 0) // If we have met our value and the strings not the same then test.
                                    nResult = (strA[iA] < strB[iB]) ? -1 : 1;

                                iA++; iB++;

                                isDigitA = iA < strA.Length && char.IsDigit(strA[iA]);
                                isDigitB = iB < strB.Length && char.IsDigit(strB[iB]);
                            }

                            if (isDigitA != isDigitB)
                            {
                                return isDigitA ? 1 : -1;
                            }

                            if (nResult != 0)
                                return nResult;
                        }

                        // Equal values with different counts of leading zeros leave the indexes
                        // apart. The first such case is remembered and used only if nothing else
                        // differs: for "a01" against "a1", iA is 3 and iB is 2, so nDiff becomes
                        // -1.
                        if (iA != iB && nDiff == 0)
                        {
                            nDiff = iA > iB?-1:1;
                        }
                    }
                }


                // If one string still has characters left, the other ran out first and sorts
                // before it.
                if (iA < strA.Length || iB < strB.Length)
                {
                    return iA < strA.Length?1:-1;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception: Failed to compare: " + strA + ", " + strB, ex);
            }

            if (nDiff != 0)
                return nDiff;

            return 0;
        }

        /// <summary>
        /// Empty hook: Initialise calls it before logging the version, and a platform subclass can
        /// override it to log device details.
        /// </summary>
        public virtual void LogDeviceInfo()
        {

        }

        /// <summary>
        /// Copies when the target is missing, or always when bOnlyIfNotExist is false. The old
        /// target is deleted only after the asset has opened, so a missing asset leaves it in
        /// place. Copying stops when the asset's stream reaches its end.
        /// </summary>
        public virtual void CopyAssetFile(string strfile, string fileto, bool bOnlyIfNotExist)
        {
            if (!System.IO.File.Exists(fileto) || (bOnlyIfNotExist == false)) // Copy if doesn't exist or requested to do so any way.
            {
                int count;
                byte[] buffer = new byte[65535];
                using (System.IO.Stream reader = AssetManager.Open(strfile))
                {
                    if (System.IO.File.Exists(fileto))
                    {
                        System.IO.File.Delete(fileto);
                    }

                    using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(System.IO.File.Open(fileto, System.IO.FileMode.Create)))
                    {
                        do
                        {
                            // The last Read returns 0, so the final pass writes nothing and ends
                            // the loop.
                            count = reader.Read(buffer, 0, 65535);
                            writer.Write(buffer, 0, count);
                        }
                        while (count > 0);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the first-run assets: Settings.xml only if it is absent, the JSInterviewer files,
        /// and, on Android in demo mode, the two demo surveys. Returns false if any copy throws;
        /// files copied before the failure stay in place.
        /// </summary>
        public virtual bool CopyInstallFiles()
        {
            var result = false;

            try
            {
                string strFileTo = string.Empty;

                strFileTo = Path.Combine(AppData.DataFolder, "Settings.xml");
                CopyAssetFile("Settings.xml", strFileTo, true);

                FolderHelper.CopyAssetToData("JSInterviewer"); // This will copy only if it doesn't exist.

                if (AppData.Platform == Platform.DeviceType.Android && Settings.Instance.DemoMode)
                {
                    FolderHelper.CopyAssetToData("DemoSurveys/DemoSurvey1"); // This will copy only if it doesn't exist.
                    FolderHelper.CopyAssetToData("DemoSurveys/DemoSurvey2"); // This will copy only if it doesn't exist.
                }

                result = true;
            }
            catch (Exception e)
            {
                Logger.Error("Exception while copying new files", e);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Runs on every start. The landing pages are copied each time. When branding allows
        /// setting the server URL, the bundled server list is copied if absent and a download is
        /// attempted; a failure there is logged without failing the method. On Android the Help,
        /// About and Statistics pages are copied too.
        /// </summary>
        public bool CopyUpgradeFiles()
        {

            var result = false;

            try
            {
                FolderHelper.CopyAssetToData(SolvaTix.Constants.LANDING_PAGES_FOLDER); // This will copy. As these are system files then should be allowed to be overwritten as every release may be different.

                if (AppData.Branding.ShowSetURL)
                {
                    try
                    {
                        CopyAssetFile(ServerSelectService.FileName, Path.Combine(AppData.DataFolder, ServerSelectService.FileName), true);
                        ServerSelectService.DownloadServerXmlFromUrl(10);
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Exception while copying Server XML", e);
                    }
                }

                if (AppData.Platform == Platform.DeviceType.Android)
                {
                    FolderHelper.CopyAssetToData("WebPages/Help"); // This will copy. As these are system files then should be allowed to be overwritten as every release may be different.
                    FolderHelper.CopyAssetToData("WebPages/About"); // This will copy. As these are system files then should be allowed to be overwritten as every release may be different.
                    FolderHelper.CopyAssetToData("WebPages/Statistics"); // This will copy. As these are system files then should be allowed to be overwritten as every release may be different.
                }

                result = true;
            }
            catch (Exception e)
            {
                Logger.Error("Exception while copying new files", e);
                result = false;
            }

            return result;
        }
    }
}
