/*
 * Presents a survey's quotas. They are loaded from the stored quota file and then overlaid with
 * cached data. From them the class builds an HTML summary for display, a JSON model marking which
 * codes an interviewer may still select, and quota-full messages with default text when none is
 * set. When every quota is full, building the summary also raises HideSurveyButtonEvent.
 */
using Newtonsoft.Json;
using SolvaTix;
using System;
using System.Collections.Generic;

namespace SymeMex.Models
{
    public class QuotasViewModel : BaseViewModel
    {
        public EventHandler HideSurveyButtonEvent;

        public string SurveyName { get; set; }

        public string SurveyFolder { get; set; }

        public Guid SurveyId { get; set; }

        public CyveNex.WebServices.WELBENEXAllQuotas QuotaData { get; set; }

        public void LoadQuotas()
        {
            QuotaData = Quotas.ReadFile(SurveyId);
            // The cache update takes the data just read from the file, so the two calls must run
            // in this order.
            QuotaData = QuotaCache.UpdateQuotaDataFromCache(QuotaData, SurveyId);
        }

        internal string GetQuotasInfo()
        {
            string html = string.Empty;
            // When all quotas are full, only the all-full message is shown and the survey button
            // is hidden.
            if (QuotaData.AllFull)
            {
                RaiseEvent(HideSurveyButtonEvent);
                html = "<p>" + QuotaData.AllFullMessage + "</p>";
            }
            else
            {
                foreach (CyveNex.WebServices.WELBENEXQuota quota in QuotaData.Quotas)
                {
                    html += "<H2>" + quota.Type + " for " + quota.QuotaQuestionText + "</H2>";
                    // Every quota gets a heading, but only the type "quota" (case and surrounding
                    // spaces ignored) gets totals and a code table.
                    if (quota.Type.Trim().ToLower() == "quota")
                    {
                        // Shows remaining over total, for example "Overall 12/50".
                        html += "<p>Overall " + quota.QuotaRemaining.ToString() + "/" + quota.QuotaTotal.ToString() + "</p>";
                        if (quota.Codes.Length != 0)
                        {
                            html += "<table><tr><th>Category</th><th>Target</th><th>Actual</th><th>Remaining</th></tr>";
                            foreach (CyveNex.WebServices.WELBENEXQuotaCode code in quota.Codes)
                            {
                                if (code == null)
                                {
                                    continue;
                                }
                                // A CodeTotal of -1 means the code has no target, so target and
                                // remaining show "n/a".
                                if (code.CodeTotal != -1)
                                {
                                    html += "<tr><td>" + code.CodeLabel + "</td><td>" + code.CodeTotal.ToString() + "</td><td>" + code.CodeCount.ToString() + "</td><td>" + code.CodeRemaining.ToString() + "</td></tr>";
                                }
                                else
                                {
                                    html += "<tr><td>" + code.CodeLabel + "</td><td>n/a</td><td>" + code.CodeCount.ToString() + "</td><td>n/a</td></tr>";
                                }
                            }
                            html += "</table>";
                        }
                    }
                }
            }
            return html;
        }

        private int[] SetCodesForInterviewer(CyveNex.WebServices.WELBENEXQuota item)
        {
            Logger.Info("Starting for quota id " + item.Id);
            int index = 0;
            // One slot per code in the same order as Codes: 1 allowed, 0 not; a null code stays 0.
            int[] allowedCodes = new int[item.Codes.Length];
            try
            {
                foreach (CyveNex.WebServices.WELBENEXQuotaCode code in item.Codes)
                {
                    // a code is allowed when it has no target or still has places left
                    if (code != null && (code.CodeTotal == -1 || code.CodeRemaining > 0))
                    {
                        allowedCodes[index] = 1;
                    }
                    index++;
                }
            }
            catch (Exception ex)
            {
                // An exception partway through leaves the remaining slots at 0, so those codes
                // count as not allowed.
                Logger.Error("Exception for quota " + item.Id, ex);
            }
            return allowedCodes;
        }

        internal QuotaInterviewModel AllowedQuotas()
        {
            Dictionary<string, QuotaCodes> quotas = new Dictionary<string, QuotaCodes>();
            foreach (CyveNex.WebServices.WELBENEXQuota quota in QuotaData.Quotas)
            {
                QuotaCodes codes = new QuotaCodes();
                codes.codesAllowed = SetCodesForInterviewer(quota);
                // Keyed by quota id; a repeated id makes Dictionary.Add throw, which
                // jSONAllowedQuotas catches.
                quotas.Add(quota.Id, codes);
            }
            return new QuotaInterviewModel
            {
                allQuotasFulfilledUrl = string.Empty,
                allQuotasFulfilled = QuotaData.AllFull,
                quotas = quotas,
                defaultMessage = QuotaData.AllFullMessage,
                defaultPath = string.Empty
            };
        }

        internal string jSONAllowedQuotas()
        {
            Logger.Info("Starting");
            string json = string.Empty;
            try
            {
                QuotaInterviewModel model = AllowedQuotas();
                if (model != null)
                {
                    json = JsonConvert.SerializeObject(model);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception getting allowed quotas: ", ex);
            }
            // Returns an empty string if building or serialising the model fails.
            return json;
        }

        internal string QuotaFullMessage(string quotaId)
        {
            Logger.Info("Start");
            string message = string.Empty;
            try
            {
                foreach (CyveNex.WebServices.WELBENEXQuota quota in QuotaData.Quotas)
                {
                    // The loop does not stop at a match, so if ids repeat, the last matching
                    // quota's message wins.
                    if (quota.Id == quotaId)
                    {
                        message = quota.QuotaMessage;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception getting quota full message: ", ex);
            }
            if (string.IsNullOrEmpty(message))
            {
                message = "This quota is full";
            }
            Logger.Info("Returning " + message);
            return message;
        }

        internal string AllQuotasFullMessage()
        {
            Logger.Info("Start");
            string message = string.Empty;
            try
            {
                // An exception here, for example when QuotaData is null, leaves the default
                // message in place.
                message = QuotaData.AllFullMessage;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception getting all quotas full message: ", ex);
            }
            if (string.IsNullOrEmpty(message))
            {
                message = "All quotas are full";
            }
            Logger.Info("Returning " + message);
            return message;
        }

        internal void RefreshQuotaData()
        {
            // Reloads only when the survey has quotas; otherwise the current QuotaData is kept.
            if (Quotas.HasQuotas(SurveyId))
            {
                LoadQuotas();
            }
        }
    }
}
