/*
 * Collects log messages from across the app and appends them to a rotating text file in the app
 * data folder. The static Logger methods capture the caller's member, file and line through
 * compiler attributes and pass them, with a level, to the single LogWriter instance. LogWriter
 * formats each line with a timestamp under a lock on its message list, queues it, and signals an
 * AutoResetEvent. One background thread, started by the first write, drains the queue to the file
 * and checks from time to time whether the file needs rotating. Debug and Trace pass a message on
 * only when their flags allow; the other levels pass every message on.
 */
using System.Runtime.CompilerServices;

namespace SymeMex
{
    public static class Logger
    {
        /// <summary>
        /// Gates Trace and, together with Settings.LogVerbose, Debug; while false, Trace messages
        /// are dropped.
        /// </summary>
        private static bool _isDebugging = false;

        /// <summary>
        /// The compiler fills the defaults with the calling member, its source path and its line,
        /// so callers pass only the message.
        /// </summary>
        public static void Info(string strMessage, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            LogWriter.Instance.WriteLogLine(strMessage, LogLevel.Information, null, memberName, sourceFilePath, sourceLineNumber);
        }

        /// <summary>
        /// For callers that name the method and line themselves.
        /// </summary>
        public static void Info(string strMessage, string method, int lineNumber, [CallerFilePath] string sourceFilePath = "")
        {
            // With a string, string, string and int, this binds to the first Info overload, so the
            // written line names the supplied method and line rather than this wrapper.
            Info(strMessage, method, sourceFilePath, lineNumber);
        }

        /// <summary>
        /// The calling member's name, for the memberName argument.
        /// </summary>
        public static string LogLocation([CallerMemberName] string memberName = "")
        {
            // Returns the compiler-filled caller name; called from inside Initialise, it returns
            // "Initialise".
            return memberName;
        }

        public static void Warn(string strMessage, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            LogWriter.Instance.WriteLogLine(strMessage, LogLevel.Warning, null, memberName, sourceFilePath, sourceLineNumber);
        }

        /// <summary>
        /// The exception is optional here; when given, WriteLogLine appends its ToString after the
        /// message.
        /// </summary>
        public static void Error(string strMessage, System.Exception ex = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            LogWriter.Instance.WriteLogLine(strMessage, LogLevel.Error, ex, memberName, sourceFilePath, sourceLineNumber);
        }

        /// <summary>
        /// Unlike Error, the exception has to be passed, though null is accepted and just leaves
        /// out the exception part.
        /// </summary>
        public static void Critical(string strMessage, System.Exception ex, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            LogWriter.Instance.WriteLogLine(strMessage, LogLevel.Critical, ex, memberName, sourceFilePath, sourceLineNumber);
        }

        public static void Debug(string strMessage, System.Exception ex = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Debug lines are written when the static flag is on or when the loaded settings ask
            // for verbose logging.
            if (_isDebugging || SymeMex.Settings.Instance.LogVerbose == true)
            {
                LogWriter.Instance.WriteLogLine(strMessage, LogLevel.Debug, ex, memberName, sourceFilePath, sourceLineNumber);
            }
        }

        public static void Trace(string strMessage, System.Exception ex, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Trace is gated by the static flag alone; settings have no effect on it.
            if (_isDebugging)
            {
                LogWriter.Instance.WriteLogLine(strMessage, LogLevel.Trace, ex, memberName, sourceFilePath, sourceLineNumber);
            }
        }
    }

    /// <summary>
    /// Owns the in-memory queue of formatted lines, the background writer thread and the file
    /// rotation; the static Logger methods reach it through Instance.
    /// </summary>
    public class LogWriter : System.IDisposable
    {
        /// <summary>
        /// Size in bytes above which TestLogSize moves the current log into the numbered backups.
        /// </summary>
        const int __MAX_LOG_SIZE = 500000; // 0.5 MB
        /// <summary>
        /// Highest backup number: backups run from SystemLog01 to SystemLog20, and the file already
        /// at 20 is deleted when the others shift up.
        /// </summary>
        const int _MAX_NO_LOGS = 20;

        /// <summary>
        /// Set under the queue lock right after the writer thread starts and never cleared here, so
        /// a second thread is never started.
        /// </summary>
        bool running = false;
        /// <summary>
        /// Counts wake-ups of the writer thread; every 500th one triggers a size check.
        /// </summary>
        int nTestCount = 0;

        protected static LogWriter _Instance = null;
        static readonly object _instanceLock = new object();

