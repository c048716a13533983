namespace CyveNex.WebServices
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SyncServiceSoapClient : System.ServiceModel.ClientBase<SyncServiceSoap>, SyncServiceSoap
    {

        public SyncServiceSoapClient()
        {
        }

        public SyncServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }

        public SyncServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public SyncServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public SyncServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValidateResponse SyncServiceSoap.Validate(ValidateRequest request)
        {
            return base.Channel.Validate(request);
        }

        public bool Validate(UserInfo userInfo, out ReplyCode reply, out System.Guid userId)
        {
            ValidateRequest inValue = new ValidateRequest();
            inValue.Body = new ValidateRequestBody();
            inValue.Body.userInfo = userInfo;
            ValidateResponse retVal = ((SyncServiceSoap)(this)).Validate(inValue);
            reply = retVal.Body.reply;
            userId = retVal.Body.userId;
            return retVal.Body.ValidateResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateResponse> SyncServiceSoap.ValidateAsync(ValidateRequest request)
        {
            return base.Channel.ValidateAsync(request);
        }

        public System.Threading.Tasks.Task<ValidateResponse> ValidateAsync(UserInfo userInfo)
        {
            ValidateRequest inValue = new ValidateRequest();
            inValue.Body = new ValidateRequestBody();
            inValue.Body.userInfo = userInfo;
            return ((SyncServiceSoap)(this)).ValidateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetSurveysAvailableResponse SyncServiceSoap.GetSurveysAvailable(GetSurveysAvailableRequest request)
        {
            return base.Channel.GetSurveysAvailable(request);
        }

        public SurveyInfo[] GetSurveysAvailable(UserInfo userInfo, out ReplyCode reply)
        {
            GetSurveysAvailableRequest inValue = new GetSurveysAvailableRequest();
            inValue.Body = new GetSurveysAvailableRequestBody();
            inValue.Body.userInfo = userInfo;
            GetSurveysAvailableResponse retVal = ((SyncServiceSoap)(this)).GetSurveysAvailable(inValue);
            reply = retVal.Body.reply;
            return retVal.Body.GetSurveysAvailableResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetSurveysAvailableResponse> SyncServiceSoap.GetSurveysAvailableAsync(GetSurveysAvailableRequest request)
        {
            return base.Channel.GetSurveysAvailableAsync(request);
        }

        public System.Threading.Tasks.Task<GetSurveysAvailableResponse> GetSurveysAvailableAsync(UserInfo userInfo)
        {
            GetSurveysAvailableRequest inValue = new GetSurveysAvailableRequest();
            inValue.Body = new GetSurveysAvailableRequestBody();
            inValue.Body.userInfo = userInfo;
            return ((SyncServiceSoap)(this)).GetSurveysAvailableAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetSurveyResponse SyncServiceSoap.GetSurvey(GetSurveyRequest request)
        {
            return base.Channel.GetSurvey(request);
        }

        public byte[] GetSurvey(UserInfo userInfo, System.Guid SurveyId, out ReplyCode reply)
        {
            GetSurveyRequest inValue = new GetSurveyRequest();
            inValue.Body = new GetSurveyRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.SurveyId = SurveyId;
            GetSurveyResponse retVal = ((SyncServiceSoap)(this)).GetSurvey(inValue);
            reply = retVal.Body.reply;
            return retVal.Body.GetSurveyResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetSurveyResponse> SyncServiceSoap.GetSurveyAsync(GetSurveyRequest request)
        {
            return base.Channel.GetSurveyAsync(request);
        }

        public System.Threading.Tasks.Task<GetSurveyResponse> GetSurveyAsync(UserInfo userInfo, System.Guid SurveyId)
        {
            GetSurveyRequest inValue = new GetSurveyRequest();
            inValue.Body = new GetSurveyRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.SurveyId = SurveyId;
            return ((SyncServiceSoap)(this)).GetSurveyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetEncryptionKeyResponse SyncServiceSoap.GetEncryptionKey(GetEncryptionKeyRequest request)
        {
            return base.Channel.GetEncryptionKey(request);
        }

        public EncryptResult GetEncryptionKey(UserInfo userInfo)
        {
            GetEncryptionKeyRequest inValue = new GetEncryptionKeyRequest();
            inValue.Body = new GetEncryptionKeyRequestBody();
            inValue.Body.userInfo = userInfo;
            GetEncryptionKeyResponse retVal = ((SyncServiceSoap)(this)).GetEncryptionKey(inValue);
            return retVal.Body.GetEncryptionKeyResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEncryptionKeyResponse> SyncServiceSoap.GetEncryptionKeyAsync(GetEncryptionKeyRequest request)
        {
            return base.Channel.GetEncryptionKeyAsync(request);
        }

        public System.Threading.Tasks.Task<GetEncryptionKeyResponse> GetEncryptionKeyAsync(UserInfo userInfo)
        {
            GetEncryptionKeyRequest inValue = new GetEncryptionKeyRequest();
            inValue.Body = new GetEncryptionKeyRequestBody();
            inValue.Body.userInfo = userInfo;
            return ((SyncServiceSoap)(this)).GetEncryptionKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetMissingResultSectionsResponse SyncServiceSoap.GetMissingResultSections(GetMissingResultSectionsRequest request)
        {
            return base.Channel.GetMissingResultSections(request);
        }

        public ArrayOfInt GetMissingResultSections(UserInfo userInfo, System.Guid surveyId, System.Guid ResponseId, int FileSize, int SectionsCount, out ReplyCode reply)
        {
            GetMissingResultSectionsRequest inValue = new GetMissingResultSectionsRequest();
            inValue.Body = new GetMissingResultSectionsRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.surveyId = surveyId;
            inValue.Body.ResponseId = ResponseId;
            inValue.Body.FileSize = FileSize;
            inValue.Body.SectionsCount = SectionsCount;
            GetMissingResultSectionsResponse retVal = ((SyncServiceSoap)(this)).GetMissingResultSections(inValue);
            reply = retVal.Body.reply;
            return retVal.Body.GetMissingResultSectionsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetMissingResultSectionsResponse> SyncServiceSoap.GetMissingResultSectionsAsync(GetMissingResultSectionsRequest request)
        {
            return base.Channel.GetMissingResultSectionsAsync(request);
        }

        public System.Threading.Tasks.Task<GetMissingResultSectionsResponse> GetMissingResultSectionsAsync(UserInfo userInfo, System.Guid surveyId, System.Guid ResponseId, int FileSize, int SectionsCount)
        {
            GetMissingResultSectionsRequest inValue = new GetMissingResultSectionsRequest();
            inValue.Body = new GetMissingResultSectionsRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.surveyId = surveyId;
            inValue.Body.ResponseId = ResponseId;
            inValue.Body.FileSize = FileSize;
            inValue.Body.SectionsCount = SectionsCount;
            return ((SyncServiceSoap)(this)).GetMissingResultSectionsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetSurveySectionResponse SyncServiceSoap.GetSurveySection(GetSurveySectionRequest request)
        {
            return base.Channel.GetSurveySection(request);
        }

        public byte[] GetSurveySection(UserInfo userInfo, System.Guid surveyId, string fileVersion, int start, int length, out ReplyCode reply)
        {
            GetSurveySectionRequest inValue = new GetSurveySectionRequest();
            inValue.Body = new GetSurveySectionRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.surveyId = surveyId;
            inValue.Body.fileVersion = fileVersion;
            inValue.Body.start = start;
            inValue.Body.length = length;
            GetSurveySectionResponse retVal = ((SyncServiceSoap)(this)).GetSurveySection(inValue);
            reply = retVal.Body.reply;
            return retVal.Body.GetSurveySectionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetSurveySectionResponse> SyncServiceSoap.GetSurveySectionAsync(GetSurveySectionRequest request)
        {
            return base.Channel.GetSurveySectionAsync(request);
        }

        public System.Threading.Tasks.Task<GetSurveySectionResponse> GetSurveySectionAsync(UserInfo userInfo, System.Guid surveyId, string fileVersion, int start, int length)
        {
            GetSurveySectionRequest inValue = new GetSurveySectionRequest();
            inValue.Body = new GetSurveySectionRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.surveyId = surveyId;
            inValue.Body.fileVersion = fileVersion;
            inValue.Body.start = start;
            inValue.Body.length = length;
            return ((SyncServiceSoap)(this)).GetSurveySectionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadResultsResponse SyncServiceSoap.UploadResults(UploadResultsRequest request)
        {
            return base.Channel.UploadResults(request);
        }

        public ReplyCode UploadResults(UserInfo userInfo, System.Guid responseId, System.Guid surveyId, byte[] data, MetaData metaData, int chunk, int numChunks)
        {
            UploadResultsRequest inValue = new UploadResultsRequest();
            inValue.Body = new UploadResultsRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.responseId = responseId;
            inValue.Body.surveyId = surveyId;
            inValue.Body.data = data;
            inValue.Body.metaData = metaData;
            inValue.Body.chunk = chunk;
            inValue.Body.numChunks = numChunks;
            UploadResultsResponse retVal = ((SyncServiceSoap)(this)).UploadResults(inValue);
            return retVal.Body.reply;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadResultsResponse> SyncServiceSoap.UploadResultsAsync(UploadResultsRequest request)
        {
            return base.Channel.UploadResultsAsync(request);
        }

        public System.Threading.Tasks.Task<UploadResultsResponse> UploadResultsAsync(UserInfo userInfo, System.Guid responseId, System.Guid surveyId, byte[] data, MetaData metaData, int chunk, int numChunks)
        {
            UploadResultsRequest inValue = new UploadResultsRequest();
            inValue.Body = new UploadResultsRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.responseId = responseId;
            inValue.Body.surveyId = surveyId;
            inValue.Body.data = data;
            inValue.Body.metaData = metaData;
            inValue.Body.chunk = chunk;
            inValue.Body.numChunks = numChunks;
            return ((SyncServiceSoap)(this)).UploadResultsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ResultsFileDeleteResponse SyncServiceSoap.ResultsFileDelete(ResultsFileDeleteRequest request)
        {
            return base.Channel.ResultsFileDelete(request);
        }

        public ReplyCode ResultsFileDelete(UserInfo userInfo, System.Guid responseId)
        {
            ResultsFileDeleteRequest inValue = new ResultsFileDeleteRequest();
            inValue.Body = new ResultsFileDeleteRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.responseId = responseId;
            ResultsFileDeleteResponse retVal = ((SyncServiceSoap)(this)).ResultsFileDelete(inValue);
            return retVal.Body.reply;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ResultsFileDeleteResponse> SyncServiceSoap.ResultsFileDeleteAsync(ResultsFileDeleteRequest request)
        {
            return base.Channel.ResultsFileDeleteAsync(request);
        }

        public System.Threading.Tasks.Task<ResultsFileDeleteResponse> ResultsFileDeleteAsync(UserInfo userInfo, System.Guid responseId)
        {
            ResultsFileDeleteRequest inValue = new ResultsFileDeleteRequest();
            inValue.Body = new ResultsFileDeleteRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.responseId = responseId;
            return ((SyncServiceSoap)(this)).ResultsFileDeleteAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CheckForUpdatedParticipantsResponse SyncServiceSoap.CheckForUpdatedParticipants(CheckForUpdatedParticipantsRequest request)
        {
            return base.Channel.CheckForUpdatedParticipants(request);
        }

        public UpdatedParticipantResponse CheckForUpdatedParticipants(UserInfo userInfo, System.Guid surveyId, System.DateTime lastupdate, out ReplyCode reply)
        {
            CheckForUpdatedParticipantsRequest inValue = new CheckForUpdatedParticipantsRequest();
            inValue.Body = new CheckForUpdatedParticipantsRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.surveyId = surveyId;
            inValue.Body.lastupdate = lastupdate;
            CheckForUpdatedParticipantsResponse retVal = ((SyncServiceSoap)(this)).CheckForUpdatedParticipants(inValue);
            reply = retVal.Body.reply;
            return retVal.Body.CheckForUpdatedParticipantsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CheckForUpdatedParticipantsResponse> SyncServiceSoap.CheckForUpdatedParticipantsAsync(CheckForUpdatedParticipantsRequest request)
        {
            return base.Channel.CheckForUpdatedParticipantsAsync(request);
        }

        public System.Threading.Tasks.Task<CheckForUpdatedParticipantsResponse> CheckForUpdatedParticipantsAsync(UserInfo userInfo, System.Guid surveyId, System.DateTime lastupdate)
        {
            CheckForUpdatedParticipantsRequest inValue = new CheckForUpdatedParticipantsRequest();
            inValue.Body = new CheckForUpdatedParticipantsRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.surveyId = surveyId;
            inValue.Body.lastupdate = lastupdate;
            return ((SyncServiceSoap)(this)).CheckForUpdatedParticipantsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetParticipantsListResponse SyncServiceSoap.GetParticipantsList(GetParticipantsListRequest request)
        {
            return base.Channel.GetParticipantsList(request);
        }

        public ParticipantInfo[] GetParticipantsList(UserInfo userInfo, System.Guid surveyId, System.DateTime lastupdate, out ReplyCode reply)
        {
            GetParticipantsListRequest inValue = new GetParticipantsListRequest();
            inValue.Body = new GetParticipantsListRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.surveyId = surveyId;
            inValue.Body.lastupdate = lastupdate;
            GetParticipantsListResponse retVal = ((SyncServiceSoap)(this)).GetParticipantsList(inValue);
            reply = retVal.Body.reply;
            return retVal.Body.GetParticipantsListResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetParticipantsListResponse> SyncServiceSoap.GetParticipantsListAsync(GetParticipantsListRequest request)
        {
            return base.Channel.GetParticipantsListAsync(request);
        }

        public System.Threading.Tasks.Task<GetParticipantsListResponse> GetParticipantsListAsync(UserInfo userInfo, System.Guid surveyId, System.DateTime lastupdate)
        {
            GetParticipantsListRequest inValue = new GetParticipantsListRequest();
            inValue.Body = new GetParticipantsListRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.surveyId = surveyId;
            inValue.Body.lastupdate = lastupdate;
            return ((SyncServiceSoap)(this)).GetParticipantsListAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AssetCheckForUpdateResponse SyncServiceSoap.AssetCheckForUpdate(AssetCheckForUpdateRequest request)
        {
            return base.Channel.AssetCheckForUpdate(request);
        }

        public int AssetCheckForUpdate(UserInfo userInfo, AssetType assetType, string assetId, out ReplyCode reply)
        {
            AssetCheckForUpdateRequest inValue = new AssetCheckForUpdateRequest();
            inValue.Body = new AssetCheckForUpdateRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.assetType = assetType;
            inValue.Body.assetId = assetId;
            AssetCheckForUpdateResponse retVal = ((SyncServiceSoap)(this)).AssetCheckForUpdate(inValue);
            reply = retVal.Body.reply;
            return retVal.Body.AssetCheckForUpdateResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AssetCheckForUpdateResponse> SyncServiceSoap.AssetCheckForUpdateAsync(AssetCheckForUpdateRequest request)
        {
            return base.Channel.AssetCheckForUpdateAsync(request);
        }

        public System.Threading.Tasks.Task<AssetCheckForUpdateResponse> AssetCheckForUpdateAsync(UserInfo userInfo, AssetType assetType, string assetId)
        {
            AssetCheckForUpdateRequest inValue = new AssetCheckForUpdateRequest();
            inValue.Body = new AssetCheckForUpdateRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.assetType = assetType;
            inValue.Body.assetId = assetId;
            return ((SyncServiceSoap)(this)).AssetCheckForUpdateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AssetDownloadSectionResponse SyncServiceSoap.AssetDownloadSection(AssetDownloadSectionRequest request)
        {
            return base.Channel.AssetDownloadSection(request);
        }

        public byte[] AssetDownloadSection(UserInfo userInfo, AssetType assetType, int start, int length, out ReplyCode reply)
        {
            AssetDownloadSectionRequest inValue = new AssetDownloadSectionRequest();
            inValue.Body = new AssetDownloadSectionRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.assetType = assetType;
            inValue.Body.start = start;
            inValue.Body.length = length;
            AssetDownloadSectionResponse retVal = ((SyncServiceSoap)(this)).AssetDownloadSection(inValue);
            reply = retVal.Body.reply;
            return retVal.Body.AssetDownloadSectionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AssetDownloadSectionResponse> SyncServiceSoap.AssetDownloadSectionAsync(AssetDownloadSectionRequest request)
        {
            return base.Channel.AssetDownloadSectionAsync(request);
        }

        public System.Threading.Tasks.Task<AssetDownloadSectionResponse> AssetDownloadSectionAsync(UserInfo userInfo, AssetType assetType, int start, int length)
        {
            AssetDownloadSectionRequest inValue = new AssetDownloadSectionRequest();
            inValue.Body = new AssetDownloadSectionRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.assetType = assetType;
            inValue.Body.start = start;
            inValue.Body.length = length;
            return ((SyncServiceSoap)(this)).AssetDownloadSectionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AssetDownloadResponse SyncServiceSoap.AssetDownload(AssetDownloadRequest request)
        {
            return base.Channel.AssetDownload(request);
        }

        public byte[] AssetDownload(UserInfo userInfo, AssetType assetType, out ReplyCode reply)
        {
            AssetDownloadRequest inValue = new AssetDownloadRequest();
            inValue.Body = new AssetDownloadRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.assetType = assetType;
            AssetDownloadResponse retVal = ((SyncServiceSoap)(this)).AssetDownload(inValue);
            reply = retVal.Body.reply;
            return retVal.Body.AssetDownloadResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AssetDownloadResponse> SyncServiceSoap.AssetDownloadAsync(AssetDownloadRequest request)
        {
            return base.Channel.AssetDownloadAsync(request);
        }

        public System.Threading.Tasks.Task<AssetDownloadResponse> AssetDownloadAsync(UserInfo userInfo, AssetType assetType)
        {
            AssetDownloadRequest inValue = new AssetDownloadRequest();
            inValue.Body = new AssetDownloadRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.assetType = assetType;
            return ((SyncServiceSoap)(this)).AssetDownloadAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        HasQuotasResponse SyncServiceSoap.HasQuotas(HasQuotasRequest request)
        {
            return base.Channel.HasQuotas(request);
        }

        public bool HasQuotas(UserInfo userInfo, System.Guid surveyId, out ReplyCode reply)
        {
            HasQuotasRequest inValue = new HasQuotasRequest();
            inValue.Body = new HasQuotasRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.surveyId = surveyId;
            HasQuotasResponse retVal = ((SyncServiceSoap)(this)).HasQuotas(inValue);
            reply = retVal.Body.reply;
            return retVal.Body.HasQuotasResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<HasQuotasResponse> SyncServiceSoap.HasQuotasAsync(HasQuotasRequest request)
        {
            return base.Channel.HasQuotasAsync(request);
        }

        public System.Threading.Tasks.Task<HasQuotasResponse> HasQuotasAsync(UserInfo userInfo, System.Guid surveyId)
        {
            HasQuotasRequest inValue = new HasQuotasRequest();
            inValue.Body = new HasQuotasRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.surveyId = surveyId;
            return ((SyncServiceSoap)(this)).HasQuotasAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetQuotasResponse SyncServiceSoap.GetQuotas(GetQuotasRequest request)
        {
            return base.Channel.GetQuotas(request);
        }

        public WELBENEXAllQuotas GetQuotas(UserInfo userInfo, System.Guid surveyId, out ReplyCode reply)
        {
            GetQuotasRequest inValue = new GetQuotasRequest();
            inValue.Body = new GetQuotasRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.surveyId = surveyId;
            GetQuotasResponse retVal = ((SyncServiceSoap)(this)).GetQuotas(inValue);
            reply = retVal.Body.reply;
            return retVal.Body.GetQuotasResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetQuotasResponse> SyncServiceSoap.GetQuotasAsync(GetQuotasRequest request)
        {
            return base.Channel.GetQuotasAsync(request);
        }

        public System.Threading.Tasks.Task<GetQuotasResponse> GetQuotasAsync(UserInfo userInfo, System.Guid surveyId)
        {
            GetQuotasRequest inValue = new GetQuotasRequest();
            inValue.Body = new GetQuotasRequestBody();
            inValue.Body.userInfo = userInfo;
            inValue.Body.surveyId = surveyId;
            return ((SyncServiceSoap)(this)).GetQuotasAsync(inValue);
        }
    }
}
