using System;
using System.CodeDom.Compiler;
using System.Linq;
using UsingResxLocalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SymeMex.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsSecurityUI : Base
    {
        public SettingsSecurityUI()
        {
            EnableBackButtonOverride = true;
            // The back button runs SaveOnExit, so leaving the screen always tries to save first.
            CustomBackButtonAction = SaveOnExit;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            UserIdLabel.Text = CyveNex.UsersData.Instance.LoggedInUser.Username;

            //Enable Biometrics
            if (Locator.Settings.ShowSwitchBiometricsLabel)
            {
                // When ShowSwitchBiometricsLabel is set, the switch is shown off for this user.
                buttonEnableBiometrics.IsToggled = false;
            }
            else
            {
                // The switch is on only when the stored biometrics owner is the signed-in user.
                buttonEnableBiometrics.IsToggled = Settings.Instance.BiometricsUser == CyveNex.UsersData.Instance.LoggedInUser.Id;
            }

            //Enable App Timeout
            //If the user has enabled RememberMe, disable this switch
            if (Settings.Instance.RememberMe)
            {
                buttonEnableAppTimeout.IsEnabled = false;
                // Remove the TwoWay binding first so that forcing the switch off does not write
                // false back into EnableAppTimeout.
                buttonEnableAppTimeout.RemoveBinding(Switch.IsToggledProperty);
                buttonEnableAppTimeout.IsToggled = false;
            }
            base.OnAppearing();
        }

        protected void SaveOnExit()
        {
            // If saving fails, the flag is cleared again and the screen stays open.
            Locator.Settings.IsExitingScreen = true;
            if (Locator.Settings.SaveSecuritySettings())
            {
                PopScreen();
            }
            else
            {
                Locator.Settings.IsExitingScreen = false;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            UpdateMargins(layout.HeightRequest);
            layout.Margin = PageMargin;
        }

        protected override void UpdateMargins(double layoutHeight)
        {
            var MAX_DEFAULT_WIDTH = 700;
            if (Device.Idiom == TargetIdiom.Phone)
            {
                _pageMargin = new Thickness(0);
                return; // Early exit - don't calculate anything.
            }
            _pageMargin = new Thickness
            {
                Left = Math.Max(20, (_width - MAX_DEFAULT_WIDTH) / 2),
                Top = 20,
            };
            _pageMargin.Right = _pageMargin.Left;

            // Figure out vertical space that will be left over after the element is drawn.
            // PageMargin.Top is already in accounting for the spacing.
            if (layoutHeight < 0)
            {
                // While the view is drawing, it sometimes reports an invalid number
                // - in that case we fallback to setting to a mostly full screen height
                // with 40px top/bottom spacing
                layoutHeight = _height - 40;
            }
            // Bottom takes up the leftover height. For example, with a height of 800 and a layout
            // of 500, the bottom margin is 800 - 20 - 500 = 280.
            _pageMargin.Bottom = _height - _pageMargin.Top - layoutHeight;
        }

        private void buttonEnableBiometrics_Toggled(object sender, ToggledEventArgs e)
        {
            Settings.Instance.EnableBiometrics = e.Value;
            if (Settings.Instance.EnableBiometrics)
            {
                Settings.Instance.BiometricsUser = CyveNex.UsersData.Instance.LoggedInUser.Id;
            }
            else
            {
                // Guid.Empty marks that no user owns biometric sign-in.
                Settings.Instance.BiometricsUser = Guid.Empty;
            }
            Settings.Instance.Save();
        }
    }
}
