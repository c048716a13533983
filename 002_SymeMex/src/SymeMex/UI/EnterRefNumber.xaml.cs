/*
 * Modal page where the user enters a reference number before an upload, working through the shared
 * upload view model. Upload asks the view model to validate the number; on failure it shows an
 * alert chosen by the error code and clears the entry, and on success it sets the status to
 * RefNoOK, may call Dismiss, and closes the modal. Cancel stops the upload and closes the modal.
 */
using System;
using SymeMex.Localisation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SupportUploadShared;
using Application = Xamarin.Forms.Application;

namespace SymeMex.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterRefNumber : Base
    {
        public EnterRefNumber()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Margins are recomputed from the layout's requested height on every size change, then
            // applied.
            UpdateMargins(layout.HeightRequest);
            layout.Margin = PageMargin;
        }

        protected override void OnAppearing()
        {
            // Clears the entry each time the page appears, so a number from an earlier visit is
            // not kept.
            Locator.UploadViewModel.RefNumber = string.Empty;
        }

        private async void OnCancelButtonClicked(object sender, EventArgs e)
        {
            Locator.UploadViewModel.CancelUpload();
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }

        /// <summary>
        /// Optional callback set by whoever opens the page; a null value is skipped.
        /// </summary>
        public Action Dismiss { set; get; }

        private async void OnUploadButtonClicked(object sender, EventArgs e)
        {
            if (!Locator.UploadViewModel.IsRefNoValid(out ServerErrorCode error))
            {
                // Codes other than these three get the unknown-error message.
                if (error == ServerErrorCode.RefNoUsed)
                {
                    await DisplayAlert(Resources.SubmitLogDialogTitle, Resources.SubmitLogDialogRefNoUsed, Resources.SubmitLogDialogOKButton);
                }
                else if (error == ServerErrorCode.RefNoInvalid)
                {
                    await DisplayAlert(Resources.SubmitLogDialogTitle, Resources.SubmitLogDialogWrongRefNumber, Resources.SubmitLogDialogOKButton);
                }
                else if (error == ServerErrorCode.ConnectionError)
                {
                    await DisplayAlert(Resources.SubmitLogDialogTitle, Resources.SubmitLogDialogNoConnection, Resources.SubmitLogDialogOKButton);
                }
                else
                {
                    await DisplayAlert(Resources.SubmitLogDialogTitle, Resources.SubmitLogDialogUnknownError, Resources.SubmitLogDialogOKButton);
                }

                Locator.UploadViewModel.RefNumber = string.Empty;
            }
            else
            {
                Locator.UploadViewModel.UploadStatus = UploadStatus.RefNoOK;

                // Dismiss runs on every platform except iOS below version 13; there only the modal
                // pop closes the page.
                if (Device.RuntimePlatform != Device.iOS || AppData.OSVersion >= 13)
                {
                    Dismiss?.Invoke();
                }

                await Navigation.PopModalAsync();
            }
        }
    }
}
