namespace CyveNex.WebServices {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.talvefen.com/", ConfigurationName="ServiceReference1.ISyncServiceFMS")]
    public interface ISyncServiceFMS {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.talvefen.com/Validate", ReplyAction="*")]
        CyveNex.WebServices.ValidateResponse Validate(CyveNex.WebServices.ValidateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.talvefen.com/GetSurveysAvailable", ReplyAction="*")]
        CyveNex.WebServices.GetSurveysAvailableResponse GetSurveysAvailable(CyveNex.WebServices.GetSurveysAvailableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.talvefen.com/GetSurvey", ReplyAction="*")]
        CyveNex.WebServices.GetSurveyResponse GetSurvey(CyveNex.WebServices.GetSurveyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.talvefen.com/GetEncryptionKey", ReplyAction="*")]
        CyveNex.WebServices.GetEncryptionKeyResponse GetEncryptionKey(CyveNex.WebServices.GetEncryptionKeyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.talvefen.com/GetMissingResultSections", ReplyAction="*")]
        CyveNex.WebServices.GetMissingResultSectionsResponse GetMissingResultSections(CyveNex.WebServices.GetMissingResultSectionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.talvefen.com/GetSurveySection", ReplyAction="*")]
        CyveNex.WebServices.GetSurveySectionResponse GetSurveySection(CyveNex.WebServices.GetSurveySectionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.talvefen.com/UploadResults", ReplyAction="*")]
        CyveNex.WebServices.UploadResultsResponse UploadResults(CyveNex.WebServices.UploadResultsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.talvefen.com/ResultsFileDelete", ReplyAction="*")]
        CyveNex.WebServices.ResultsFileDeleteResponse ResultsFileDelete(CyveNex.WebServices.ResultsFileDeleteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.talvefen.com/CheckForUpdatedParticipants", ReplyAction="*")]
        CyveNex.WebServices.CheckForUpdatedParticipantsResponse CheckForUpdatedParticipants(CyveNex.WebServices.CheckForUpdatedParticipantsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.talvefen.com/GetParticipantsList", ReplyAction="*")]
        CyveNex.WebServices.GetParticipantsListResponse GetParticipantsList(CyveNex.WebServices.GetParticipantsListRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProjectStatus", Namespace="http://www.talvefen.com/")]
    public enum ProjectStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Live = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotStarted = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Closed = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Paused = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoName = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TooManyRespondents = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 7,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ReplyCode", Namespace="http://www.talvefen.com/")]
    public enum REPLY_CODES : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CONNECTION_FAILURE = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SUCCESS = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNKNOWNFAILURE = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LOGINFAILED = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SURVEYMISSING = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VERSIONWRONG = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PASSWORDDECRYPTIONFAILED = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PARTIALSUCCESS = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FILETOOLARGE = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        USER_DISABLED = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PARTICIPANT_SYNC_NOT_ALLOWED = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NO_PARTICIPANTS_IN_SOL = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CHANGED_PARTICIPANTS_IN_SOL = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NO_CHANGED_PARTICIPANTS_IN_SOL = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ALL_PARTICIPANTS_COMPLETED_IN_SOL = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INTERVIEWING_PAUSED_IN_SOL = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        USER_MOVED = 94,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FILE_ZERO_LENGTH = 95,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNZIPFAILED = 96,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FAILEDWRITINGWEBHOSTFILE = 97,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNAUTHORIZEDACCESS = 98,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SURVEYZIPMISSING = 99,
    }
}
