namespace SymeMex.Operations.Enums
{
    /// <summary>
    /// Status codes the services pass, cast to uint, to BaseService.SendReply, which shows the
    /// matching login or sync text. Codes with no case there are ignored.
    /// </summary>
    public enum ReplyString : uint
    {
        LoginSuccess,
        LoginSuccessViaWeb,
        LoginResult,
        LoginFailed,
        LoginNoUser,
        LoginKeyFailed,
        FailedConnection,
        ProgressFailure,
        ProgressPauseClick,
        SyncConnectionFailed,
        ResultsUploadFailed,
        IncorrectUserDetails,
        IncorrectAttachmentPassword,
        DownloadSurveysFailed,
        ProgressAvailable,
        ProgressDownloadComplete,
        ProgressUploadingAttachment,
        ProgressResponseSent,
        DownloadKeyFailed,
        ProgressWaitingForKey
    }
}
