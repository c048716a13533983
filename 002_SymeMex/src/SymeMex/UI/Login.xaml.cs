/*
 * Drives the login screen. Finishing the username moves focus to the password, and finishing the
 * password attempts a login. While the page is shown it listens to the login view model's
 * WorkEnded event and stops listening when the page disappears. On the first appearance after app
 * start with biometrics enabled, it hides the password panel and runs a fingerprint check for the
 * stored biometrics user, falling back to the password panel when that check does not
 * authenticate. Either successful path clears the fields, clears ShowingLoginPage and swaps the
 * application's main page to the root page.
 */
using System;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SymeMex.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : Base
    {
        public Login()
        {
            InitializeComponent();

            Title = AppData.Branding.ApplicationTitle;

            // Focusing the username box clears any notice left from a previous attempt.
            txtUsername.Focused += delegate {
                Locator.Login.NotifyText = string.Empty;
            };
            
            txtUsername.Completed += delegate {
                txtPassword.Focus();
            };
            
            // Removing before adding keeps a single DoLoginClick subscription, so one Completed
            // event starts at most one login attempt.
            txtPassword.Completed -= DoLoginClick;
            txtPassword.Completed += DoLoginClick;
            
            //Hide ServerSettings option from Login Page Toolbar.
            if (!AppData.Branding.ShowSetURL)
            {
                ToolbarItems.Remove(ServerSettings);
            }
        }

        /// <summary>
        /// Builds the prompt from the user stored in BiometricsUser, then on success loads user
        /// data and marks that user logged in. Any result that is not authenticated, whether the
        /// prompt was cancelled or failed, logs a warning and shows the password panel instead.
        /// </summary>
        protected async void DoBiometricLogin(object sender, EventArgs e)
        {
            var config = new AuthenticationRequestConfiguration(AppData.Branding.ApplicationTitle, "Log in as: " + CyveNex.UsersData.Instance.GetUserDetails(Settings.Instance.BiometricsUser).Username);
            var fingerprint = await CrossFingerprint.Current.AuthenticateAsync(config);
            if (fingerprint.Authenticated is true)
            {
                CyveNex.UsersData.Instance.LoadData();
                CyveNex.UsersData.Instance.SetLoggedInUser(Settings.Instance.BiometricsUser);

                Locator.Login.ClearFields();
                
                XFormsApp.ShowingLoginPage = false;

                //Show Dashboard.
                ((XFormsApp)Application.Current).MainPage = XFormsApp.Root;
            }
            else
            {
                Logger.Warn("Biometric Authentication Failed.");
                ShowPasswordPanel(null, null);
            }
        }

        /// <summary>
        /// Hiding the panel before starting the fingerprint check leaves only the biometric option
        /// on screen while the prompt runs.
        /// </summary>
        protected void HidePasswordPanel(object sender, EventArgs e)
        {
            PasswordPanel.IsVisible = false;
            DoBiometricLogin(null, null);
        }

        protected void ShowPasswordPanel(object sender, EventArgs e)
        {
            PasswordPanel.IsVisible = true;
        }

        /// <summary>
        /// A login starts only when the view model reports CanLogin, so pressing Completed on an
        /// invalid form does nothing.
        /// </summary>
        protected void DoLoginClick(object sender, EventArgs e)
        {
            if (Locator.Login.CanLogin)
                Locator.Login.Login();
        }

        /// <summary>
        /// Runs when the view model's WorkEnded fires. Nothing changes unless LoginOK is set, so a
        /// failed attempt leaves the page in place.
        /// </summary>
        protected void OnLoginOK(object sender, EventArgs e)
        {
            if (Locator.Login.LoginOK)
            {
                if (Locator.Login.RememberMe)
                {
                    Settings.Instance.RememberMeUser = CyveNex.UsersData.Instance.LoggedInUser.Id;
                    Settings.Instance.RememberMe = true;
                    Settings.Instance.Save();
                }
                else
                {
                    // Turning remember-me off stores Guid.Empty as the remembered user alongside
                    // the false flag.
                    Settings.Instance.RememberMeUser = Guid.Empty;
                    Settings.Instance.RememberMe = false;
                    Settings.Instance.Save();
                }

                Locator.Login.ClearFields();

                XFormsApp.ShowingLoginPage = false;

                //Show Dashboard.
                ((XFormsApp)Application.Current).MainPage = XFormsApp.Root;
            }
        }

        protected override void OnAppearing()
        {
            // Attached here and detached in OnDisappearing, so the handler only reacts while the
            // page is on screen.
            Locator.Login.WorkEnded += OnLoginOK;
            XFormsApp.ShowingLoginPage = true;

            //Warn if the server has not been set up yet
            if(AppData.Branding.ShowSetURL && 
                string.IsNullOrWhiteSpace(Settings.Instance.Url) && 
                CyveNex.UsersData.Instance.Count == 0)
            {
                // The error is raised through the dispatcher only when branding allows setting a
                // URL, no URL is stored and no users exist.
                SolvaTix.DispatchAdapter.Invoke(()=> {
                    MessageBox.ShowErrorMessage(Localisation.Resources.WELBENEXServerNotSetUp);
                });
            }

            Settings.Instance.Load();

            //Biometrics Enabled, Showing Biometric Login Options.=>Authenticated successfully, Biometric Login.
            //Biometrics Enabled, Showing Biometric Login Options.=>Cancelled       , Traditional Login.
            //Biometrics Enabled, Showing Biometric Login Options.=>Failed          , Traditional Login.
            //Biometrics Disabled                                 =>                , Traditional Login.

            //Show fingerprint logo and auto try to authenticate on page load
            if (XFormsApp.LoginPageAppStart &&
                Models.BiometricsViewModel.BiometricsEnabled)
            {
                HidePasswordPanel(null, null);
            }
            else { ShowPasswordPanel(null, null); }

            // Clearing the flag means a later appearance shows the password panel unless
            // LoginPageAppStart is set again.
            XFormsApp.LoginPageAppStart = false;
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            Locator.Login.WorkEnded -= OnLoginOK;
            base.OnDisappearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Margins are computed from the allocated height less 50, so an 800-unit page uses
            // 750.
            UpdateMargins(height - 50);
            layout.Margin = PageMargin;
        }

        protected void OnSettingsButtonClicked(object sender, EventArgs e)
        {
            GoToScreen(Models.Screen.SetURL);
        }

        protected void OnSupportButtonClicked(object sender, EventArgs e)
        {
            GoToScreen(Models.Screen.Support);
        }

        protected void OnPolicyButtonClicked(object sender, EventArgs e)
        {
            Launcher.OpenAsync(new Uri(AppData.Branding.PrivacyURL));
        }

        protected void OnLicenseButtonClicked(object sender, EventArgs e)
        {
            Launcher.OpenAsync(new Uri(AppData.Branding.LicenseURL));
        }

        protected void OnShowPasswordClick(object sender, EventArgs e)
        {
            // Revealing the password also turns off text prediction, and masking it again leaves
            // prediction off.
            if (txtPassword.IsPassword)
            {
                imgShowHide.Source = "HideIconLarge.png";
                txtPassword.IsPassword = false;
                txtPassword.IsTextPredictionEnabled = false;
            }
            else
            {
                imgShowHide.Source = "ShowIconLarge.png";
                txtPassword.IsPassword = true;
            }
        }
    }
}
