using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SymeMex;
using SymeMex.Models;
using System.Xml.Linq;

namespace SymeMex
{
    /// <summary>
    /// class to manage the user's selection of alternative servers from a list downloaded from the Snap web page.
    /// </summary>
    public static class ServerSelectService
    {
        #region PRIVATE CONST
        /// <summary>
        /// url to download the server list
        /// </summary>
        private const string serverXmlUrl = @"https://login.surveyhost.example/xmp/servers.xml";
        #endregion

        #region PUBLIC PROPERTIES

        /// <summary>
        /// Gets filename of servers.xml
        /// </summary>
        public static string FileName
        {
            get
            {
                return "servers.xml";
            }
        }

        public static string ServerXmlFilePath => Path.Combine(AppData.DataFolder, FileName);

        //DownloadOK tells us whether or not the server XML was able to be downloaded and read
        public static bool DownloadOK { get; set; }
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Read the local servers.xml file and return the contents as a list of servers for subsequent
        /// operations or an empty list if the file does not exist.
        /// </summary>
        /// <returns>
        /// List of servers from server xml file.
        /// </returns>
        public static List<ServerEntry> ReadServersFromXML()
        {
            // Get this in a list of servers: Name/ID/URL
            List<ServerEntry> serverList = new List<ServerEntry>();

            // A servers.xml already on the device is always used as it is. A new list is
            // downloaded only when no local file exists.
            DownloadOK = File.Exists(ServerXmlFilePath);

            // if not present, try to download it
            if (!DownloadOK)
            {
                DownloadOK = DownloadServerXmlFromUrl();

                if(!DownloadOK)
                {
                    Logger.Info("No server list present on device and could not download list.");
                }
            }

            // Checked again because the download may have just created the file.
            if (File.Exists(ServerXmlFilePath))
            {
                DownloadOK = true;

                // Parse errors and server elements missing id, name or url throw out of this
                // method. GetURLFromIndex catches them; other callers must do so themselves.
                var doc = XDocument.Load(ServerXmlFilePath);


                foreach (XElement element in doc.Root.Descendants("server"))
                {
                    ServerEntry server = new ServerEntry();

                    server.Id = element.Element("id").Value;
                    server.Name = element.Element("name").Value;
                    server.ServerURL = element.Element("url").Value;

                    serverList.Add(server);
                }
            }

            return serverList;
        }

        /// <summary>
        /// Get the URL value that relates to a specific Id
        /// </summary>
        /// <param name="id">Id property of the selected item in the server select UI</param>
        /// <returns>Url string for the server.</returns>
        public static string GetURLFromIndex(string id)
        {
            // Server URL defaults to the ID in case we have to try the working server URL rather than the alternative
            string serverURL = id;

            // Any failure leaves the id as the result, so a caller always gets back a non-null
            // string when the id itself is not null.
            try
            {
                // Find the selected server
                ServerEntry server = ReadServersFromXML().Where(s => s.Id == id).FirstOrDefault();

                if(server != null)
                {
                    serverURL = server.ServerURL;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception reading Server URL from index", ex);
            }

            return serverURL;
        }
        #endregion



        #region PRIVATE METHODS
        /// <summary>
        /// Download the server xml file using the URL.
        /// </summary>
        /// <returns>Returns bool indicating whether or not the downlaod was successful.</returns>
        public static bool DownloadServerXmlFromUrl(int timeoutSeconds = 10)
        {
            // The download is judged successful once the body has been written. Its content is not
            // checked until the next read.
            Uri uri = new Uri(serverXmlUrl);
            bool downloadSuccess = false;
            try
            {
                using (var webClient = new TimeoutWebClient(timeoutSeconds))
                {
                    //start off by downloading the list of servers from the login server
                    Stream response = webClient.OpenRead(uri);

                    if (response != null)
                    {
                        // Applies the same limit to reading the body stream as to opening the
                        // request.
                        response.ReadTimeout = timeoutSeconds * 1000;

                        using (var sr = new StreamReader(response))
                        {
                            String serverXml = sr.ReadToEnd();
                            //and write this to the device
                            File.WriteAllText(ServerXmlFilePath, serverXml, System.Text.Encoding.UTF8);
                            downloadSuccess = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception downloading file", ex);
            }

            return downloadSuccess;
        }

        #endregion
    }
}
