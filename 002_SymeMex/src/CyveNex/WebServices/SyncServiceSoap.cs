using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Threading.Tasks;

namespace CyveNex.WebServices
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace="http://www.talvefen.com/", ConfigurationName="CyveNex.WebServices.SyncServiceSoap")]
    public interface SyncServiceSoap
    {
        [OperationContractAttribute(Action="http://www.talvefen.com/Validate", ReplyAction="*")]
        ValidateResponse Validate(ValidateRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/Validate", ReplyAction="*")]
        System.Threading.Tasks.Task<ValidateResponse> ValidateAsync(ValidateRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/GetSurveysAvailable", ReplyAction="*")]
        GetSurveysAvailableResponse GetSurveysAvailable(GetSurveysAvailableRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/GetSurveysAvailable", ReplyAction="*")]
        System.Threading.Tasks.Task<GetSurveysAvailableResponse> GetSurveysAvailableAsync(GetSurveysAvailableRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/GetSurvey", ReplyAction="*")]
        GetSurveyResponse GetSurvey(GetSurveyRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/GetSurvey", ReplyAction="*")]
        System.Threading.Tasks.Task<GetSurveyResponse> GetSurveyAsync(GetSurveyRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/GetEncryptionKey", ReplyAction="*")]
        GetEncryptionKeyResponse GetEncryptionKey(GetEncryptionKeyRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/GetEncryptionKey", ReplyAction="*")]
        System.Threading.Tasks.Task<GetEncryptionKeyResponse> GetEncryptionKeyAsync(GetEncryptionKeyRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/GetMissingResultSections", ReplyAction="*")]
        GetMissingResultSectionsResponse GetMissingResultSections(GetMissingResultSectionsRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/GetMissingResultSections", ReplyAction="*")]
        System.Threading.Tasks.Task<GetMissingResultSectionsResponse> GetMissingResultSectionsAsync(GetMissingResultSectionsRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/GetSurveySection", ReplyAction="*")]
        GetSurveySectionResponse GetSurveySection(GetSurveySectionRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/GetSurveySection", ReplyAction="*")]
        System.Threading.Tasks.Task<GetSurveySectionResponse> GetSurveySectionAsync(GetSurveySectionRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/UploadResults", ReplyAction="*")]
        UploadResultsResponse UploadResults(UploadResultsRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/UploadResults", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadResultsResponse> UploadResultsAsync(UploadResultsRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/ResultsFileDelete", ReplyAction="*")]
        ResultsFileDeleteResponse ResultsFileDelete(ResultsFileDeleteRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/ResultsFileDelete", ReplyAction="*")]
        System.Threading.Tasks.Task<ResultsFileDeleteResponse> ResultsFileDeleteAsync(ResultsFileDeleteRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/CheckForUpdatedParticipants", ReplyAction="*")]
        CheckForUpdatedParticipantsResponse CheckForUpdatedParticipants(CheckForUpdatedParticipantsRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/CheckForUpdatedParticipants", ReplyAction="*")]
        System.Threading.Tasks.Task<CheckForUpdatedParticipantsResponse> CheckForUpdatedParticipantsAsync(CheckForUpdatedParticipantsRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/GetParticipantsList", ReplyAction="*")]
        GetParticipantsListResponse GetParticipantsList(GetParticipantsListRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/GetParticipantsList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetParticipantsListResponse> GetParticipantsListAsync(GetParticipantsListRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/AssetCheckForUpdate", ReplyAction="*")]
        AssetCheckForUpdateResponse AssetCheckForUpdate(AssetCheckForUpdateRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/AssetCheckForUpdate", ReplyAction="*")]
        System.Threading.Tasks.Task<AssetCheckForUpdateResponse> AssetCheckForUpdateAsync(AssetCheckForUpdateRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/AssetDownloadSection", ReplyAction="*")]
        AssetDownloadSectionResponse AssetDownloadSection(AssetDownloadSectionRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/AssetDownloadSection", ReplyAction="*")]
        System.Threading.Tasks.Task<AssetDownloadSectionResponse> AssetDownloadSectionAsync(AssetDownloadSectionRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/AssetDownload", ReplyAction="*")]
        AssetDownloadResponse AssetDownload(AssetDownloadRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/AssetDownload", ReplyAction="*")]
        System.Threading.Tasks.Task<AssetDownloadResponse> AssetDownloadAsync(AssetDownloadRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/HasQuotas", ReplyAction="*")]
        HasQuotasResponse HasQuotas(HasQuotasRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/HasQuotas", ReplyAction="*")]
        System.Threading.Tasks.Task<HasQuotasResponse> HasQuotasAsync(HasQuotasRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/GetQuotas", ReplyAction="*")]
        GetQuotasResponse GetQuotas(GetQuotasRequest request);
        
        [OperationContractAttribute(Action="http://www.talvefen.com/GetQuotas", ReplyAction="*")]
        System.Threading.Tasks.Task<GetQuotasResponse> GetQuotasAsync(GetQuotasRequest request);
    }
}
