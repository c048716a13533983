/*
 * Shows and saves the application settings held in Locator.Settings, loading them into that model
 * when the screen is built. Going back saves everything only while no text box has focus, and
 * leaves the screen only when that save succeeds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SymeMex.Localisation;

namespace SymeMex.UI
{
    public partial class SettingsUI : Base
    {
        public SettingsUI(MainWindow mainwindow) : base(mainwindow)
        {
            InitializeComponent();

            // Subscribe to mouse up click on SubmitMessage as MVVM binding seems to cause an issue as saving back the 
            // value on lost focus seems to cause subsequent validation to fail
            segmentedbuttonSubmitMessage.AddHandler(MouseUpEvent, new MouseButtonEventHandler(OnTouchSubmitMessage), true);
            
            Locator.Settings.LoadDetails();

            // Passing true makes the handler run even when the button has already marked MouseUp
            // as handled.
            this.buttonDefaults.AddHandler(MouseUpEvent, new MouseButtonEventHandler(buttonDefaults_Click), true);

            if (Settings.Instance.RememberMe)
            {
                buttonEnableAppTimeout.IsEnabled = false;
                // The binding is cleared first, so forcing the toggle off changes only the
                // control, which stops following the model while RememberMe is set.
                System.Windows.Data.BindingOperations.ClearBinding(buttonEnableAppTimeout, OnOffControl.SelectedProperty);
                buttonEnableAppTimeout.Selected = false;
            }
        }

        public void OnTouchSubmitMessage(object sender, EventArgs e) => Locator.Settings.SetSubmitMessageText();

        void buttonDefaults_Click(object sender, RoutedEventArgs e)
        {
            // Any result other than OK leaves the current settings untouched.
            if (MessageBox.ShowMessageYesNo(Localisation.Resources.SettingsResetDefaultsMessage) == MessageBoxResult.OK)
            {
                Locator.Settings.SetDefaults();
            }
        }

        private bool bGotFocus;
        private void OnTextBoxGotFocus(object sender, RoutedEventArgs e) => bGotFocus = true;
        private void OnTextBoxLostFocus(object sender, RoutedEventArgs e) => bGotFocus = false;

        public override bool Back_Click()
        {
            if (!bGotFocus)
            {
                // If saving fails the flag is reset, so the method returns false and the screen
                // stays open.
                Locator.Settings.IsExitingScreen = true;
                if (Locator.Settings.SaveAllSettings())
                    base.Back_Click();
                else
                    Locator.Settings.IsExitingScreen = false;
            }

            // With a text box focused nothing is saved and the result is false.
            return !bGotFocus && Locator.Settings.IsExitingScreen;
        }
    }
}
