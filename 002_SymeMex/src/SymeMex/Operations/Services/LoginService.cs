/*
 * Logs a user in from the login view's username and password, either against the sync web service
 * or against locally stored user data. Login takes the local path when the view asks for it or the
 * server URL can't be reached. Otherwise RemoteLogin builds a User with an encrypted and a hashed
 * password and hands it to AttemptRemoteLogin. That goes through ClientLogin and ServerUserLogin
 * to the service's Validate call. A USER_MOVED reply can lead to one retry with a newly resolved
 * URL. Outcomes reach the UI as ReplyString codes through SendReply, and a successful login sets
 * UsersData.Instance.LoggedInUser.
 */
using SymeMex.Models;
using CyveNex;
using CyveNex.WebServices;
using SolvaTix;
using System;
using System.ServiceModel;
using System.Windows;

namespace SymeMex.Operations.Services
{
  public class LoginService : BaseService
  {
    #region Login
    public static void Login()
    {
      try
      {
        Logger.Info("Starting Login.", Logger.LogLocation());

        // The notice is reset to the waiting text before any check, so an earlier warning does not
        // stay on screen.
        LoginViewModel.IsWarning = false;
        LoginViewModel.NotifyText = Localisation.Resources.LoginInfoWait;

        // If either field is blank, LoginFailed is reported and the method stops before any
        // network check.
        if(string.IsNullOrWhiteSpace(LoginViewModel.Username) || string.IsNullOrWhiteSpace(LoginViewModel.Password))
        {
          SendReply((uint)SymeMex.Operations.Enums.ReplyString.LoginFailed, null);
          return;
        }

        // Local login is also the fallback when CheckConnection fails for the resolved server URL.
        if (LoginViewModel.LocalLoginOnly || !AppData.Network.CheckConnection(GetURL()))
        {
          LocalLogin(LoginViewModel.Username, LoginViewModel.Password);
        }
        else
        {
          RemoteLogin(LoginViewModel.Username, LoginViewModel.Password);
        }
      }
      catch (OperationCanceledException)
      {
        Logger.Info("Login Cancelled.", Logger.LogLocation());

        // Both handlers update the view model on the UI thread. Cancellation also shows the cancel
        // prompt, while other errors only clear the running flag.
        SolvaTix.DispatchAdapter.Invoke(() =>
        {
          LoginViewModel.ShowCancelLogin();
          LoginViewModel.IsLoginRunning = false;
        });
      }
      catch (Exception ex)
      {
        Logger.Error("Exception wilst logging in", ex, Logger.LogLocation());

        SolvaTix.DispatchAdapter.Invoke(() =>
        {
          LoginViewModel.IsLoginRunning = false;
        });
      }
    }

    /// <summary>
    /// Resolves the server address. With ShowSetURL off, the branded URL is used; otherwise the
    /// settings URL is used. When the subs server is on and that value is not an absolute URI, it
    /// is passed to ServerSelectService.GetURLFromIndex. Any address that does not end in
    /// /SyncService.asmx is converted by SetURLViewModel.ServerAddressToURL.
    /// </summary>
    private static string GetURL()
    {
      string ServerAddress = string.Empty;

      if (!AppData.Branding.ShowSetURL)
      {
        ServerAddress = AppData.Branding.ServerURL;
      }
      else
      {
        if (GetUseSubsServer())
        {
          ServerAddress = Settings.Instance.Url;

          if (!Uri.IsWellFormedUriString(ServerAddress, UriKind.Absolute))
          {
            ServerAddress = ServerSelectService.GetURLFromIndex(ServerAddress);
          }
        }
        else
        {
          ServerAddress = Settings.Instance.Url;
        }
      }

      if (!ServerAddress.EndsWith("/SyncService.asmx"))
      {
        ServerAddress = SetURLViewModel.ServerAddressToURL(ServerAddress);
      }

      return ServerAddress;
    }

