using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace CyveNex.WebServices
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="InterviewingState", Namespace="http://www.talvefen.com/")]
    public enum InterviewingState
    {
        [EnumMember()]
        Unknown = 0,
        [EnumMember()]
        Live = 1,
        [EnumMember()]
        NotStarted = 2,
        [EnumMember()]
        Closed = 3,
        [EnumMember()]
        Paused = 4,
        [EnumMember()]
        NoName = 5,
        [EnumMember()]
        TooManyRespondents = 6,
        [EnumMember()]
        Error = 7
    }
}
