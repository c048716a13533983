using SymeMex.Operations.Commands;
using SymeMex.Operations.Services;
using CyveNex;
using SolvaTix;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SymeMex.Models
{
    /// <summary>
    /// Login fields and state. LoginService reads and writes them while it runs; WorkEnded tells
    /// the screens that a login finished, whether it succeeded (LoginOK) or not.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        private string _username;
        private string _password;
        private string _notifyText;
        private bool _isWarning;
        private bool _rememberMe;
        private bool _isLoginRunning;

        public LoginViewModel()
        {
            // A second login cannot start while one is running.
            LoginCommand = new RelayCommand(o => Login(), o => !IsLoginRunning);
        }

        public RelayCommand LoginCommand { get; private set; }

        public EventHandler WorkEnded { get; set; }

        public CancellationTokenSource TokenSource { get; private set; }

        public bool LoginOK { get; set; }

        public bool LocalLoginOnly { get; set; }

        public string Username
        {
            get => _username;
            set
            {
                _username = value;
                RaisePropertyChanged("Username");
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                RaisePropertyChanged("Password");
            }
        }

        public string NotifyText
        {
            get => _notifyText;
            set
            {
                _notifyText = value;
                RaisePropertyChanged("NotifyText");
            }
        }

        public bool IsWarning
        {
            get => _isWarning;
            set
            {
                _isWarning = value;
                RaisePropertyChanged("IsWarning");
            }
        }

        public bool RememberMe
        {
            get => _rememberMe;
            set
            {
                _rememberMe = value;
                RaisePropertyChanged("RememberMe");
            }
        }

        public bool IsLoginRunning
        {
            get => _isLoginRunning;
            set
            {
                _isLoginRunning = value;
                RaisePropertyChanged("IsLoginRunning");
                LoginCommand.RaiseCanExecuteChanged();
            }
        }

        public string PrivacyPolicyURL { get { return AppData.Branding.PrivacyURL; } }

        public string LicenseURL { get { return AppData.Branding.LicenseURL; } }

        public void SetNotifyText(string text, bool isWarning)
        {
            NotifyText = text;
            IsWarning = isWarning;
        }

        public void ShowCancelLogin()
        {
            SetNotifyText(string.Empty, false);
        }

        public void ClearFields()
        {
            Username = string.Empty;
            Password = string.Empty;
            SetNotifyText(string.Empty, false);
        }

        /// <summary>
        /// Logs the remembered user in again without a password, as the biometric login does.
        /// False when nobody is remembered or the user is no longer stored.
        /// </summary>
        public bool RetrieveLogin()
        {
            if (Settings.Instance.RememberMeUser == Guid.Empty)
            {
                return false;
            }
            UsersData.Instance.SetLoggedInUser(Settings.Instance.RememberMeUser);
            return UsersData.Instance.IsLoggedIn();
        }

        /// <summary>
        /// Runs LoginService on a worker; the result comes back through WorkEnded on the UI
        /// thread. A login whose TokenSource was cancelled (the screen was left) raises nothing.
        /// </summary>
        public void Login()
        {
            IsLoginRunning = true;
            LoginOK = false;
            TokenSource = new CancellationTokenSource();
            CancellationToken token = TokenSource.Token;

            Task.Run(() =>
            {
                LoginService.Login();
                DispatchAdapter.Invoke(() => EndLogin(token));
            });
        }

        private void EndLogin(CancellationToken token)
        {
            // A real login leaves demo mode, so the user's own surveys are listed and synced; the
            // demo login's user has no id.
            if (LoginOK && UsersData.Instance.LoggedInUser?.Id != Guid.Empty)
            {
                Settings.Instance.DemoMode = false;
            }
            IsLoginRunning = false;
            // Local-only is asked for one login at a time (the timeout re-login screen).
            LocalLoginOnly = false;
            if (!token.IsCancellationRequested)
            {
                RaiseEvent(WorkEnded);
            }
        }
    }
}
