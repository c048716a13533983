/*
 * Extension helpers that give the capture sources offered for an upload kind, the button label for
 * a source, and the source for a label.
 */
using System;

namespace SymeMex
{
    public static class SourceSelection
    {
        /// <summary>
        /// Sources other than Camera and ImageLibrary get an empty label.
        /// </summary>
        public static string Label(this SourceType sourceType)
        {
            string result = string.Empty;

            switch (sourceType)
            {
                case SourceType.Camera:
                    result = "Take A Photo";
                    break;

                case SourceType.ImageLibrary:
                    result = "Choose An Image";
                    break;

                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Upload kinds other than Audio and Voice, unknown ones included, get Camera and
        /// ImageLibrary.
        /// </summary>
        public static SourceType[] SourceOptions(this UploadType uploadType)
        {
            SourceType[] sourceOptions;

            switch (uploadType)
            {
                case UploadType.Photo:
                    sourceOptions = new SourceType[] { SourceType.Camera, SourceType.ImageLibrary };
                    break;

                case UploadType.Audio:
                case UploadType.Voice:
                    sourceOptions = new SourceType[] { SourceType.Microphone };
                    break;

                default:
                    sourceOptions = new SourceType[] { SourceType.Camera, SourceType.ImageLibrary };
                    break;
            }

            return sourceOptions;
        }

        /// <summary>
        /// Reverse lookup through Label; an unknown label gives NoSelection, but an empty one
        /// matches the first value in enum order whose label is empty.
        /// </summary>
        public static SourceType SourceTypeEnum(string label)
        {
            foreach (SourceType sourceType in Enum.GetValues(typeof(SourceType)))
            {
                if (label == sourceType.Label()) return sourceType;
            }

            return SourceType.NoSelection;
        }
    }
}
