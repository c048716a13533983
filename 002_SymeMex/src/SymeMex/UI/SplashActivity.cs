/*
 * Launcher activity shown with the splash theme that immediately starts MainActivity. NoHistory
 * keeps it off the back stack, so Back never returns to it.
 */
using Android.App;
using Android.OS;

namespace SymeMex.UI
{
    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            StartActivity(typeof(MainActivity));
        }
    }
}
