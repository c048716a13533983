/*
 * Keeps each survey's participant list as an XML file in that survey's folder, answers questions
 * about participants from it, loads login and group landing pages, and counts timer pauses.
 * GetParticipant, HasCompleted, LastUpdate and GetSeedingList each call ReadFile, which reads the
 * whole file on every call. ReadFile gives null when the file is missing or unreadable, so callers
 * check for null and for an empty list. WriteFile replaces the file as a whole. PauseTimer shares
 * one pause counter on Utils.Locator.Survey, so nested pauses stack.
 */
namespace SymeMex
{
    using CyveNex.WebServices;
    using SolvaTix;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;

    public static class Participants
    {
        /// <summary>
        /// Returns null both when the file does not exist and when deserializing throws; the
        /// exception is logged and not rethrown, so callers cannot tell the two cases apart.
        /// </summary>
        public static List<ParticipantInfo> ReadFile(Guid surveyId)
        {
            List<ParticipantInfo> participants = null;
            try
            {
                string fileName = ParticipantsFileName(surveyId);
                if (File.Exists(fileName))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<ParticipantInfo>));
                    using (StreamReader reader = new StreamReader(fileName))
                    {
                        participants = (List<ParticipantInfo>)serializer.Deserialize(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception reading Participants file", ex);
            }
            return participants;
        }

        /// <summary>
        /// A null list is written as an empty list. The old file is deleted before the new one is
        /// created, and any exception is only logged, so a failure after the delete can leave no
        /// file at all.
        /// </summary>
        public static void WriteFile(Guid surveyId, List<ParticipantInfo> participants)
        {
            Logger.Info("Entered");
            string fileName = ParticipantsFileName(surveyId);
            Logger.Info("Participants file name = " + fileName);
            List<ParticipantInfo> list = new List<ParticipantInfo>();
            if (participants != null)
            {
                list = participants;
            }
            Logger.Info("Count of participants = " + list.Count().ToString());
            try
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                XmlSerializer serializer = new XmlSerializer(typeof(List<ParticipantInfo>));
                using (FileStream stream = File.Create(fileName))
                {
                    serializer.Serialize(stream, list);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception writing participants File: ", ex);
            }
        }

        /// <summary>
        /// Text that does not parse as a Guid gives false rather than an exception.
        /// </summary>
        public static bool HasParticipants(string surveyId)
        {
            Guid surveyGuid;
            return Guid.TryParse(surveyId, out surveyGuid) && File.Exists(ParticipantsFileName(surveyGuid));
        }

        public static bool HasParticipants(Guid surveyGuid)
        {
            return File.Exists(ParticipantsFileName(surveyGuid));
        }

        /// <summary>
        /// The file's existence is not checked, so a missing file does not throw here and yields
        /// whatever write time FileInfo reports for it.
        /// </summary>
        public static DateTime GetLastUpdate(Guid surveyId)
        {
            FileInfo fileInfo = new FileInfo(ParticipantsFileName(surveyId));
            return fileInfo.LastWriteTimeUtc;
        }

        /// <summary>
        /// If the file is missing or empty, this returns a new blank ParticipantInfo. If the list
        /// has entries but none match participantId, FirstOrDefault returns null instead.
        /// </summary>
        public static ParticipantInfo GetParticipant(Guid surveyId, Guid participantId)
        {
            ParticipantInfo participant = new ParticipantInfo();
            List<ParticipantInfo> participants = ReadFile(surveyId);
            if (participants != null && participants.Count > 0)
            {
                participant = participants.Where(p => p.ParicipantId == participantId).FirstOrDefault();
            }
            return participant;
        }

        /// <summary>
        /// Builds SurveyFolder/&lt;surveyId&gt;/participants.xml. The Guid is in its default
        /// hyphenated form.
        /// </summary>
        private static string ParticipantsFileName(Guid surveyId)
        {
            return Path.Combine(FolderHelper.SurveyFolder, surveyId.ToString(), "participants.xml");
        }

        /// <summary>
        /// completed starts as true, so the result is also true when the file is missing, the login
        /// is not found or the subject matches no group. The login is compared case-insensitively
        /// through ToLower. participantId stays Guid.Empty unless the login is found.
        /// </summary>
        public static bool HasCompleted(Guid surveyId, string loginID, out Guid participantId, string subject = "")
        {
            bool completed = true;
            participantId = Guid.Empty;
            List<ParticipantInfo> participants = ReadFile(surveyId);
            if (participants != null && participants.Count > 0)
            {
                ParticipantInfo participant = participants.Where(p => p.LoginID.ToLower() == loginID.ToLower()).FirstOrDefault();
                if (participant != null)
                {
                    participantId = participant.ParicipantId;
                    // With no subject, every group must be Completed. For example, groups in
                    // states Completed and InProgress give false, and an empty SeedingList gives
                    // true.
                    if (subject == string.Empty)
                    {
                        foreach (GroupData group in participant.SeedingList)
                        {
                            completed = completed && group.Status == ParticipantStatus.Completed;
                        }
                    }
                    else
                    {
                        // A null Subject counts as empty, and the comparison ignores case, so
                        // "Math" matches a group whose Subject is "math".
                        GroupData group = participant.SeedingList.Where(s => (s.Subject ?? string.Empty).ToLower() == subject.ToLower()).FirstOrDefault();
                        if (group != null)
                        {
                            completed = group.Status == ParticipantStatus.Completed;
                        }
                    }
                }
            }
            return completed;
        }

