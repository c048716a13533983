/*
 * Shows a modal dialog with either one OK button or a positive and negative pair, and reports
 * which was pressed. Each public static method picks a message type and passes it to the private
 * ShowMessage. ShowMessage builds the window, blocks on ShowDialog and then runs the OK or Cancel
 * callback that matches the result. The timeout type also starts a one-second timer that counts
 * down in the message text and closes the dialog with OK when the count runs out.
 */
using SymeMex.Localisation;
using System;
using System.Timers;
using System.Windows;

namespace SymeMex.UI
{
    /// <summary>
    /// Interaction logic for MessageBox.xaml
    /// </summary>
    public partial class MessageBox : Window
    {
        #region Members
        public MessageBox()
        {
        }

        /// <summary>
        /// Closing without a button leaves this at OK, so the OK callback runs then too.
        /// </summary>
        private MessageBoxResult Result = MessageBoxResult.OK;

        private enum MessageType { Error, Info, OKCancel, Timeout, YesNo };
        private MessageType type;

        protected Timer timer;
        String strtimeoutmessage;
        /// <summary>
        /// Seconds still to show in the timeout text; ReloadMessage shows the value and then counts
        /// it down.
        /// </summary>
        int iTimeLeft;

        #endregion

        #region MessageBox Construction
        private MessageBox(MessageType type)
        {
            this.InitializeComponent();
            // Error and Info show only the single OK button; the other types show the pair, with
            // labels set by type.
            if (MessageType.Error == type || MessageType.Info == type)
            {
                buttonPositive.Visibility = Visibility.Hidden;
                buttonNegative.Visibility = Visibility.Hidden;
                buttonSingle.Visibility = Visibility.Visible;
                buttonSingle.Content = SymeMex.Localisation.Resources.ButtonTextOk;
            }
            else
            {
                buttonPositive.Visibility = Visibility.Visible;
                buttonNegative.Visibility = Visibility.Visible;
                buttonSingle.Visibility = Visibility.Hidden;

                if (type == MessageType.Timeout )
                {
                    buttonPositive.Content = SymeMex.Localisation.Resources.ButtonTextOk;
                    buttonNegative.Content = SymeMex.Localisation.Resources.ButtonTextCancel;

                    strtimeoutmessage = Settings.Instance.TimeoutMessage;
                    iTimeLeft = Settings.Instance.TimeoutMessageTime;
                    // For example, with a zero setting the count starts at 10. The constructor
                    // shows 10, each tick shows one less, and the tick after 1 closes the dialog,
                    // about ten seconds after it opened.
                    if (iTimeLeft == 0)
                        iTimeLeft = 10;                     // make sure timeout value is set

                    // The first count is shown before the timer starts, so the count is on screen
                    // from the start.
                    this.Dispatcher.Invoke(ReloadMessage);

                    timer = new Timer();
                    // System.Timers.Timer raises Elapsed on a thread pool thread, so Tick goes
                    // through the dispatcher for every change to the window.
                    timer.Elapsed += new ElapsedEventHandler(Tick);
                    timer.Interval = 1000;      //  1 second
                    timer.Enabled = true;
                }
                else {
                    if (type == MessageType.OKCancel)
                    {
                        buttonPositive.Content = SymeMex.Localisation.Resources.ButtonTextOk;
                        buttonNegative.Content = SymeMex.Localisation.Resources.ButtonTextCancel;
                    }
                    else if (type == MessageType.YesNo)
                    {
                        buttonPositive.Content = SymeMex.Localisation.Resources.ButtonTextYes;
                        buttonNegative.Content = SymeMex.Localisation.Resources.ButtonTextNo;
                    }
                }
            }
            this.type = type;

            this.ShowInTaskbar = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Stopping the timer here ends the countdown when the dialog closes by any route.
            if (timer != null)
            {
                timer.Enabled = false;
                timer = null;
            }
            base.OnClosed(e);
        }

