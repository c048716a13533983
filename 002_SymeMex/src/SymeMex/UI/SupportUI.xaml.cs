/*
 * Shows the support screen, raising the on-screen keyboard whenever it is initialised or returned
 * to. Pressing help opens the branding help address through the shell.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using MessageBox = SymeMex.UI.MessageBox;

namespace SymeMex.UI

{
    public partial class SupportUI : Base
    {
        public SupportUI(MainWindow mainwindow) : base(mainwindow)
        {
            InitializeComponent();
        }

        public override void InitialiseControl()
        {
            base.InitialiseControl();
            ShowKeyboard();
        }

        public override void PoppedScreen(bool bClosing)
        {
            base.PoppedScreen(bClosing);
            ShowKeyboard();
        }

        void buttonHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(AppData.Branding.HelpURL);
            }
            catch (Win32Exception wex)
            {
                MessageBox.ShowErrorMessage(wex.Message);
            }
            finally
            {
                e.Handled = true;
            }
        }

        protected void SetPageHeight(object sender, object args)
        {
        }
    }
}
