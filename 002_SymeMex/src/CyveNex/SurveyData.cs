/*
 * Holds one survey-list entry as plain settable properties with no validation; strings stay null,
 * the flags false and Id Guid.Empty until assigned.
 */
using System;

namespace CyveNex
{
    /// <summary>
    /// One entry of the survey list.
    /// </summary>
    public class SurveyData
    {
        public string folder { get; set; }

        public string name { get; set; }

        public string displayname { get; set; }

        public string msf { get; set; }

        public bool HasPartials { get; set; }

        public bool HasQuotas { get; set; }

        public string QuotaCounts { get; set; }

        public Guid Id { get; set; }
    }
}
