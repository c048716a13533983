/*
 * Provides the shared base for screens hosted in MainWindow. It keeps the window reference and
 * forwards push, pop, insert, remove and go-to requests to it. On initialise, and again when
 * popped back to, it pushes the heading taken from Tag and its back-button state to the window. An
 * overridable tick is driven every second between StartTimer and StopTimer, and UnloadScreen stops
 * it. GoToNextSurveyScreen reads the stage from the application-wide Survey view model to pick the
 * next screen.
 */
using SymeMex;
using SymeMex.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using System.Windows.Threading;
using SolvaTix;

namespace SymeMex.UI
{
    public class Base : UserControl, IScreenNavigation
    {
        public DispatchAdapter dispatcher { get; set; }
        /// <summary>
        /// is the control still loading or has it finished?
        /// </summary>
        protected Boolean Loading = true;
        /// <summary>
        /// This is looked up in application resources on every access. A resource of another type
        /// makes the cast throw, and a missing one gives null.
        /// </summary>
        public ViewModelLocator Locator
        {
            get
            {
                return (ViewModelLocator)Application.Current.Resources["Locator"];
            }
        }

        protected MainWindow mainwindow;
        private object[] data;
        protected bool bKioskModeClicked;

        /// <summary>
        /// Built this way, mainwindow stays null and no Loaded handler is added, so Loading stays
        /// true and InitialiseControl returns at once.
        /// </summary>
        public Base()
        { }

        public Base(MainWindow mainwindow)
        {
            this.mainwindow = mainwindow;
            // The true argument means ControlLoaded still runs when another handler has already
            // marked Loaded as handled.
            AddHandler(Control.LoadedEvent, new RoutedEventHandler(ControlLoaded), true);
            // The default heading is the brand title; a subclass can replace Tag to show its own
            // heading.
            this.Tag = AppData.Branding.ApplicationTitle;

        }

        public object[] Data
        {
            get { return data; }
            set { data = value; }
        }

        protected virtual void ControlLoaded(Object sender, RoutedEventArgs e)
        {
            Loading = false;
        }

        /// <summary>   
        /// Do any server calls etc during navigation home
        /// </summary>
        public virtual void DoNavigation()
        { }

        public void UnloadScreen()
        {
            StopTimer();
        }

        public virtual void InitialiseControl()
        {
            // This guard covers controls made with the parameterless constructor.
            if (mainwindow == null)
                return;

            if (this.Tag != null)
                mainwindow.SetHeading(this.Tag.ToString());

            mainwindow.UseBack(UseBack);
        }

        /// <summary>   
        /// Method called so the control knows that when it is below something else
        /// </summary>
        public virtual void PoppedScreen(bool bClosing)
        {
            if (this.Tag != null)
                mainwindow.SetHeading(this.Tag.ToString());

            mainwindow.UseBack(UseBack);
        }

        public virtual void HiddenScreen()
        { }

        /// <summary>
        /// The new value only reaches the window on the next InitialiseControl or PoppedScreen,
        /// because those are what call mainwindow.UseBack.
        /// </summary>
        protected void SetUseBack(bool b)
        {
            UseBack = b;
        }

        private bool bUseBack = true;
        public bool UseBack
        {
            get { return bUseBack; }
            set { bUseBack = value; }
        }

        /// <summary>
        /// The default does nothing and returns true; AboutControl overrides it to go back itself
        /// and return false.
        /// </summary>
        public virtual bool Back_Click()
        {
            return true;
        }

        protected virtual void Back()
        {
            PopScreen();
        }

        protected void ShowKioskModeButton(bool b)
        {
            mainwindow.ShowKioskModeButton(b);
        }
        public virtual void KioskMode()
        {
            bKioskModeClicked = true;
        }
        public virtual void NormalMode()
        {
            bKioskModeClicked = false;
        }

        protected void PushScreen(String strName)
        {
            mainwindow.PushScreen(strName, null);
        }