    /// <summary>
    /// The User is built from LoginViewModel's fields, not from the username and password
    /// parameters.
    /// </summary>
    public static void RemoteLogin(string username, string password)
    {
      bool bLoginSucess = false;

      string url = GetURL();
      ReplyCode ErrorCode = ReplyCode.SUCCESS;

      if (ErrorCode == ReplyCode.SUCCESS)
      {
        // The new Guid is replaced by the server's user id when Validate succeeds.
        User userToLogin = new User
        {
          Id = Guid.NewGuid(),
          Username = LoginViewModel.Username,
          EncryptedPassword = EncryptRSAPublic.EncryptString2048(LoginViewModel.Password),
          HashedPassword = Hash.HashString(LoginViewModel.Password),
          Url = url,
          FromSubsServer = GetUseSubsServer()
        };

        bool bAttemptReLogin = false;
        bLoginSucess = AttemptRemoteLogin(userToLogin, out ErrorCode, out bAttemptReLogin);

        // There is at most one retry; the retry flag set by the second attempt is not checked.
        if (bAttemptReLogin)
        {
          bLoginSucess = AttemptRemoteLogin(userToLogin, out ErrorCode, out bAttemptReLogin);
        }

        LoginViewModel.LoginOK = bLoginSucess;
      }

      // Any failure replaces LoggedInUser with an empty user and clears the password box on the UI
      // thread.
      if (ErrorCode != ReplyCode.SUCCESS)
      {
        UsersData.Instance.LoggedInUser = new User
        {
          Id = Guid.Empty,
          Username = string.Empty,
          HashedPassword = string.Empty,
          EncryptedPassword = string.Empty,
          Url = string.Empty,
          FromSubsServer = null
        };

        DispatchAdapter.Invoke(() =>
        {
          LoginViewModel.Password = string.Empty;
        });
        Logger.Info("Failed Error:" + ErrorCode.ToString(), Logger.LogLocation());
      }
    }

    /// <summary>
    /// Runs ClientLogin and maps its ReplyCode to a UI reply. Only SUCCESS stores the user through
    /// AddOrUpdateUser and returns true. USER_DISABLED and any unlisted code get the LoginNoUser
    /// reply.
    /// </summary>
    private static bool AttemptRemoteLogin(User userToLogin, out ReplyCode ErrorCode, out bool bAttemptReLogin)
    {
      bool bOk = false;
      bAttemptReLogin = false;

      ErrorCode = ClientLogin(ref userToLogin);
      switch (ErrorCode)
      {
        case ReplyCode.SUCCESS:
          {
            UsersData.Instance.LoggedInUser = UsersData.Instance.AddOrUpdateUser(userToLogin);

            Logger.Info("Success", Logger.LogLocation());

            SendReply((uint)SymeMex.Operations.Enums.ReplyString.LoginSuccessViaWeb, 0);
            bOk = true;
            break;
          }
        case ReplyCode.CONNECTION_FAILURE:
          {
            SendReply((uint)SymeMex.Operations.Enums.ReplyString.FailedConnection, ((uint)ErrorCode));
            bOk = false;
            break;
          }
        case ReplyCode.LOGINFAILED:
          {
            SendReply((uint)SymeMex.Operations.Enums.ReplyString.LoginResult, ((uint)ErrorCode));
            bOk = false;
            break;
          }
        // For a moved user the URL is resolved again. If the new URL differs from the cached one,
        // it is saved and the caller retries once. If it is equal, the login-result reply is sent.
        // If it is blank, nothing is reported here.
        case ReplyCode.USER_MOVED:
          {
            string sNewUrl = string.Empty;
            GetURL(userToLogin.Username, out sNewUrl);

            if (!string.IsNullOrWhiteSpace(sNewUrl))
            {
              if (sNewUrl != GetCachedUrl(userToLogin.Username))
              {
                UsersData.Instance.SetUrl(userToLogin.Username, sNewUrl, true);
                userToLogin.Url = sNewUrl;
                bAttemptReLogin = true;
              }
              else if (sNewUrl == GetCachedUrl(userToLogin.Username))
              {
                SendReply((uint)SymeMex.Operations.Enums.ReplyString.LoginResult, ((uint)ErrorCode));
              }
            }

            bOk = false;
            break;
          }
        case ReplyCode.USER_DISABLED:
        default:
          {
            SendReply((uint)SymeMex.Operations.Enums.ReplyString.LoginNoUser, ((uint)ErrorCode));
            bOk = false;
            break;
          }
      }

      return bOk;
    }

