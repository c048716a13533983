/*
 * Wraps System.IO.Compression to build, unpack and inspect zip archives, and logs failures through
 * Logger. ZipFiles and UnZipFiles catch every exception and report false, while ZipFullFolder lets
 * exceptions through to its caller. CheckContents reads entry names only, without extracting, to
 * report whether an archive holds attachment files or email-alert files.
 */
using System;
using System.IO;
using System.IO.Compression;
using SymeMex;
using System.Collections.Generic;


namespace SolvaTix
{
	public static class Zip
	{

        /// <summary>
        /// Entries are named by file name only, so inputs with the same name in different folders
        /// become duplicate entries. Create mode fails if the output already exists. Any exception
        /// is logged and gives false, and an archive this call began is deleted, so no part-written
        /// zip is left to be uploaded or to block the retry.
        /// </summary>
        public static bool ZipFiles(List<String> inputFiles, String outputPathAndFile)
        {
            // This is set only once Open succeeds, so the cleanup below never deletes a file that
            // existed before the call, such as an archive that Create mode refused to overwrite.
            bool bCreated = false;
            try
            {
                using (ZipArchive newFile = ZipFile.Open(outputPathAndFile, ZipArchiveMode.Create))
                {
                    bCreated = true;
                    foreach (String file in inputFiles)
                    {
                        newFile.CreateEntryFromFile(file, Path.GetFileName(file), CompressionLevel.Optimal);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Caught Error during zipping", e);
                if (bCreated)
                {
                    File.Delete(outputPathAndFile);
                }
                return false;
            }

        }

        public static bool ZipFullFolder(string folderName, string outPathname)
        {
            ZipFile.CreateFromDirectory(folderName, outPathname, CompressionLevel.Optimal, true);
            return File.Exists(outPathname);
        }

        public static bool UnZipFiles(String zipPathAndFile, String outputFolder)
        {
            try
            {
                if (!File.Exists(zipPathAndFile))
                {
                    Logger.Info("Unzip: file not exist:" + zipPathAndFile);
                    return false;
                }

                // Directory.CreateDirectory rejects an empty path, so an empty folder name skips
                // this step.
                if (outputFolder.Length > 0)
                {
                    Directory.CreateDirectory(outputFolder);
                }

                using (ZipArchive archive = ZipFile.Open(zipPathAndFile, ZipArchiveMode.Read))
                {
                    // This overload throws if a target file already exists. That lands in the
                    // catch and gives false, possibly after some entries have already been
                    // written.
                    archive.ExtractToDirectory(outputFolder);
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Caught Error during unzipping", e);
                return false;
            }


        }

        public static void CheckContents(String zipPathAndFile, out bool bContainsAttachments, out bool bContainsEmailAlerts)
        {
            // Both start false, so a missing or unreadable archive reports neither kind.
            bContainsAttachments = false;
            bContainsEmailAlerts = false;
            
            try
            {
                if (!File.Exists(zipPathAndFile))
                {
                    Logger.Info("Unzip: file not exist:" + zipPathAndFile);
                    return;
                }

                using (ZipArchive archive = ZipFile.Open(zipPathAndFile, ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry file in archive.Entries)
                    {
                        // Folder entries have an empty Name and count as neither kind. For
                        // example, a.jpg sets attachments, x.EmailAlerts sets alerts, and
                        // r.soiresponse sets nothing. EndsWith here is case-sensitive.
                        string fileName = Path.GetFileName(file.Name);
                        if (fileName != string.Empty && !fileName.EndsWith(".soiresponse")
                            && !fileName.EndsWith(".EmailAlerts"))
                            bContainsAttachments = true;
                        else if (fileName != string.Empty && fileName.EndsWith(".EmailAlerts"))
                            bContainsEmailAlerts = true;

                    }
                }

            }
            catch (Exception e)
            {
                Logger.Error("Caught Error while checking for attachments", e);
            }
             
        }
	}


}
