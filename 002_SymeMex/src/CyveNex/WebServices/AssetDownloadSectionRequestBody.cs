namespace CyveNex.WebServices {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class AssetDownloadSectionRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UserInfo userInfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public AssetType assetType;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int start;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int length;
        
        public AssetDownloadSectionRequestBody() {
        }
        
        public AssetDownloadSectionRequestBody(UserInfo userInfo, AssetType assetType, int start, int length) {
            this.userInfo = userInfo;
            this.assetType = assetType;
            this.start = start;
            this.length = length;
        }
    }
}
