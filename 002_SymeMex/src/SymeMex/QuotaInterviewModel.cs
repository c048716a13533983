/*
 * Data shapes for quotas: an interview model whose quotas map string keys to allowed codes, and
 * the per-response record of used codes that QuotaCache keeps as JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SymeMex
{
    [Serializable]
    public class QuotaInterviewModel
    {
        public QuotaInterviewModel()
        {
            quotas = new Dictionary<string, QuotaCodes>();
        }

        public string allQuotasFulfilledUrl { get; set; }

        public string defaultMessage { get; set; }

        public Dictionary<string, QuotaCodes> quotas { get; set; }
        
        public bool allQuotasFulfilled { get; set; }
        
        public string defaultPath { get; set; }

    }

    [Serializable]
    public class QuotaCodes
    {
        public int[] codesAllowed { get; set; }
    }


    [Serializable]
    public class CachedQuota
    {
        /// <summary>
        /// Index i holds the uses of the quota's code i; QuotaCache adds it to Codes[i] when
        /// applying the cache.
        /// </summary>
        public int[] codesUsed { get; set; }
    }

    public class CachedQuotas
    {

        public System.Guid ResponseId { get; set; }

        /// <summary>
        /// Keyed by quota id; the key is compared with WELBENEXQuota.Id as a string.
        /// </summary>
        public Dictionary<System.Guid,CachedQuota> QuotaResponses;

        public CachedQuotas()
        {
            // Starts non-null so a new record can be filled without a null check.
            QuotaResponses = new Dictionary<System.Guid, CachedQuota>();
        }

    }

}
