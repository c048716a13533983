using System.CodeDom.Compiler;
using System.ServiceModel;

namespace CyveNex.WebServices
{
    [MessageContractAttribute(IsWrapped=false)]
    public partial class GetSurveysAvailableRequest
    {
        /// <summary>
        /// Unwrapped like the other requests: the body is sent as the GetSurveysAvailable element.
        /// </summary>
        [MessageBodyMemberAttribute(Name="GetSurveysAvailable", Namespace="http://www.talvefen.com/", Order=0)]
        public GetSurveysAvailableRequestBody Body;
        
        /// <summary>
        /// Parameterless constructor for serialization; Body stays null.
        /// </summary>
        public GetSurveysAvailableRequest()
        {
        }
        
        public GetSurveysAvailableRequest(GetSurveysAvailableRequestBody Body)
        {
            this.Body = Body;
        }
    }
}
