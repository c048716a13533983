/*
 * Xamarin.Forms application for Android. The constructor registers platform services into
 * AppData.DIContainer, adds shared resources, loads settings, builds the menu-and-detail root,
 * subscribes to auto-sync requests and initialises the survey manager. If SurveyManager says so,
 * the constructor then swaps in a login page. OnSleep records the tick count and stops the survey
 * timer. OnResume runs PowerUp, which either shows a login page modally after 60 seconds or more
 * away, or restarts the timer. RestoreSavedState reopens a survey saved to file and returns to
 * Root.
 */
using System;

using Microsoft.Extensions.DependencyInjection;

using SymeMex.Implementation;
using SymeMex.Operations;
using SymeMex.UI;
using SolvaTix;
using SolvaTix.PlatformHelpers;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Application = Xamarin.Forms.Application;

namespace SymeMex.UI
{
    public class XFormsApp : Application
    {
        /// <summary>
        /// Set by SetMasterDetail. MenuIsPresented and RestoreSavedState read it, so they need
        /// SetMasterDetail to have run first.
        /// </summary>
        public static RootUI Root;
        public bool Starting = false;

        /// <summary>
        /// Each interface resolves to one shared instance per provider. This runs first in the
        /// constructor, so the container exists before settings, pages and the survey manager are
        /// set up.
        /// </summary>
        void RegisterPlatformIoC()
        {
            var serviceCollection = new ServiceCollection();
            serviceCollection.AddSingleton<SymeMex.Platform.IAppVersion, SymeMex.Platform.Droid.Version_Android>();
            serviceCollection.AddSingleton<SymeMex.Platform.INetwork, SymeMex.Platform.Droid.Network>();
            serviceCollection.AddSingleton<SymeMex.Platform.IDevice, SymeMex.Platform.Droid.Device>();
            serviceCollection.AddSingleton<SymeMex.Platform.IBattery, SymeMex.Platform.Droid.Battery>();
            serviceCollection.AddSingleton<SymeMex.Platform.IOrientationService, SymeMex.Platform.Droid.OrientationAndroid>();
            serviceCollection.AddSingleton<SymeMex.Platform.IAudioService, SymeMex.Platform.Droid.AudioService>();
            serviceCollection.AddSingleton<SymeMex.Platform.IKeyboardHelper, SymeMex.Platform.Droid.KeyboardHelper>();
            serviceCollection.AddSingleton<SymeMex.Branding.IBrand, SymeMex.Branding.Snap>();
            AppData.DIContainer = serviceCollection.BuildServiceProvider();
        }

        public static NavigationPage NavigationPage { get; private set; }
        public static bool ShowingLoginPage { get; set; }
        public static bool LoginPageAppStart { get; set; }

        public XFormsApp()
        {
            RegisterPlatformIoC();
            Logger.Info("Starting XFormsApp");
            // Load initial styles
            Resources = new ResourceDictionary();
            // These are registered under these keys so XAML can refer to them by name.
            Resources.Add("InvertBoolConverter", new InvertBoolConverter());
            Resources.Add("Locator", new SymeMex.Models.ViewModelLocator());

            // Load app settings before opening the page
            Settings.Instance.Load();

            // Resize shrinks the window when the soft keyboard opens, so focused inputs are not
            // hidden behind it.
            On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);

            // Root is always built and set as MainPage first. A login page may replace it below,
            // but Root stays available for RestoreSavedState to switch back to.
            SetMasterDetail();
            SolvaTix.Utils.Locator.Sync.StartAutoSync += OnStartAutoSync;
            ShowingLoginPage = false;

            SurveyManager.Instance.Initialise();
            if (SurveyManager.ShouldGoToLogin())
            {
                Logger.Info("Opening login page");
                MainPage = GetLoginPage();
                // Marks that the login page came from app start rather than from the resume
                // timeout in PowerUp.
                LoginPageAppStart = true;
            }

        }

        void OnStartAutoSync(object sender, EventArgs e)
        {
            TryAutoSync();
        }

        /// <summary>
        /// SyncCommand runs only when the sync locator reports CanAutoSync, with the sync object
        /// itself as the command parameter; otherwise the refusal is just logged.
        /// </summary>
        void TryAutoSync()
        {
            Logger.Info("Started");
            var sync = SolvaTix.Utils.Locator.Sync;
            if (sync.CanAutoSync())
            {
                sync.SyncCommand.Execute(sync);
            }
            else
            {
                Logger.Info($"CanAutoSync = false");
            }
        }

        public static Page GetLoginPage()
        {
            // A new login page is built on each call, inside a navigation bar using the brand's
            // main colour.
            return new NavigationPage(new Login()) { BarBackgroundColor = Color.FromHex(AppData.Branding.AppMainColour), BarTextColor = Color.White };
        }

