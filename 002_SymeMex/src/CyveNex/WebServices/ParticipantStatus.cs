using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace CyveNex.WebServices
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ParticipantStatus", Namespace="http://www.talvefen.com/")]
    public enum ParticipantStatus
    {
        [EnumMember()]
        NotStarted = 0,
        [EnumMember()]
        Started = 1,
        [EnumMember()]
        Partial = 2,
        [EnumMember()]
        Completed = 3,
        [EnumMember()]
        Error = 4
    }
}