        protected virtual void Tick(Object source, ElapsedEventArgs e)
        {
            // Reaching zero closes the dialog with OK, which runs the OK callback as if OK were
            // pressed.
            if (iTimeLeft <= 0)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => { 
                    Result = MessageBoxResult.OK;
                    this.Close();
                }));
                return;
            }
            
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => {
                ReloadMessage();
            }));

        }

        private void ReloadMessage()
        {
            var message = this.strtimeoutmessage;
            // A null or empty TimeoutMessage setting falls back to the localised default text.
            if ((message == null) || (message.Length == 0))
                message = SymeMex.Localisation.Resources.SettingsDefaultTimeoutMessage;

            var seconds = String.Format("{0:0}", iTimeLeft);

            // Every {x} in the message becomes the current count. The count is lowered after it is
            // shown, so the next call shows one less.
            message = message.Replace("{x}", seconds);

            iTimeLeft--;

            this.Message = message;

            Console.WriteLine("ReloadMessage:" + message);
        }
        #endregion

        #region Static Methods

        public static MessageBoxResult ShowMessageWithYesNo(string strMessage, Action okfunction, Action cancelfunction)
        {


            return ShowMessage(MessageType.YesNo, strMessage, okfunction, cancelfunction);
        }

        /// <summary>
        /// Yes runs okfunction; No does nothing.
        /// </summary>
        public static MessageBoxResult ShowMessageWithYesNo(string strMessage, Action okfunction)
        {
            return ShowMessage(MessageType.YesNo, strMessage, okfunction, null);
        }

        /// <summary>
        /// Without callbacks, the caller reads the returned result.
        /// </summary>
        public static MessageBoxResult ShowMessageYesNo(string strMessage)
        {
            return ShowMessage(MessageType.YesNo, strMessage, null, null);
        }

        public static MessageBoxResult ShowMessageWithCancel(string strMessage, Action okfunction, Action cancelfunction)
        {
            return ShowMessage(MessageType.OKCancel, strMessage, okfunction, cancelfunction);
        }

        public static MessageBoxResult ShowMessageWithCancel(string strMessage)
        {
            return ShowMessage(MessageType.OKCancel, strMessage, null, null);
        }

        public static MessageBoxResult ShowMessage(string strMessage)
        {
            return ShowMessage(MessageType.Info, strMessage, null, null);
        }

        public static MessageBoxResult ShowMessage(string strMessage, Action okfunction)
        {
            return ShowMessage(MessageType.Info, strMessage, okfunction, null);
        }

        private static MessageBoxResult ShowMessage(MessageType type, string strMessage, Action okfunction, Action cancelfunction)
        {

            // The main window owns the dialog, and the title comes from the branding.
            MessageBox messageBox = new MessageBox(type)
            {
                Owner = Application.Current.MainWindow,
                HeaderTitle = AppData.Branding.ApplicationTitle
            };

            // A null or blank message keeps the dialog's existing text. The timeout type passes an
            // empty one because its text comes from the countdown.
            if (!String.IsNullOrWhiteSpace(strMessage))
            {
                messageBox.Message = strMessage;
            }


            // ShowDialog blocks until the window closes, so the callbacks below run after it is
            // gone and on the calling thread.
            messageBox.ShowDialog();

            MessageBoxResult res = messageBox.Result;
            
            // Only the callback matching the result can run, and a null callback is skipped.
            if (res == MessageBoxResult.OK && okfunction != null)
            {
                okfunction();
            }

            if (res == MessageBoxResult.Cancel && cancelfunction != null)
            {
                cancelfunction();
            }


            return res;
        }

        public static MessageBoxResult ShowErrorMessage(string strMessage, Action okfunction)
        {
            return ShowMessage(MessageType.Error, strMessage, okfunction, null);
        }

        public static MessageBoxResult ShowErrorMessage(string strMessage)
        {
            return ShowMessage(MessageType.Error, strMessage, null, null);
        }

        public static MessageBoxResult ShowTimeoutMessage(Action okfunction, Action cancelfunction)
        {
            return ShowMessage(MessageType.Timeout, String.Empty, okfunction, cancelfunction);
        }

        private string HeaderTitle
        {
            set
            {
                labelTitle.Content = value;
            }
            get
            {
                return labelTitle.Content.ToString();
            }
        }

        private string Message
        {
            set
            {
                textBlockMessage.Text = value;
                // The text is also set as the window's automation help text, so UI Automation
                // clients such as screen readers can read it.
                System.Windows.Automation.AutomationProperties.SetHelpText(this, value);
            }
            get
            {
                return textBlockMessage.Text;
            }
        }

        #endregion

        #region Click Handlers

        /// <summary>
        /// ButtonSingle and ButtonPositive both give OK; only ButtonNegative gives Cancel.
        /// </summary>
        private void ButtonSingle_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.OK;
            this.Close();
        }

        private void ButtonPositive_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.OK;
            this.Close();
        }

        private void ButtonNegative_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.Cancel;
            this.Close();
        }

        #endregion
    }
}
