namespace CyveNex.WebServices {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WELBENEXAllQuotas", Namespace="http://www.talvefen.com/")]
    public class WELBENEXAllQuotas : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private bool AllFullField;
        
        private string AllFullMessageField;
        
        private int AllRemainingField;
        
        private int AllTotalField;
        
        private int CountField;
        
        private bool HasQuotasField;
        
        private WELBENEXQuota[] QuotasField;
        
        [System.Runtime.Serialization.IgnoreDataMemberAttribute()]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public bool AllFull {
            get {
                return this.AllFullField;
            }
            set {
                this.AllFullField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string AllFullMessage {
            get {
                return this.AllFullMessageField;
            }
            set {
                this.AllFullMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public int AllRemaining {
            get {
                return this.AllRemainingField;
            }
            set {
                this.AllRemainingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=4)]
        public int AllTotal {
            get {
                return this.AllTotalField;
            }
            set {
                this.AllTotalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=5)]
        public int Count {
            get {
                return this.CountField;
            }
            set {
                this.CountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=6)]
        public bool HasQuotas {
            get {
                return this.HasQuotasField;
            }
            set {
                this.HasQuotasField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public WELBENEXQuota[] Quotas {
            get {
                return this.QuotasField;
            }
            set {
                this.QuotasField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WELBENEXQuota", Namespace="http://www.talvefen.com/")]
    public class WELBENEXQuota : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private WELBENEXQuotaCode[] CodesField;
        
        private bool EnabledField;
        
        private string IdField;
        
        private string NameField;
        
        private string QuotaMessageField;
        
        private string QuotaQuestionTextField;
        
        private int QuotaRemainingField;
        
        private int QuotaTotalField;
        
        private string TypeField;
        
        [System.Runtime.Serialization.IgnoreDataMemberAttribute()]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public WELBENEXQuotaCode[] Codes {
            get {
                return this.CodesField;
            }
            set {
                this.CodesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=2)]
        public bool Enabled {
            get {
                return this.EnabledField;
            }
            set {
                this.EnabledField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string QuotaMessage {
            get {
                return this.QuotaMessageField;
            }
            set {
                this.QuotaMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string QuotaQuestionText {
            get {
                return this.QuotaQuestionTextField;
            }
            set {
                this.QuotaQuestionTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=7)]
        public int QuotaRemaining {
            get {
                return this.QuotaRemainingField;
            }
            set {
                this.QuotaRemainingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=8)]
        public int QuotaTotal {
            get {
                return this.QuotaTotalField;
            }
            set {
                this.QuotaTotalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=9)]
        public string Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WELBENEXQuotaCode", Namespace="http://www.talvefen.com/")]
    public class WELBENEXQuotaCode : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int CodeCountField;
        
        private string CodeLabelField;
        
        private int CodeRemainingField;
        
        private int CodeTotalField;
        
        [System.Runtime.Serialization.IgnoreDataMemberAttribute()]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public int CodeCount {
            get {
                return this.CodeCountField;
            }
            set {
                this.CodeCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string CodeLabel {
            get {
                return this.CodeLabelField;
            }
            set {
                this.CodeLabelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public int CodeRemaining {
            get {
                return this.CodeRemainingField;
            }
            set {
                this.CodeRemainingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=4)]
        public int CodeTotal {
            get {
                return this.CodeTotalField;
            }
            set {
                this.CodeTotalField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class ValidateResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool ValidateResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ReplyCode reply;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.Guid userId;
        
        public ValidateResponseBody() {
        }
        
        public ValidateResponseBody(bool ValidateResult, ReplyCode reply, System.Guid userId) {
            this.ValidateResult = ValidateResult;
            this.reply = reply;
            this.userId = userId;
        }
    }

    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class GetMissingResultSectionsRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UserInfo userInfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid surveyId;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.Guid ResponseId;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int FileSize;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public int SectionsCount;
        
        public GetMissingResultSectionsRequestBody() {
        }
        
        public GetMissingResultSectionsRequestBody(UserInfo userInfo, System.Guid surveyId, System.Guid ResponseId, int FileSize, int SectionsCount) {
            this.userInfo = userInfo;
            this.surveyId = surveyId;
            this.ResponseId = ResponseId;
            this.FileSize = FileSize;
            this.SectionsCount = SectionsCount;
        }
    }

    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class GetSurveySectionRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UserInfo userInfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid surveyId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string fileVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int start;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public int length;
        
        public GetSurveySectionRequestBody() {
        }
        
        public GetSurveySectionRequestBody(UserInfo userInfo, System.Guid surveyId, string fileVersion, int start, int length) {
            this.userInfo = userInfo;
            this.surveyId = surveyId;
            this.fileVersion = fileVersion;
            this.start = start;
            this.length = length;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class UploadResultsRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UserInfo userInfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid responseId;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.Guid surveyId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public byte[] data;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public MetaData metaData;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public int chunk;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public int numChunks;
        
        public UploadResultsRequestBody() {
        }
        
        public UploadResultsRequestBody(UserInfo userInfo, System.Guid responseId, System.Guid surveyId, byte[] data, MetaData metaData, int chunk, int numChunks) {
            this.userInfo = userInfo;
            this.responseId = responseId;
            this.surveyId = surveyId;
            this.data = data;
            this.metaData = metaData;
            this.chunk = chunk;
            this.numChunks = numChunks;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class ResultsFileDeleteRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UserInfo userInfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid responseId;
        
        public ResultsFileDeleteRequestBody() {
        }
        
        public ResultsFileDeleteRequestBody(UserInfo userInfo, System.Guid responseId) {
            this.userInfo = userInfo;
            this.responseId = responseId;
        }
    }
}
