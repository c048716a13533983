/*
 * Decides whether the app is online. CheckConnection first asks InternetGetConnectedState from
 * wininet. Only if that succeeds does it send a GET to the current user's server URL, or a fixed
 * fallback, and treat an HTTP 200 as reachable. GetIPAddress reports the first IPv4 address of the
 * local host.
 */
namespace SymeMex.Platform.Windows
{
    using System;
    using System.Linq;

    /// <summary>
    /// Network specific operations.
    /// </summary>
    public class Network : INetwork
    {
        /// <summary>
        /// To get the connection state
        /// </summary>
        /// <param name="Description"></param>
        /// <param name="ReservedValue"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
        static extern bool InternetGetConnectedState(out int Description, int ReservedValue);
        
        /// <summary>
        /// Checks to see if there is a network connection.
        /// </summary>
        /// <returns>True if there IS a network connection.</returns>
        public bool CheckConnection()
        {
            // A user with no server URL yet falls back to the fixed URL below, so the check can
            // still run before login.
            var url = SymeMex.Operations.Services.BaseService.GetCurrentUserUrl();
            if (string.IsNullOrWhiteSpace(url))
            {
                url = "https://www.connectivity-check.example";
            }

            return CheckConnection(url);
        }

        /// <summary>
        /// Checks to see if there is a network connection for a specified URL.
        /// </summary>
        /// <param name="url">The url to check.</param>
        /// <returns>True if the URL is reachable.</returns>
        public bool CheckConnection(string url)
        {
            //We are now passing the URL from the app, so those changes can be updated at log in.

            var res = InternetGetConnectedState(out var state, 0);
            // The && short-circuits, so no HTTP request is sent when the system reports no
            // connection.
            return res && IsReachable(url);
        }
        
        /// <summary>
        /// Checks the URL to see if it's valid and reachable.
        /// </summary>
        /// <param name="url">The url to check</param>
        /// <returns></returns>
        private bool IsReachable(string url)
        {
            try
            {
                var request = (System.Net.HttpWebRequest) System.Net.WebRequest.Create(url);
                // Waits up to 15 seconds for the response before GetResponse throws, which the
                // catch turns into false.
                request.Timeout = 15000;
                request.Method = "GET";
                using (var response = (System.Net.HttpWebResponse) request.GetResponse())
                {
                    // Only 200 counts, so another success code such as 204 returns false. Error
                    // statuses throw from GetResponse and land in the catch.
                    return response.StatusCode == System.Net.HttpStatusCode.OK;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception reaching url "+ url, ex);

                // Return False if an http error is present, or the url is not one
                return false;
            }
        }

        /// <summary>
        /// Gets the IP address for the device.
        /// </summary>
        /// <returns></returns>
        public string GetIPAddress()
        {
            var ip = "Not Connected";
            try
            {
                // Takes the first IPv4 address of the host entry. A host with only IPv6 addresses
                // keeps the Not Connected text, and so does any lookup exception.
                ip = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList
                    .Where(addr => addr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    .Select(addr => addr.ToString())
                    .FirstOrDefault() ?? ip;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception getting IP Addrsss", ex);
            }

            return ip;
        }
    }
}
