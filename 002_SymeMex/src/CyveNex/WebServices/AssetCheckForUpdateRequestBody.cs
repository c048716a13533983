namespace CyveNex.WebServices {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class AssetCheckForUpdateRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UserInfo userInfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public AssetType assetType;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string assetId;
        
        public AssetCheckForUpdateRequestBody() {
        }
        
        public AssetCheckForUpdateRequestBody(UserInfo userInfo, AssetType assetType, string assetId) {
            this.userInfo = userInfo;
            this.assetType = assetType;
            this.assetId = assetId;
        }
    }
}
