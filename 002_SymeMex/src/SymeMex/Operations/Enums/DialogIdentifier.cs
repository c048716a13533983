using SymeMex.Operations.Enums;

namespace SymeMex.Operations.Services.SyncService
{
    /// <summary>
    /// Upload outcomes sent to BaseService.SendReply. Each is the ReplyString code whose sync text
    /// tells that outcome, so the status line shows it.
    /// </summary>
    public enum DialogIdentifier : uint
    {
        SYNC_UPLOAD = (uint)ReplyString.ProgressResponseSent,
        SYNC_UPLOAD_COMPLETE = (uint)ReplyString.ProgressResponseSent,
        SYNC_INCOMPLETE_UPLOAD = (uint)ReplyString.ResultsUploadFailed,
        SYNC_ABSENT_SERVER_SYNC = (uint)ReplyString.SyncConnectionFailed,
        SYNC_BAD_USER_LOGIN = (uint)ReplyString.IncorrectUserDetails,
        SYNC_BAD_PASSWORD = (uint)ReplyString.IncorrectUserDetails,
        SYNC_BAD_UNEXPECTED_FAILURE = (uint)ReplyString.ProgressFailure
    }
}
