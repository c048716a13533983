/*
 * Shared static helpers for the service classes. They reach the sync and login view models through
 * the application's "Locator" resource, and they build UserInfo request objects from a User. They
 * also create SOAP sync clients from a user's cached URL and turn numeric ReplyString codes into
 * UI updates. Several members read UsersData.Instance.LoggedInUser without a null check, so the
 * members that use it need a logged-in user. SendReply marshals each UI update it makes through
 * the dispatch adapter, so worker-thread callers can use it directly.
 */
using SymeMex.Models;
using CyveNex;
using CyveNex.WebServices;
using System;
using System.ServiceModel;
using System.Windows;

namespace SymeMex.Operations.Services
{
  public class BaseService
  {
    /// <summary>
    /// Protected, so instances can only come from derived classes; every member here is static
    /// anyway.
    /// </summary>
    protected BaseService()
    {
    }

    #region Models
    /// <summary>
    /// Resolved again on each access from the "Locator" application resource, so
    /// Application.Current must exist; the direct cast throws if the resource has another type.
    /// </summary>
    internal static SyncViewModel SyncModel
    {
      get
      {
        return ((ViewModelLocator)Application.Current.Resources["Locator"]).Sync;
      }
    }

    internal static LoginViewModel LoginViewModel
    {
      get
      {
        return ((ViewModelLocator)Application.Current.Resources["Locator"]).Login;
      }
    }
    #endregion

    #region User Method
    /// <summary>
    /// The null-conditional gives null instead of throwing when nobody is logged in.
    /// </summary>
    internal static string GetCurrentUserUrl()
    {
      return UsersData.Instance.LoggedInUser?.Url;
    }

    /// <summary>
    /// Unlike GetCurrentUserUrl, this dereferences the lookup result directly, so GetUserDetails
    /// must return a record for the given name.
    /// </summary>
    internal static string GetCachedUrl(string userName)
    {
      return UsersData.Instance.GetUserDetails(userName).Url;
    }

    public static bool GetUseSubsServer()
    {
      return Settings.Instance.UseSubsServer;
    }

    /// <summary>
    /// Builds the credential payload for web calls: username, already-encrypted password, device
    /// id, device width and client version.
    /// </summary>
    internal static UserInfo GetUserInfo(User user)
    {
      // 1.8.0.2 We no longer send the url anymore as it has to be pulled from a different location.
      return new UserInfo()
      {
        UserName = user.Username,
        EncryptedPassword = user.EncryptedPassword,
        DeviceId = SolvaTix.DeviceId.Instance.GetDeviceId(),
        DeviceWidth = AppData.Device.GetDeviceWidth(),
        SMAClientVersion = AppData.Version
      };
    }

    /// <summary>
    /// Built fresh on each read from LoggedInUser; with no logged-in user, GetUserInfo throws when
    /// it reads user.Username.
    /// </summary>
    internal static UserInfo Currentuser
    {
      get
      {
        return GetUserInfo(UsersData.Instance.LoggedInUser);
      }
    }
    #endregion

    #region Connection Points
    internal static SyncServiceSoapClient GetCurrentUserConnection()
    {
      return GetConnection(UsersData.Instance.LoggedInUser.Username);
    }

    /// <summary>
    /// Returns null, after logging, when the cached URL is null, empty or whitespace, so callers
    /// must check the result. Otherwise the client comes straight from the SSL helper.
    /// </summary>
    internal static SyncServiceSoapClient GetConnection(string username)
    {
      string url = GetCachedUrl(username);
      SyncServiceSoapClient client = null;

      if (String.IsNullOrWhiteSpace(url))
      {
        Logger.Info("Url is null, empty or composed of spaces.", Logger.LogLocation());
      }
      else
      {
        Logger.Info("Creating client. url is: " + url, Logger.LogLocation());

        client = WebServiceSSLHelper.CreateWebService(url);
      }

      return client;
    }
    #endregion

    #region Reply Management
    /// <summary>
    /// Lets string arguments go through the same switch as SendReply.
    /// </summary>
    internal static void SendReplyString(uint result, string arg)
    {
      SendReply(result, arg);
    }

