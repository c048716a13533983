/*
 * Android page renderer that looks up the activity's toolbar by resource id after every element
 * change. It then sets the toolbar's navigation button content description to "Back", which
 * accessibility services read out for that button.
 */
using Android.Content;
using AndroidX.AppCompat.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace SymeMex.UI
{
    public class AndroidNavigationPageRenderer : PageRenderer
    {
        public AndroidNavigationPageRenderer(Context context) :
            base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);
            // The cast assumes the renderer's context is an Activity. The lookup returns null when
            // the current layout has no toolbar, and that case is skipped.
            var toolbar = ((global::Android.App.Activity)Context).FindViewById<global::AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

            if (toolbar != null)
            {
                toolbar.NavigationContentDescription = ("Back");
            }
        }
    }
}
