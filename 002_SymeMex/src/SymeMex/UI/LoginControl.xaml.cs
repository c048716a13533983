/*
 * Code-behind for the login screen. The login button copies the typed username and password into
 * the shared Locator.Login model and runs its LoginCommand. The model's WorkEnded event then
 * reaches OnLoginOK, which saves the remember-me choice, clears every field and moves to survey
 * selection. OnLoginOK is attached when the control loads, re-attached whenever the screen is
 * popped back to, and detached after a successful login. A plain text box can stand in for the
 * password box, and whichever one is visible supplies the password.
 */
using SymeMex.Models;
using CyveNex;
using System;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Diagnostics;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace SymeMex.UI {
	/// <summary>
	/// Interaction logic for LoginControl.xaml
	/// </summary>
	public partial class LoginUI : Base {
		public LoginUI(MainWindow mainwindow):base(mainwindow) {
			InitializeComponent();
			SetUseBack(false);
			// Brands whose server is fixed offer no set-URL screen.
			buttonSetURL.Visibility = AppData.Branding.ShowSetURL ? Visibility.Visible : Visibility.Collapsed;
			editTextPassword.PasswordChanged += OnPasswordChanged;
			editTextPassword.KeyDown += KeyDownCapsLockDetect;
			editTextUsername.KeyDown += KeyDownCapsLockDetect;
		}

		/// <summary>
		/// Runs on each key press in either box. It masks the key state with Toggled, so the
		/// warning follows the lock state rather than the key that was pressed. When the lock is
		/// off, the model's NotifyText is cleared.
		/// </summary>
		void KeyDownCapsLockDetect(object sender, RoutedEventArgs e) {
			var capsLock = Keyboard.GetKeyStates(Key.CapsLock) & KeyStates.Toggled;
			if (capsLock == KeyStates.Toggled) {
				Locator.Login.NotifyText = "Caps Lock is on";
				Locator.Login.IsWarning = true;
			}
			else {
				Locator.Login.NotifyText = string.Empty;
				Locator.Login.IsWarning = false;
			}
		}

		public override void InitialiseControl() {
			base.InitialiseControl();
			ShowKeyboard();
		}


		protected override void ControlLoaded(object sender, RoutedEventArgs e) {
			base.ControlLoaded(sender, e);

			MainWindow.ShowingLoginPage = true;
			// Covers the first display; later returns to this screen re-attach the handler in
			// PoppedScreen.
			Locator.Login.WorkEnded += OnLoginOK;

			editTextUsername.Focus();

			// if no URL set, prompt user to set.
			if (AppData.Branding.ShowSetURL && string.IsNullOrWhiteSpace(Settings.Instance.Url) && UsersData.Instance.Count == 0) {
				SolvaTix.DispatchAdapter.Invoke(() => {
					MessageBox.ShowErrorMessage("There is no Snap Online server set. Please set the URL by pressing the icon in the top right of the screen.");
				});
			}
		}

		public override void PoppedScreen(bool bClosing) {
			base.PoppedScreen(bClosing);

			ShowKeyboard();
			editTextUsername.Focus();
			// Back here after log-out or from another screen: a login must reach this screen again
			// (OnLoginOK detached itself after the last successful login).
			Locator.Login.WorkEnded -= OnLoginOK;
			Locator.Login.WorkEnded += OnLoginOK;

			// if no URL set, prompt user to set.
			if (AppData.Branding.ShowSetURL && string.IsNullOrWhiteSpace(Settings.Instance.Url) && UsersData.Instance.Count == 0) {
				SolvaTix.DispatchAdapter.Invoke(() => {
					MessageBox.ShowErrorMessage("There is no Snap Online server set. Please set the URL by pressing the icon in the top right of the screen.");
				});
			}
		}

		void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
		}

		/// <summary>
		/// Shows "yes" only for a non-blank password, so a password of spaces alone counts as
		/// empty.
		/// </summary>
		void OnPasswordChanged(object sender, RoutedEventArgs e) {
			PasswordBox pbox = sender as PasswordBox;
			lblHasPassword.Content = string.IsNullOrWhiteSpace(pbox.Password) ? "" : "yes";
		}

		void buttonSetURL_Click(object sender, RoutedEventArgs e) {
			// Cancels the model's token source, if one exists, before leaving for another screen.
			if (Locator.Login.TokenSource != null) {
				Locator.Login.TokenSource.Cancel();
			}
			GoToScreen(Screen.SetURL);
		}

		void buttonSupport_Click(object sender, RoutedEventArgs e) {
			if (Locator.Login.TokenSource != null) {
				Locator.Login.TokenSource.Cancel();
			}
			GoToScreen(Screen.Support);
		}

		void buttonLogin_Click(object sender, RoutedEventArgs e) {
			Locator.Login.Username = editTextUsername.Text;

			// Only the visible control is sure to hold the current password, because
			// ShowHidePasswordClick copies the text across only when it toggles.
			if (editTextPassword.Visibility == Visibility.Visible) {
				Locator.Login.Password = editTextPassword.Password;
			}
			else {
				Locator.Login.Password = showTextPassword.Text;
			}

			// If CanExecute refuses, the click does nothing.
			if (Locator.Login.LoginCommand.CanExecute(this)) {
				Locator.Login.LoginCommand.Execute(this);
			}
		}
		void OnLoginOK(object sender, EventArgs e) {
			// A failed login returns here without detaching, so a retry still reaches this
			// handler.
			if (Locator.Login.LoginOK) {
				// With remember-me on, the logged-in user's Id is stored and saved. With it off,
				// the stored user and the flag are reset and saved.
				if (Locator.Login.RememberMe) {
					var loggedInUser = CyveNex.UsersData.Instance.LoggedInUser;
					Settings.Instance.RememberMeUser = loggedInUser.Id;
					Settings.Instance.RememberMe = true;
					Settings.Instance.Save();
				}
				else {
					Settings.Instance.RememberMeUser = new Guid();
					Settings.Instance.RememberMe = false;
					Settings.Instance.Save();
				}

				Locator.Login.ClearFields();
				// The boxes are not bound: cleared too, for the login screen a log-out reveals.
				editTextUsername.Clear();
				editTextPassword.Clear();
				showTextPassword.Clear();
				MainWindow.ShowingLoginPage = false;

				GoToScreen(Screen.SelectSurvey);
				// Detached once the app has navigated away; PoppedScreen attaches it again.
				Locator.Login.WorkEnded -= OnLoginOK;
			}
		}
		private void buttonPolicy_Click(object sender, RoutedEventArgs e) {
			// A Win32Exception from opening the URL is shown as an error message, and other
			// exceptions propagate. The event is marked handled on every path.
			try {
				Process.Start(Locator.Login.PrivacyPolicyURL);
			}
			catch (System.ComponentModel.Win32Exception error) {
				MessageBox.ShowErrorMessage(error.Message);
			}
			finally {
				e.Handled = true;
			}
		}

		private void buttonLicence_Click(object sender, RoutedEventArgs e) {
			try {
				Process.Start(Locator.Login.LicenseURL);
			}
			catch (System.ComponentModel.Win32Exception error) {
				MessageBox.ShowErrorMessage(error.Message);
			}
			finally {
				e.Handled = true;
			}
		}

		/// <summary>
		/// Swaps which control is visible and copies the text into the one being shown, then
		/// switches the icon. If the control is Collapsed, neither branch matches and nothing
		/// changes.
		/// </summary>
		private void ShowHidePasswordClick(object sender, RoutedEventArgs e) {
			if (showTextPassword.Visibility == Visibility.Hidden) {
				showTextPassword.Visibility = Visibility.Visible;
				editTextPassword.Visibility = Visibility.Hidden;
				showTextPassword.Text = editTextPassword.Password;
				imgShowHide.Source = new BitmapImage(new System.Uri("/Resources/HideIconLarge.png", UriKind.Relative));
			}
			else if(showTextPassword.Visibility == Visibility.Visible) {
				showTextPassword.Visibility = Visibility.Hidden;
				editTextPassword.Visibility = Visibility.Visible;
				editTextPassword.Password = showTextPassword.Text;
				imgShowHide.Source = new BitmapImage(new System.Uri("/Resources/ShowIconLarge.png", UriKind.Relative));
			}
		}

		private void buttonRememberMe_Loaded(object sender, RoutedEventArgs e) {

		}
	}
}
