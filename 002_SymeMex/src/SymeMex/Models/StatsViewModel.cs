/*
 * Backs a statistics screen. Load reads records from StatsFile, hides those older than the
 * retention days in Settings, and lists the rest newest first. When ShowSummary is on, it also
 * totals completed and uploaded counts per user and survey within the DateFrom–DateTo range. The
 * setters for ShowSummary, DateFrom, DateTo, DoDeleteAfter and DeleteAfterDays each rerun Load, so
 * both lists are rebuilt on every change. The date setters first call CheckDateTimeLimits so From
 * never ends after To.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SymeMex.Localisation;
using SymeMex.Operations.Services;
using SymeMex.UI;

namespace SymeMex.Models
{
    public class StatsViewModel : BaseViewModel
    {
        #region Members

        private List<Statistic> _statsViewList;

        private List<StatSummary> _summaryViewList;

        private bool _showSummary;
        private DateTime _dateFrom;
        private DateTime _dateTo;

        #endregion

        #region Properties

        public List<Statistic> StatsViewList
        {
            get
            {
                return _statsViewList;
            }
            set
            {
                _statsViewList = value;
                RaisePropertyChanged("StatsViewList");
            }
        }

        public List<StatSummary> SummaryViewList
        {
            get
            {
                return _summaryViewList;
            }
            set
            {
                _summaryViewList = value;
                RaisePropertyChanged("SummaryViewList");
            }
        }

        public bool ShowSummary
        {
            get { return this._showSummary; }
            // There is no equality check, so setting the same value still notifies and reloads.
            set
            {
                this._showSummary = value;
                RaisePropertyChanged("ShowSummary");
                Load();
            }
        }

        /// <summary>
        /// Raised after every date check, whether or not a date was reset.
        /// </summary>
        public EventHandler UpdateDateLimits { get; set; }

        public DateTime DateFrom
        {
            get { return this._dateFrom; }
            set
            {
                this._dateFrom = value;
                RaisePropertyChanged("DateFrom");

                // Passing true makes DateFrom the date that is reset on a conflict; the reset
                // happens after the change notice for the requested value.
                CheckDateTimeLimits(true);
                Load();
            }
        }

        public DateTime DateTo
        {
            get { return this._dateTo; }
            set
            {
                this._dateTo = value;
                RaisePropertyChanged("DateTo");

                CheckDateTimeLimits();
                Load();
            }
        }
        
        /// <summary>
        /// If From is after To, the date just changed is reset to today, or to the other date when
        /// today is on the wrong side of it. The field is written directly, so no setter runs again
        /// and no change notice is raised for it.
        /// </summary>
        private void CheckDateTimeLimits(bool changedDateFrom = false)
        {
            if (_dateFrom > _dateTo)
            {
                if (changedDateFrom)
                {
                    MessageBox.ShowErrorMessage(Resources.StatsDateToError);
                    // E.g. with To yesterday, a From of tomorrow becomes yesterday; with To next
                    // week, a From of next month becomes today.
                    _dateFrom = DateTime.Today < _dateTo ? DateTime.Today : _dateTo;
                }
                else
                {
                    MessageBox.ShowErrorMessage(Resources.StatsDateFromError);
                    // E.g. with From last week, a To before it becomes today; with From next week,
                    // it becomes From.
                    _dateTo = DateTime.Today > _dateFrom ? DateTime.Today : _dateFrom;
                }
            }

            RaiseEvent(UpdateDateLimits);
        }

        public bool ShowCountColumn
        {
            get { return false; }
        }
        
        public bool DoDeleteAfter
        {
            get
            {
                return Settings.Instance.StatsDoDelete;
            }
            // Writes Settings.Instance directly without saving it, and sets DeleteDaysChanged even
            // when the value is unchanged; nothing in this class clears the flag.
            set
            {
                DeleteDaysChanged = true;
                Settings.Instance.StatsDoDelete = value;
                RaisePropertyChanged("DoDeleteAfter");
                Load();
            }
        }

        public int DeleteAfterDays
        {
            get
            {
                return Settings.Instance.StatisticsDays;
            }
            set
            {
                DeleteDaysChanged = true;
                Settings.Instance.StatisticsDays = value;
                RaisePropertyChanged("DeleteAfterDays");
                Load();
            }
        }

        public bool DeleteDaysChanged { get; private set; }

        #endregion

        #region Constructor

        public StatsViewModel()
        {
            // Fields are set directly so the setters' checks and reloads do not run before the
            // single Load below.
            this._dateTo = DateTime.Today;
            this._dateFrom = DateTime.Today;

            this._showSummary = false;
            Load();
        }

        #endregion

        #region Methods

        public void Load()
        {
            List<Statistic> statsFileData = new List<Statistic>();

            // Both lists are replaced first, so an empty file leaves them empty rather than stale.
            StatsViewList = new List<Statistic>();

            SummaryViewList = new List<StatSummary>();

            try
            {
                //Get stats
                statsFileData = StatsFile.Read();

                if (Settings.Instance.StatsDoDelete)
                {
                    // A value of 0 or less disables the cutoff. E.g. with 7 days on the 10th, the
                    // cutoff is the 3rd at midnight and only later records are kept. Nothing is
                    // written back to the file here.
                    if (Settings.Instance.StatisticsDays > 0)
                    {
                        DateTime cutoffDate = DateTime.Today.AddDays(-Settings.Instance.StatisticsDays);
                        statsFileData = statsFileData.Where(s => s.Date > cutoffDate).ToList();
                    }
                }

                if (statsFileData != null && statsFileData.Count > 0)
                {
                    StatsViewList = statsFileData.OrderByDescending(e => e.Date).ToList();
                    if (ShowSummary)
                    {
                        var startDate = _dateFrom as DateTime?;
                        // Extends To to 23:59:59 so the whole last day counts, e.g. From and To
                        // both the 5th cover the 5th from 00:00:00 to 23:59:59.
                        var endDate = _dateTo.AddHours(23).AddMinutes(59).AddSeconds(59) as DateTime?;

                        if (!startDate.HasValue || !endDate.HasValue)
                        {
                            SummaryViewList = null;
                            return;
                        }

                        List<Statistic> statsInDateRange = new List<Statistic>();

                        // Uses the retention-filtered records, not the sorted view list.
                        foreach (var statistic in statsFileData)
                        {
                            if (statistic.Date >= startDate && statistic.Date <= endDate)
                            {
                                statsInDateRange.Add(statistic);
                            }
                        }

                        Dictionary<string, StatSummary> statDictionary = new Dictionary<string, StatSummary>();

                        foreach (var statistic in statsInDateRange)
                        {
                            //add user survey infomation
                            if (!statDictionary.ContainsKey(statistic.User + statistic.SurveyName))
                            {
                                // One summary per distinct User plus SurveyName key, with both
                                // counts starting at 0.
                                statDictionary.Add(statistic.User + statistic.SurveyName, new StatSummary() { User = statistic.User, SurveyName = statistic.SurveyName, CompletedCount = 0, UploadedCount = 0 });
                            }

                            // Each record adds its Count to the column for its Type; other types
                            // add nothing.
                            statDictionary[statistic.User + statistic.SurveyName].CompletedCount += statistic.Type == StatType.Completed ? statistic.Count : 0;
                            statDictionary[statistic.User + statistic.SurveyName].UploadedCount += statistic.Type == StatType.Uploaded ? statistic.Count : 0;
                        }

                        SummaryViewList = statDictionary.Select(kvp => kvp.Value).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception loading Stats", ex);
                // Any failure while reading or summarising leaves both lists empty.
                StatsViewList = new List<Statistic>();
                SummaryViewList = new List<StatSummary>();
            }
        }

        #endregion

    }
}
