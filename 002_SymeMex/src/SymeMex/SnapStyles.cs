namespace SymeMex
{
	using System.Windows;
	using System.Windows.Media;

	/// <summary>
	/// Page for the general styles of controls in the application
	/// </summary>
	public partial class SnapStyles : ResourceDictionary
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SnapStyles"/> class.
		/// </summary>
		public SnapStyles()
		{
			// The brushes must exist in the loaded XAML before their colours can be set; a missing
			// key or an unparsable colour string throws here.
			this.InitializeComponent();
			((SolidColorBrush)this["snapMainBrush"]).Color =
				(Color)ColorConverter.ConvertFromString(AppData.Branding.AppMainColour);
			((SolidColorBrush)this["snapGreenBrush"]).Color =
				(Color)ColorConverter.ConvertFromString(AppData.Branding.AppGreenColour);
		}
	}
}