        public void SetMasterDetail()
        {
            Logger.Info("Setting MasterDetail Page");
            var menu = new Menu();
            // Each call replaces the static NavigationPage and Root, so earlier references to them
            // no longer point at what is shown.
            NavigationPage = new NavigationPage(new SelectSurveyUI()) { BarBackgroundColor = Color.FromHex(AppData.Branding.AppMainColour), BarTextColor = Color.White };
            Root = new RootUI
            {
                Master = menu,
                Detail = NavigationPage
            };
            MainPage = Root;
        }

        public static bool MenuIsPresented
        {
            get
            {
                return Root.IsPresented;
            }
            set
            {
                Root.IsPresented = value;
            }
        }

        /// <summary>
        /// Environment.TickCount in milliseconds at the last OnSleep; it is 0 until the app has
        /// slept once.
        /// </summary>
        public int TickCount { get; private set; }

        protected override void OnSleep()
        {
            Logger.Info("Interviewer Going to Sleep:" + GetType());
            // Stores the sleep time in milliseconds; PowerUp subtracts it unchecked, so the time away
            // stays right when the tick counter wraps.
            TickCount = Environment.TickCount;
            SolvaTix.Utils.Locator.Survey.TryStopTimer();
            base.OnSleep();
        }

        protected override void OnStart()
        {
            Starting = true;
            base.OnStart();

           
        }

        /// <summary>
        /// Does nothing unless the saved state has a user, a survey name, a folder name and state
        /// data. The user is logged in before the survey opens, and MainPage is switched back to
        /// Root, leaving any login page behind.
        /// </summary>
        public void RestoreSavedState()
        {
            SurveySaveState state = SymeMex.Operations.Services.SurveySaveFile.Load();
            if (state != null && state.CurrentUser != null && !String.IsNullOrWhiteSpace(state.SurveyName) && !String.IsNullOrWhiteSpace(state.SurveyFolderName) && !String.IsNullOrWhiteSpace(state.SurveyStateData))
            {
                Logger.Info($"Restoring survey {state.SurveyName} from folder {state.SurveyFolderName} with data {state.SurveyStateData}");
                CyveNex.UsersData.Instance.LoggedInUser = state.CurrentUser;
                MainPage = Root;
                var selectSurveyUI = (SelectSurveyUI)NavigationPage.CurrentPage;
                SolvaTix.Utils.Locator.Survey.OpenSurvey(state.SurveyName, state.SurveyFolderName, state.SurveyStateData);
            }
        }

        protected override void OnResume()
        {
            Logger.Info("Resuming: " + GetType());
            base.OnResume();

            PowerUp();
        }

        /// <summary>
        /// Elapsed seconds use integer division. For example, sleeping at tick 100000 and resuming
        /// at 175000 gives 75 seconds, so the time condition holds, while 59999 ms gives 59 and it
        /// does not. Every condition must hold: logged in, no remember-me, not demo mode, timeout
        /// enabled and no login page already showing.
        /// </summary>
        void PowerUp()
        {
            Logger.Info("****************LOG-IN****************************" +
                "\n   logged in:" + CyveNex.UsersData.Instance.IsLoggedIn().ToString() +
                "\n   remember me enabled: " + Settings.Instance.RememberMe.ToString() +
                "\n   biometrics enabled: " + SymeMex.Models.BiometricsViewModel.CanLogIn.ToString() +
                "\n   Demo version:" + Settings.Instance.DemoMode.ToString() 
            + "\n   Elapsed:" + (unchecked(Environment.TickCount - this.TickCount) / 1000).ToString() + " of " + 60.ToString() +
                "\n   App timeout enabled: " + Settings.Instance.EnableAppTimeout.ToString() 
            + "\n   Showing Login TimeOut page: " + ShowingLoginPage.ToString() );
            if (CyveNex.UsersData.Instance.IsLoggedIn() && 
                !Settings.Instance.RememberMe && 
        !Settings.Instance.DemoMode && 
                    (unchecked(Environment.TickCount - this.TickCount) / 1000 >= 60) &&
                    Settings.Instance.EnableAppTimeout && 
        !ShowingLoginPage)
            {
                Logger.Info("All conditions met. Showing Login Appear page.");
                // In this branch the survey timer is not restarted, and the modal push is not
                // awaited.
                NavigationPage.Navigation.PushModalAsync(new LoginAppear());
            }
            else
            {
                Logger.Info("Conditions NOT met. continuing.");
                SolvaTix.Utils.Locator.Survey.TryStartTimer();
            }
            Logger.Info("****************LOG-IN****************************");

        }

    }
}
