/*
 * Runs a modal login page that locks the username field to any already logged-in user and pops
 * itself once login succeeds. While the page is showing, login is set to local-only, the app is
 * flagged as showing the login page, and OnLoginOK is subscribed to the login's WorkEnded event;
 * OnDisappearing undoes all three. If biometrics can log in, the password panel is hidden and a
 * fingerprint prompt starts straight away. A failed prompt brings the password panel back.
 * Password and fingerprint success both delete the survey save file, clear the fields, try to
 * start the survey timer and pop the modal page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyveNex;
using SymeMex.Operations.Services;

namespace SymeMex.UI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginAppear : Base
	{
		public LoginAppear ()
		{
			InitializeComponent ();
			// The field is disabled, so logging in again keeps the same username.
			if (CyveNex.UsersData.Instance.LoggedInUser != null)
			{
				txtUsername.Text = CyveNex.UsersData.Instance.LoggedInUser.Username;
				txtUsername.IsEnabled = false;
			}
			lblAppTitle.Text = AppData.Branding.ApplicationTitle;
		}

		protected void DoLoginClick(object sender, EventArgs e)
		{
			Locator.Login.Login();
		}

		protected void OnLoginOK(object sender, EventArgs e)
		{
			// WorkEnded alone does not mean success; the page stays unless LoginOK is set.
			if (Locator.Login.LoginOK)
			{
				//20181127 - v6.5 SD-84,85 recommended wiping out survey data save file when user has logged in.
				SurveySaveFile.Delete();
				Locator.Login.ClearFields();
				XFormsApp.ShowingLoginPage = false;
				SolvaTix.Utils.Locator.Survey.TryStartTimer();
				// Punch through the login page to whatever was underneath it.
				XFormsApp.NavigationPage.Navigation.PopModalAsync();
			}
		}

		protected override void OnAppearing()
		{
			Locator.Login.LocalLoginOnly = true;
			XFormsApp.ShowingLoginPage = true;
			// Paired with the removal in OnDisappearing, so repeated appearances do not stack
			// duplicate handlers.
			Locator.Login.WorkEnded += OnLoginOK;

			Settings.Instance.Load();
			if (Locator.Login.BiometricsCanLogIn)
			{
				// Passing nulls is fine because HidePasswordPanel ignores both arguments.
				HidePasswordPanel(null, null);
			}

			base.OnAppearing();
		}

		protected override void OnDisappearing()
		{
			Locator.Login.WorkEnded -= OnLoginOK;
			Locator.Login.LocalLoginOnly = false;
			XFormsApp.ShowingLoginPage = false;

			base.OnDisappearing();
		}

		protected async void DoBiometricLogin(object sender, EventArgs e)
		{
			var request = new Plugin.Fingerprint.Abstractions.AuthenticationRequestConfiguration(AppData.Branding.ApplicationTitle,
				"Log in as: " + CyveNex.UsersData.Instance.GetUserDetails(Settings.Instance.BiometricsUser).Username);
			var result = await Plugin.Fingerprint.CrossFingerprint.Current.AuthenticateAsync(request);
			if (result.Authenticated)
			{
				//20181127 - v6.5 SD-84,85 recommended wiping out survey data save file when user has logged in.
				SurveySaveFile.Delete();
				Locator.Login.ClearFields();
				XFormsApp.ShowingLoginPage = false;
				SolvaTix.Utils.Locator.Survey.TryStartTimer();
				// Punch through the login page to whatever was underneath it.
				await XFormsApp.NavigationPage.Navigation.PopModalAsync().ConfigureAwait(true);
			}
			else
			{
				Logger.Warn("Biometric Authentication Failed.", nameof(DoBiometricLogin));
				ShowPasswordPanel(null, null);
			}
		}

		protected void HidePasswordPanel(object sender, EventArgs e)
		{
			content.IsVisible = false;
			DoBiometricLogin(null, null);
		}

		protected void ShowPasswordPanel(object sender, EventArgs e)
		{
			content.IsVisible = true;
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			// Margins are recomputed from the layout's requested height on every size change, such
			// as a rotation.
			UpdateMargins(layout.HeightRequest);
			layout.Margin = PageMargin;
		}

		protected void OnShowPasswordClick(object sender, EventArgs e)
		{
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
