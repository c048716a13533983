/*
 * Builds a compiled XAML resource dictionary, then adds two colour resources parsed from hex
 * strings in the branding data.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SymeMex.UI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Styles : ResourceDictionary
	{

	    public Styles ()
		{
			InitializeComponent ();
            // Runs after InitializeComponent so these keys sit alongside the resources loaded from
            // the XAML.
            Add("snapBlue", Color.FromHex(AppData.Branding.AppMainColour));
            Add("snapGreen", Color.FromHex(AppData.Branding.AppGreenColour));
		}
    }
}