        public static LogWriter Instance
        {
            get
            {
                // The lock lets concurrent first calls create only one LogWriter; the constructor,
                // with its banner writes, runs inside it.
                lock (_instanceLock)
                {
                    if (_Instance == null)
                    {
                        _Instance = new LogWriter();
                    }
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Empty until BuildFolders succeeds; its length doubles as the test for whether the
        /// folders are ready.
        /// </summary>
        string Folder = string.Empty;
        /// <summary>
        /// Queue of formatted lines, and also the lock that keeps WriteLogLine and the writer
        /// thread's flush from overlapping.
        /// </summary>
        System.Collections.IList strMessages = new System.Collections.ArrayList();
        /// <summary>
        /// Created signalled, so the writer thread's first WaitOne returns at once and flushes the
        /// start-up banner.
        /// </summary>
        public System.Threading.AutoResetEvent eventLog = new System.Threading.AutoResetEvent(true);
        string LogFileHeader = string.Empty;
        string LogFile = string.Empty;
        /// <summary>
        /// Set by Close; the writer thread tests it after each flush and then leaves its loop.
        /// </summary>
        bool bExit = false;

        public LogWriter()
        {
            // BuildFolders runs before the banner so that LogFile is known for the "File:" text;
            // if the data folder is not available yet, the banner shows empty values and each
            // flush retries BuildFolders.
            BuildFolders();
            WriteLogLine("------------------------------------------------------------------------------------------");
            WriteLogLine("|           STARTING LOG: " + this.Folder + " File: " + this.LogFile);
            WriteLogLine("------------------------------------------------------------------------------------------");
        }

        bool BuildFolders()
        {
            // A length above 1 means the folders are already built, so repeated calls from the
            // writer thread return at once and the start-up size check inside runs only once.
            if (Folder.Length > 1)
                return true;

            LogFileHeader = "SystemLog";
            Folder = AppData.DataFolder;
            LogFile = System.IO.Path.Combine(Folder, LogFileHeader + ".txt");

            // Checking the size before the first flush lets an oversized log left from an earlier
            // run be rotated before new lines are appended.
            if (Folder.Length > 1)
                TestLogSize();

            return Folder.Length > 1;
        }

        /// <summary>
        /// Formats one line and queues it; the file write happens later on the writer thread. A
        /// line holds day/month/year and hours:minutes:seconds.milliseconds, the level in brackets,
        /// two spaces, the source file name and a dot, the member name, a colon, the message, and
        /// then any exception text. Returns true once the line is queued and false if anything
        /// threw; the exception is swallowed, so the caller sees none.
        /// </summary>
        public bool WriteLogLine(string strMessage, LogLevel logLevel = LogLevel.Information, System.Exception loggedEx = null, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            try
            {
                lock (strMessages)
                {
                    // Starting the thread inside the lock stops two first writers from both
                    // starting one.
                    if (running == false)
                    {
                        System.Threading.Thread thr = new System.Threading.Thread(LogThread);
                        thr.Start();
                        running = true;
                    }

                    // WPF paths keep their backslashes; elsewhere backslashes become forward
                    // slashes, so Path.GetFileNameWithoutExtension can split a Windows-style path
                    // where '/' is the separator.
                    if (AppData.Platform != SymeMex.Platform.DeviceType.WPF)
                    {
                        sourceFilePath = sourceFilePath.Replace("\\", "/");
                    }

                    System.Text.StringBuilder strMes = new System.Text.StringBuilder();

                    System.DateTime now = System.DateTime.Now;
                    strMes.Append(string.Format("{0:00}/{1:00}/{2:0000} {3:00}:{4:00}:{5:00}.{6:000}",
                        now.Day,
                        now.Month,
                        now.Year,
                        now.Hour,
                        now.Minute,
                        now.Second,
                        now.Millisecond));

                    strMes.Append(" [" + logLevel.ToString() + "]");

                    if (sourceFilePath != string.Empty)
                    {
                        strMes.Append("  ");
                        // A path ending in MainPage.xaml.cs gives MainPage.xaml; removing ".xaml"
                        // leaves MainPage, so the line shows MainPage.Member.
                        strMes.Append(System.IO.Path.GetFileNameWithoutExtension(sourceFilePath).Replace(".xaml", ""));
                        strMes.Append(".");
                    }

                    if (memberName != string.Empty)
                    {
                        strMes.Append(memberName);
                    }

                    strMes.Append(": ");
                    strMes.Append(strMessage);

                    if (loggedEx != null)
                    {
                        strMes.Append("  Exception: ");
                        strMes.Append(loggedEx.ToString());
                    }

                    // Adding under the same lock as the flush means a line is either in the batch
                    // being written or waits for the next one, and is never cleared before it is
                    // written.
                    strMessages.Add(strMes.ToString());
                }

                // Give the background thread something to do.
                eventLog.Set();
                return true;
            }
            catch(System.Exception )
            {
            }

            // Reached only when formatting or queuing threw.
            return false;
        }

        /// <summary>
        /// Rotates the log once it passes 500000 bytes. Each numbered backup moves up one number,
        /// working from 19 down to 1: SystemLog19 replaces SystemLog20, and SystemLog01 becomes
        /// SystemLog02. The current log then becomes SystemLog01, and the next flush starts a fresh
        /// SystemLog.txt. Any IO failure stops the rotation where it is and is ignored.
        /// </summary>
        void TestLogSize()
        {
            try
            {
                if (System.IO.File.Exists(LogFile))
                {
                    System.IO.FileInfo file = new System.IO.FileInfo(LogFile);

                    if (file != null)
                    {
                        if (file.Length > __MAX_LOG_SIZE)
                        {
                            // Going from the highest number down frees each target name before the
                            // file below moves into it.
                            for (int i = _MAX_NO_LOGS - 1; i >= 1; i--)
                            {
                                string startLog = System.IO.Path.Combine(Folder, string.Format("{0}{1:00}.txt", LogFileHeader, i));
                                string endLog = System.IO.Path.Combine(Folder, string.Format("{0}{1:00}.txt", LogFileHeader, (i + 1)));

                                if (System.IO.File.Exists(endLog))
                                {
                                    System.IO.File.Delete(endLog);
                                }

                                if (System.IO.File.Exists(startLog))
                                {
                                    System.IO.File.Move(startLog, endLog);
                                }
                            }

                            string newLog = System.IO.Path.Combine(Folder, string.Format("{0}{1:00}.txt", LogFileHeader, 1));

                            if (System.IO.File.Exists(newLog))
                            {
                                System.IO.File.Delete(newLog);
                            }

                            System.IO.File.Move(LogFile, newLog);
                        }
                    }
                }
            }
            catch (System.Exception)
            {// Do nothing as may not be possible to log on this device.
            }
        }


        /// <summary>
        /// Runs on the writer thread until Close sets bExit; each wake-up writes the whole queue in
        /// a single append.
        /// </summary>
        private void LogThread(object obj)
        {
            try
            {
                // While not terminating code ...
                while (!bExit)
                {
                    // Wait to be woken up ...
                    eventLog.WaitOne();
                    eventLog.Reset();

                    // Wake up due to events being handled.
                    lock (strMessages)
                    {
                        // While the data folder is unavailable nothing is written, and the queue
                        // keeps growing until a later wake-up finds the folder.
                        if (this.BuildFolders() == true)
                        {
                            System.Text.StringBuilder strMessage = new System.Text.StringBuilder();

                            foreach (string strRecord in strMessages)
                            {
                                strMessage.Append(strRecord + "\r\n");
                            }

                            try
                            {
                                // The file is opened in append mode for each batch and closed
                                // after it, so it is not held open between flushes when
                                // TestLogSize moves it.
                                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(LogFile, true))
                                {
                                    sw.Write(strMessage.ToString());
                                }

                                // The queue is cleared only after a successful write; if the write
                                // throws, the lines stay queued and are retried on the next
                                // wake-up.
                                strMessages.Clear();
                            }
                            catch (System.Exception )
                            {// Do nothing as may not be possible to log on this device.
                            }
                        }
                    }

                    nTestCount++;
                    // The size check runs every 500 wake-ups, not for each line, so the file can
                    // grow past the limit between checks.
                    if (nTestCount >= 500)
                    {
                        nTestCount = 0;
                        TestLogSize();
                    }
                }
            }
            catch(System.Exception )
            {
            }
        }

        /// <summary>
        /// Queues the end banner, waits 100 ms, then sets bExit and signals; the woken thread
        /// flushes what is queued and leaves its loop. Lines written after Close stay queued,
        /// because running remains true and no new thread is started.
        /// </summary>
        public void Close()
        {
            WriteLogLine("------------------------------------------------------------------------------------------");
            WriteLogLine("|           ENDING LOG");
            WriteLogLine("------------------------------------------------------------------------------------------");

            // Give time for flush to work.
            System.Threading.Thread.Sleep(100);
            bExit = true;
            eventLog.Set();
        }

        /// <summary>
        /// Dispose does not call Close, so the end banner and the thread's exit come only from
        /// Close.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Empty hook for subclasses; this class releases nothing here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