    /// <summary>
    /// Returns the ReplyCode for one login attempt. When the subs server is on and the user has no
    /// URL, the URL is resolved first and stored on userToLogin, which is why the user is passed by
    /// ref. A failed or null client, or an exception from the service call, becomes
    /// CONNECTION_FAILURE with a FailedConnection reply.
    /// </summary>
    private static ReplyCode ClientLogin(ref User userToLogin)
    {
      bool UseSubsServer = GetUseSubsServer();
      bool bLoginOk = true;
      ReplyCode error = ReplyCode.LOGINFAILED;
      SyncServiceSoapClient webClient = null;

      Logger.Info("Start", Logger.LogLocation());

      if (UseSubsServer && String.IsNullOrWhiteSpace(userToLogin.Url))
      {
        string sURl = string.Empty;
        error = GetURL(userToLogin.Username, out sURl);

        if (error == ReplyCode.SUCCESS)
        {
          userToLogin.Url = sURl;
        }
        else if (error == ReplyCode.CONNECTION_FAILURE)
        {
          SendReply((uint)SymeMex.Operations.Enums.ReplyString.FailedConnection, 0);
          bLoginOk = false;
        }
        else
        {
          SendReply((uint)SymeMex.Operations.Enums.ReplyString.LoginNoUser, 0);
          bLoginOk = false;
        }
      }

      // A client is created only when the user has a URL and no earlier step has failed.
      if (bLoginOk && !string.IsNullOrWhiteSpace(userToLogin.Url))
      {
        try
        {
          webClient = WebServiceSSLHelper.CreateWebService(userToLogin.Url);

          if (webClient == null)
          {
            Logger.Info("Client is null", Logger.LogLocation());
            SendReply((uint)SymeMex.Operations.Enums.ReplyString.FailedConnection, 0);
            error = ReplyCode.CONNECTION_FAILURE;
            bLoginOk = false;
          }
        }
        catch (Exception ex)
        {
          Logger.Error("Exception creating client for cyvenex service", ex, Logger.LogLocation());
          SendReply((uint)SymeMex.Operations.Enums.ReplyString.FailedConnection, 0);
          error = ReplyCode.CONNECTION_FAILURE;
          bLoginOk = false;
        }
      }

      if (bLoginOk)
      {
        Logger.Info("Client received. url is " + userToLogin.Url, Logger.LogLocation());
        try
        {
          error = ServerUserLogin(ref userToLogin, webClient);
        }
        catch (Exception ex)
        {
          Logger.Error("Exception whilst calling service. Assuming Connection failure.", ex, Logger.LogLocation());
          error = ReplyCode.CONNECTION_FAILURE;
          SendReply((uint)SymeMex.Operations.Enums.ReplyString.FailedConnection, 0);
        }
      }

      return error;
    }

