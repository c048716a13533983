/*
 * Brings the local JSI runtime up to date: CheckAssets updates the sync label and calls
 * JSIGetLatestVersion, which compares the installed version.txt with the one in the built-in
 * assets, copies the built-in copy when it is newer, then asks the server whether anything later
 * exists. When the server reports a byte count, JSIDownload pulls the archive in chunks into a
 * resumable partial file, unzips it to a temp folder and moves it over the installed JSI folder.
 * The built-in assets are the fallback whenever a download fails or no version.txt is left on
 * disk, and errors end in the catch blocks of CheckAssets.
 */
using System;
using System.IO;
using System.Threading;
using SymeMex.Localisation;
using SymeMex.Operations;
using CyveNex.WebServices;

namespace SymeMex.Operations.Services
{
    public class AssetUpdateService : BaseService
    {
        /// <summary>
        /// Entry point for the asset check. A token that is already cancelled ends it before any
        /// label change or server call. Every exception is logged and swallowed here, so callers
        /// get no failure signal.
        /// </summary>
        internal static void CheckAssets(CancellationToken token)
        {
            Logger.Info("Started");

            if (token.IsCancellationRequested)
            {
                return;
            }

            try
            {
                SolvaTix.DispatchAdapter.Invoke(() =>
                {
                    SyncModel.SyncLabelText = Resources.SyncLabelUpdatingAssets;
                });

                Logger.Info("Checking for latest version of JSI");
                JSIGetLatestVersion();
            }
            catch (OperationCanceledException)
            {
                // Cancellation reaches here from JSIDownload, which checks the token of
                // SyncModel.TokenSource before each chunk. The partial file is left on disk for a
                // later resume.
                SyncModel.SyncLabelText = Resources.SyncLabelCancelled;
                Logger.Info("Asset Retrieval Cancelled.");
            }
            catch (Exception ex)
            {
                // This also covers a malformed version string, which makes the Version constructor
                // in JSIGetLatestVersion throw.
                Logger.Error("Exception whilst getting updated assets", ex);
            }
        }

        /// <summary>
        /// Both version strings come from GetVersionNumber, so a missing or unreadable file counts
        /// as 1.0.0.
        /// </summary>
        internal static void JSIGetLatestVersion()
        {
            Logger.Info("Started");
            string fileVersion = JSIFileNumber();
            string assetVersion = JSIAssetFileNumber();

            // Compare the build-in version first as we may need it below.
            if (new Version(assetVersion).CompareTo(new Version(fileVersion)) > 0)
            {
                Logger.Info("Version in built-in assets " + assetVersion + " is newer than installed version " + fileVersion + ". Upgrading.");
                SolvaTix.FolderHelper.CopyAssetToData("JSInterviewer");
                // From here on the server is asked about versions later than the built-in one. For
                // example, installed 2.0.5 with built-in 2.1.0 leads to a copy and then a query
                // for anything after 2.1.0.
                fileVersion = assetVersion;
            }

            SyncServiceSoapClient client = GetCurrentUserConnection();
            Logger.Info("Checking server for later version than than " + fileVersion + "...");

            // A positive result is the size in bytes of a newer archive. The reply code is only
            // examined when no download is offered.
            int bytesToDownload = client.AssetCheckForUpdate(GetUserInfo(CyveNex.UsersData.Instance.LoggedInUser), AssetType.JSI, fileVersion, out ReplyCode eReplyCode);
            if (bytesToDownload > 0)
            {
                Logger.Info("Server version is more recent than " + fileVersion + ". Download required.");
                if (!JSIDownload(bytesToDownload))
                {
                    // The built-in copy replaces whatever is installed, even when the installed
                    // version was newer than the built-in one.
                    Logger.Info("Server download failed: state of code uncertain. Installing version "+ assetVersion+" from built-in assets.");
                    SolvaTix.FolderHelper.CopyAssetToData("JSInterviewer");
                }
            }
            else if (eReplyCode == ReplyCode.SUCCESS)
            {
                Logger.Info("JSI Version " + fileVersion + " is the latest on the server, OR the server has reached download limit for the day. Not Downloading.");
            }
            else
            {
                Logger.Info("Unexpected return code while checking for latest JSI version: " + eReplyCode.ToString());
            }

            // Final sanity check - after all that is there a JSI on the disk?
            if (!File.Exists(Path.Combine(SolvaTix.FolderHelper.GetJavascriptFolderAbsolutePath((int) JSType.JSI),
                "version.txt")))
            {
                // This check runs after every path above, including a server check that only
                // logged an unexpected code, so a missing version.txt always ends with the
                // built-in copy in place.
                Logger.Info("No JSI Version found on disk. Installing version " + assetVersion + " from built-in assets.");
                SolvaTix.FolderHelper.CopyAssetToData("JSInterviewer");
            }
        }

