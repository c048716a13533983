/*
 * Records completed and uploaded counts per survey and user as rows in one XML file,
 * Statistics.xml in the data folder. Read loads every row; WriteStat reads the whole list, appends
 * one row stamped with local time and rewrites the file, and SetCompleted and SetUploaded call it.
 * Files are opened with FileShare.None, so an overlapping open elsewhere fails and is logged.
 * StatSummary carries totals with string forms for display.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using SymeMex.Models;

namespace SymeMex
{
    public class Statistic
    {
        public DateTime Date { get; set; }

        public string SurveyName { get; set; }

        public string User { get; set; }

        public StatType Type { get; set; }

        public int Count { get; set; }

        public string DateString
        {
            get
            {
                // "g" is the current culture's short date and short time.
                return Date.ToString("g");
            }
        }
    }

    public class StatSummary
    {
        public string SurveyName { get; set; }

        public string User { get; set; }

        public int UploadedCount { get; set; }

        /// <summary>
        /// Read-only string form of UploadedCount; Completed mirrors CompletedCount the same way.
        /// </summary>
        public string Uploaded
        {
            get
            {
                return UploadedCount.ToString();
            }
        }

        public int CompletedCount { get; set; }

        public string Completed
        {
            get
            {
                return CompletedCount.ToString();
            }
        }

    }

    /// <summary>
    /// The serializers below are built for List&lt;Statistic&gt;, so the file's root and row
    /// element names come from that list type.
    /// </summary>
    [XmlRoot("Statistics")]
    [XmlInclude(typeof(Statistic))]
    public static class StatsFile
    {
        /// <summary>
        /// Set when the class is first used; if AppData.DataFolder later returns another folder, it
        /// is not picked up.
        /// </summary>
        static string _path = Path.Combine(AppData.DataFolder, "Statistics.xml");
        /// <summary>
        /// Returns an empty list when the file is absent or cannot be parsed; other failures, such
        /// as the file being open elsewhere, are logged and also give an empty list.
        /// </summary>
        public static List<Statistic> Read()
        {
            List<Statistic> result = new List<Statistic>();
            Logger.Info("Started");

            try
            {
                if (File.Exists(_path))
                {
                    Logger.Info("Stats file exists.");
                    using (System.IO.FileStream statsStream = new System.IO.FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(List<Statistic>));
                        using (StreamReader reader = new StreamReader(statsStream))
                        {
                            try
                            {
                                result = (List<Statistic>)serializer.Deserialize(reader);
                                Logger.Info("Read " + result.Count().ToString() + " statistic rows.");
                            }
                            catch (Exception ex)
                            {
                                Logger.Error("Exception reading Statistics file", ex);
                                result = new List<Statistic>();
                            }
                            finally
                            {
                                // Closes the stream before the using blocks dispose it again; a
                                // second dispose has no effect.
                                statsStream.Close();
                                statsStream.Dispose();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("General error", ex);
            }

            return result;
        }

        /// <summary>
        /// responseid appears only in the log and is not stored in the row. Exceptions outside the
        /// read step are logged and not rethrown.
        /// </summary>
        public static bool WriteStat(Guid responseid, string surveyname, string user, int count, StatType type)
        {
            Logger.Info("Started writing " + type.ToString() + " stat for " + responseid.ToString() + " for survey " + surveyname + " of user  " + user + " (Rows to write: " + count.ToString() + ")");
            bool bResult = false;
            List<Statistic> stats = new List<Statistic>();

            //read the existing stats
            try
            {
                // A zero-length file is treated like a missing one, since deserializing it would
                // throw.
                if (File.Exists(_path) == false || new System.IO.FileInfo(_path).Length == 0)
                {
                    Logger.Info("No stats file found. Creating new.");
                }
                else
                {
                    // The file is known to exist here, so OpenOrCreate only opens it.
                    using (System.IO.FileStream statsStream = new System.IO.FileStream(_path, FileMode.OpenOrCreate, FileAccess.Read, FileShare.None))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(List<Statistic>));
                        using (StreamReader reader = new StreamReader(statsStream))
                        {
                            try
                            {
                                // If this read fails, nothing is written, so the earlier rows are
                                // kept and false is returned.
                                stats = (List<Statistic>)serializer.Deserialize(reader); // would fail if file is locked.
                                Logger.Info("Read " + stats.Count().ToString() + " statistic rows from the file.");
                                bResult = true;
                            }
                            catch (XmlException ex)
                            {
                                Logger.Error("Could not parse the file, so the new row is not written ", ex);
                                return false;
                            }
                            catch (Exception ex)
                            {
                                Logger.Error("May be file locking exception", ex);
                                return false;
                            }
                        }
                    }
                }

                // Date uses local time, and count is stored as given.
                Statistic stat = new Statistic()
                {
                    SurveyName = surveyname,
                    User = user,
                    Date = DateTime.Now,
                    Count = count,
                    Type = type
                };
                stats.Add(stat);
                Logger.Info("Added new row. Count is now " + stats.Count().ToString() + " statistic rows.");

                // Create truncates the existing file, so the whole list, old rows plus the new
                // one, is written back each time.
                using (System.IO.FileStream statsStream = new System.IO.FileStream(_path, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    Logger.Info("Truncated file, ready to write new data.");

                    XmlSerializer serializer = new XmlSerializer(typeof(List<Statistic>));
                    serializer.Serialize(statsStream, stats);
                    Logger.Info("Wrote updated statistics file to disk.");

                    statsStream.Flush();
                    statsStream.Close();

                    statsStream.Dispose();
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception writing to Statistics file", ex);
            }

            Logger.Info("Returning " + bResult.ToString());
            return bResult;
        }

        /// <summary>
        /// Each completed response adds one row with count 1.
        /// </summary>
        public static bool SetCompleted(Guid responseid, string surveyname, string user)
        {
            return WriteStat(responseid, surveyname, user, 1, StatType.Completed);
        }

        /// <summary>
        /// One row per call, holding the caller's count.
        /// </summary>
        public static bool SetUploaded(Guid responseid, string surveyname, string user, int count)
        {
            return WriteStat(responseid, surveyname, user, count, StatType.Uploaded);
        }


    }
}
