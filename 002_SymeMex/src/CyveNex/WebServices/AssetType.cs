using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace CyveNex.WebServices
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="AssetType", Namespace="http://www.talvefen.com/")]
    public enum AssetType
    {
        [EnumMember()]
        Unknown = 0,
        [EnumMember()]
        JSI = 1,
        [EnumMember()]
        PrivacyPolicy = 2,
        [EnumMember()]
        TermsConditions = 3
    }
}
