/*
 * Android button renderer that turns off the native all-caps text transform, so button labels keep
 * the casing they were given.
 */
using Android.Content;
using Android.Graphics.Drawables;

namespace SymeMex.UI
{
    public class FlatButtonRenderer : Xamarin.Forms.Platform.Android.ButtonRenderer
    {
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            Control.SetAllCaps(false);
        }
    }
}
