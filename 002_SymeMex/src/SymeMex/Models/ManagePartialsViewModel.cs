using SymeMex.Operations.Commands;
using SymeMex.Operations.Services;
using CyveNex;
using SolvaTix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SymeMex.Models
{
    /// <summary>
    /// The partial responses saved for one survey, as SurveyViewModel.SavePartialsData writes
    /// them: Partials/&lt;survey folder&gt;/&lt;name&gt;.savexml, .response and .attachments, with
    /// the attachment files beside them.
    /// </summary>
    public class ManagePartialsViewModel : BaseViewModel
    {
        private List<KeyValuePair<string, SurveySaveState>> _partialsList = new List<KeyValuePair<string, SurveySaveState>>();

        public ManagePartialsViewModel()
        {
            StartPartialCommand = new RelayCommand(item => RaisePartialEvent(item, PartialStart));
            ClosePartialCommand = new RelayCommand(item => RaisePartialEvent(item, PartialClose));
            DeletePartialCommand = new RelayCommand(item => RaisePartialEvent(item, PartialDelete));
        }

        /// <summary>
        /// Survey folder name (the survey id) whose partials are listed.
        /// </summary>
        public string SurveyFolder { get; set; }

        public string SurveyName { get; set; }

        public EventHandler PartialStart { get; set; }
        public EventHandler PartialClose { get; set; }
        public EventHandler PartialDelete { get; set; }

        /// <summary>
        /// Each takes a list item as its parameter, makes it CurrentItem and raises the matching
        /// event for the screen to act on.
        /// </summary>
        public RelayCommand StartPartialCommand { get; private set; }
        public RelayCommand ClosePartialCommand { get; private set; }
        public RelayCommand DeletePartialCommand { get; private set; }

        public KeyValuePair<string, SurveySaveState> CurrentItem { get; set; }

        /// <summary>
        /// Key: partial name; value: its saved state.
        /// </summary>
        public List<KeyValuePair<string, SurveySaveState>> PartialsList
        {
            get => _partialsList;
            set
            {
                _partialsList = value;
                RaisePropertyChanged("PartialsList");
            }
        }

        private string PartialsFolder { get { return Path.Combine(FolderHelper.PartialsFolder, SurveyFolder); } }

        private void RaisePartialEvent(object item, EventHandler handler)
        {
            CurrentItem = (KeyValuePair<string, SurveySaveState>)item;
            RaiseEvent(handler);
        }

        public bool HasPartials(string folderName)
        {
            string folder = Path.Combine(FolderHelper.PartialsFolder, folderName);
            return Directory.Exists(folder) && Directory.GetFiles(folder, "*.savexml").Length > 0;
        }

        public void GetPartials()
        {
            string[] files = Directory.Exists(PartialsFolder) ? Directory.GetFiles(PartialsFolder, "*.savexml") : new string[0];
            PartialsList = files.Select(f => new KeyValuePair<string, SurveySaveState>(Path.GetFileNameWithoutExtension(f), SurveySaveFile.Load(f))).ToList();
        }

        /// <summary>
        /// Submits the partial as SurveyViewModel submits a finished survey: its response (already
        /// made with forced submit when it was saved) goes into the survey folder with its
        /// attachment list, the attachments go back to the Results folder, and the partial is
        /// removed.
        /// </summary>
        public void ClosePartial(string key)
        {
            SurveySaveState state = SurveySaveFile.Load(Path.Combine(PartialsFolder, key + ".savexml"));
            string surveyFolder = Path.Combine(FolderHelper.SurveyFolder, SurveyFolder);
            string responsesFolder = Path.Combine(FolderHelper.ResponsesFolder, SurveyFolder);
            Directory.CreateDirectory(responsesFolder);
            foreach (string attachment in (state.Attachments ?? new AttachmentsDict<string, string>()).Values)
            {
                string file = Path.Combine(PartialsFolder, Path.GetFileName(attachment));
                if (File.Exists(file))
                {
                    File.Copy(file, Path.Combine(responsesFolder, Path.GetFileName(attachment)), true);
                }
            }
            File.Copy(Path.Combine(PartialsFolder, key + ".response"), Path.Combine(surveyFolder, "responses." + state.CaseId.ToString() + ".txt"), true);
            File.AppendAllText(Path.Combine(surveyFolder, "attachments.txt"), File.ReadAllText(Path.Combine(PartialsFolder, key + ".attachments")));

            Guid.TryParse(SurveyFolder, out Guid surveyId);
            Respondents.UpdatePartialToResponse(surveyId, key, state.CaseId);
            StatsFile.SetCompleted(state.CaseId, state.SurveyName, UsersData.Instance.LoggedInUser.Username);
            ResultsUploadService.CopyOutResponse(UsersData.Instance.LoggedInUser, surveyFolder, FolderHelper.ResponsesFolder);
            DeletePartial(key);
        }

        public void CloseAllPartials()
        {
            foreach (var partial in PartialsList)
            {
                ClosePartial(partial.Key);
            }
        }

        /// <summary>
        /// Deletes the partial's files, its own copies of its attachments and its respondent row.
        /// </summary>
        public void DeletePartial(string key)
        {
            SurveySaveState state = SurveySaveFile.Load(Path.Combine(PartialsFolder, key + ".savexml"));
            foreach (string attachment in (state.Attachments ?? new AttachmentsDict<string, string>()).Values)
            {
                File.Delete(Path.Combine(PartialsFolder, Path.GetFileName(attachment)));
            }
            foreach (string extension in new[] { ".savexml", ".response", ".attachments" })
            {
                File.Delete(Path.Combine(PartialsFolder, key + extension));
            }
            Guid.TryParse(SurveyFolder, out Guid surveyId);
            Respondents.PartialDelete(surveyId, key);
        }

        public void DeleteAllPartials()
        {
            foreach (var partial in PartialsList)
            {
                DeletePartial(partial.Key);
            }
        }
    }
}
