using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace CyveNex.WebServices
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ReplyCode", Namespace="http://www.talvefen.com/")]
    public enum ReplyCode
    {
        [EnumMember()]
        CONNECTION_FAILURE = 0,
        [EnumMember()]
        SUCCESS = 1,
        [EnumMember()]
        UNKNOWNFAILURE = 2,
        [EnumMember()]
        LOGINFAILED = 3,
        [EnumMember()]
        SURVEYMISSING = 4,
        [EnumMember()]
        VERSIONWRONG = 5,
        [EnumMember()]
        PASSWORDDECRYPTIONFAILED = 6,
        [EnumMember()]
        PARTIALSUCCESS = 7,
        [EnumMember()]
        FILETOOLARGE = 8,
        [EnumMember()]
        USER_DISABLED = 9,
        [EnumMember()]
        USER_MOVED = 10,
        [EnumMember()]
        FILE_ZERO_LENGTH = 11,
        [EnumMember()]
        RESPONSE_ID_REQUIRED = 12,
        [EnumMember()]
        RESPONSE_ALREADY_SUBMITTED = 13,
        [EnumMember()]
        INVALID_RESPONSE_ID = 14,
        [EnumMember()]
        PARTICIPANT_SYNC_NOT_ALLOWED = 15,
        [EnumMember()]
        NO_PARTICIPANTS_IN_SOL = 16,
        [EnumMember()]
        CHANGED_PARTICIPANTS_IN_SOL = 17,
        [EnumMember()]
        NO_CHANGED_PARTICIPANTS_IN_SOL = 18,
        [EnumMember()]
        ALL_PARTICIPANTS_COMPLETED_IN_SOL = 19
    }
}
