/*
 * Logs an interview participant into the current survey and finds which of their assigned subjects
 * are still open. AttemptInterviewLogin looks the participant up in the participants file for the
 * survey folder, then calls NotCompletedList and refuses the login when nothing is left open. On
 * success it stores the participant on Locator.Survey, sets the subject only when exactly one
 * remains, and then calls SetStage. CEmailAlert only holds message fields.
 */
using CyveNex;
using CyveNex.WebServices;
using static SolvaTix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using SystemIO = System.IO;


namespace SymeMex.Models
{
	public class ParticipantsViewModel : BaseViewModel
	{
		public EventHandler CloseSurveyLogin { get; set; }
		public EventHandler CloseGroupSelectionScreen { get; set; }

		public bool AttemptInterviewLogin(string username, string password, out string errorMessage)
		{
			ParticipantInfo participant = null;
			errorMessage = string.Empty;

			Logger.Debug($"Attempting to log in participant with username={username}");

			participant = GetInterviewParticipantByLogin(Locator.Survey.Surveyfoldername, username, password);

			if (participant == null)
			{
				Logger.Debug($"Log in failed for username={username}");

				errorMessage = "We could not find a user with those details; please try again.";
			}
			else
			{
				// get participant not completed assignments
				List<GroupData> notCompletedGroupDatas = NotCompletedList(participant);

				if (notCompletedGroupDatas.Count() == 0) // if all surveys for this user have been completed, refuse the login
				{
					// this will clear the inteviewparticipant.
					errorMessage = "All surveys for this user have been completed. Please select another user.";
					// Clearing this makes the method return false even though the credentials
					// matched, and Locator.Survey.Participant is left as it was.
					participant = null;
				}
				else
				{
					Locator.Survey.Participant = participant;

					// With two or more open subjects the subject stays empty.
					if (notCompletedGroupDatas.Count() == 1)
						Locator.Survey.SurveySubject = notCompletedGroupDatas.First().Subject ?? string.Empty;
					else
						Locator.Survey.SurveySubject = string.Empty;

					Locator.Survey.SetStage();
				}
			}

			return (participant != null);
		}


		public List<GroupData> NotCompletedList(ParticipantInfo participant)
		{ 
			List<GroupData> notCompletedGroupDatas = new List<GroupData>();

			Logger.Info($"Started.");

			// The survey ID is the folder's last path segment; Guid.Parse throws if that name is
			// not a GUID, and no try surrounds it.
			Guid surveyId = Guid.Parse(SystemIO.Path.GetFileName(Locator.Survey.Surveyfoldername));

			Logger.Info($"SurveyID = {surveyId.ToString()}");

			if (participant != null && participant.SeedingList != null)
			{
				Logger.Info($"Looking for not completed Subjects in {participant.LoginID.ToString()}");

				// Where is lazy, so HasResponded is called again for each Count() and for the
				// ToList below.
				IEnumerable<GroupData> notCompleted = participant.SeedingList.Where
				(
					s => (s.Status != ParticipantStatus.Completed)
						 	 &&
								!Respondents.HasResponded(surveyId, participant.ParicipantId, s.Subject)
				);

				if (notCompleted != null && notCompleted.Count() > 0)
				{
					Logger.Info($"{notCompleted.Count().ToString()} notcompleted subjects found for participant {participant.LoginID}");

					notCompletedGroupDatas = notCompleted.ToList();
				}
			}
			else
			{
				Logger.Info($"Participant or seeding list is null. Nothing to do.");
			}

			return notCompletedGroupDatas;
		}

		private ParticipantInfo GetInterviewParticipantByLogin(string surveyfoldername, string username, string password)
		{
			// ReadFile and the parse sit outside the try, so their exceptions reach the caller.
			List<ParticipantInfo> participants = Participants.ReadFile(Guid.Parse(SystemIO.Path.GetFileName(surveyfoldername)));
			ParticipantInfo participant = null;

			try
			{
				// The login ID is compared without case, but the password below must match
				// exactly; a null list, LoginID or username throws here, is logged, and ends as a
				// failed login.
				participant = participants.Find(p => p.LoginID.ToLower() == username.ToLower());

				// if a participant was found, compare password (a missing password counts as empty)
				if (participant != null)
				{
					if ((participant.LoginPassword ?? string.Empty) != password)
						participant = null;
				}
			}
			catch (Exception ex)
			{
				Logger.Error($"Exception logging in Survey", ex);
			}

			return participant;
		}

	}

	public class CEmailAlert
	{
		public string Address { get; set; }
		public string Subject { get; set; }
		public string Body { get; set; }
		public bool IsHtml { get; set; }
	}
}
