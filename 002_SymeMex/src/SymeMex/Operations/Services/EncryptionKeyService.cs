/*
 * Fetches the logged-in user's encryption key, a serial and a public key, from the sync service
 * and stores it in the user data. CheckEncryptionKey is the entry point: it shows a progress label
 * and then calls DownloadEncryptionKey. That method builds a client from the current user's URL
 * and calls GetEncryptionKey, which checks preconditions and cancellation before
 * GetUserEncryptionKey makes the web call. Failures reach the sync view as replies and error
 * events rather than exceptions. The exception is cancellation, which is rethrown back up to
 * CheckEncryptionKey.
 */
using CyveNex;
using CyveNex.WebServices;
using System;
using System.Threading;

namespace SymeMex.Operations.Services
{
  public class EncryptionKeyService : BaseService
  {
    /// <summary>
    /// A token that is already cancelled returns before any UI change. Later cancellation is read
    /// from SyncModel.TokenSource rather than from this token.
    /// </summary>
    internal static void CheckEncryptionKey(CancellationToken token)
    {
      if (token.IsCancellationRequested)
      {
        return;
      }

      try
      {
        SolvaTix.DispatchAdapter.Invoke(() =>
        {
          SyncModel.SyncLabelText = Localisation.Resources.SyncLabelEncryptionKey;
        });

        DownloadEncryptionKey();
      }
      catch (OperationCanceledException)
      {
        // Cancellation thrown further down the chain ends here and shows the cancelled text.
        SyncModel.SyncLabelText = Localisation.Resources.SyncLabelCancelled;
        Logger.Info("Encryption Key Retrieval Cancelled.", Logger.LogLocation());
      }
      catch (Exception ex)
      {
        Logger.Error("Exception whilst getting encryption key", ex, Logger.LogLocation());

        SolvaTix.DispatchAdapter.Invoke(() =>
        {
          SyncModel.RaiseSyncErrorEvent(Localisation.Resources.SyncLabelEncryptionKeyError);
        });
      }
    }

    private static void DownloadEncryptionKey()
    {
      try
      {
        Logger.Info("Start", Logger.LogLocation());

        SyncServiceSoapClient client = null;
        // Creation errors are logged and folded into the null-client case below, so both are
        // reported as no connection.
        try
        {
          client = WebServiceSSLHelper.CreateWebService(GetCurrentUserUrl());
        }
        catch (Exception ex)
        {
          Logger.Error("Exception setting the client", ex, Logger.LogLocation());
          client = null;
        }

        if (client == null)
        {
          // No connection
          Logger.Info("Client null. No Connection.", Logger.LogLocation());
          // The reply sets the sync label; the error event is raised separately on the UI thread.
          SendReply((uint)SymeMex.Operations.Enums.ReplyString.SyncConnectionFailed, 0);
          SolvaTix.DispatchAdapter.Invoke(() =>
          {
            SyncModel.RaiseSyncErrorEvent(Localisation.Resources.SyncLabelNoConnection);
          });
        }
        else
        {
          Logger.Info("Client is not null, Connection established.", Logger.LogLocation());
          // 1.8.0.3 Encryption Key Insert FUNC
          string Serial = string.Empty;
          string PublicKey = string.Empty;

          if (GetEncryptionKey(client, out Serial, out PublicKey))
          {
            Logger.Info("Saving Encryption Key with serial " + Serial, Logger.LogLocation());
            // The key goes both onto the in-memory logged-in user and into the per-user record,
            // and SaveData then persists it.
            UsersData.Instance.LoggedInUser.CertificateSerial = Serial;
            UsersData.Instance.LoggedInUser.CertificatePublicKey = PublicKey;

            UsersData.Instance.SetEncryption(UsersData.Instance.LoggedInUser.Username,
              UsersData.Instance.LoggedInUser.Url, Serial, PublicKey);

            UsersData.Instance.SaveData(null);

            Logger.Info("Success", Logger.LogLocation());
            SendReply((uint)SymeMex.Operations.Enums.ReplyString.ProgressWaitingForKey, 0);
          }
          else
          {
            Logger.Info("Download Failure", Logger.LogLocation());
            SolvaTix.DispatchAdapter.Invoke(() =>
            {
              SyncModel.RaiseSyncErrorEvent(Localisation.Resources.SyncLabelDownloadKeyFailed);
            });
          }
        }
      }
      catch (OperationCanceledException)
      {
        // Rethrown so that CheckEncryptionKey, not the general handler below, reports the
        // cancellation.
        throw;
      }
      catch (Exception ex)
      {
        Logger.Error("DownloadEncryptionKey: General Exception", ex, Logger.LogLocation());
        SendReply((uint)SymeMex.Operations.Enums.ReplyString.DownloadKeyFailed, 0);
        SolvaTix.DispatchAdapter.Invoke(() =>
        {
          SyncModel.RaiseSyncErrorEvent(Localisation.Resources.SyncLabelEncryptionKeyError);
        });
      }
    }

    private static bool GetEncryptionKey(SyncServiceSoapClient client, out string Serial, out string PublicKey)
    {
      Serial = string.Empty;
      PublicKey = string.Empty;

      // With no stored encrypted password there are no credentials to send, so this returns false
      // without any reply; the caller then raises the download-failed error.
      if (string.IsNullOrWhiteSpace(UsersData.Instance.LoggedInUser.EncryptedPassword))
      {
        return false;
      }

      if (client == null)
      {
        Logger.Warn("Client null", Logger.LogLocation());
        SendReply((uint)SymeMex.Operations.Enums.ReplyString.SyncConnectionFailed, 0);
        SolvaTix.DispatchAdapter.Invoke(() =>
        {
          SyncModel.RaiseSyncErrorEvent(Localisation.Resources.SyncLabelNoConnection);
        });

        return false;
      }

      Logger.Info("Client not null", Logger.LogLocation());
      // Throws OperationCanceledException if the sync token was cancelled. It sits outside the try
      // below, so it reaches the callers' cancellation handlers.
      SyncModel.TokenSource.Token.ThrowIfCancellationRequested();

      Logger.Info("Getting key", Logger.LogLocation());

      try
      {
        return GetUserEncryptionKey(client, out Serial, out PublicKey);
      }
      catch (Exception ex)
      {
        // Only endpoint and web errors count as a lost connection and get the no-connection UI;
        // any other exception is only logged. In both cases the false result makes the caller also
        // raise the download-failed error.
        if (ex is System.ServiceModel.EndpointNotFoundException || ex is System.Net.WebException)
        {
          SendReply((uint)SymeMex.Operations.Enums.ReplyString.SyncConnectionFailed, 0);
          SolvaTix.DispatchAdapter.Invoke(() =>
          {
            SyncModel.RaiseSyncErrorEvent(Localisation.Resources.SyncLabelNoConnection);
          });
        }

        Logger.Error("Exception getting Encryption Key from Service", ex, Logger.LogLocation());
        return false;
      }
    }

    /// <summary>
    /// A null result from the service leaves both outputs empty and returns false. Exceptions from
    /// the client are not caught here.
    /// </summary>
    public static bool GetUserEncryptionKey(SyncServiceSoapClient client, out string Serial, out string PublicKey)
    {
      Serial = string.Empty;
      PublicKey = string.Empty;
      bool bGotKey = false;

      EncryptResult key = client.GetEncryptionKey(Currentuser);

      if (key != null)
      {
        Serial = key.Serial;
        PublicKey = key.PublicKey;
        bGotKey = true;
      }

      return bGotKey;
    }
  }
}
