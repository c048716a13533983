namespace SymeMex.Localisation {
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources() {
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if ((resourceMan == null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SymeMex.Localisation.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		internal static string ButtonTextCancel {
			get {
				return ResourceManager.GetString("ButtonTextCancel", resourceCulture);
			}
		}
		
		internal static string ButtonTextNo {
			get {
				return ResourceManager.GetString("ButtonTextNo", resourceCulture);
			}
		}
		
		internal static string ButtonTextOk {
			get {
				return ResourceManager.GetString("ButtonTextOk", resourceCulture);
			}
		}
		
		internal static string ButtonTextYes {
			get {
				return ResourceManager.GetString("ButtonTextYes", resourceCulture);
			}
		}
		
		internal static string DemoSurveyOneFile {
			get {
				return ResourceManager.GetString("DemoSurveyOneFile", resourceCulture);
			}
		}
		
		internal static string DemoSurveyOneName {
			get {
				return ResourceManager.GetString("DemoSurveyOneName", resourceCulture);
			}
		}
		
		internal static string DemoSurveyTwoFile {
			get {
				return ResourceManager.GetString("DemoSurveyTwoFile", resourceCulture);
			}
		}
		
		internal static string DemoSurveyTwoName {
			get {
				return ResourceManager.GetString("DemoSurveyTwoName", resourceCulture);
			}
		}
		
		internal static string LoginInfoFailed {
			get {
				return ResourceManager.GetString("LoginInfoFailed", resourceCulture);
			}
		}
		
		internal static string LoginInfoNoConnection {
			get {
				return ResourceManager.GetString("LoginInfoNoConnection", resourceCulture);
			}
		}
		
		internal static string LoginInfoOK {
			get {
				return ResourceManager.GetString("LoginInfoOK", resourceCulture);
			}
		}
		
		internal static string LoginInfoWait {
			get {
				return ResourceManager.GetString("LoginInfoWait", resourceCulture);
			}
		}
		
		internal static string MainCloseAppMessage {
			get {
				return ResourceManager.GetString("MainCloseAppMessage", resourceCulture);
			}
		}
		
		internal static string MainCloseSurveyMessage {
			get {
				return ResourceManager.GetString("MainCloseSurveyMessage", resourceCulture);
			}
		}
		
		internal static string MainLoginFailedMessage {
			get {
				return ResourceManager.GetString("MainLoginFailedMessage", resourceCulture);
			}
		}
		
		internal static string MainMissingInfoMessage {
			get {
				return ResourceManager.GetString("MainMissingInfoMessage", resourceCulture);
			}
		}
		
		internal static string MainNoSurveyMessage {
			get {
				return ResourceManager.GetString("MainNoSurveyMessage", resourceCulture);
			}
		}
		
		internal static string MainScreenNotExistMessage {
			get {
				return ResourceManager.GetString("MainScreenNotExistMessage", resourceCulture);
			}
		}
		
		internal static string MediaDeleteFile {
			get {
				return ResourceManager.GetString("MediaDeleteFile", resourceCulture);
			}
		}
		
		internal static string MicrophoneEndOfRecording {
			get {
				return ResourceManager.GetString("MicrophoneEndOfRecording", resourceCulture);
			}
		}
		
		internal static string SetURLEnterURLError {
			get {
				return ResourceManager.GetString("SetURLEnterURLError", resourceCulture);
			}
		}
		
		internal static string SetURLInvalidURL {
			get {
				return ResourceManager.GetString("SetURLInvalidURL", resourceCulture);
			}
		}
		
		internal static string SetURLUpdateMessage {
			get {
				return ResourceManager.GetString("SetURLUpdateMessage", resourceCulture);
			}
		}
		
		internal static string SettingsDefaultTimeoutMessage {
			get {
				return ResourceManager.GetString("SettingsDefaultTimeoutMessage", resourceCulture);
			}
		}
		
		internal static string SettingsResetDefaultsMessage {
			get {
				return ResourceManager.GetString("SettingsResetDefaultsMessage", resourceCulture);
			}
		}
		
		internal static string SiteIdMessage {
			get {
				return ResourceManager.GetString("SiteIdMessage", resourceCulture);
			}
		}
		
		internal static string StatsDateFromError {
			get {
				return ResourceManager.GetString("StatsDateFromError", resourceCulture);
			}
		}
		
		internal static string StatsDateToError {
			get {
				return ResourceManager.GetString("StatsDateToError", resourceCulture);
			}
		}
		
		internal static string StatsFileHTMLError {
			get {
				return ResourceManager.GetString("StatsFileHTMLError", resourceCulture);
			}
		}
		
		internal static string StatsFileSaveError {
			get {
				return ResourceManager.GetString("StatsFileSaveError", resourceCulture);
			}
		}
		
		internal static string StatsFileSaveOK {
			get {
				return ResourceManager.GetString("StatsFileSaveOK", resourceCulture);
			}
		}
		
		internal static string SurveyAbandonMessage {
			get {
				return ResourceManager.GetString("SurveyAbandonMessage", resourceCulture);
			}
		}
		
		internal static string SyncLabelCancelled {
			get {
				return ResourceManager.GetString("SyncLabelCancelled", resourceCulture);
			}
		}
		
		internal static string SyncLabelComplete {
			get {
				return ResourceManager.GetString("SyncLabelComplete", resourceCulture);
			}
		}
		
		internal static string SyncLabelDownloadKeyFailed {
			get {
				return ResourceManager.GetString("SyncLabelDownloadKeyFailed", resourceCulture);
			}
		}
		
		internal static string SyncLabelDownloadSurveys {
			get {
				return ResourceManager.GetString("SyncLabelDownloadSurveys", resourceCulture);
			}
		}
		
		internal static string SyncLabelDownloadSurveysError {
			get {
				return ResourceManager.GetString("SyncLabelDownloadSurveysError", resourceCulture);
			}
		}
		
		internal static string SyncLabelEncryptionKey {
			get {
				return ResourceManager.GetString("SyncLabelEncryptionKey", resourceCulture);
			}
		}
		
		internal static string SyncLabelEncryptionKeyError {
			get {
				return ResourceManager.GetString("SyncLabelEncryptionKeyError", resourceCulture);
			}
		}
		
		internal static string SyncLabelIncorrectDetails {
			get {
				return ResourceManager.GetString("SyncLabelIncorrectDetails", resourceCulture);
			}
		}
		
		internal static string SyncLabelNoConnection {
			get {
				return ResourceManager.GetString("SyncLabelNoConnection", resourceCulture);
			}
		}
		
		internal static string SyncLabelResponseSent {
			get {
				return ResourceManager.GetString("SyncLabelResponseSent", resourceCulture);
			}
		}
		
		internal static string SyncLabelResponsesToSend {
			get {
				return ResourceManager.GetString("SyncLabelResponsesToSend", resourceCulture);
			}
		}
		
		internal static string SyncLabelSendResults {
			get {
				return ResourceManager.GetString("SyncLabelSendResults", resourceCulture);
			}
		}
		
		internal static string SyncLabelSendResultsError {
			get {
				return ResourceManager.GetString("SyncLabelSendResultsError", resourceCulture);
			}
		}
		
		internal static string SyncLabelSynchronising {
			get {
				return ResourceManager.GetString("SyncLabelSynchronising", resourceCulture);
			}
		}
		
		internal static string SyncLabelUpdatingAssets {
			get {
				return ResourceManager.GetString("SyncLabelUpdatingAssets", resourceCulture);
			}
		}
		
		internal static string SyncLabelUploadFailed {
			get {
				return ResourceManager.GetString("SyncLabelUploadFailed", resourceCulture);
			}
		}
	}
}
