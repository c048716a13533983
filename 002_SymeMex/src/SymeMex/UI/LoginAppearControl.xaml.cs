/*
 * Runs the login screen. It pre-fills and locks the username when a user is already logged in, and
 * shows a Caps Lock warning through the shared Locator.Login model. The password can be shown or
 * hidden by swapping between a password box and a plain text box. When Login is clicked, the
 * fields are copied into the model and its LoginCommand runs. The screen listens to the model's
 * WorkEnded event from the moment its DataContext is set. Only a successful result clears the
 * fields, restarts the survey timer, drops that subscription and pops the screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using SolvaTix;

namespace SymeMex.UI
{
    public partial class LoginAppearControl
    {
        public LoginAppearControl(MainWindow mainwindow) : base(mainwindow)
        {
            InitializeComponent();

            SetUseBack(false);

            this.editTextPassword.PasswordChanged += OnPasswordChanged;

            //Fill-in username
            if (CyveNex.UsersData.Instance.LoggedInUser != null)
            {
                // Only the password has to be typed again for an existing session, so the username
                // box is disabled once filled.
                this.editTextUsername.Text = CyveNex.UsersData.Instance.LoggedInUser.Username;
                this.editTextUsername.IsEnabled = false;
            }

            //Detect if CapsLock is on
            this.editTextPassword.KeyDown += KeyDownCapsLockDetect;
            this.editTextUsername.KeyDown += KeyDownCapsLockDetect;
        }

        private void KeyDownCapsLockDetect (object sender, RoutedEventArgs e)
        {
            // This reads the Toggled bit of Caps Lock, not whether it is held down, and runs on
            // every key press in either box, so the warning follows the lock state as the user
            // types.
            if ((Keyboard.GetKeyStates(Key.Capital) & KeyStates.Toggled) == KeyStates.Toggled)
            {
                Locator.Login.NotifyText = "Caps Lock is on";
                Locator.Login.IsWarning = true;
            }
            else
            {
                Locator.Login.NotifyText = string.Empty;
                Locator.Login.IsWarning = false;
            }
        }

        public string HasPassword { get; set; }

        public override void InitialiseControl()
        {
            base.InitialiseControl();
            ShowKeyboard();
        }

        protected override void ControlLoaded(object sender, RoutedEventArgs e)
        {
            base.ControlLoaded(sender, e);
            this.editTextUsername.Focus();
            MainWindow.ShowingLoginPage = true;
        }

        public override void PoppedScreen(bool bClosing)
        {
            // Removing the handler here too means a screen that leaves without a successful login
            // stops reacting to later WorkEnded events from the shared model.
            Locator.Login.WorkEnded -= OnLoginOK;
            base.PoppedScreen(bClosing);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The DataContext is set once, from the XAML; the handler is removed after a successful
            // login.
            Locator.Login.WorkEnded += OnLoginOK;
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = sender as PasswordBox;
            // A password of only spaces counts as empty, so the label stays blank; any other
            // character makes it read "yes".
            lblHasPassword.Content = String.IsNullOrWhiteSpace(box.Password) ? "" : "yes";       
        }

        private void buttonLogin_Click(object sender, RoutedEventArgs e)
        {
            Locator.Login.Username = this.editTextUsername.Text;
            // Whichever box is visible holds the current password.
            Locator.Login.Password = editTextPassword.Visibility == Visibility.Visible ? this.editTextPassword.Password : this.showTextPassword.Text;
            Locator.Login.LocalLoginOnly = true;

            // If the command refuses to run, the click does nothing and no feedback is given here.
            if (Locator.Login.LoginCommand.CanExecute(this))
            {
                Locator.Login.LoginCommand.Execute(this);
            }
        }

        private void OnLoginOK(object sender, System.EventArgs e)
        {
            // WorkEnded is also handled when the login fails; the subscription is then kept, so a
            // retry is still heard.
            if (Locator.Login.LoginOK)
            {
                Locator.Login.ClearFields();
                MainWindow.ShowingLoginPage = false;
                // The survey timer is restarted from a pause count of zero.
                Utils.Locator.Survey.TimerPauseCount = 0;
                Utils.Locator.Survey.TryStartTimer();
                // The handler is dropped before popping, so this screen reacts to at most one
                // successful login.
                Locator.Login.WorkEnded -= OnLoginOK;
                PopScreen(Data);
            }
        }

        private void ShowHidePasswordClick(object sender, RoutedEventArgs e)
        {
            // Each toggle copies the password into the box that becomes visible, keeping both in
            // step for buttonLogin_Click. A Collapsed state would match neither branch and change
            // nothing.
            if (showTextPassword.Visibility == Visibility.Hidden)
            {
                showTextPassword.Visibility = Visibility.Visible;
                editTextPassword.Visibility = Visibility.Hidden;

                showTextPassword.Text = editTextPassword.Password;
                imgShowHide.Source = new BitmapImage(new Uri("/Resources/HideIconLarge.png", UriKind.Relative));
            }
            else if (showTextPassword.Visibility == Visibility.Visible)
            {
                showTextPassword.Visibility = Visibility.Hidden;
                editTextPassword.Visibility = Visibility.Visible;

                editTextPassword.Password = showTextPassword.Text;
                imgShowHide.Source = new BitmapImage(new Uri("/Resources/ShowIconLarge.png", UriKind.Relative));
            }
        }

        protected void DoPlatformSpecificTick()
        {
        }
    }
}
