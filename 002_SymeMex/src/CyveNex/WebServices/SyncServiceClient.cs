#pragma warning disable 1591

namespace CyveNex.WebServices {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SyncServiceClient : System.ServiceModel.ClientBase<CyveNex.WebServices.ISyncServiceFMS>, CyveNex.WebServices.ISyncServiceFMS {
        
        public SyncServiceClient() {
        }
        
        public SyncServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SyncServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SyncServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SyncServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CyveNex.WebServices.ValidateResponse CyveNex.WebServices.ISyncServiceFMS.Validate(CyveNex.WebServices.ValidateRequest request) {
            return base.Channel.Validate(request);
        }
        
        public bool Validate(CyveNex.WebServices.UserInfo userInfo, out CyveNex.WebServices.REPLY_CODES reply, out System.Guid userId) {
            CyveNex.WebServices.ValidateRequest inValue = new CyveNex.WebServices.ValidateRequest();
            inValue.Body = new CyveNex.WebServices.ValidateRequestBody();
            inValue.Body.userInfo = userInfo;
            CyveNex.WebServices.ValidateResponse retVal = ((CyveNex.WebServices.ISyncServiceFMS)(this)).Validate(inValue);
            reply = retVal.Body.reply;
            userId = retVal.Body.userId;
            return retVal.Body.ValidateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CyveNex.WebServices.GetSurveysAvailableResponse CyveNex.WebServices.ISyncServiceFMS.GetSurveysAvailable(CyveNex.WebServices.GetSurveysAvailableRequest request) {
            return base.Channel.GetSurveysAvailable(request);
        }
        
        public CyveNex.WebServices.SurveyInfo[] GetSurveysAvailable(CyveNex.WebServices.UserInfo userInfo, out CyveNex.WebServices.REPLY_CODES reply) {
            CyveNex.WebServices.GetSurveysAvailableRequest inValue = new CyveNex.WebServices.GetSurveysAvailableRequest();
            inValue.Body = new CyveNex.WebServices.GetSurveysAvailableRequestBody();
            inValue.Body.userInfo = userInfo;
            CyveNex.WebServices.GetSurveysAvailableResponse retVal = ((CyveNex.WebServices.ISyncServiceFMS)(this)).GetSurveysAvailable(inValue);
            reply = retVal.Body.reply;
            return retVal.Body.GetSurveysAvailableResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CyveNex.WebServices.GetSurveyResponse CyveNex.WebServices.ISyncServiceFMS.GetSurvey(CyveNex.WebServices.GetSurveyRequest request) {
            return base.Channel.GetSurvey(request);
        }
        
        public byte[] GetSurvey(CyveNex.WebServices.UserInfo userInfo, System.Guid SurveyId, out CyveNex.WebServices.REPLY_CODES reply) {
            CyveNex.WebServices.GetSurveyRequest inValue = new CyveNex.WebServices.GetSurveyRequest();
            inValue.Body = new CyveNex.WebServices.GetSurveyRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.SurveyId = SurveyId;
            CyveNex.WebServices.GetSurveyResponse retVal = ((CyveNex.WebServices.ISyncServiceFMS)(this)).GetSurvey(inValue);
            reply = retVal.Body.reply;
            return retVal.Body.GetSurveyResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CyveNex.WebServices.GetEncryptionKeyResponse CyveNex.WebServices.ISyncServiceFMS.GetEncryptionKey(CyveNex.WebServices.GetEncryptionKeyRequest request) {
            return base.Channel.GetEncryptionKey(request);
        }
        
        public CyveNex.WebServices.EncryptResult GetEncryptionKey(CyveNex.WebServices.UserInfo userInfo) {
            CyveNex.WebServices.GetEncryptionKeyRequest inValue = new CyveNex.WebServices.GetEncryptionKeyRequest();
            inValue.Body = new CyveNex.WebServices.GetEncryptionKeyRequestBody();
            inValue.Body.userInfo = userInfo;
            CyveNex.WebServices.GetEncryptionKeyResponse retVal = ((CyveNex.WebServices.ISyncServiceFMS)(this)).GetEncryptionKey(inValue);
            return retVal.Body.GetEncryptionKeyResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CyveNex.WebServices.GetMissingResultSectionsResponse CyveNex.WebServices.ISyncServiceFMS.GetMissingResultSections(CyveNex.WebServices.GetMissingResultSectionsRequest request) {
            return base.Channel.GetMissingResultSections(request);
        }
        
        public int[] GetMissingResultSections(CyveNex.WebServices.UserInfo userInfo, System.Guid surveyId, System.Guid ResponseId, int FileSize, int SectionsCount, out CyveNex.WebServices.REPLY_CODES reply) {
            CyveNex.WebServices.GetMissingResultSectionsRequest inValue = new CyveNex.WebServices.GetMissingResultSectionsRequest();
            inValue.Body = new CyveNex.WebServices.GetMissingResultSectionsRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.surveyId = surveyId;
            inValue.Body.ResponseId = ResponseId;
            inValue.Body.FileSize = FileSize;
            inValue.Body.SectionsCount = SectionsCount;
            CyveNex.WebServices.GetMissingResultSectionsResponse retVal = ((CyveNex.WebServices.ISyncServiceFMS)(this)).GetMissingResultSections(inValue);
            reply = retVal.Body.reply;
            int[] result = null;
            if ((retVal.Body.GetMissingResultSectionsResult != null)) {
                result = retVal.Body.GetMissingResultSectionsResult.ToArray();
            }
            return result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CyveNex.WebServices.GetSurveySectionResponse CyveNex.WebServices.ISyncServiceFMS.GetSurveySection(CyveNex.WebServices.GetSurveySectionRequest request) {
            return base.Channel.GetSurveySection(request);
        }
        
        public byte[] GetSurveySection(CyveNex.WebServices.UserInfo userInfo, System.Guid surveyId, string fileName, string fileVersion, int start, int length, out CyveNex.WebServices.REPLY_CODES reply) {
            CyveNex.WebServices.GetSurveySectionRequest inValue = new CyveNex.WebServices.GetSurveySectionRequest();
            inValue.Body = new CyveNex.WebServices.GetSurveySectionRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.surveyId = surveyId;
            inValue.Body.fileVersion = fileVersion;
            inValue.Body.start = start;
            inValue.Body.length = length;
            CyveNex.WebServices.GetSurveySectionResponse retVal = ((CyveNex.WebServices.ISyncServiceFMS)(this)).GetSurveySection(inValue);
            reply = retVal.Body.reply;
            return retVal.Body.GetSurveySectionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CyveNex.WebServices.UploadResultsResponse CyveNex.WebServices.ISyncServiceFMS.UploadResults(CyveNex.WebServices.UploadResultsRequest request) {
            return base.Channel.UploadResults(request);
        }
        
        public CyveNex.WebServices.REPLY_CODES UploadResults(CyveNex.WebServices.UserInfo userInfo, System.Guid responseId, System.Guid surveyId, byte[] data, CyveNex.WebServices.MetaData metaData, int chunk, int numChunks) {
            CyveNex.WebServices.UploadResultsRequest inValue = new CyveNex.WebServices.UploadResultsRequest();
            inValue.Body = new CyveNex.WebServices.UploadResultsRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.responseId = responseId;
            inValue.Body.surveyId = surveyId;
            inValue.Body.data = data;
            inValue.Body.metaData = metaData;
            inValue.Body.chunk = chunk;
            inValue.Body.numChunks = numChunks;
            CyveNex.WebServices.UploadResultsResponse retVal = ((CyveNex.WebServices.ISyncServiceFMS)(this)).UploadResults(inValue);
            return retVal.Body.reply;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CyveNex.WebServices.ResultsFileDeleteResponse CyveNex.WebServices.ISyncServiceFMS.ResultsFileDelete(CyveNex.WebServices.ResultsFileDeleteRequest request) {
            return base.Channel.ResultsFileDelete(request);
        }
        
        public CyveNex.WebServices.REPLY_CODES ResultsFileDelete(CyveNex.WebServices.UserInfo userInfo, System.Guid responseId) {
            CyveNex.WebServices.ResultsFileDeleteRequest inValue = new CyveNex.WebServices.ResultsFileDeleteRequest();
            inValue.Body = new CyveNex.WebServices.ResultsFileDeleteRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.responseId = responseId;
            CyveNex.WebServices.ResultsFileDeleteResponse retVal = ((CyveNex.WebServices.ISyncServiceFMS)(this)).ResultsFileDelete(inValue);
            return retVal.Body.reply;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CyveNex.WebServices.CheckForUpdatedParticipantsResponse CyveNex.WebServices.ISyncServiceFMS.CheckForUpdatedParticipants(CyveNex.WebServices.CheckForUpdatedParticipantsRequest request) {
            return base.Channel.CheckForUpdatedParticipants(request);
        }
        
        public CyveNex.WebServices.UpdatedParticipantResponse CheckForUpdatedParticipants(CyveNex.WebServices.UserInfo userInfo, System.Guid surveyId, System.DateTime lastupdate, out CyveNex.WebServices.REPLY_CODES reply) {
            CyveNex.WebServices.CheckForUpdatedParticipantsRequest inValue = new CyveNex.WebServices.CheckForUpdatedParticipantsRequest();
            inValue.Body = new CyveNex.WebServices.CheckForUpdatedParticipantsRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.surveyId = surveyId;
            inValue.Body.lastupdate = lastupdate;
            CyveNex.WebServices.CheckForUpdatedParticipantsResponse retVal = ((CyveNex.WebServices.ISyncServiceFMS)(this)).CheckForUpdatedParticipants(inValue);
            reply = retVal.Body.reply;
            return retVal.Body.CheckForUpdatedParticipantsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CyveNex.WebServices.GetParticipantsListResponse CyveNex.WebServices.ISyncServiceFMS.GetParticipantsList(CyveNex.WebServices.GetParticipantsListRequest request) {
            return base.Channel.GetParticipantsList(request);
        }
        
        public CyveNex.WebServices.ParticipantInfo[] GetParticipantsList(CyveNex.WebServices.UserInfo userInfo, System.Guid surveyId, System.DateTime lastupdate, out CyveNex.WebServices.REPLY_CODES reply) {
            CyveNex.WebServices.GetParticipantsListRequest inValue = new CyveNex.WebServices.GetParticipantsListRequest();
            inValue.Body = new CyveNex.WebServices.GetParticipantsListRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.surveyId = surveyId;
            inValue.Body.lastupdate = lastupdate;
            CyveNex.WebServices.GetParticipantsListResponse retVal = ((CyveNex.WebServices.ISyncServiceFMS)(this)).GetParticipantsList(inValue);
            reply = retVal.Body.reply;
            return retVal.Body.GetParticipantsListResult;
        }
    }
}
#pragma warning restore 1591
