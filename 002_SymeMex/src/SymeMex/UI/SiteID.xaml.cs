/*
 * Modal page that collects a site ID. Completing the entry runs the same handler as the click
 * event, which rejects blank input with an error message, or else stores the ID and the source
 * screen on the shared survey, updates its stage and closes the page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using UsingResxLocalization;
using SymeMex.Models;
using SymeMex.Localisation;

namespace SymeMex.UI {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class SiteID : Base {

		public SiteID ()
		{
			InitializeComponent ();

			txtSiteId.Completed += new EventHandler(Handle_Clicked);
		}

		protected override void OnSizeAllocated (double width, double height)
		{
			base.OnSizeAllocated (width, height);

			// Margins are recomputed from the layout's requested height on every size allocation,
			// then applied.
			UpdateMargins(layout.HeightRequest);
			layout.Margin = PageMargin;
		}

		async void Cancel_Clicked (object sender, EventArgs e)
		{
			// Closes the page without changing the survey.
			await this.Navigation.PopModalAsync ();
		}

		async void Handle_Clicked (object sender, EventArgs e)
		{
			if (string.IsNullOrWhiteSpace (txtSiteId.Text)) {
				MessageBox.ShowErrorMessage (Resources.SiteIdMessage);
			} else {
				Locator.Survey.EnteringFrom = Screen.SiteId;
				Locator.Survey.SiteId = txtSiteId.Text;
				Locator.Survey.SetStage ();

				await this.Navigation.PopModalAsync ();
			}
		}
	}
}
