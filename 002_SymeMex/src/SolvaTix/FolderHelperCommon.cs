/*
 * Copies bundled assets into the app's data folder and finds bundled HTML pages. CopyAssetToData
 * walks an asset folder recursively through AssetManager, mirroring it under DataFolder and
 * overwriting files. GetHtmlFile reads a page from the WebPages asset folder and returns its
 * folder as a base location for relative links.
 */
using SymeMex;
using System;
using System.IO;

namespace SolvaTix
{
    public static partial class FolderHelper
    {
        /// <summary>
        /// With version 3 this gives DataFolder/JSInterviewer/3 plus a trailing separator, so a
        /// file name can be appended directly. The default gives the folder named 0.
        /// </summary>
        public static string GetJavascriptFolderAbsolutePath(int version = 0)
        {
            return Path.Combine(AppData.DataFolder,"JSInterviewer" , version.ToString()) + Path.DirectorySeparatorChar;
        }

        public static bool CopyAssetToData(string rootfrom)
        {
            return CopyAssetToData(rootfrom, rootfrom);
        }

        /// <summary>
        /// The result is true in every case; failures show only in the log. An exception stops the
        /// remaining entries of this call. A failure inside a recursive call is caught there, so
        /// the parent keeps copying its other entries.
        /// </summary>
        public static bool CopyAssetToData(string rootfrom, string rootto)
        {
            try
            {
                //get root folder
                string root = AppData.DataFolder;
                root = Path.Combine(root, rootto);
                if (!Directory.Exists(root))
                {
                    Directory.CreateDirectory(root);
                }

                //loop through all files
                string[] files = AssetManager.ListFiles(rootfrom);
                byte[] buffer = new byte[4095];
                foreach (string file in files)
                {
                    //see if this is a folder
                    string[] subFiles = AssetManager.ListFiles(Path.Combine(rootfrom, file));
                    // An entry counts as a folder only when AssetManager lists children for it. An
                    // entry with no children goes down the file path.
                    if (subFiles.Length > 0)
                    {
                        //it is a folder, recur
                        CopyAssetToData(Path.Combine(rootfrom, Path.GetFileName(file)), Path.Combine(rootto, Path.GetFileName(file)));
                    }
                    else
                    {
                        //it is a file
                        string datafilename = Path.Combine(root, Path.GetFileName(file));

                        //remove original if exists
                        if (File.Exists(datafilename))
                        {
                            File.Delete(datafilename);
                        }

                        //copy file
                        using (Stream stream = AssetManager.Open(Path.Combine(rootfrom, Path.GetFileName(file))))
                        {
                            using (FileStream fs = System.IO.File.Open(datafilename, System.IO.FileMode.Create))
                            {
                                BinaryWriter bw = new BinaryWriter(fs);
                                int numBytesToRead;
                                // Each pass writes exactly the bytes just read. The last Read
                                // returns 0, which writes nothing and ends the loop.
                                do
                                {
                                    numBytesToRead = stream.Read(buffer, 0, 4095);
                                    bw.Write(buffer, 0, numBytesToRead);
                                } while (numBytesToRead > 0);
                            }
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                Logger.Error("CopyAssetToData:exception ", exc);
            }
            return true;
        }

        /// <summary>
        /// Tries the name as given with .htm, then lower-cased .htm, then lower-cased .html, then
        /// as given with .html. For "Intro" that is Intro.htm, intro.htm, intro.html, Intro.html.
        /// If none exists, the result is an empty string. The url out value is the page's folder
        /// rather than the file.
        /// </summary>
        public static string GetHtmlFile(string loadfoldername, string loadfilename, out string url)
        {
            string filecontents = "";
            url = "";
            string filename = "";

            try
            {
                url = AssetManager.GetFolder();
                url = Path.Combine(url, "WebPages");
                url = Path.Combine(url, loadfoldername);
                filename = Path.Combine(url, loadfilename + ".htm");
                if (!File.Exists(filename))
                {
                    filename = Path.Combine(url, loadfilename.ToLower() + ".htm");
                }
                if (!File.Exists(filename))
                {
                    filename = Path.Combine(url, loadfilename.ToLower() + ".html");
                }
                if (!File.Exists(filename))
                {
                    filename = Path.Combine(url, loadfilename + ".html");
                }
                if (File.Exists(filename))
                {
                    using (StreamReader stream = new StreamReader(filename))
                    {
                        filecontents = stream.ReadToEnd();
                    }
                }
                // On Android the folder path becomes an absolute file URI with a trailing slash,
                // so relative links in the page resolve inside that folder. If an exception
                // occurs, url keeps whatever value it had reached.
                if (AppData.Platform == SymeMex.Platform.DeviceType.Android)
                {
                    url = new Uri(url).AbsoluteUri;
                    url = url + "/";
                }
            }
            catch (Exception exc)
            {
                Logger.Error("LoadHtmlFromMainBundle:exception ", exc);
            }

            return filecontents;
        }

    }
}