    /// <summary>
    /// Maps a ReplyString value, passed as uint, to a UI change. Login codes set the login notify
    /// text, passing false for the success text and true for the failure texts. Sync codes set the
    /// sync label or raise a sync error event. Codes not listed fall to default and change nothing.
    /// arg is read only by the upload-failed and incorrect-details cases.
    /// </summary>
    internal static void SendReply(uint result, object arg)
    {
      switch (result)
      {
        case (uint)SymeMex.Operations.Enums.ReplyString.LoginSuccess:
        case (uint)SymeMex.Operations.Enums.ReplyString.LoginSuccessViaWeb:
          {
            SolvaTix.DispatchAdapter.Invoke(() =>
            {
              LoginViewModel.SetNotifyText(Localisation.Resources.LoginInfoOK, false);
            });
            break;
          }
        case (uint)SymeMex.Operations.Enums.ReplyString.LoginResult:
        case (uint)SymeMex.Operations.Enums.ReplyString.LoginFailed:
        case (uint)SymeMex.Operations.Enums.ReplyString.LoginNoUser:
          {
            SolvaTix.DispatchAdapter.Invoke(() =>
            {
              LoginViewModel.SetNotifyText(Localisation.Resources.LoginInfoFailed, true);
            });
            break;
          }
        case (uint)SymeMex.Operations.Enums.ReplyString.FailedConnection:
          {
            SolvaTix.DispatchAdapter.Invoke(() =>
            {
              LoginViewModel.SetNotifyText(Localisation.Resources.LoginInfoNoConnection, true);
            });
            break;
          }
        case (uint)SymeMex.Operations.Enums.ReplyString.ProgressFailure:
        case (uint)SymeMex.Operations.Enums.ReplyString.ProgressPauseClick:
        case (uint)SymeMex.Operations.Enums.ReplyString.SyncConnectionFailed:
          {
            SolvaTix.DispatchAdapter.Invoke(() =>
            {
              SyncModel.SyncLabelText = Localisation.Resources.LoginInfoNoConnection;
            });
            break;
          }
        case (uint)SymeMex.Operations.Enums.ReplyString.ResultsUploadFailed:
          {
            SolvaTix.DispatchAdapter.Invoke(() =>
            {
              // arg is dereferenced without a null check here. For example, arg 3 gives the
              // upload-failed text, then "3", then the responses-to-send text.
              SyncModel.SyncLabelText = Localisation.Resources.SyncLabelUploadFailed + arg.ToString() + Localisation.Resources.SyncLabelResponsesToSend;
            });
            break;
          }
        case (uint)SymeMex.Operations.Enums.ReplyString.IncorrectUserDetails:
        case (uint)SymeMex.Operations.Enums.ReplyString.IncorrectAttachmentPassword:
          {
            SolvaTix.DispatchAdapter.Invoke(() =>
            {
              // The null-conditional means a null arg leaves the incorrect-details text with no
              // suffix.
              SyncModel.SyncLabelText = Localisation.Resources.SyncLabelIncorrectDetails + arg?.ToString();
            });
            break;
          }
        case (uint)SymeMex.Operations.Enums.ReplyString.DownloadSurveysFailed:
          {
            SolvaTix.DispatchAdapter.Invoke(() =>
            {
              SyncModel.RaiseSyncErrorEvent(Localisation.Resources.SyncLabelDownloadSurveysError);
            });
            break;
          }
        case (uint)SymeMex.Operations.Enums.ReplyString.ProgressAvailable:
        case (uint)SymeMex.Operations.Enums.ReplyString.ProgressDownloadComplete:
          {
            SolvaTix.DispatchAdapter.Invoke(() =>
            {
              SyncModel.SyncLabelText = Localisation.Resources.SyncLabelDownloadSurveys;
              // The survey list is repopulated in the same UI dispatch as the label change.
              SolvaTix.Utils.Locator.SelectSurveys.PopulateSurveyList();
            });
            break;
          }
        case (uint)SymeMex.Operations.Enums.ReplyString.ProgressUploadingAttachment:
          {
            SolvaTix.DispatchAdapter.Invoke(() =>
            {
              SyncModel.SyncLabelText = Localisation.Resources.SyncLabelSynchronising;
            });
            break;
          }
        case (uint)SymeMex.Operations.Enums.ReplyString.ProgressResponseSent:
          {
            SolvaTix.DispatchAdapter.Invoke(() =>
            {
              SyncModel.SyncLabelText = Localisation.Resources.SyncLabelResponseSent;
            });
            break;
          }
        case (uint)SymeMex.Operations.Enums.ReplyString.DownloadKeyFailed:
          SolvaTix.DispatchAdapter.Invoke(() =>
          {
            SyncModel.SyncLabelText = Localisation.Resources.SyncLabelDownloadKeyFailed;
          });
          break;
        // EncryptionKeyService sends this after it saves a key, so the label returns to the
        // synchronising text.
        case (uint)SymeMex.Operations.Enums.ReplyString.ProgressWaitingForKey:
          SolvaTix.DispatchAdapter.Invoke(() =>
          {
            SyncModel.SyncLabelText = Localisation.Resources.SyncLabelSynchronising;
          });
          break;
        default:
          break;
      }
    }
    #endregion
  }
}
