namespace CyveNex.WebServices {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ValidateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Validate", Namespace="http://www.talvefen.com/", Order=0)]
        public ValidateRequestBody Body;
        
        public ValidateRequest() {
        }
        
        public ValidateRequest(ValidateRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class ValidateRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UserInfo userInfo;
        
        public ValidateRequestBody() {
        }
        
        public ValidateRequestBody(UserInfo userInfo) {
            this.userInfo = userInfo;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ValidateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ValidateResponse", Namespace="http://www.talvefen.com/", Order=0)]
        public ValidateResponseBody Body;
        
        public ValidateResponse() {
        }
        
        public ValidateResponse(ValidateResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class GetSurveysAvailableRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UserInfo userInfo;
        
        public GetSurveysAvailableRequestBody() {
        }
        
        public GetSurveysAvailableRequestBody(UserInfo userInfo) {
            this.userInfo = userInfo;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetSurveysAvailableResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSurveysAvailableResponse", Namespace="http://www.talvefen.com/", Order=0)]
        public GetSurveysAvailableResponseBody Body;
        
        public GetSurveysAvailableResponse() {
        }
        
        public GetSurveysAvailableResponse(GetSurveysAvailableResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class GetSurveysAvailableResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public SurveyInfo[] GetSurveysAvailableResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ReplyCode reply;
        
        public GetSurveysAvailableResponseBody() {
        }
        
        public GetSurveysAvailableResponseBody(SurveyInfo[] GetSurveysAvailableResult, ReplyCode reply) {
            this.GetSurveysAvailableResult = GetSurveysAvailableResult;
            this.reply = reply;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetSurveyRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSurvey", Namespace="http://www.talvefen.com/", Order=0)]
        public GetSurveyRequestBody Body;
        
        public GetSurveyRequest() {
        }
        
        public GetSurveyRequest(GetSurveyRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class GetSurveyRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UserInfo userInfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid SurveyId;
        
        public GetSurveyRequestBody() {
        }
        
        public GetSurveyRequestBody(UserInfo userInfo, System.Guid SurveyId) {
            this.userInfo = userInfo;
            this.SurveyId = SurveyId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetSurveyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSurveyResponse", Namespace="http://www.talvefen.com/", Order=0)]
        public GetSurveyResponseBody Body;
        
        public GetSurveyResponse() {
        }
        
        public GetSurveyResponse(GetSurveyResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class GetSurveyResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] GetSurveyResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ReplyCode reply;
        
        public GetSurveyResponseBody() {
        }
        
        public GetSurveyResponseBody(byte[] GetSurveyResult, ReplyCode reply) {
            this.GetSurveyResult = GetSurveyResult;
            this.reply = reply;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetEncryptionKeyRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetEncryptionKey", Namespace="http://www.talvefen.com/", Order=0)]
        public GetEncryptionKeyRequestBody Body;
        
        public GetEncryptionKeyRequest() {
        }
        
        public GetEncryptionKeyRequest(GetEncryptionKeyRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class GetEncryptionKeyRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UserInfo userInfo;
        
        public GetEncryptionKeyRequestBody() {
        }
        
        public GetEncryptionKeyRequestBody(UserInfo userInfo) {
            this.userInfo = userInfo;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetEncryptionKeyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetEncryptionKeyResponse", Namespace="http://www.talvefen.com/", Order=0)]
        public GetEncryptionKeyResponseBody Body;
        
        public GetEncryptionKeyResponse() {
        }
        
        public GetEncryptionKeyResponse(GetEncryptionKeyResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class GetEncryptionKeyResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public EncryptResult GetEncryptionKeyResult;
        
        public GetEncryptionKeyResponseBody() {
        }
        
        public GetEncryptionKeyResponseBody(EncryptResult GetEncryptionKeyResult) {
            this.GetEncryptionKeyResult = GetEncryptionKeyResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetMissingResultSectionsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetMissingResultSections", Namespace="http://www.talvefen.com/", Order=0)]
        public GetMissingResultSectionsRequestBody Body;
        
        public GetMissingResultSectionsRequest() {
        }
        
        public GetMissingResultSectionsRequest(GetMissingResultSectionsRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetMissingResultSectionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetMissingResultSectionsResponse", Namespace="http://www.talvefen.com/", Order=0)]
        public GetMissingResultSectionsResponseBody Body;
        
        public GetMissingResultSectionsResponse() {
        }
        
        public GetMissingResultSectionsResponse(GetMissingResultSectionsResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class GetMissingResultSectionsResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ArrayOfInt GetMissingResultSectionsResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ReplyCode reply;
        
        public GetMissingResultSectionsResponseBody() {
        }
        
        public GetMissingResultSectionsResponseBody(ArrayOfInt GetMissingResultSectionsResult, ReplyCode reply) {
            this.GetMissingResultSectionsResult = GetMissingResultSectionsResult;
            this.reply = reply;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetSurveySectionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSurveySection", Namespace="http://www.talvefen.com/", Order=0)]
        public GetSurveySectionRequestBody Body;
        
        public GetSurveySectionRequest() {
        }
        
        public GetSurveySectionRequest(GetSurveySectionRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetSurveySectionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSurveySectionResponse", Namespace="http://www.talvefen.com/", Order=0)]
        public GetSurveySectionResponseBody Body;
        
        public GetSurveySectionResponse() {
        }
        
        public GetSurveySectionResponse(GetSurveySectionResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class GetSurveySectionResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] GetSurveySectionResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ReplyCode reply;
        
        public GetSurveySectionResponseBody() {
        }
        
        public GetSurveySectionResponseBody(byte[] GetSurveySectionResult, ReplyCode reply) {
            this.GetSurveySectionResult = GetSurveySectionResult;
            this.reply = reply;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadResultsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadResults", Namespace="http://www.talvefen.com/", Order=0)]
        public UploadResultsRequestBody Body;
        
        public UploadResultsRequest() {
        }
        
        public UploadResultsRequest(UploadResultsRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadResultsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadResultsResponse", Namespace="http://www.talvefen.com/", Order=0)]
        public UploadResultsResponseBody Body;
        
        public UploadResultsResponse() {
        }
        
        public UploadResultsResponse(UploadResultsResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class UploadResultsResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public ReplyCode reply;
        
        public UploadResultsResponseBody() {
        }
        
        public UploadResultsResponseBody(ReplyCode reply) {
            this.reply = reply;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ResultsFileDeleteRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ResultsFileDelete", Namespace="http://www.talvefen.com/", Order=0)]
        public ResultsFileDeleteRequestBody Body;
        
        public ResultsFileDeleteRequest() {
        }
        
        public ResultsFileDeleteRequest(ResultsFileDeleteRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ResultsFileDeleteResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ResultsFileDeleteResponse", Namespace="http://www.talvefen.com/", Order=0)]
        public ResultsFileDeleteResponseBody Body;
        
        public ResultsFileDeleteResponse() {
        }
        
        public ResultsFileDeleteResponse(ResultsFileDeleteResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class ResultsFileDeleteResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public ReplyCode reply;
        
        public ResultsFileDeleteResponseBody() {
        }
        
        public ResultsFileDeleteResponseBody(ReplyCode reply) {
            this.reply = reply;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CheckForUpdatedParticipantsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckForUpdatedParticipants", Namespace="http://www.talvefen.com/", Order=0)]
        public CheckForUpdatedParticipantsRequestBody Body;
        
        public CheckForUpdatedParticipantsRequest() {
        }
        
        public CheckForUpdatedParticipantsRequest(CheckForUpdatedParticipantsRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CheckForUpdatedParticipantsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckForUpdatedParticipantsResponse", Namespace="http://www.talvefen.com/", Order=0)]
        public CheckForUpdatedParticipantsResponseBody Body;
        
        public CheckForUpdatedParticipantsResponse() {
        }
        
        public CheckForUpdatedParticipantsResponse(CheckForUpdatedParticipantsResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class CheckForUpdatedParticipantsResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UpdatedParticipantResponse CheckForUpdatedParticipantsResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ReplyCode reply;
        
        public CheckForUpdatedParticipantsResponseBody() {
        }
        
        public CheckForUpdatedParticipantsResponseBody(UpdatedParticipantResponse CheckForUpdatedParticipantsResult, ReplyCode reply) {
            this.CheckForUpdatedParticipantsResult = CheckForUpdatedParticipantsResult;
            this.reply = reply;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetParticipantsListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetParticipantsList", Namespace="http://www.talvefen.com/", Order=0)]
        public GetParticipantsListRequestBody Body;
        
        public GetParticipantsListRequest() {
        }
        
        public GetParticipantsListRequest(GetParticipantsListRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetParticipantsListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetParticipantsListResponse", Namespace="http://www.talvefen.com/", Order=0)]
        public GetParticipantsListResponseBody Body;
        
        public GetParticipantsListResponse() {
        }
        
        public GetParticipantsListResponse(GetParticipantsListResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class GetParticipantsListResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ParticipantInfo[] GetParticipantsListResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ReplyCode reply;
        
        public GetParticipantsListResponseBody() {
        }
        
        public GetParticipantsListResponseBody(ParticipantInfo[] GetParticipantsListResult, ReplyCode reply) {
            this.GetParticipantsListResult = GetParticipantsListResult;
            this.reply = reply;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AssetCheckForUpdateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AssetCheckForUpdate", Namespace="http://www.talvefen.com/", Order=0)]
        public AssetCheckForUpdateRequestBody Body;
        
        public AssetCheckForUpdateRequest() {
        }
        
        public AssetCheckForUpdateRequest(AssetCheckForUpdateRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AssetCheckForUpdateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AssetCheckForUpdateResponse", Namespace="http://www.talvefen.com/", Order=0)]
        public AssetCheckForUpdateResponseBody Body;
        
        public AssetCheckForUpdateResponse() {
        }
        
        public AssetCheckForUpdateResponse(AssetCheckForUpdateResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class AssetCheckForUpdateResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int AssetCheckForUpdateResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ReplyCode reply;
        
        public AssetCheckForUpdateResponseBody() {
        }
        
        public AssetCheckForUpdateResponseBody(int AssetCheckForUpdateResult, ReplyCode reply) {
            this.AssetCheckForUpdateResult = AssetCheckForUpdateResult;
            this.reply = reply;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AssetDownloadSectionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AssetDownloadSection", Namespace="http://www.talvefen.com/", Order=0)]
        public AssetDownloadSectionRequestBody Body;
        
        public AssetDownloadSectionRequest() {
        }
        
        public AssetDownloadSectionRequest(AssetDownloadSectionRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AssetDownloadSectionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AssetDownloadSectionResponse", Namespace="http://www.talvefen.com/", Order=0)]
        public AssetDownloadSectionResponseBody Body;
        
        public AssetDownloadSectionResponse() {
        }
        
        public AssetDownloadSectionResponse(AssetDownloadSectionResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class AssetDownloadSectionResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] AssetDownloadSectionResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ReplyCode reply;
        
        public AssetDownloadSectionResponseBody() {
        }
        
        public AssetDownloadSectionResponseBody(byte[] AssetDownloadSectionResult, ReplyCode reply) {
            this.AssetDownloadSectionResult = AssetDownloadSectionResult;
            this.reply = reply;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AssetDownloadRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AssetDownload", Namespace="http://www.talvefen.com/", Order=0)]
        public AssetDownloadRequestBody Body;
        
        public AssetDownloadRequest() {
        }
        
        public AssetDownloadRequest(AssetDownloadRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class AssetDownloadRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UserInfo userInfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public AssetType assetType;
        
        public AssetDownloadRequestBody() {
        }
        
        public AssetDownloadRequestBody(UserInfo userInfo, AssetType assetType) {
            this.userInfo = userInfo;
            this.assetType = assetType;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AssetDownloadResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AssetDownloadResponse", Namespace="http://www.talvefen.com/", Order=0)]
        public AssetDownloadResponseBody Body;
        
        public AssetDownloadResponse() {
        }
        
        public AssetDownloadResponse(AssetDownloadResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class AssetDownloadResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] AssetDownloadResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ReplyCode reply;
        
        public AssetDownloadResponseBody() {
        }
        
        public AssetDownloadResponseBody(byte[] AssetDownloadResult, ReplyCode reply) {
            this.AssetDownloadResult = AssetDownloadResult;
            this.reply = reply;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class HasQuotasRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="HasQuotas", Namespace="http://www.talvefen.com/", Order=0)]
        public HasQuotasRequestBody Body;
        
        public HasQuotasRequest() {
        }
        
        public HasQuotasRequest(HasQuotasRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class HasQuotasRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UserInfo userInfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid surveyId;
        
        public HasQuotasRequestBody() {
        }
        
        public HasQuotasRequestBody(UserInfo userInfo, System.Guid surveyId) {
            this.userInfo = userInfo;
            this.surveyId = surveyId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class HasQuotasResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="HasQuotasResponse", Namespace="http://www.talvefen.com/", Order=0)]
        public HasQuotasResponseBody Body;
        
        public HasQuotasResponse() {
        }
        
        public HasQuotasResponse(HasQuotasResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class HasQuotasResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool HasQuotasResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ReplyCode reply;
        
        public HasQuotasResponseBody() {
        }
        
        public HasQuotasResponseBody(bool HasQuotasResult, ReplyCode reply) {
            this.HasQuotasResult = HasQuotasResult;
            this.reply = reply;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetQuotasRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetQuotas", Namespace="http://www.talvefen.com/", Order=0)]
        public GetQuotasRequestBody Body;
        
        public GetQuotasRequest() {
        }
        
        public GetQuotasRequest(GetQuotasRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class GetQuotasRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UserInfo userInfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid surveyId;
        
        public GetQuotasRequestBody() {
        }
        
        public GetQuotasRequestBody(UserInfo userInfo, System.Guid surveyId) {
            this.userInfo = userInfo;
            this.surveyId = surveyId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetQuotasResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetQuotasResponse", Namespace="http://www.talvefen.com/", Order=0)]
        public GetQuotasResponseBody Body;
        
        public GetQuotasResponse() {
        }
        
        public GetQuotasResponse(GetQuotasResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.talvefen.com/")]
    public class GetQuotasResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public WELBENEXAllQuotas GetQuotasResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ReplyCode reply;
        
        public GetQuotasResponseBody() {
        }
        
        public GetQuotasResponseBody(WELBENEXAllQuotas GetQuotasResult, ReplyCode reply) {
            this.GetQuotasResult = GetQuotasResult;
            this.reply = reply;
        }
    }
}
