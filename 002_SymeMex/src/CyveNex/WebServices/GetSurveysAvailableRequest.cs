using System.CodeDom.Compiler;
using System.ServiceModel;

namespace CyveNex.WebServices
{
    [MessageContractAttribute(WrapperName="GetSurveysAvailableRequest", WrapperNamespace="http://www.talvefen.com/", IsWrapped=true)]
    public partial class GetSurveysAvailableRequest
    {
        /// <summary>
        /// Order 0 places Credentials as the first body element; IsNullable writes a nil element
        /// when it is null.
        /// </summary>
        [MessageBodyMemberAttribute(Namespace="http://www.talvefen.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Credentials", IsNullable=true)]
        public SyncParticipant Credentials;
        
        /// <summary>
        /// Parameterless constructor for serialization; Credentials stays null.
        /// </summary>
        public GetSurveysAvailableRequest()
        {
        }
        
        public GetSurveysAvailableRequest(SyncParticipant Credentials)
        {
            this.Credentials = Credentials;
        }
    }
}
