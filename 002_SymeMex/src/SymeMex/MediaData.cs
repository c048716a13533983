/*
 * Carries one media capture request: upload kind, chosen source, target field and button, image
 * size and click action.
 */
using System.Windows;
using System.Xml.Serialization;
using System;

namespace SymeMex
{
    public class MediaData : IDisposable
    {
        public UploadType TypeOfUpload { get; set; }

        public SourceType Source { get; set; }

        public string FieldId { get; set; }
        
         public ImageSize ImageSize { get; set; }

        public string ButtonId { get; set; }

        public SolvaTix.MediaClickOptions Action { get; set; }

        public string FieldName { get; set; }

        /// <summary>
        /// Empty; there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