        /// <summary>
        /// Returns true only when the full archive was received, unzipped and moved into place. A
        /// partial file from an earlier run is resumed rather than restarted. The partial file is
        /// kept only when too few bytes arrived, so the next call can continue from its length.
        /// </summary>
        internal static bool JSIDownload(int bytesToDownload)
        {
            bool success = false;
            Logger.Info("Started");

            string partialFile = Path.Combine(SolvaTix.FolderHelper.DownloadProgramFolder, "JSI.zip.partial");
            string tempFolder = Path.Combine(SolvaTix.FolderHelper.DownloadProgramFolder, "JSITemp");
            int bytesDownloaded = 0;

            FileInfo fi = new FileInfo(partialFile);
            if (fi != null && fi.Exists)
            {
                bytesDownloaded = (int)fi.Length; // should be less than 2Gb
                Logger.Info("JSIManager partial file exists. Resuming download from " + bytesDownloaded + "bytes");
            }

            // When the partial file already holds the full size, no request is made and the method
            // goes straight to unzipping.
            if (bytesDownloaded < bytesToDownload)
            {
                FileMode mode;
                // Example: a partial file of 100000 bytes for a 250000-byte archive opens in
                // Append mode, and the first request starts at offset 100000. With no partial
                // file, the file is created afresh.
                if (bytesDownloaded == 0)
                {
                    mode = FileMode.Create;
                }
                else
                {
                    mode = FileMode.Append;
                }
                ReplyCode eReplyCode = ReplyCode.UNKNOWNFAILURE;

                SyncServiceSoapClient client = GetCurrentUserConnection();
                using (FileStream f = File.Open(partialFile, mode))
                {
                    BinaryWriter writer = new BinaryWriter(f);

	                do
	                {
		                // This throws OperationCanceledException out of the method. The using
		                // block closes the file, so the bytes written so far stay on disk for a
		                // resume.
		                SyncModel.TokenSource.Token.ThrowIfCancellationRequested();
		                byte[] buffer = null;
		                try
		                {
			                // Requests up to ChunkSize bytes starting at the current offset, so
			                // each chunk lands directly after the bytes already on disk.
			                buffer = client.AssetDownloadSection(GetUserInfo(CyveNex.UsersData.Instance.LoggedInUser),
				                AssetType.JSI, bytesDownloaded, SolvaTix.FileChunking.ChunkSize, out eReplyCode);
		                }
		                catch (Exception ex)
		                {
			                Logger.Error("Exception calling GetSurveySection", ex);
			                eReplyCode = ReplyCode.UNKNOWNFAILURE;
		                }

		                if (eReplyCode != ReplyCode.SUCCESS) // play it safe: download all good or redownload (preferably from cold start)
		                {
			                break;
		                }

		                // A null buffer with a success code also stops the loop. The byte-count
		                // check below then decides whether the file is complete.
		                if (buffer != null)
		                {
			                writer.Write(buffer, 0, buffer.Length);
			                bytesDownloaded += buffer.Length;
                            buffer = null;
		                }
		                else
		                {
			                break;
		                }
	                }
	                while (bytesDownloaded < bytesToDownload);
                }
            }

            Logger.Info("JSI Download done. Checking file size");
            if (bytesDownloaded >= bytesToDownload)
            {
                try
                {
                    Logger.Info("All bytes downloaded. Unzipping JSI file");
                    // The temp folder is emptied first so files from an earlier failed unzip
                    // cannot mix into this one.
                    if (Directory.Exists(tempFolder))
                    {
                        Directory.Delete(tempFolder, true);
                    }
                    Directory.CreateDirectory(tempFolder);

                    // If unzipping returns false, success stays false but the finally block still
                    // deletes the partial file, so the next attempt downloads from zero.
                    if (SolvaTix.Zip.UnZipFiles(partialFile, tempFolder))
                    {
                        Logger.Info("JSI unzipped. Moving to data folder.");

                        string newJSIRootFolder = Path.Combine(AppData.DataFolder, "JSInterviewer");

                        // Remove the existing folder if it's there
                        if (Directory.Exists(SolvaTix.FolderHelper.GetJavascriptFolderAbsolutePath((int)JSType.JSI)))
                        {
                            Logger.Info("Deleting existing JSI Folder.");
                            // Directory.Move throws when its destination already exists, so the
                            // installed folder has to go before the move.
                            Directory.Delete(SolvaTix.FolderHelper.GetJavascriptFolderAbsolutePath((int)JSType.JSI), true);
                        }
                        // Create the folder if it's not there
                        if (!Directory.Exists(newJSIRootFolder))
                        {
                            Logger.Info("Creating JSI Folder root path.");
                            Directory.CreateDirectory(newJSIRootFolder);
                        }

		                Logger.Info("Moving " + tempFolder +" to " + SolvaTix.FolderHelper.GetJavascriptFolderAbsolutePath((int) JSType.JSI));
                        Directory.Move(tempFolder, SolvaTix.FolderHelper.GetJavascriptFolderAbsolutePath((int)JSType.JSI));

                        // Completed as expected
                        success = true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception while moving JSI files into place.", ex);
                    success = false;
                }
                finally
                {
	                // Clean up after ourselves
                    if (File.Exists(partialFile))
                    {
                            // Once all bytes have arrived, the partial file is removed on every
                            // path, including failure, because a complete but unusable archive
                            // cannot be resumed.
                            File.Delete(partialFile);
                    }
                    if (Directory.Exists(tempFolder))
                    {
                        Directory.Delete(tempFolder, true);
                    }
                }
            }
            else
            {
                // The partial file stays on disk, so the next call resumes from its length.
                Logger.Info("JSI download error. Too few bytes downloaded.");
            }
            return success;

        }
        /// <summary>
        /// Reads the installed JSI version. AppVersion.GetJSIVersion reports this same value.
        /// </summary>
        public static string JSIFileNumber()
        {
            return GetVersionNumber(Path.Combine(SolvaTix.FolderHelper.GetJavascriptFolderAbsolutePath((int)JSType.JSI), "version.txt"));
        }

        public static string JSIAssetFileNumber()
        {
            // Without a built-in runtime this is the default version, so the server is still asked.
            return GetVersionNumber(Path.Combine(SolvaTix.AssetManager.GetFolder(), "JSInterviewer",
                ((int)JSType.JSI).ToString(),"version.txt") );
        }

        /// <summary>
        /// Reads a version string from a file and returns 1.0.0 when the file is missing or cannot
        /// be read. A single leading non-digit is stripped, so v2.3.1 becomes 2.3.1.
        /// </summary>
        public static string GetVersionNumber(string versionFile)
        {
            // Default value - no version file, or wouldn't run at all
            string result = "1.0.0";
            try
            {
                if (File.Exists(versionFile))
                {
                    result = File.ReadAllText(versionFile);
                    // Note version prefix letter is legacy, not to be used
                    if (!char.IsDigit(result.ToCharArray()[0]))
                    {
                        result = result.Remove(0, 1);
                    }
                }
            }
            catch (Exception ex)
            {
                // An empty file also lands here, because indexing its first character throws.
                Logger.Error("Could not read JSI version file.", ex);
                // An unreadable version file counts as none.
                result = "1.0.0";
            }

            return result;
        }
    }
}
