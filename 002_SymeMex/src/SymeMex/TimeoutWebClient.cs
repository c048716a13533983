/*
 * WebClient subclass that applies one Timeout to both request setup and stream reading, and bounds
 * DownloadStringTaskAsync by racing it against a delay.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace SymeMex
{
    public class TimeoutWebClient : WebClient
    {
        public TimeSpan Timeout { get; set; }

        public TimeoutWebClient(int seconds)
        {
            this.Timeout = TimeSpan.FromSeconds(seconds);
        }

        public TimeoutWebClient(TimeSpan timeout)
        {
            this.Timeout = timeout;
        }

        /// <summary>
        /// Timeout is converted to whole milliseconds, e.g. 10 seconds gives 10000, applied to
        /// Timeout and, for HTTP requests, ReadWriteTimeout.
        /// </summary>
        protected override WebRequest GetWebRequest(System.Uri address)
        {
            WebRequest req = base.GetWebRequest(address);

            if (req == null) return null;

            // Use milliseconds, it's what everything uses
            int ms = (int)this.Timeout.TotalMilliseconds;

            req.Timeout = ms;
            HttpWebRequest httpReq = req as HttpWebRequest;
            if (httpReq != null)
                httpReq.ReadWriteTimeout = ms;

            return req;
        }

        public async Task<string> DownloadStringTaskAsync(Uri address)
        {
            Task<string> t = base.DownloadStringTaskAsync(address);

            // If the delay wins, CancelAsync is requested and awaiting t then ends cancelled
            // rather than returning a string.
            if (await Task.WhenAny(t, Task.Delay(this.Timeout)) != t)
                this.CancelAsync();

            return await t;
        }
    }
}