    /// <summary>
    /// Checks credentials against locally stored users. With no connection and no users file it
    /// reports FailedConnection, and with no settings file it reports LoginKeyFailed. A successful
    /// VerifyLocalUser that returns no user record counts as a demo login, with only the username
    /// set. A stored user whose FromSubsServer differs from the current setting is rejected.
    /// </summary>
    public static void LocalLogin(string Username, string Password)
    {
      uint Response = (uint)SymeMex.Operations.Enums.ReplyString.LoginFailed;

      try
      {
        if (string.IsNullOrWhiteSpace(Username) && string.IsNullOrWhiteSpace(Password))
        {
          Logger.Warn("Failed - Invalid user/password data.", Logger.LogLocation());
        }
        else
        {
          Logger.Info("Login Username: " + Username, Logger.LogLocation());

          if (!AppData.Network.CheckConnection(GetURL()) && !UsersData.Instance.FileExists())
          {
            Response = (uint)SymeMex.Operations.Enums.ReplyString.FailedConnection;
          }
          else if (!Settings.Instance.FileExists())
          {
            Response = (uint)SymeMex.Operations.Enums.ReplyString.LoginKeyFailed;
          }
          else
          {
            UsersData.Instance.ClearLoggedInUser();
            User userToLogin = null;
            bool bLoggedIn = UsersData.Instance.VerifyLocalUser(Username, Password, GetURL(), ref userToLogin);

            if (bLoggedIn)
            {
              if (userToLogin == null)
              {
                Logger.Info("Login success. Demo", Logger.LogLocation());
                UsersData.Instance.LoggedInUser = new User
                {
                  Username = Username
                };
                Response = (uint)SymeMex.Operations.Enums.ReplyString.LoginSuccess;
                LoginViewModel.LoginOK = true;
              }
              else if (userToLogin.FromSubsServer != null && GetUseSubsServer() != userToLogin.FromSubsServer.GetValueOrDefault())
              {
                Logger.Info("Login failed.", Logger.LogLocation());
                SendReply((uint)SymeMex.Operations.Enums.ReplyString.LoginFailed, 0);
              }
              else
              {
                Logger.Info("Login success.", Logger.LogLocation());

                Response = (uint)SymeMex.Operations.Enums.ReplyString.LoginSuccess;
                LoginViewModel.LoginOK = true;
                UsersData.Instance.LoggedInUser = userToLogin;
              }
            }
            else
            {
              Logger.Info("Login failed.", Logger.LogLocation());
              SendReply((uint)SymeMex.Operations.Enums.ReplyString.LoginFailed, 0);
            }
          }
        }
      }
      catch (Exception e)
      {
        Logger.Error("Error in DoLogin", e, Logger.LogLocation());
      }

      // The final Response is sent after the try on every path, including after an exception.
      SendReply(Response, 0);
    }

    #region WebMethods

    /// <summary>
    /// Calls Validate and reports the result before AttemptRemoteLogin sends its own reply for the
    /// returned code. An exception from Validate is logged and leaves bRes false, so LoginFailed is
    /// sent. On success the server's user id is written back through ref.
    /// </summary>
    private static ReplyCode ServerUserLogin(ref User userToLogin, SyncServiceSoapClient client)
    {
      bool bRes = false;
      ReplyCode error = ReplyCode.UNKNOWNFAILURE;
      Guid userId = new Guid();

      try
      {
        Logger.Info("About to call Validate. Username = " + userToLogin.Username, Logger.LogLocation());
        bRes = client.Validate(GetUserInfo(userToLogin), out error, out userId);
      }
      catch (Exception ex)
      {
        Logger.Error("Exception whilst calling Validate for username " + userToLogin.Username, ex, Logger.LogLocation());
      }

      if (error == ReplyCode.LOGINFAILED || !bRes)
      {
        SendReply((uint)SymeMex.Operations.Enums.ReplyString.LoginFailed, 0); // Send failure message back to UI
      }
      else
      {
        userToLogin.Id = userId;
        SendReply((uint)SymeMex.Operations.Enums.ReplyString.LoginSuccess, 0);
      }

      return error;
    }
    #endregion

    #region ServerSelectMethods

    /// <summary>
    /// Uses the stored per-user URL when one exists and hasSubs is true; otherwise it uses the
    /// settings URL. A value that is not an absolute URI goes through GetURLFromIndex, and the
    /// result is completed to a /SyncService.asmx address. Returns SUCCESS for any non-blank
    /// result, or LOGINFAILED otherwise.
    /// </summary>
    public static ReplyCode GetURL(string userName, out string url)
    {
      url = string.Empty;

      UsersData.Instance.GetUrl(userName, out url, out bool hasSubs);

      if (String.IsNullOrWhiteSpace(url) || !hasSubs)
      {
        url = Settings.Instance.Url;
      }

      if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
      {
        url = ServerSelectService.GetURLFromIndex(url);
      }

      if (!url.EndsWith("/SyncService.asmx"))
      {
        url = SetURLViewModel.ServerAddressToURL(url);
      }

      if (!String.IsNullOrWhiteSpace(url))
      {
        return ReplyCode.SUCCESS;
      }
      else
      {
        return ReplyCode.LOGINFAILED;
      }
    }
    #endregion
    #endregion
  }
}
