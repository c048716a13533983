/*
 * Side-menu page that shows or hides buttons by demo mode and sends each tap to the shared menu
 * view model's commands. The constructor subscribes to the view model's UpdateMenu event and
 * applies the current state once, and a tap on either close area hides the menu.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SymeMex.Localisation;
using SymeMex.Models;
using SolvaTix.Utils;

namespace SymeMex.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Menu : ContentPage
	{
		public Menu()
		{
			InitializeComponent();

			MenuViewModel menu = Locator.Menu;
			menu.UpdateMenu += UpdateMenu;
			// Passing null works because UpdateMenu ignores its arguments; this call sets the
			// buttons before the event first fires.
			UpdateMenu(null, null);

			// Clearing first leaves exactly one tap recognizer on each close area.
			CloseOnTap1.GestureRecognizers.Clear();
            CloseOnTap2.GestureRecognizers.Clear();

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += (s, e) =>
            {
                XFormsApp.MenuIsPresented = false;
            };
            CloseOnTap1.GestureRecognizers.Add(tapGesture);
            CloseOnTap2.GestureRecognizers.Add(tapGesture);
        }

        public void UpdateMenu(object sender, EventArgs e)
		{
			// Demo mode shows the login label and hides settings and stats; otherwise the label
			// reads log out.
			if (Settings.Instance.DemoMode)
			{
				buttonLoginLabel.Text = SymeMex.Localisation.Resources.LoginButtonText;
				buttonSettings.IsVisible = false;
				buttonStats.IsVisible = false;
			}
			else
			{
				buttonLoginLabel.Text = SymeMex.Localisation.Resources.ButtonTextLogOut;
				buttonSettings.IsVisible = true;
				buttonStats.IsVisible = true;
			}
		}

		void StatsTap(object sender, EventArgs args)
		{
			Locator.Menu.StatsCommand.Execute(this);
		}

		void SettingsTap(object sender, EventArgs args)
		{
            Locator.Menu.SettingsCommand.Execute(this);
		}	

		void AboutTap(object sender, EventArgs args)
		{
            Locator.Menu.AboutCommand.Execute(this);
		}

		void HelpTap(object sender, EventArgs args)
		{
            Locator.Menu.HelpCommand.Execute(this);
        }

        private void LoginTap(object sender, EventArgs args)
        {
            // This runs the logout command whether the label reads login or log out.
            Locator.Menu.LogoutCommand.Execute(this);
        }
	}
    
}
