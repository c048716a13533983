/*
 * Answers a WebView's geolocation prompt by granting the page's origin location only when the app
 * already holds location permission and a Play services settings check reports device location as
 * on; otherwise the origin is denied. When the check says the user can fix the settings, the
 * system dialog is launched.
 */
using Android.Content;
using Android.Webkit;
using WebKit;
using WebServer;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using DorbeVel.Xamarin;
using Android.Gms.Location;
using Android.Gms.Common.Apis;

namespace SymeMex
{
    internal class OurWebChromeClient : WebChromeClient
    {
        /// <summary>
        /// Returning false leaves console messages to the WebView's default handling.
        /// </summary>
        public override bool OnConsoleMessage(ConsoleMessage cmsg)
        {
            return false;
        }
        public override async void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
        {
            bool OK = await Permissions.HasLocationPermission();
            if (OK)
            {
                OK = await TrySetLocationOn();
            }
            // The final false means the decision is not retained, so the origin's next request
            // prompts again.
            callback.Invoke(origin, OK, false);
        }
        /// <summary>
        /// Uses a Google API client only for this check, and returns true only for a Success
        /// status; any exception is logged and yields false.
        /// </summary>
        async Task<bool> TrySetLocationOn()
        {
            // Intervals are in milliseconds: updates every 60 s, and no faster than every 50 s.
            long lLocationUpdateInterval = 60000;
            long lLocationFastestInterval = 50000;
            bool OK = false;
            GoogleApiClient apiClient = null;
            try
            {
                apiClient = new GoogleApiClient.Builder(Platform.CurrentActivity)
                                   .AddApi(LocationServices.API)
                                   .Build();
                apiClient.Connect();
                var locationRequest = LocationRequest.Create()
                                       .SetPriority(LocationRequest.PriorityBalancedPowerAccuracy)
                                       .SetInterval(lLocationUpdateInterval)
                                       .SetFastestInterval(lLocationFastestInterval);
                LocationSettingsRequest.Builder locationSettingsBuilder = new LocationSettingsRequest.Builder()
                                              .AddLocationRequest(locationRequest);
                locationSettingsBuilder.SetAlwaysShow(false);
                var result =
                    await LocationServices.SettingsApi.CheckLocationSettingsAsync(
                           apiClient, locationSettingsBuilder.Build());

                // The dialog is started here, but this call still returns false, since the status
                // checked below is not Success.
                if (result.Status.StatusCode == CommonStatusCodes.ResolutionRequired)
                {
                    SolvaTix.Utils.Locator.Survey.EnteringFrom = SymeMex.Models.Screen.LocationDialog;
                    result.Status.StartResolutionForResult(Platform.CurrentActivity, 99);
                }
                OK = (result.Status.StatusCode == CommonStatusCodes.Success);
                Logger.Info("Device Location Setting result: " + result.Status.StatusCode);
            }
            catch (Exception e1)
            {
                Logger.Error("Exception setting Location", e1);
            }
            finally
            {
                // The client serves only this one settings check.
                apiClient?.Disconnect();
            }
            return OK;
        }    
    }
}