        /// <summary>
        /// Returns DateTime.MinValue when the file, the participant or the group is missing, or
        /// when LastUpdated is null. The default empty subject matches a group whose Subject is
        /// null or empty.
        /// </summary>
        public static DateTime LastUpdate(Guid surveyId, Guid participantId, string subject = "")
        {
            List<ParticipantInfo> participants = ReadFile(surveyId);
            DateTime lastUpdate = DateTime.MinValue;
            if (participants != null && participants.Count > 0)
            {
                ParticipantInfo participant = participants.Where(p => p.ParicipantId == participantId).FirstOrDefault();
                if (participant != null)
                {
                    GroupData group = participant.SeedingList.Where(s => (s.Subject ?? string.Empty).ToLower() == subject.ToLower()).FirstOrDefault();
                    if (group != null)
                    {
                        if (group.LastUpdated.HasValue)
                        {
                            lastUpdate = group.LastUpdated ?? DateTime.MinValue;
                        }
                    }
                }
            }
            return lastUpdate;
        }

        /// <summary>
        /// Returns an empty list rather than null when nothing is found. ToList builds a new list,
        /// but it holds the same GroupData objects as the participant.
        /// </summary>
        public static List<GroupData> GetSeedingList(Guid surveyId, Guid participantId)
        {
            List<ParticipantInfo> participants = ReadFile(surveyId);
            List<GroupData> seedingList = new List<GroupData>();
            if (participants != null && participants.Count > 0)
            {
                ParticipantInfo participant = participants.Where(p => p.ParicipantId == participantId).FirstOrDefault();
                if (participant != null)
                {
                    seedingList = participant.SeedingList.ToList();
                }
            }
            return seedingList;
        }

        /// <summary>
        /// Uses the survey's own login.htm if present, otherwise the shared copy in the landing
        /// pages folder. If neither exists, it logs an error and returns an empty string.
        /// </summary>
        internal static string SurveyLoginScreen(string surveyfolder)
        {
            string fileName = Path.Combine(FolderHelper.SurveyFolder, surveyfolder, "login.htm");
            if (!File.Exists(fileName))
            {
                fileName = Path.Combine(AppData.DataFolder, Constants.LANDING_PAGES_FOLDER, "login.htm");
            }
            if (!File.Exists(fileName))
            {
                Logger.Error("Cannot find Survey Login Screen.", null);
                return string.Empty;
            }
            return File.ReadAllText(fileName);
        }

        /// <summary>
        /// Same fallback order as SurveyLoginScreen, applied to GroupLandingPage.html.
        /// </summary>
        internal static string GroupSelectionScreen(string surveyfolder)
        {
            string fileName = Path.Combine(FolderHelper.SurveyFolder, surveyfolder, "GroupLandingPage.html");
            if (!File.Exists(fileName))
            {
                fileName = Path.Combine(AppData.DataFolder, Constants.LANDING_PAGES_FOLDER, "GroupLandingPage.html");
            }
            if (!File.Exists(fileName))
            {
                Logger.Error("Cannot find Group Questionnaire Screen.", null);
                return string.Empty;
            }
            return File.ReadAllText(fileName);
        }

        /// <summary>
        /// Does nothing when the file is absent.
        /// </summary>
        internal static void DeleteFile(Guid surveyId)
        {
            if (File.Exists(ParticipantsFileName(surveyId)))
            {
                File.Delete(ParticipantsFileName(surveyId));
            }
        }
    }

    /// <summary>
    /// A using block holds a pause for its scope: the constructor increments the shared counter and
    /// Dispose decrements it. Dispose has no floor check, while Continue never lowers the count
    /// below zero.
    /// </summary>
    public class PauseTimer : IDisposable
    {
        public PauseTimer()
        {
            Utils.Locator.Survey.TimerPauseCount++;
        }

        public void Dispose()
        {
            Utils.Locator.Survey.TimerPauseCount--;
        }

        public static void Pause()
        {
            Utils.Locator.Survey.TimerPauseCount++;
        }

        public static void Continue()
        {
            if (Utils.Locator.Survey.TimerPauseCount > 0)
            {
                Utils.Locator.Survey.TimerPauseCount--;
            }
        }

        /// <summary>
        /// Paused while the count is above zero. After two Pause calls, two Continue calls are
        /// needed before this returns false.
        /// </summary>
        public static bool GetPaused()
        {
            return Utils.Locator.Survey.TimerPauseCount > 0;
        }
    }

    /// <summary>
    /// Plain data holder with no logic; the members here are read and written only by code
    /// elsewhere.
    /// </summary>
    public class RespondentInfo
    {
        public Guid ResponseId { get; set; }

        public Guid ParticipantId { get; set; }

        public string Login { get; set; }

        public string Subject { get; set; }

        public DateTime? LastUpdated { get; set; }

        public string PartialName { get; set; }
    }
}
