/*
 * Keeps a JSON file per survey of the quota codes used by responses that are not yet sent, keyed
 * by response id. WriteQuotasToCache adds one response's entry and RemoveResponseFromCache drops
 * one; each reads the whole dictionary, changes it and rewrites it through WriteFile.
 * UpdateQuotaDataFromCache applies only entries whose response is still unsent, so quota counts
 * include local interviews. ReadFile gives an empty dictionary when there is no file and null when
 * reading fails.
 */
using Newtonsoft.Json;
using CyveNex.WebServices;
using SolvaTix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace SymeMex
{
    public static class QuotaCache
    {

        /// <summary>
        /// An absent file gives an empty dictionary; any exception while reading or parsing is
        /// logged and gives null, which stops WriteQuotasToCache from writing.
        /// </summary>
        public static Dictionary<System.Guid,CachedQuotas> ReadFile( System.Guid surveyId )
        {
            Dictionary<System.Guid,CachedQuotas> cachedQuotaResponses = new Dictionary<System.Guid,CachedQuotas>();
            try
            {
                string strPath = quotaCacheFileName( surveyId );

                if ( File.Exists( strPath ) )
                {
                    string json = File.ReadAllText( strPath  );
                    // A file whose JSON is "null" deserializes to null, as does an unreadable file,
                    // so callers check for null as well as for an empty dictionary.
                    cachedQuotaResponses = JsonConvert.DeserializeObject<Dictionary<Guid, CachedQuotas>>( json );
                }
            }
            catch ( Exception ex )
            {
                Logger.Error( "Exception reading cachedQuotaResponses file", ex );
                cachedQuotaResponses = null;
            }
            return cachedQuotaResponses;
        }

        /// <summary>
        /// A null dictionary is written as an empty JSON object. The old file is deleted first, and
        /// any exception is logged and not rethrown, so callers cannot tell whether the write
        /// happened.
        /// </summary>
        public static void WriteFile(System.Guid surveyId, Dictionary<System.Guid,CachedQuotas> quotaCaches )
        {

            Logger.Info( "Entered" );

            string strPath = quotaCacheFileName( surveyId );

            Logger.Info( "cachedQuotaResponses file name = " + strPath );

            Dictionary<System.Guid,CachedQuotas> quotaCachesToWrite = new Dictionary<System.Guid, CachedQuotas>();

            if ( quotaCaches != null )
            {
                quotaCachesToWrite = quotaCaches;
            }

            Logger.Info( "Count of cachedQuotaResponses = " + quotaCachesToWrite.Count );


            try
            {
                if ( File.Exists( strPath ) )
                {
                    File.Delete( strPath );
                }

                string json = JsonConvert.SerializeObject( quotaCachesToWrite );
                File.WriteAllText( strPath, json );
            }
            catch ( Exception ex )
            {
                Logger.Error( "Exception writing cachedQuotaResponses File: ", ex );
            }

        }

        /// <summary>
        /// Resolves to SurveyFolder/&lt;survey guid&gt;/quotacache.json, in the same per-survey
        /// folder as Quotas' quotas.xml.
        /// </summary>
        static string quotaCacheFileName( System.Guid surveyId )
        {
            return Path.Combine( FolderHelper.SurveyFolder, surveyId.ToString(), "quotacache.json" );
        }

        /// <summary>
        /// File-system exceptions are not caught here and reach the caller.
        /// </summary>
        internal static void DeleteFile( System.Guid surveyId )
        {
            if ( File.Exists( quotaCacheFileName( surveyId ) ) )
            {
                File.Delete( quotaCacheFileName( surveyId ) );
            }
        }

        /// <summary>
        /// Changes quotaData in place and returns the same object. For each cached response still
        /// unsent, adds its used codes to each matching quota and lowers remaining counts, and
        /// lowers AllRemaining by one per such response; entries for sent responses are ignored but
        /// stay in the file.
        /// </summary>
        internal static WELBENEXAllQuotas UpdateQuotaDataFromCache( WELBENEXAllQuotas quotaData, Guid surveyId )
        {
            Logger.Info( "Start" );

            Dictionary<Guid, CachedQuotas> cachedQuotaResponses = ReadFile( surveyId );
            List<Guid> unsentResponses = SurveyManager.GetUnsentResponseIds( surveyId );
            if ( cachedQuotaResponses != null && cachedQuotaResponses.Count > 0 )
            {
                Logger.Info( "Cache exists and has count > 0. Processing..." );
                foreach ( CachedQuotas cachedQuotas in cachedQuotaResponses.Values )
                {
                    if ( unsentResponses.Contains( cachedQuotas.ResponseId ) )
                    {
                        // response is in cached quotas and response also still exists, hasn't been sent.
                        Logger.Info( "Unsent response " + cachedQuotas.ResponseId.ToString() + " has a quota cache." );
                        foreach ( KeyValuePair<Guid, CachedQuota> cachedQuota in cachedQuotas.QuotaResponses )
                        {
                            // The Guid key is formatted lowercase with hyphens and compared
                            // exactly with quota.Id, so an id in another format finds no quota and
                            // that entry is skipped.
                            WELBENEXQuota quota = quotaData.Quotas.Where( q => q.Id == cachedQuota.Key.ToString() ).FirstOrDefault();

                            // Screenout quotas get no code or remaining changes, though the
                            // response still lowers AllRemaining below.
                            if ( quota != null && quota.Type != QuotaType.Screenout.GetStringValue() )
                            {
                                Logger.Info( "Updating quota " + cachedQuota.Key.ToString() );

                                // Example: codesUsed [1, 0, 2] on a quota with three codes adds 1,
                                // 0 and 2 to the code counts, lowers each CodeRemaining by the
                                // same, and lowers QuotaRemaining by 3 in total, each step floored
                                // at 0. Codes past the end of codesUsed are left alone, and extra
                                // codesUsed entries are ignored.
                                for ( int iCode = 0; iCode < quota.Codes.Count(); iCode++ )
                                {
                                    if ( cachedQuota.Value.codesUsed.Count() >= iCode + 1 )
                                    {
                                        // codes might be null for multi-level... Don't think that matters.
                                        if ( quota.Codes[ iCode ] != null )
                                        {
                                            quota.Codes[ iCode ].CodeCount += cachedQuota.Value.codesUsed[ iCode ];
                                            quota.Codes[ iCode ].CodeRemaining = Math.Max( 0, quota.Codes[ iCode ].CodeRemaining - cachedQuota.Value.codesUsed[ iCode ] );
                                        }
                                        // Applied even when the code slot is null, so
                                        // QuotaRemaining still drops for that entry.
                                        quota.QuotaRemaining = Math.Max( 0, quota.QuotaRemaining - cachedQuota.Value.codesUsed[ iCode ] );
                                    }
                                }
                            }
                        }
                        // decrement all remaining regardless of screen-out or not.
                        quotaData.AllRemaining = Math.Max( 0, quotaData.AllRemaining - 1 );
                    }
                }
            }

            // recalculate AllFull
            if ( quotaData.AllTotal != -1 )
            {
                // Runs only when AllTotal is not -1. E.g. AllRemaining 1 with one unsent cached
                // response becomes 0, so AllFull turns true.
                quotaData.AllFull = ( quotaData.AllRemaining <= 0 );

                if ( quotaData.AllFull )
                {
                    Logger.Info( "Quotas are all full" );
                    // Also clamps a negative AllRemaining that came from the file when no cache
                    // entry lowered it.
                    quotaData.AllRemaining = 0;
                }

            }

            Logger.Info( "Returning Quotas." );
            return quotaData;
        }

        /// <summary>
        /// Adds one response's quota usage to the survey's cache. jSONQuotas must be a JSON object
        /// mapping quota guids to objects with a codesUsed array. An unreadable cache stops the
        /// call, so a damaged file is not replaced by one holding only this entry, and a response
        /// already cached keeps its first entry.
        /// </summary>
        internal static void WriteQuotasToCache( Guid surveyId, Guid responseId, string jSONQuotas )
        {
            Logger.Info( "Start" );

            Dictionary<Guid, CachedQuotas> cachedResponses = ReadFile( surveyId );
            if ( cachedResponses == null )
            {
                Logger.Error( "Quota Cache could not be read, so " + responseId + " is not added" );
                return;
            }
            if ( cachedResponses.Keys.Contains( responseId ) )
            {
                Logger.Error( "Quota Cache already contains a record for " + responseId );
                return;
            }

            // Parsed outside the try block, so malformed JSON throws to the caller before anything
            // is written.
            Dictionary<Guid, CachedQuota> quotaToCache = JsonConvert.DeserializeObject<Dictionary<Guid, CachedQuota>>( jSONQuotas );
            CachedQuotas cachedQuotas = new CachedQuotas()
            {
                 ResponseId = responseId,
                 QuotaResponses = quotaToCache
            };
            Logger.Info( "Adding cached quota " + jSONQuotas + " with response id " + responseId + " to quota cache for survey " + surveyId );

            try
            {
                cachedResponses.Add( responseId, cachedQuotas );
                WriteFile( surveyId, cachedResponses );
            }
            catch ( Exception ex )
            {
                Logger.Error( "Could not write Quota to cache for response id " + responseId, ex );
            }

            Logger.Info( "Cache File written" );
        }

        /// <summary>
        /// An id that does not parse leaves Guid.Empty and the call does nothing.
        /// </summary>
        internal static void RemoveResponseFromCache( string strSurveyId, Guid responseId )
        {
            Guid surveyId = Guid.Empty;
            Guid.TryParse( strSurveyId, out surveyId );
            if ( surveyId != Guid.Empty )
            {
                RemoveResponseFromCache( surveyId, responseId );
            }
        }

        /// <summary>
        /// Only a readable, non-empty cache is rewritten, and it is rewritten even when responseId
        /// is absent; exceptions are logged, not rethrown.
        /// </summary>
        internal static void RemoveResponseFromCache( Guid surveyId, Guid responseId )
        {
            Logger.Info( "Start" );
            try
            {
                Dictionary<Guid, CachedQuotas> cachedResponses = ReadFile( surveyId );
                if ( cachedResponses != null && cachedResponses.Count > 0 )
                {
                    Logger.Info( "Cache exists and is not empty" );

                    if ( cachedResponses.ContainsKey( responseId ) )
                    {
                        Logger.Info( "Response " + responseId + " is in quota cache. Removing..." );
                        cachedResponses.Remove( responseId );
                    }
                    Logger.Info( "re-writing Quota Cache file." );
                    WriteFile( surveyId, cachedResponses );
                }
            }
            catch ( Exception ex )
            {
                Logger.Error( "Exception removing response " + responseId + " from Quota Cache.", ex );
            }
        }
    }
}
