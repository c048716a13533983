#pragma warning disable 1591

namespace SymeMex.UI {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ShowUploadStatus : global::SymeMex.UI.Base {
        
        public ShowUploadStatus() {
            this.InitializeComponent();
        }
        
        protected override void OnSizeAllocated(double width, double height) {
            base.OnSizeAllocated(width, height);
            this.UpdateMargins(this.layout.HeightRequest - 50);
            if ((this.layout.Margin != this.PageMargin)) {
                this.layout.Margin = base.PageMargin;
            }
        }
        
        protected override void OnAppearing() {
            base.OnAppearing();
            if ((base.Locator.UploadViewModel.UploadStatus == global::SupportUploadShared.UploadStatus.UploadNotStarted)) {
                base.Locator.UploadViewModel.UploadPercent = "Tap \'Start\' to begin";
            }
            else {
                if (((base.Locator.UploadViewModel.UploadStatus == global::SupportUploadShared.UploadStatus.RefNoOK) 
                            && ((global::Xamarin.Forms.Device.RuntimePlatform == "iOS") 
                            && (global::SymeMex.AppData.OSVersion < 13)))) {
                    this.StartUploadUI();
                }
            }
        }
        
        public void EnterRefNoUI() {
            if ((base.Locator.UploadViewModel.UploadStatus == global::SupportUploadShared.UploadStatus.DataSelected)) {
                global::SymeMex.UI.EnterRefNumber modal = new global::SymeMex.UI.EnterRefNumber();
                modal.Dismiss = (System.Action)System.Delegate.Combine(modal.Dismiss, new System.Action(this.StartUploadUI));
                base.Navigation.PushModalAsync(modal);
            }
        }
        
        public void StartUploadUI() {
            base.Locator.UploadViewModel.StartUploadTask();
        }
        
        protected override void OnDisappearing() {
            if (((base.Locator.UploadViewModel.UploadStatus == global::SupportUploadShared.UploadStatus.UploadCompleted) 
                        || (base.Locator.UploadViewModel.UploadStatus == global::SupportUploadShared.UploadStatus.UploadFailed))) {
                base.Locator.UploadViewModel.UploadStatus = global::SupportUploadShared.UploadStatus.UploadNotStarted;
            }
            base.Locator.UploadViewModel.RemoveUploadFile();
            base.Locator.UploadViewModel.UploadFilePath = string.Empty;
        }
        
        private void OnCancelButtonClicked(object sender, System.EventArgs e) {
            base.Locator.UploadViewModel.CancelUpload();
        }
        
        private async void OnStartButtonClicked(object sender, System.EventArgs e) {
            if (await Permissions.HasFilePermission()) {
                global::SymeMex.UI.SelectUploadData modal = new global::SymeMex.UI.SelectUploadData();
                modal.Dismiss = (System.Action)System.Delegate.Combine(modal.Dismiss, new System.Action(this.EnterRefNoUI));
                await this.Navigation.PushModalAsync(modal);
            }
        }

        private void OnCompleteButtonClicked(object sender, System.EventArgs e)
        {
            base.Locator.UploadViewModel.UploadStatus = global::SupportUploadShared.UploadStatus.UploadNotStarted;
            base.Locator.UploadViewModel.UploadPercent = "Tap \'Start\' to begin";
        }
    }
}
