/*
 * Keeps a stack of screens as children of mainGrid. The last child is the visible screen and every
 * screen below it is hidden. Screens are Base controls created by class name through reflection.
 * PushScreen hides the current top and adds a new screen; PopScreen unloads and removes the top,
 * then shows and notifies the screen below; iScreenCount tracks the depth of this stack. At
 * start-up, Run either starts an auto login from command-line switches or pushes the login or
 * survey-list screen. The window also drives the maximise, minimise and close buttons and kiosk
 * mode, and after a long minimise it can force a fresh login.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SymeMex.UI;
using SolvaTix;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using SymeMex.Models;
using CyveNex;
using System.Windows.Forms;
using System.Web;
using SymeMex.Localisation;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;

namespace SymeMex
{
    public partial class MainWindow : Window , IScreenNavigation
    {
        /// <summary>
        /// Number of screens pushed by this window; PopScreen closes the window instead of removing
        /// a screen when it is 1 or less.
        /// </summary>
        int iScreenCount = 0;
        /// <summary>
        /// Survey name taken from a bare command-line argument; together with username and password
        /// it triggers the auto login whose handler opens it.
        /// </summary>
        public static string Survey { get; set; }
        public static bool FullScreen { get; set; }
        public static bool bHideBackBar { get; set; }
        public static bool bCloseAfter { get; set; }
        public static bool bDisableEscape { get; set; }
        /// <summary>
        /// Stays -1 unless a value after -o parses as an integer.
        /// </summary>
        public static int nTimeout { get; set; }
        public static string strLoginUsername { get; set; }
        public static string strLoginPassword { get; set; }
        public static string SiteId { get; set; }
        public static string strSeedingFile { get; set; }
        /// <summary>
        /// Window state saved by StoreScreenState and put back by CancelKioskMode.
        /// </summary>
        WindowState laststate;

        public MainWindow()
        {
            try
            {
                this.InitializeComponent();
                MinMaxHandler.KioskMode = false;
                SourceInitialized += MinMaxHandler.win_SourceInitialized;
                this.Title = AppData.Branding.ApplicationTitle;

                Survey = "";
                FullScreen = false;
                bHideBackBar = false;
                bCloseAfter = false;
                bDisableEscape = false;
                nTimeout = -1;
                SiteId = "";
                strSeedingFile = "";
                this.buttonKiosk.SetImage("KioskMode.png");
                this.buttonScreenClose.SetImage("ScreenClose.png");
                this.buttonScreenMin.SetImage("ScreenMin.png");
                this.buttonScreenNormal.SetImage("ScreenMax.png");

                // Passing true makes the handlers run even when a child control has already marked
                // the mouse event handled; Back reacts on mouse down, the other buttons on mouse
                // up.
                backButton.AddHandler(MouseDownEvent, new MouseButtonEventHandler(buttonBack_Click), true);
                buttonKiosk.AddHandler(MouseUpEvent, new MouseButtonEventHandler(buttonKiosk_Click), true);
                buttonScreenClose.AddHandler(MouseUpEvent, new MouseButtonEventHandler(buttonClose_Click), true);
                buttonScreenMin.AddHandler(MouseUpEvent, new MouseButtonEventHandler(buttonMin_Click), true);
                buttonScreenNormal.AddHandler(MouseUpEvent, new MouseButtonEventHandler(buttonNormal_Click), true);

                buttonKiosk.Visibility = System.Windows.Visibility.Hidden;
                // Without the system title bar, the heading label's drag and double-click handlers
                // and the three screen buttons stand in for it.
                this.WindowStyle = WindowStyle.None;

                System.Windows.Interop.WindowInteropHelper wih = new System.Windows.Interop.WindowInteropHelper(this);
                System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(wih.Handle);
                // If the fixed 768 height or the XAML width exceeds the working area of the
                // window's monitor, buttonNormal_Click is called, which maximises from the Normal
                // state.
                this.Height = 768;

                if (this.Width > screen.WorkingArea.Width || this.Height > screen.WorkingArea.Height)
                {
                    this.buttonNormal_Click(null, null);
                }
                // Records the starting state so that CancelKioskMode has something to restore.
                StoreScreenState();
                // Runs before the constructor returns, so the first screen is pushed during
                // construction.
                Init(this);
            }
            catch (Exception ex)
            {
                
                // A failure anywhere above is only reported; the window stays up with whatever had
                // been set so far.
                System.Windows.Forms.MessageBox.Show("Exception: " + ex.ToString());
            }
        }
        
        /// <summary>
        /// Width of the working area (screen minus taskbar) of the monitor holding the window, in
        /// Windows Forms pixel units.
        /// </summary>
        public int GetCurrentScreenWidth()
        {

            System.Windows.Interop.WindowInteropHelper inthelper = new System.Windows.Interop.WindowInteropHelper(this);
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(inthelper.Handle);

            return screen.WorkingArea.Width;
        }

        public void Init(Object obj)
        {
            SurveyManager.Instance.Initialise();



            // Invoked from the UI thread, Dispatcher.Invoke runs Run synchronously rather than
            // queuing it.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {
                    this.Run();
            }));
        }

        public void Run()
        {            
            Logger.Info("---------------------------", method: "Run", lineNumber: 114);
            Logger.Info("MainWindow", method: "Run", lineNumber: 115);
            Logger.Info("---------------------------", method: "Run", lineNumber: 116);
            
            // CommandLineOptions returns false when an auto login has been started; OnCMDLogin then
            // opens the survey.
            if (this.CommandLineOptions())
            {
                if (SurveyManager.ShouldGoToLogin())
                {
                    GoToScreen(Models.Screen.Login);
                }
                else
                {
                    GoToScreen(Models.Screen.SelectSurvey);
                }
            }               
        }

        /// <summary>
        /// Returns false only when an auto login was started; in demo mode arguments are ignored
        /// and it returns true. Each argument starting with - or / (at least two characters) is a
        /// cluster of one-letter flags; for example "-kc" sets FullScreen, bHideBackBar and
        /// bCloseAfter. The letters i, o, r, s, t and u take their value from the next argument; if
        /// several appear in one cluster, only the last one counts. A bare argument with no pending
        /// letter becomes Survey, and a later one replaces it.
        /// </summary>
        private bool CommandLineOptions()
        {
            bool bDisplayLocalList = true;

            if (Settings.Instance.DemoMode == false)
            {
                if (App.Args != null)
                {
                    char LastArg = ' ';

                    foreach (string strarg in App.Args)
                    {
                        // Lowercasing applies only to switch detection; values are stored from
                        // strarg with their original case.
                        string arg = strarg.ToLower();

                        // A lone "-" or "/" is shorter than two characters, so it is handled as a
                        // value argument, for example as Survey.
                        if (arg.Length >= 2 && (arg[0] == '-' || arg[0] == '/'))
                        {
                            // Clears any pending letter, so a value switch followed directly by
                            // another switch gets no value.
                            LastArg = ' ';

                            string restOfString = arg.Substring(1);

                            foreach (char cArg in restOfString)
                            {
                                switch (cArg)
                                {
                                    case 'k':
                                        FullScreen = true;
                                        bHideBackBar = true;
                                        break;

                                    case 'f':
                                        FullScreen = true;
                                        break;

                                    case 'b':
                                        bHideBackBar = true;
                                        break;

                                    case 'c':
                                        bCloseAfter = true;
                                        break;

                                    case 'e':
                                        bDisableEscape = true;
                                        break;

                                    case 'i':
                                    case 'o':
                                    case 'r':
                                    case 's':
                                    case 't':
                                    case 'u':
                                        LastArg = cArg;
                                        break;
                                }
                            }
                        }
                        else
                        {
                            switch (LastArg)
                            {
                                case 't':
                                    // Overrides the branding title set in the constructor.
                                    Title = strarg;
                                    break;

                                case 'o':
                                    int nTmp;
                                    // For "-o 300", 'o' is pending and "300" sets nTimeout to 300;
                                    // "-o abc" leaves nTimeout unchanged but still consumes the
                                    // argument.
                                    if (Int32.TryParse(strarg, out nTmp))
                                    {
                                        nTimeout = nTmp;
                                    }
                                    break;

                                case 's':
                                    strSeedingFile = strarg;
                                    break;

                                case 'u':
                                    strLoginUsername = strarg;
                                    break;

                                case 'r':
                                    strLoginPassword = strarg;
                                    break;

                                case 'i':
                                    SiteId = strarg;
                                    break;

                                case ' ':
                                    Survey = strarg;
                                    break;
                            }
                            // Each value consumes the pending letter, so only one argument follows
                            // a value switch.
                            LastArg = ' ';
                        }
                    }
                }
                // All three of survey, username and password are present.
                if (!(String.IsNullOrEmpty(Survey) || String.IsNullOrEmpty(strLoginUsername) || String.IsNullOrEmpty(strLoginPassword)))
                {
                    // Attempt to find and  start a survey
                    SolvaTix.Utils.Locator.Login.WorkEnded += OnCMDLogin;
                    SolvaTix.Utils.Locator.Login.Username = strLoginUsername;
                    SolvaTix.Utils.Locator.Login.Password = strLoginPassword;
                    SolvaTix.Utils.Locator.Login.Login();
                    // The list is not shown now; OnCMDLogin pushes a screen when the login ends.
                    bDisplayLocalList = false;
                }
                else if (!(String.IsNullOrEmpty(Survey) && String.IsNullOrEmpty(strLoginUsername) && String.IsNullOrEmpty(strLoginPassword)))
                {
                    // Some but not all cmd args are present.
                    System.Windows.Forms.MessageBox.Show(Localisation.Resources.MainMissingInfoMessage);
                }
            }

            return bDisplayLocalList;
        }

        /// <summary>
        /// On success, opens the command-line survey from the survey list, which stays under it, so
        /// leaving the survey returns to the list. A failed login shows the login screen.
        /// </summary>
        private void OnCMDLogin(object sender, object e)
        {
            // Only the command-line login opens the survey, not later logins.
            SolvaTix.Utils.Locator.Login.WorkEnded -= OnCMDLogin;
            if (SolvaTix.Utils.Locator.Login.LoginOK)
            {
                GoToScreen(Models.Screen.SelectSurvey);
                // GoToScreen pushes synchronously, so the last grid child is the new survey list;
                // if the push failed, the cast gives null and nothing is opened.
                SelectSurveyUI ssui = mainGrid.Children[mainGrid.Children.Count - 1] as SelectSurveyUI;
                ssui?.OpenSurvey(Survey);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(Localisation.Resources.MainLoginFailedMessage);
                GoToScreen(Models.Screen.Login);
            }
        }

        /// <summary>
        /// Screens are resolved by class name in SymeMex.UI. Type.GetType with an unqualified name
        /// searches only the calling assembly and mscorlib. The type must derive from Base and have
        /// a public constructor that accepts this window.
        /// </summary>
        public void PushScreen(string strname, Object[] data)
        {
            try
            {
                Logger.Info("---------------------------", method: "PushScreen", lineNumber: 307);
                Logger.Info(strname, method: "PushScreen", lineNumber: 308);
                Logger.Info("---------------------------", method: "PushScreen", lineNumber: 309);
                // An unknown name shows a message and leaves the stack unchanged.
                Type type = Type.GetType("SymeMex.UI." + strname);
                if (type == null)
                {
                    System.Windows.Forms.MessageBox.Show(Localisation.Resources.MainScreenNotExistMessage + strname);

                    return;
                }

                // The outgoing top screen is hidden and told through HiddenScreen before the new
                // one is created; the cast expects that top child to be a Base, and any exception
                // is reported by the handler below.
                if (iScreenCount > 0)
                {
                    mainGrid.Children[mainGrid.Children.Count - 1].Visibility = System.Windows.Visibility.Hidden;
                    ((Base)mainGrid.Children[mainGrid.Children.Count - 1]).HiddenScreen();
                }

                // Passes this window to the screen's constructor; a type with no matching
                // constructor throws and is reported below, and a type not derived from Base
                // yields null.
                Base newScreen = Activator.CreateInstance(type, this) as Base;
                if (newScreen == null)
                {
                    System.Windows.Forms.MessageBox.Show(Localisation.Resources.MainScreenNotExistMessage + strname);
                    return;
                }
                newScreen.Data = data;

                HideKeyboard();
                // Every screen is offset 32 units from the top; InsertPageBeforeCurrent uses the
                // same margin.
                newScreen.Margin = new Thickness(0, 32, 0, 0);
                // The screen is initialised before it joins the grid, so it renders already set
                // up.
                newScreen.InitialiseControl();
                mainGrid.Children.Add(newScreen);

                // Counted only once the screen is actually in the grid.
                iScreenCount++;
            }
            catch (Exception e)
            {
                
                System.Windows.Forms.MessageBox.Show("Exception: " + e.ToString());
            }
        }

        public void UseBack(bool b)
        {
            if (b)
            {
                backButton.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                backButton.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        public void SetHeading(string strheading)
        {
            labelheading.Content = strheading;
        }

        /// <summary>
        /// With storeState set, the new state is the one CancelKioskMode returns to.
        /// </summary>
        public void ScreenToMaximised(bool storeState = false)
        {
            WindowState = System.Windows.WindowState.Maximized;
            if (storeState)
            {
                StoreScreenState();
            }
        }

        public void ScreenToNormal(bool storeState= false)
        {
            buttonScreenNormal.SetImage("ScreenMax.png");
            WindowState = System.Windows.WindowState.Normal;
            if (storeState)
            {
                StoreScreenState();
            }
        }

        void buttonMin_Click(object sender, MouseButtonEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// Toggles: Normal goes to Maximized, and Maximized or Minimized goes to Normal. The icon
        /// swaps to match, and the result is stored for CancelKioskMode.
        /// </summary>
        void buttonNormal_Click(object sender, MouseButtonEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Normal)
            {
                WindowState = System.Windows.WindowState.Maximized;
                buttonScreenNormal.SetImage("ScreenNormal.png");
            }
            else
            {
                WindowState = System.Windows.WindowState.Normal;
                buttonScreenNormal.SetImage("ScreenMax.png");
            }

            StoreScreenState();
        }

        public void StoreScreenState()
        {
            laststate = WindowState;
        }

        /// <summary>
        /// Hides all chrome buttons but leaves WindowState alone. Returns the heading image's
        /// height.
        /// </summary>
        public double KioskMode()
        {
            backButton.Visibility = System.Windows.Visibility.Hidden;
            buttonKiosk.Visibility = System.Windows.Visibility.Hidden;
            buttonScreenClose.Visibility = System.Windows.Visibility.Hidden;
            buttonScreenMin.Visibility = System.Windows.Visibility.Hidden;
            buttonScreenNormal.Visibility = System.Windows.Visibility.Hidden;
            return imageHeading.Height;
        }

        /// <summary>
        /// Restores laststate, so any state change made without storeState while in kiosk mode is
        /// undone. All five buttons are made visible again, whatever UseBack or ShowKioskModeButton
        /// had set before.
        /// </summary>
        public double CancelKioskMode()
        {
            WindowState = laststate;
            if (WindowState == System.Windows.WindowState.Normal)
            {
                buttonScreenNormal.SetImage("ScreenMax.png");
            }
            else
            {
                buttonScreenNormal.SetImage("ScreenNormal.png");
            }

            backButton.Visibility = System.Windows.Visibility.Visible;
            buttonKiosk.Visibility = System.Windows.Visibility.Visible;
            buttonScreenClose.Visibility = System.Windows.Visibility.Visible;
            buttonScreenMin.Visibility = System.Windows.Visibility.Visible;
            buttonScreenNormal.Visibility = System.Windows.Visibility.Visible;
            return imageHeading.Height;
        }

        /// <summary>
        /// Maps each enum value to a UI class name and always pushes a new screen on top; a value
        /// with no case does nothing.
        /// </summary>
        public void GoToScreen(Models.Screen screenToGoTo)
        {
            switch (screenToGoTo)
            {
                case SymeMex.Models.Screen.Login:
                    this.PushScreen("LoginUI", null);
                    break;

                case SymeMex.Models.Screen.LoginAppear:
                    this.PushScreen("LoginAppearControl", null);
                    break;

                case SymeMex.Models.Screen.About:
                    this.PushScreen("AboutControl", null);
                    break;

                case SymeMex.Models.Screen.Settings:
                    this.PushScreen("SettingsUI", null);
                    break;

                case SymeMex.Models.Screen.SelectSurvey:
                    this.PushScreen("SelectSurveyUI", null);
                    break;

                case SymeMex.Models.Screen.SetURL:
                    this.PushScreen("SetURLUI", null);
                    break;

                case SymeMex.Models.Screen.Statistics:
                    this.PushScreen("StatsUI", null);
                    break;

                case SymeMex.Models.Screen.Survey:
                    this.PushScreen("SurveyUI", null);
                    break;

                case SymeMex.Models.Screen.Quotas:
                    this.PushScreen("QuotasUI", null);
                    break;

                case SymeMex.Models.Screen.SiteId:
                    this.PushScreen("SiteIdControl", null);
                    break;

                case SymeMex.Models.Screen.Signature:
                    this.PushScreen("SignatureControl", null);
                    break;
                case Models.Screen.ManagePartials:
                    PushScreen("ManagePartials", null);
                    break;
                case SymeMex.Models.Screen.Support:
                    this.PushScreen("SupportUI", null);
                    break;

                case SymeMex.Models.Screen.SurveyLogin:
                    this.PushScreen("SurveyLoginUI", null);
                    break;

                case SymeMex.Models.Screen.GroupLandingPage:
                    this.PushScreen("GroupLandingPageUI", null);
                    break;
            }
        }

        /// <summary>
        /// Removes the nearest screen, searching downward from the top, whose type equals the named
        /// class exactly (a subclass does not match). With children [A, B, C] and name "B": i=1
        /// checks C, i=2 matches B, and index 1 is removed. The loop stops before index 0, so the
        /// bottom child is never removed. The removed screen gets no UnloadScreen call, and nothing
        /// happens if no child matches.
        /// </summary>
        public void RemovePageBeforeCurrent(string strname)
        {
            Type type = Type.GetType("SymeMex.UI." + strname);

            if (type != null)
            {
                int i=1;
                while (i < mainGrid.Children.Count && mainGrid.Children[mainGrid.Children.Count - i].GetType() != type)
                    i++;
                if (i < mainGrid.Children.Count)
                {
                    if (mainGrid.Children[mainGrid.Children.Count - i].GetType() == type)
                    {
                        mainGrid.Children.RemoveAt(mainGrid.Children.Count - i);
                        iScreenCount--;
                    }
                }
            }
        }

        public void InsertPageBeforeCurrent(string strname)
        {
            Logger.Info("---------------------------", method: "InsertPageBeforeCurrent", lineNumber: 529);
            Logger.Info(strname, method: "InsertPageBeforeCurrent", lineNumber: 530);
            Logger.Info("---------------------------", method: "InsertPageBeforeCurrent", lineNumber: 531);
            // Puts a new hidden screen just below the top one. It needs at least two grid
            // children, and it does nothing if the child already in that slot has the same type.
            Type type = Type.GetType("SymeMex.UI." + strname);

            if (type != null)
            {
                if (mainGrid.Children[mainGrid.Children.Count - 2].GetType() == type)
                    return;

                Base newScreen = Activator.CreateInstance(type, this) as Base;
                if (newScreen == null)
                {
                    System.Windows.Forms.MessageBox.Show(Localisation.Resources.MainScreenNotExistMessage + strname);
                    return;
                }
                newScreen.Data = null;
                Logger.Info("CLASS:"+strname, method: "InsertPageBeforeCurrent", lineNumber: 553);

                newScreen.Margin = new Thickness(0, 32, 0, 0);
                // Hidden like any screen below the top one; PopScreen shows it and calls PoppedScreen.
                newScreen.Visibility = System.Windows.Visibility.Hidden;
                // Inserting at Count - 1 leaves the current top screen last, so it stays on top.
                mainGrid.Children.Insert(mainGrid.Children.Count - 1, newScreen);
                iScreenCount++;
            }
        }

        /// <summary>
        /// Replaces the top screen. The temporary increment keeps PopScreen from taking its
        /// close-the-window branch when only one screen is counted; the decrement restores the
        /// count before the replacement is pushed. The screen below is briefly shown and gets
        /// PoppedScreen(false), then PushScreen hides it again.
        /// </summary>
        public void PopPushScreen(string strname, Object[] data)
        {
            iScreenCount++;
            PopScreen(null);
            iScreenCount--;
            PushScreen(strname, data);
        }

        /// <summary>
        /// Pops until the screen directly below the top has the class name strname (exact and
        /// case-sensitive), then pops once more with bClosingScreen false so that screen is on top.
        /// For example, with four screens ending in SelectSurveyUI, StatsUI, SurveyUI and strname
        /// "SelectSurveyUI", the count goes 4→5, SurveyUI is popped with true, StatsUI is popped
        /// with false, and the count ends at 2. If no match is found, every screen is popped and a
        /// new one is pushed.
        /// </summary>
        public void PopFindScreen(string strname, Object[] data)
        {
            // The inflated count lets even the last real screen be popped without PopScreen
            // closing the window.
            iScreenCount++;
            while (iScreenCount > 1)
            {
                int n = mainGrid.Children.Count - 1;
                System.Console.WriteLine(mainGrid.Children[n].ToString());
                // With only one real screen left there is nothing beneath the top to compare, so
                // the check is skipped.
                if (iScreenCount > 2)
                {
                    System.Console.WriteLine(mainGrid.Children[n - 2].ToString());
                    // The class name, e.g. "StatsUI" (a UserControl's ToString also shows its content).
                    string sScreen = mainGrid.Children[mainGrid.Children.Count - 2].GetType().Name;

                    if (sScreen==strname)
                    {
                        PopScreen(false, null);
                        iScreenCount--;
                        return;
                    }
                }
                PopScreen(true, null);
            }
            iScreenCount--;
            PushScreen(strname, data);
        }

        public void PopScreen( Object[] data)
        {
            PopScreen(false, data);
        }
        /// <summary>
        /// Returns false only after closing the window because at most one screen was counted;
        /// otherwise true, even when an exception was reported. The top screen is unloaded before
        /// removal, then the one below is shown and gets PoppedScreen(bClosingScreen).
        /// </summary>
        bool PopScreen(bool bClosingScreen, Object[] data)
        {
            try
            {
                // stop the close bug being repeated, meaning data can fall over ean will commit with null when it does not need to
                if (iScreenCount <= 1)
                {
                    // Closing the window takes the place of emptying the stack.
                    Close();
                    return false;
                }

                int n = mainGrid.Children.Count - 1;
                
                if (mainGrid.Children[n] is Base)
                {
                    ((Base)mainGrid.Children[n]).UnloadScreen();
                }
                mainGrid.Children.RemoveAt(n);
                n--;
                iScreenCount--;

                // The child now on top may not be a Base, in which case it is left as it is.
                if (mainGrid.Children[n] is Base)
                {
                    Base b = (Base)mainGrid.Children[n];
                    b.Visibility = System.Windows.Visibility.Visible;
                    //if last page then send in the data
                    if (data != null)
                    {
                        b.Data = data;
                    }
                    b.PoppedScreen(bClosingScreen);
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Exception: " + e.ToString());
            }
            return true;
        }

        /// <summary>
        /// The top screen decides through Back_Click whether back may leave it; at the last screen
        /// the pop closes the window.
        /// </summary>
        void buttonBack_Click(object sender, RoutedEventArgs e)
        {
            int n = mainGrid.Children.Count - 1;
            Base b = mainGrid.Children[n] as Base;

            if (b != null && b.Back_Click())
            {
                PopScreen(null);
            }
        }

        void buttonKiosk_Click(object sender, RoutedEventArgs e)
        {
            int n = mainGrid.Children.Count - 1;
            Base b = mainGrid.Children[n] as Base;

            if (b != null)
            {
                b.KioskMode();
            }
        }

        public void ShowKioskModeButton (bool bShow)
        {
            if (bShow)
            {
                buttonKiosk.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                buttonKiosk.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// When true, restoring from minimised never forces the login screen.
        /// </summary>
        public static bool ShowingLoginPage { get; set; }
        /// <summary>
        /// Lets Window_StateChanged tell a restore from minimised apart from other changes.
        /// </summary>
        WindowState lastWindowState;
        /// <summary>
        /// Environment.TickCount in milliseconds, captured when the window is minimised.
        /// </summary>
        int TickCount;
        /// <summary>
        /// On minimise, the survey timer is paused and the time is noted. On restore, LoginAppear
        /// is pushed only if a user is logged in, RememberMe is off, demo mode is off, the app
        /// timeout is enabled, the login page is not showing and at least 60 seconds have passed;
        /// otherwise the timer resumes.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            
            if (this.WindowState == System.Windows.WindowState.Minimized)
            {
                Logger.Info("AlvaTro being minimised", method: "Window_StateChanged", lineNumber: 682);

                TickCount = Environment.TickCount;
                SolvaTix.Utils.Locator.Survey.TryStopTimer();
            }
            else if (lastWindowState == System.Windows.WindowState.Minimized)
            {
                Logger.Info("AlvaTro being un-minimised", method: "Window_StateChanged", lineNumber: 688);
                Logger.Info("****************LOG-IN****************************\n" +
                  "   logged in:" + UsersData.Instance.IsLoggedIn() +
                            "   demo version:" + Settings.Instance.DemoMode +
                            "   Elapsed:" + ((Environment.TickCount - TickCount) / 1000).ToString() + " of " + 60 +
                            "   Disable App Timeout value: " + !Settings.Instance.EnableAppTimeout+
                            "   Showing Login TimeOut page: " + MainWindow.ShowingLoginPage
                            ,method:"Window_StateChanged", lineNumber:690);



                // Minimised at tick 100000 and restored at 165000 gives 65000 / 1000 = 65, which
                // is at least 60, so login is required; integer division turns 59999 ms into 59,
                // which is not.
                if (UsersData.Instance.IsLoggedIn() && !Settings.Instance.RememberMe && !Settings.Instance.DemoMode && ((Environment.TickCount - TickCount) / 1000) >= 60 && Settings.Instance.EnableAppTimeout && !MainWindow.ShowingLoginPage)
                {
                    GoToScreen(Models.Screen.LoginAppear);
                }
                else
                {
                    // UNPAUSE TIMER
                    SolvaTix.Utils.Locator.Survey.TryStartTimer();
                }
            }
            // Updated on every change, so Maximized to Normal is not mistaken for a restore.
            lastWindowState = this.WindowState;
        }

        void buttonClose_Click(object sender, MouseButtonEventArgs e)
        {

            string sMsg = Localisation.Resources.MainCloseAppMessage;

            // The prompt gains a survey warning when the visible screen is a SurveyUI.
            if (mainGrid.Children[mainGrid.Children.Count - 1] is SurveyUI)
            {
                sMsg += Localisation.Resources.MainCloseSurveyMessage;
            }

            var result = UI.MessageBox.ShowMessageYesNo(sMsg);

            // Every result other than Cancel exits: the web view found by name is disposed, then
            // the window closes, the application shuts down and Environment.Exit ends the process.
            if (result != MessageBoxResult.Cancel)
            {
                var child = MainWindow.FindChild<HybridWebView>(this, "webview");
                if (child != null)
                {
                    child.Dispose();
                }
                this.Close();
                System.Windows.Application.Current.Shutdown();
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree. It returns the first descendant of type T whose
        /// Name equals childName, or the first T found if childName is null or empty, or null if
        /// there is none. A T with a different name is not searched into, so a named T nested
        /// inside another T is not found.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            T foundChild = default(T);

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if ((child as T) != null)
                {
                    if (string.IsNullOrEmpty(childName))
                    {
                        foundChild = (T)child;
                        break;
                    }
                    var frameworkElement = child as FrameworkElement;

                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        foundChild = (T)child;
                        break;
                    }
                    continue;
                }

                foundChild = FindChild<T>(child, childName);
                if (foundChild != null)
                {
                    break;
                }
            }

            return foundChild;
        }
        private void labelheading_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is not down; that exception is swallowed so
                // the click is simply ignored.
                this.DragMove();
            }
            catch (Exception ex) { }
        }
        private void labelheading_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking the heading toggles maximise, the same as the button.
            buttonNormal_Click(sender, e);
        }
        public void HideKeyboard()
        {
        }

        public void ShowKeyboard()
        {

        }

        /// <summary>
        /// Unloads and removes screens from the top down until the count reaches 0, so every
        /// counted screen gets UnloadScreen; the close is never cancelled.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            while (iScreenCount >= 1)
            {
                int n = mainGrid.Children.Count - 1;
                Console.WriteLine(mainGrid.Children[n].ToString());

                if (mainGrid.Children[n] is Base)
                {
                    ((Base)mainGrid.Children[n]).UnloadScreen();
                }
                mainGrid.Children.RemoveAt(n);
                iScreenCount--;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
    /// <summary>
    /// Sequential layout with two 32-bit fields matches the Win32 POINT structure for marshalling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public Int32 x;
        public Int32 y;
        public POINT(Int32 x, Int32 y) { this.x = x; this.y = y; }
    }
}