        protected void PushScreen(String strName, object[] obj)
        {
            mainwindow.PushScreen(strName, obj);
        }

        protected void PopScreen()
        {
            mainwindow.PopScreen(null);
        }

        protected void AddSurveyLoginScreen()
        {
            mainwindow.InsertPageBeforeCurrent("SurveyLoginUI");
        }

        protected void AddGroupLandingScreen()
        {
            mainwindow.InsertPageBeforeCurrent("GroupLandingPageUI");
        }

        protected void AddManagePartialsScreen()
        {
            mainwindow.InsertPageBeforeCurrent("ManagePartials");
        }

        protected void RemoveManagePartialsScreen()
        {
            mainwindow.RemovePageBeforeCurrent("ManagePartials");
        }

        protected void RemoveQuotasScreen()
        {
            mainwindow.RemovePageBeforeCurrent("QuotasUI");
        }

        protected void PopFindScreen(String strName)
        {
            mainwindow.PopFindScreen(strName, null);
        }
        protected void PopFindScreen(String strName, object[] data)
        {
            mainwindow.PopFindScreen(strName, data);
        }

        protected void PopScreen(object[] data)
        {
            mainwindow.PopScreen(data);
        }

        protected int GetBatterylevel()
        {
            return 100;
        }

        protected void HideKeyboard()
        {
            mainwindow.HideKeyboard();
        }

        protected void ShowKeyboard()
        {
            mainwindow.ShowKeyboard();
        }

        public void GoToScreen(SymeMex.Models.Screen screenToGoTo)
        {
            mainwindow.GoToScreen(screenToGoTo);
        }

		/// <summary>
		/// Any running timer is stopped and dropped first, so repeated calls never leave two timers
		/// raising tick.
		/// </summary>
		public virtual void StartTimer()
		{
            Logger.Info("Entering Base StartTimer");
			if (timer != null) StopTimer();
			timer = new System.Timers.Timer();
			timer.Elapsed -= tick;
			timer.Elapsed += tick;
			// With 1000 ms, tick fires about once a second on a thread-pool thread rather than the
			// UI thread, so overrides that touch controls need the dispatcher.
			timer.Interval = _timerInterval;
			timer.Enabled = true;
			timer.Start();
		}

		/// <summary>
		/// Unhooking tick and clearing the field lets a later StartTimer begin fresh. It also makes
		/// a call with no timer do nothing.
		/// </summary>
		public virtual void StopTimer()
		{
            Logger.Info("Entering StopTimer");
			if (timer != null)
			{
				timer.Stop();
				timer.Enabled = false;
				timer.Elapsed -= tick;
				timer = null;
			}
		}

        protected virtual void tick(object source, ElapsedEventArgs e)
        { }
        /// <summary>
        /// The initializer creates a timer that is never started; a StopTimer or StartTimer call
        /// simply discards it.
        /// </summary>
        protected System.Timers.Timer timer = new System.Timers.Timer();
        private const int _timerInterval = 1000;

        /// <summary>
        /// Method to go to next screen with respect to survey stage 
        /// </summary>
        public void GoToNextSurveyScreen()
        {
            DispatchAdapter.Invoke(() =>
            {
                switch (Locator.Survey.Stage)
                {
                    case SurveyStage.ParticipantLogin:
                        GoToScreen(Screen.SurveyLogin);
                        break;
                    case SurveyStage.GroupSelection:
                        GoToScreen(Screen.GroupLandingPage);
                        break;
                    case SurveyStage.SiteId:
                        // At the SiteId stage with RequiresSiteId false, no screen is chosen and
                        // the current screen stays.
                        if (Locator.Survey.RequiresSiteId)
                        {
                            GoToScreen(Screen.SiteId);
                        }
                        break;
                    // The Survey stage and any stage not listed go to the Survey screen.
                    case SurveyStage.Survey:
                    default:
                        GoToScreen(Screen.Survey);
                        break;
                }
                return;
            });
        }
    }
}
