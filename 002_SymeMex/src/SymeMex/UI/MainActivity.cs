/*
 * Hosts the Xamarin.Forms app as its Android activity: it styles the window, initialises
 * Essentials, Forms and the fingerprint plugin, then loads XFormsApp. Back presses and the
 * toolbar's home button go to the top page's CustomBackButtonAction when that page sets one, and
 * otherwise to default handling.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using AndroidX.AppCompat.App;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Linq;

namespace SymeMex.UI
{
    /// <summary>
    /// Listing these configuration changes keeps the activity alive on rotation and resizes instead
    /// of having it recreated.
    /// </summary>
    [Activity(ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenLayout | global::Android.Content.PM.ConfigChanges.SmallestScreenSize, Theme = "@style/SnapInterviewerBurgerTheme", NoHistory = false)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The tab and toolbar layouts are assigned before base.OnCreate, which inflates them.
            base.TabLayoutResource = Resource.Layout.Tabbar;
            base.ToolbarResource = Resource.Layout.Toolbar;

            this.Window.ClearFlags(Android.Views.WindowManagerFlags.TranslucentStatus);
            
            this.Window.AddFlags(Android.Views.WindowManagerFlags.DrawsSystemBarBackgrounds);

            // SetStatusBarColor exists from API 21. Older versions instead enable vector drawables
            // from resources through AppCompat.
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                this.Window.SetStatusBarColor(this.Resources.GetColor(Resource.Color.colorPrimaryDark));
            }
            else
            {
                AppCompatDelegate.CompatVectorFromResourcesEnabled = true;
            }

            base.OnCreate(savedInstanceState);

            // Essentials and Forms are both initialised before LoadApplication creates and shows
            // the app.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            // The fingerprint plugin resolves the activity lazily, so it gets whichever one
            // Essentials currently tracks.
            Plugin.Fingerprint.CrossFingerprint.SetCurrentActivityResolver(() => Xamarin.Essentials.Platform.CurrentActivity);
            global::Xamarin.Forms.Application app = new XFormsApp();
            LoadApplication(app);
        }

        private void FixSSLCertificateErrors()
        {
            // Registers a process-wide callback that accepts a server certificate only when there
            // are no policy errors. A missing certificate is logged before being rejected.
            System.Net.ServicePointManager.ServerCertificateValidationCallback += (message, cert, chain, errors) =>
            {
                if (errors == SslPolicyErrors.RemoteCertificateNotAvailable)
                {
                    Logger.Error($"Error in chain {chain?.ChainStatus.ToString()}", null, "FixSSLCertificateErrors");
                    return false;
                }

                return errors == System.Net.Security.SslPolicyErrors.None;
            };
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Forwarding to Essentials lets its pending permission requests complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            // The toolbar exists only after OnCreate has inflated the layout, so it is installed
            // as the support action bar here.
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            base.OnPostCreate(savedInstanceState);           
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            // The home item is the toolbar's up/back button.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                var currentPage = (Base)XFormsApp.NavigationPage.Navigation.NavigationStack.LastOrDefault();

                if (currentPage?.CustomBackButtonAction is not null)
                {
                    currentPage?.CustomBackButtonAction?.Invoke();
                    // Returns false after running the custom action, without passing the item to
                    // the base class.
                    return false;
                }
                else
                    return base.OnOptionsItemSelected(item);
            }
            else
                return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // While the login page is showing, the back press is dropped entirely.
            if (!XFormsApp.ShowingLoginPage)
            {
                var currentPage = (Base)XFormsApp.NavigationPage.Navigation.NavigationStack.LastOrDefault();

                if (currentPage?.CustomBackButtonAction is not null)
                {
                    currentPage?.CustomBackButtonAction();
                }
                else
                    base.OnBackPressed();
            }
        }
    }
}
