using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using CyveNex;
using CyveNex.WebServices;
using SolvaTix;

namespace SymeMex
{
    /// <summary>
    /// Keeps one respondents.xml per survey and user folder. Every change reads the whole list,
    /// edits it in memory and rewrites the whole file, so two overlapping calls can overwrite each
    /// other's changes.
    /// </summary>
    public static class Respondents
    {
        /// <summary>
        /// Read the local respondents xml file and return the contents as a list for subsequent
        /// operations or null if something is wrong.
        /// </summary>
        /// <param name="surveyId">Identifier for which respondent list to be manipulated.</param>
        /// <returns>
        /// List of RespondentInfo for all respondents for the given survey.
        /// </returns>
        public static List<RespondentInfo> Read(Guid surveyId)
        {
            string respondentsFile;
            return Read(surveyId, out respondentsFile);
        }

        /// <summary>
        /// Read the local respondents xml file and return the contents as a list for subsequent
        /// operations or null if something is wrong.
        /// </summary>
        /// <param name="surveyId">Identifier for which respondent list to be manipulated.</param>
        /// <param name="userId">Identifier of which login this information belongs to.</param>
        /// <returns>
        /// List of RespondentInfo for all respondents for the given survey.
        /// </returns>
        public static List<RespondentInfo> Read(Guid surveyId, string userId)
        {
            string respondentsFile;
            return Read(surveyId, out respondentsFile, userId);
        }

