/*
 * WCF service contract for sending data in numbered parts under a reference number; every
 * operation hands back a ServerErrorCode through an out parameter.
 */
using System.ServiceModel;

namespace SupportUploadShared
{
    [ServiceContract]
    public interface ISupportUpload
    {
        [OperationContract]
        bool IsRefNoValid(string refNumber, out ServerErrorCode ErrorCode);

        /// <summary>
        /// Takes the file size and section count and returns the missing section numbers.
        /// </summary>
        [OperationContract]
        bool GetMissingParts(string refNumber, int filesize, int SectionsCount, out int[] MissingSections, out ServerErrorCode ErrorCode);

        [OperationContract]
        void DoUpload(string refNumber, byte[] data, int part, int numberOfParts, out ServerErrorCode ErrorCode);
    }
}
