/*
 * Locks or releases the screen orientation of the activity held by Forms.Context. Each call
 * overwrites RequestedOrientation, and Clear sets Unspecified so the system chooses again.
 */
using Android.App;
using Android.Content.PM;
using Xamarin.Forms;

namespace SymeMex.Platform.Droid
{
    public class OrientationAndroid : IOrientationService
    {
        public void Landscape()
        {
            // The cast throws if Forms.Context is not an Activity.
            var activity = (Activity)Forms.Context;
            activity.RequestedOrientation = ScreenOrientation.Landscape;
        }

        public void Portrait()
        {
            var activity = (Activity)Forms.Context;
            activity.RequestedOrientation = ScreenOrientation.Portrait;
        }

        public void Clear()
        {
            var activity = (Activity)Forms.Context;
            activity.RequestedOrientation = ScreenOrientation.Unspecified;
        }
    }
}