        /// <summary>
        /// Read the local respondents xml file and return the contents as a list for subsequent
        /// operations or null if something is wrong.
        /// </summary>
        /// <param name="surveyId">Identifier for which respondent list to be manipulated.</param>
        /// <param name="respondentsFile">Returns the name of the xml file which contains the respondents.</param>
        /// <param name="userFolderName">Folder name of the user; defaults to the currently logged in user.</param>
        /// <returns>
        /// List of RespondentInfo for all respondents for the given survey.
        /// </returns>
        public static List<RespondentInfo> Read(Guid surveyId, out string respondentsFile, string userFolderName = "")
        {
            // An absent file gives an empty list; an unreadable file or a failed parse gives null,
            // so a caller that saves does not overwrite a file it could not read. The out
            // parameter is set before the try.
            Logger.Info("Started");
            List<RespondentInfo> info = new List<RespondentInfo>();
            respondentsFile = string.Empty;
            try
            {
                // Both null and whitespace-only folder names fall back to the logged-in user's
                // folder.
                if (string.IsNullOrWhiteSpace(userFolderName))
                {
                    // no user id specified, so take currently logged in user
                    Logger.Info("No user id: set to currently logged in user.");
                    userFolderName = UsersData.Instance.LoggedInUserFolder;
                }
                Logger.Info($"USer Folder Name = {userFolderName}");
                // A non-empty folder name here always sends the lookup down the per-user path
                // under the app data folder.
                respondentsFile = Respondents.RespondentsFileName(surveyId, userFolderName);
                Logger.Info($"Respondents file name is {respondentsFile}");
                if (!File.Exists(respondentsFile))
                {
                    Logger.Info("Respondents file does not exist");
                }
                else
                {
                    Logger.Info("Respondents file exists");
                    XmlSerializer serializer = new XmlSerializer(typeof(List<RespondentInfo>));
                    using (StreamReader textReader = new StreamReader(respondentsFile))
                    {
                        info = (List<RespondentInfo>)serializer.Deserialize(textReader);
                    }
                    Logger.Info($"Read {info.Count}from file.");
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception reading file: " + ex.Message);
                info = null;
            }
            return info;
        }

        /// <summary>
        /// Adds or updates the respondent information for the given survey with the given details.
        /// </summary>
        /// <param name="foldername">The folder name for the survey.</param>
        /// <param name="responseId">The unique identifier for the response.</param>
        /// <param name="participantId">The unique identifier of the participant.</param>
        /// <param name="login">The user login.</param>
        /// <param name="subject">The subject of the response.</param>
        /// <param name="partialName">Name of xml file which has partial data.</param>
        public static void AddOrUpdate(string foldername, Guid responseId, Guid participantId, 
            string login, string subject = "", string partialName = "")
        {
            RespondentInfo rinfo = new RespondentInfo();
            // The last segment of the folder path must parse as a Guid; for example
            // ".../Surveys/3f2a...-..." gives that survey id. Anything else throws FormatException
            // before anything is written.
            Guid surveyId = Guid.Parse(Path.GetFileName(foldername));
            rinfo.Login = login;
            rinfo.Subject = subject;
            rinfo.ResponseId = responseId;
            rinfo.ParticipantId = participantId;
            rinfo.LastUpdated = DateTime.UtcNow;
            rinfo.PartialName = partialName;
            // The partial name is stored only when the respondent is new; an update keeps the
            // partial name already on file.
            AddOrUpdate(surveyId, rinfo);
        }

        /// <summary>
        /// Add the given respondent to the respondents xml for the given survey or update the
        /// existing details if this is the case. Resulting information should be written back to
        /// the file regardless.
        /// </summary>
        /// <param name="surveyId">Identifier for which respondent list to be manipulated.</param>
        /// <param name="respondent">Respondent information that should be added.</param>
        private static void AddOrUpdate(Guid surveyId, RespondentInfo respondent)
        {
            Logger.Info("Started");
            string file;
            // Reads with no user folder, so this always writes to the logged-in user's file.
            List<RespondentInfo> info = Read(surveyId, out file);
            if (info == null)
            {
                Logger.Error("Respondents file could not be read, therefore not saving.");
                return;
            }
            Logger.Info("Checking for respondent with participant ID of " + respondent.ParticipantId.ToString());
            // Participant id and subject together identify a row. Only the first match is updated,
            // and if the file already holds duplicates the others are left as they are.
            RespondentInfo existingRespondent = info.FirstOrDefault(x => x.ParticipantId == respondent.ParticipantId && x.Subject == respondent.Subject);
            if (existingRespondent != null)
            {
                Logger.Info("A respondent exists with this participant ID and subject. Updating with new date of " + respondent.LastUpdated.ToString() 
                    + " and respondent id of " + respondent.ResponseId.ToString());
                // Only the timestamp and response id change; login and partial name stay as first
                // recorded.
                existingRespondent.LastUpdated = respondent.LastUpdated;
                existingRespondent.ResponseId = respondent.ResponseId;
            }
            else
            {
                Logger.Info("No respondent for this participant info. Adding now with respondent id of " + respondent.ResponseId.ToString());
                info.Add(respondent);
            }

            Logger.Info("Saving changes to file.");
            Save(file, info);
        }

        /// <summary>
        /// Remove the given respondent from the respondents xml for the given survey.
        /// </summary>
        /// <param name="surveyId">Identifier for which respondent list to be manipulated.</param>
        /// <param name="responseGuid">ID of the respondent to remove.</param>
        private static void Delete(Guid surveyId, Guid responseGuid)
        {
            Logger.Info("Started");
            string file;
            List<RespondentInfo> info = Read(surveyId, out file);
            if (info == null || info.Count == 0)
            {
                Logger.Info("No respondents, therefore nothing to do.");
                return;
            }
            // Removes every row with this response id, not just the first. The file is rewritten
            // only when at least one row was removed.
            if (info.RemoveAll(r => r.ResponseId == responseGuid) > 0)
            {
                Logger.Info("Respondent " + responseGuid.ToString() + " found in file. Deleting.");
                Save(file, info);
            }
        }

        /// <summary>
        /// Saves the given respondent little to the correct respondents xml file location.
        /// </summary>
        /// <param name="respondentsFile">XML file of respondents survey in correct location.</param>
        /// <param name="respondents">List of respondent information.</param>
        private static void Save(string respondentsFile, List<RespondentInfo> respondents)
        {
            Logger.Info("Started");
            XmlSerializer serializer = new XmlSerializer(typeof(List<RespondentInfo>));
            // File.Create truncates any existing file. An exception while serializing leaves the
            // file partly written.
            using (var stream = File.Create(respondentsFile))
            {
                serializer.Serialize(stream, respondents);
                Logger.Info("Writing " + respondents.Count().ToString() + " to file.");
            }
        }

        /// <summary>
        /// Returns whether or not a response has a respondent entry.
        /// </summary>
        /// <param name="folderpath">The folder name for the survey.</param>
        /// <param name="responseId">The unique identifier for the response.</param>
        /// <returns>True if it exists. Else false.</returns>
        public static bool ResponseHasRespondent(string folderpath, Guid responseId)
        {
            Logger.Info("Started");
            // The folder's last segment must be a survey Guid, as in AddOrUpdate; anything else
            // throws FormatException.
            var respondents = Read(Guid.Parse(Path.GetFileName(folderpath)));
            if (respondents == null || respondents.Count == 0)
            {
                Logger.Info("No respondents, therefore false.");
                return false;
            }
            var hasResponded = respondents != null && respondents.Count > 0 && respondents.Any(r => r.ResponseId == responseId);
            Logger.Info("Returning " + hasResponded.ToString());
            return hasResponded;
        }

        /// <summary>
        /// Returns whether or not a participant has responded to a survey already.
        /// </summary>
        /// <param name="surveyId">Identifier for which respondent list to be manipulated.</param>
        /// <param name="participantId">Participant identifier that responded.</param>
        /// <param name="subject">The subject to check; all subjects if empty.</param>
        /// <returns>
        /// True if this participant has already completed this survey. Else, false.
        /// </returns>
        public static bool HasResponded(Guid surveyId, Guid participantId, string subject = "")
        {
            Logger.Info("Started");
            var respondents = Read(surveyId);
            if (respondents == null || respondents.Count == 0)
            {
                Logger.Info("No respondents, therefore false.");
                return false;
            }
            // An empty subject means every subject in the participant's seeding list must be
            // answered. If that list is empty the loop never runs and the result is true, as long
            // as the file has any respondents at all.
            if (subject == "")
            {
                Logger.Info("Subject is empty, so loop through all subjects to determine if all have been completed.");
                List<GroupData> seedingList = Participants.GetSeedingList(surveyId, participantId);
                bool hasResponded = true;
                foreach (GroupData seeding in seedingList)
                {
                    bool hasRespondedForSubject = respondents.Any(r => r.ParticipantId == participantId && r.Subject == seeding.Subject);
                    hasResponded &= hasRespondedForSubject;
                }
                Logger.Info("Returning " + hasResponded.ToString());
                return hasResponded;
            }
            var hasRespondedNew = respondents != null && respondents.Count > 0 && respondents.Any(r => r.ParticipantId == participantId && r.Subject == subject);
            Logger.Info("Returning " + hasRespondedNew.ToString() + " for subject " + subject);
            return hasRespondedNew;
        }

        /// <summary>
        /// Returns whether or not a participant has a partial for a survey already.
        /// </summary>
        /// <param name="surveyId">Identifier for which respondent list to be manipulated.</param>
        /// <param name="participantId">Participant identifier that responded.</param>
        /// <param name="subject">The subject to check; all subjects if empty.</param>
        /// <returns>
        /// True if this participant has a partial for this survey. Else, false.
        /// </returns>
        public static bool HasPartial(Guid surveyId, Guid participantId, string subject = "")
        {
            Logger.Info("Started");
            var respondents = Read(surveyId);
            if (respondents == null || respondents.Count == 0)
            {
                Logger.Info("No respondents, therefore false.");
                return false;
            }
            if (subject == "")
            {
                Logger.Info("Subject is empty, so loop through all subjects to determine if all have partials.");
                List<GroupData> seedingList = Participants.GetSeedingList(surveyId, participantId);
                bool hasPartial = true;
                foreach (GroupData seeding in seedingList)
                {
                    // Only the exact empty string counts as "no partial". A null PartialName
                    // counts as a partial.
                    bool hasPartialForSubject = respondents.Any(r => r.ParticipantId == participantId && r.Subject == seeding.Subject && r.PartialName != String.Empty);
                    hasPartial &= hasPartialForSubject;
                }
                Logger.Info("Returning " + hasPartial.ToString());
                return hasPartial;
            }
            var hasPartialNew = respondents != null && respondents.Count > 0 && respondents.Any(r => r.ParticipantId == participantId && r.Subject == subject && r.PartialName != String.Empty);
            Logger.Info("Returning " + hasPartialNew.ToString() + " for subject " + subject);
            return hasPartialNew;
        }

        internal static DateTime LastUpdate(Guid surveyId, Guid participantId, string subject = "")
        {
            Logger.Info("Started");
            DateTime lastUpdated = DateTime.MinValue;
            var respondents = Read(surveyId);
            if (respondents == null || respondents.Count == 0)
            {
                Logger.Info("No respondents, therefore return MinValue date (essentially null value).");
                return lastUpdated;
            }
            // A missing row, or a row with no LastUpdated, gives DateTime.MinValue. Callers should
            // treat that value as "never updated".
            var existingRespondent = respondents.Where(r => r.ParticipantId == participantId && r.Subject == subject).FirstOrDefault();
            if(existingRespondent!=null && existingRespondent.LastUpdated.HasValue)
                lastUpdated = existingRespondent.LastUpdated.HasValue ? existingRespondent.LastUpdated.Value : DateTime.MinValue;
            Logger.Info("Returning " + lastUpdated.ToString() + " for participant " + participantId.ToString() + " with subject " + subject);
            return lastUpdated;
        }

        internal static void UpdatePartialToResponse(Guid surveyId, string partialname, Guid responseId)
        {
            Logger.Info("Started");
            var respondents = Read(surveyId);
            if (respondents == null || respondents.Count == 0)
            {
                Logger.Info("No respondents, therefore nothing to do.");
                return;
            }
            // Matches the first row with this partial name. Calling this with an empty name can
            // therefore change a row that is already a completed response.
            var existingRespondent = respondents.Where(r => r.PartialName == partialname).FirstOrDefault();
            if (existingRespondent == null)
            {
                Logger.Info("No respondent found for " + partialname);
                return;
            }
            Logger.Info("Found respondent to update.");
            // Clearing the partial name turns the row into a completed response, so HasPartial
            // stops reporting it.
            existingRespondent.PartialName = String.Empty;
            existingRespondent.ResponseId = responseId;
            // Builds the same logged-in-user path that Read used, so the save goes back to the
            // file that was read.
            string file = Respondents.RespondentsFileName(surveyId);
            Save(file, respondents);
        }

        public static bool HasRespondents(Guid surveyId, string userId = "")
        {

            Logger.Info("Started");
            var respondents = Read(surveyId, userId);
            bool hasResponses = respondents != null && respondents.Count > 0;
            Logger.Info("Returning " + hasResponses.ToString());
            return hasResponses;
        }

        public static RespondentInfo PartialRespondent(Guid surveyId, string partialName, string userId = "")
        {
            Logger.Info("Started");
            var respondents = Read(surveyId, userId);
            // Returns a new blank RespondentInfo rather than null when nothing matches. Callers
            // must check its fields, for example for an empty ResponseId, to know whether a row
            // was found.
            var respondent = new RespondentInfo();
            if (respondents == null || respondents.Count == 0)
            {
                Logger.Info("No respondents, therefore nothing to do.");
            }
            else if (respondents.Any(r => r.PartialName == partialName))
            {
                Logger.Info("Found a respondent to return for partial " + partialName);
                respondent = respondents.First(r => r.PartialName == partialName);
            }
            return respondent;
        }

        public static void PartialDelete(Guid surveyId, string partialName)
        {
            Logger.Info("Started");
            string file;
            List<RespondentInfo> info = Read(surveyId, out file);
            if (info == null || info.Count == 0)
            {
                Logger.Info("No respondents, therefore nothing to do.");
                return;
            }
            if (info.RemoveAll(r => r.PartialName == partialName) > 0)
            {
                Logger.Info("Removed partial info for " + partialName);
                Save(file, info);
            }
        }

        public static RespondentInfo Respondent(Guid surveyId, Guid responseId, string userId = "")
        {
            Logger.Info("Started");
            var respondents = Read(surveyId, userId);
            // Returns a new blank RespondentInfo rather than null when no row has this response
            // id.
            var respondent = new RespondentInfo();
            if (respondents == null || respondents.Count == 0)
            {
                Logger.Info("No respondents, therefore nothing to do.");
            }
            else if (respondents.Any(r => r.ResponseId == responseId))
            {
                Logger.Info("Found respondent for guid " + responseId.ToString());
                respondent = respondents.First(r => r.ResponseId == responseId);
            }
            return respondent;
        }

        /// <summary>
        /// Gets the filename based on identifier for the given survey.
        /// </summary>
        /// <param name="surveyId">Identifier for which respondent list to be manipulated.</param>
        /// <param name="userId">Optional user identifier, defaults to current user if not specified.</param>
        /// <returns>
        /// Name of respondent's file for this survey.
        /// </returns>
        private static String RespondentsFileName(Guid surveyId, string userId = "")
        {
            Logger.Info("Started");
            string respondentFolder = SolvaTix.FolderHelper.SurveyFolder;
            // A non-empty user id builds DataFolder/Users/{userId}/Surveys. With no user id the
            // current survey folder is used. Either way the path ends in
            // {surveyId}/respondents.xml.
            if (!string.IsNullOrEmpty(userId))
            {
                respondentFolder = Path.Combine(AppData.DataFolder, "Users", userId, "Surveys");
            }
            string respondentFile = Path.Combine(respondentFolder, surveyId.ToString(), "respondents.xml");
            Logger.Info("Returning " + respondentFile);
            return respondentFile;
        }
    }
}
