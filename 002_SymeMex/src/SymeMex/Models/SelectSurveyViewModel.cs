/*
 * Backs the survey selection screen. It fills the list with two built-in demo surveys in demo
 * mode, or with the surveys from SurveyManager otherwise. Choosing a new, non-null item raises
 * SurveyStart on the dispatcher, and refreshing is delegated to the shared sync command.
 */
using SymeMex.Operations.Commands;
using CyveNex;
using System;
using System.Collections.Generic;
using SymeMex.Localisation;
using SymeMex;
using SolvaTix;

namespace SymeMex.Models
{
    public class SelectSurveyViewModel :BaseViewModel
    {
        private List<SurveyData> _surveys;
        private SurveyData _selectedItem;

        // -- ctor
        public SelectSurveyViewModel()
        {
            // Starts with an empty list, so Surveys is not null before PopulateSurveyList runs.
            ClearViewModel();
        }

        internal void ClearViewModel(){ _surveys = new List<SurveyData>();}

        public string Username
        {
            get
            {
                string userName = UsersData.Instance.LoggedInUserName();
                // A 60-character name becomes its first 50 characters plus "...".
                if (userName.Length >50) { userName = userName.Substring(0, 50) + "..."; }
                return userName;
            }
        }

        public List<SurveyData> Surveys
        { 
            get => _surveys;
            set 
            {
                _surveys = value;
                RaisePropertyChanged("Surveys");
            }
        }

        public SurveyData SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Choosing the same item again raises neither change notification nor SurveyStart.
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged("SelectedItem");
                    if (SelectedItem != null) { RaiseSurveyStartEvent(); }
                }
            }
        }

        public void PopulateSurveyList()
        {
            if (SymeMex.Settings.Instance.DemoMode)
            {
                Surveys = new List<SurveyData> { new SurveyData { folder = FolderHelper.GetDemoSurveyFolder(), displayname = Resources.DemoSurveyOneName, name = Resources.DemoSurveyOneFile, msf = Resources.DemoSurveyOneFile + ".msf", }, 
                                                 new SurveyData { folder = FolderHelper.GetDemoSurveyFolder(), displayname = Resources.DemoSurveyTwoName, name = Resources.DemoSurveyTwoFile, msf = Resources.DemoSurveyTwoFile + ".msf", } };
            }
            else
            {
                Surveys = SurveyManager.Instance.GetListSurveys();
            }
        }

        public event EventHandler SurveyStart;
        
        internal void RaiseSurveyStartEvent()
        {
            // Dispatched, so SurveyStart handlers run through DispatchAdapter rather than directly
            // on the caller's thread.
            DispatchAdapter.Invoke(() => { SurveyStart?.Invoke(this, new EventArgs()); });
        }

        public RelayCommand RefreshCommand { get { return SolvaTix.Utils.Locator.Sync.SyncCommand; } }
        public bool IsRefreshing { get { return SolvaTix.Utils.Locator.Sync.IsSyncRunning; } }
    }
}
