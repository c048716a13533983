using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace SupportUploadShared
{
    public enum UploadStatus
    {
        UploadNotStarted,
        RefNoOK,
        DataSelected,
        ZipNoSDCard,
        ZipSaveFailed,
        ZipLocationOK,
        ZipOK,
        UploadInProgress,
        UploadFailed,
        UploadCompleted,
        UploadCancelled,
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ServerErrorCode", Namespace="http://schemas.datacontract.org/2004/07/SupportUploadShared")]
    public enum ServerErrorCode
    {       
        [EnumMember()]
        NoError = 0,
        [EnumMember()]
        RefNoValid = 1,
        [EnumMember()]
        RefNoInvalid = 2,
        [EnumMember()]
        RefNoUsed = 3,
        [EnumMember()]
        DecryptError = 4,
        [EnumMember()]
        IsDuplicate = 5,
        [EnumMember()]
        FileWriteError = 6,
        [EnumMember()]
        FileUploadError = 7,
        [EnumMember()]
        PartialSuccess = 8,
        [EnumMember()]
        Success = 9,
        [EnumMember()]
        UnknownError = 10,
        [EnumMember()]
        ConnectionError = 11,
    }
}
