namespace CyveNex.WebServices {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class CheckForUpdatedParticipantsRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UserInfo userInfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid surveyId;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.DateTime lastupdate;
        
        public CheckForUpdatedParticipantsRequestBody() {
        }
        
        public CheckForUpdatedParticipantsRequestBody(UserInfo userInfo, System.Guid surveyId, System.DateTime lastupdate) {
            this.userInfo = userInfo;
            this.surveyId = surveyId;
            this.lastupdate = lastupdate;
        }
    }
}
