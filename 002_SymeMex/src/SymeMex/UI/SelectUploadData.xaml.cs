/*
 * Lets the user choose data to upload through the shared upload view model. It starts with all
 * files selected. Next checks the selection, marks it as chosen, closes the page and then calls
 * Dismiss; Cancel cancels the upload and closes the modal.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using UsingResxLocalization;
using SymeMex.Services;
using SymeMex.Models.Integrations;
using SymeMex.Models;
using SymeMex.UI.Support;
using SymeMex.Services.Integrations;
using SymeMex.UI;
using SupportUploadShared;

namespace SymeMex.UI {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectUploadData: Base {

		public SelectUploadData () {
			InitializeComponent();

			// Reset on every construction, so each new page starts with everything selected.
			Locator.UploadViewModel.AllFilesSelected = true;
		}

		protected override void OnSizeAllocated(double width, double height) {
			base.OnSizeAllocated(width, height);

			// Margins are computed for 50 units less than the allocated height.
			UpdateMargins(height - 50);

			layout.Margin = PageMargin;
		}

		protected async void OnCancelButtonClicked (object sender, EventArgs e) {
			Locator.UploadViewModel.CancelUpload ();

			await Application.Current.MainPage.Navigation.PopModalAsync ();

		}

        public Action Dismiss { get; set; }

        protected async void OnNextButtonClicked(object sender, EventArgs e)
        {
			// With nothing selected, the page stays open and the status is not changed.
			if (!Locator.UploadViewModel.SelectionOK)
			{
				await DisplayAlert("Invalid", "Please select some data to upload.", "OK");
			}
			else
			{
				Locator.UploadViewModel.UploadStatus = UploadStatus.DataSelected;

				await Navigation.PopModalAsync();

				// Runs only after the modal is popped, and is skipped when no caller assigned
				// Dismiss.
				Dismiss?.Invoke();
			}
		}
    }

}
