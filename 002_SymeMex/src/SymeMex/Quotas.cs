/*
 * Stores each survey's quota data as XML in SurveyFolder/<survey guid>/quotas.xml, and the
 * presence of that file is what HasQuotas reports. QuotaCounts reads the file fresh on each call
 * and passes it through QuotaCache.UpdateQuotaDataFromCache, so the text includes unsent cached
 * responses while the file itself stays unchanged. String overloads parse the id and fall back to
 * false or an empty string.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using CyveNex.WebServices;
using SolvaTix;

namespace SymeMex
{
    public static class Quotas
    {

        /// <summary>
        /// Returns null when the file is absent or cannot be read or deserialized; errors are only
        /// logged.
        /// </summary>
        public static WELBENEXAllQuotas ReadFile( System.Guid surveyId )
        {
            WELBENEXAllQuotas result = null;
            try
            {
                string strPath = quotasFileName( surveyId );

                if ( File.Exists( strPath ) )
                {
                    XmlSerializer reader = new XmlSerializer( typeof( WELBENEXAllQuotas ) );
                    using ( StreamReader file = new StreamReader( strPath ) )
                        result = (WELBENEXAllQuotas)reader.Deserialize( file );
                }
            }
            catch ( Exception ex )
            {
                Logger.Error( "Exception reading quotas file", ex );
            }
            return result;
        }

        /// <summary>
        /// A null argument writes a default WELBENEXAllQuotas. The old file is deleted before the
        /// new one is created, and exceptions are logged, not rethrown.
        /// </summary>
        public static void WriteFile( System.Guid surveyId, WELBENEXAllQuotas quotas )
        {
            Logger.Info( "Entered" );

            string strPath = quotasFileName( surveyId );
            Logger.Info( "quotas file name = " + strPath );

            WELBENEXAllQuotas quotasToWrite = new WELBENEXAllQuotas();
            if ( quotas != null )
            {
                quotasToWrite = quotas;
            }
            Logger.Info( "Count of quotas = " + quotasToWrite.AllTotal );
            try
            {
                if ( File.Exists( strPath ) )
                {
                    File.Delete( strPath );
                }

                XmlSerializer writer = new XmlSerializer( typeof( WELBENEXAllQuotas ) );
                using ( FileStream file = File.Create( strPath ) )
                {
                    writer.Serialize( file, quotasToWrite );
                }
            }
            catch ( Exception ex )
            {
                Logger.Error( "Exception writing quotas File: ", ex );
            }
        }

        static string quotasFileName( System.Guid surveyId )
        {
            return Path.Combine( FolderHelper.SurveyFolder, surveyId.ToString(), "quotas.xml" );
        }

        /// <summary>
        /// File-system exceptions reach the caller.
        /// </summary>
        internal static void DeleteFile( System.Guid surveyId )
        {
            if ( File.Exists( quotasFileName( surveyId ) ) )
            {
                File.Delete( quotasFileName( surveyId ) );
            }
        }

        public static bool HasQuotas( string surveyId )
        {
            Guid giSurveyId;
            if ( Guid.TryParse( surveyId, out giSurveyId ) )
            {
                return HasQuotas( giSurveyId );
            }
            return false;
        }

        public static bool HasQuotas( Guid surveyGuid )
        {
            var quotasPath = Quotas.quotasFileName( surveyGuid );
            // Only existence is checked; an empty or unreadable file still counts as having
            // quotas.
            return File.Exists( quotasPath );
        }

        public static string QuotaCounts( string surveyId )
        {
            Guid giSurveyId;
            if ( Guid.TryParse( surveyId, out giSurveyId ) )
            {
                return QuotaCounts( giSurveyId );
            }
            return string.Empty;
        }

        /// <summary>
        /// Empty string when there is no quotas file, "N/A" when AllTotal is -1, otherwise
        /// remaining/total; e.g. AllRemaining 5, AllTotal 20 and two unsent cached responses give
        /// "3/20".
        /// </summary>
        public static string QuotaCounts( Guid surveyGuid )
        {
            var strResult = string.Empty;
            var QuotaData = Quotas.ReadFile( surveyGuid );
            if ( QuotaData != null )
            {
                QuotaData = QuotaCache.UpdateQuotaDataFromCache( QuotaData, surveyGuid );
                if ( QuotaData.AllTotal == -1 )
                {
                    strResult = "N/A";
                }
                else
                {
                    strResult = QuotaData.AllRemaining + "/" + QuotaData.AllTotal;
                }
            }
            return strResult;
        }

        /// <summary>
        /// For a missing file FileInfo does not throw but returns its fixed earliest-time value.
        /// </summary>
        public static DateTime GetLastUpdate( Guid surveyId )
        {
            FileInfo quotasFileInfo = new FileInfo( Quotas.quotasFileName( surveyId ) );
            return quotasFileInfo.LastWriteTimeUtc;
        }
    }
}
